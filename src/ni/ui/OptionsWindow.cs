/*
 * Fills the options window's controls from the current settings and connects them. Two scroll bars
 * drive sound and music volume. Checkboxes switch fullscreen, tutorial hints and the custom
 * cursor, and the last two are saved in the user profile.
 */
using ni.animation;
using ni.async;
using ni.game.based.ui;
using ni.manuscript;
using ni.ui;
using ni.utils.str;
using UnityEngine;

namespace ni.ui
{
    public class OptionsWindow : UIWindowBase
    {
        private NIProgressbarMesh mySoundBar;
        private NIProgressbarMesh myMusicBar;
        
        protected override void onCreated()
        {
            base.onCreated();

            // Each scroll has a child progress bar named "scrollProgress" that mirrors its value;
            // both start at the audio manager's current volume.
            NIScrollMesh soundScroll = getChildByName<NIScrollMesh>("SoundScroll");
            mySoundBar = soundScroll.getChildByName<NIProgressbarMesh>("scrollProgress");

            soundScroll.setPercentage(Core.audioManager.getSoundVolume());
            mySoundBar.setValue(Core.audioManager.getSoundVolume());

            // Runs while dragging, so the volume changes live.
            soundScroll.setChangeScrollDelegate(() =>
            {
                float percentage = soundScroll.getPercentage();
                Core.audioManager.setSoundVolume(percentage);
                mySoundBar.setValue(percentage);
            });

            // The click plays once the drag ends, not on every step.
            soundScroll.setChangeCompletedScrollDelegate(() =>
            {
                Core.audioManager.playSound("Menu click", false, 8);
            });

            NIScrollMesh musicScroll = getChildByName<NIScrollMesh>("MusicScroll");
            myMusicBar = musicScroll.getChildByName<NIProgressbarMesh>("scrollProgress");

            musicScroll.setPercentage(Core.audioManager.getMusicVolume());
            myMusicBar.setValue(Core.audioManager.getMusicVolume());

            musicScroll.setChangeScrollDelegate(() =>
            {
                float percentage = musicScroll.getPercentage();
                Core.audioManager.setMusicVolume(percentage);
                myMusicBar.setValue(percentage);
            });
            
            musicScroll.setChangeCompletedScrollDelegate(() =>
            {
                Core.audioManager.playSound("Menu click", false, 8);
            });
            
            NICheckboxMesh fullscreenCheckbox = getChildByName<NICheckboxMesh>("fullscreenCheckbox");
            fullscreenCheckbox.setChecked(Screen.fullScreen);
            fullscreenCheckbox.addListener((checkbox) =>
            {
                Core.windowManager.setFullscreen(fullscreenCheckbox.isChecked());
            });
            
            NICheckboxMesh hintsCheckbox = getChildByName<NICheckboxMesh>("hintsCheckbox");
            // A saved state wins; SystemConstants.ShowHints is only the default when nothing was
            // stored.
            hintsCheckbox.setChecked(Core.userProfile.getBool("CURRENT_HINT_CHECKBOX_STATE", SystemConstants.ShowHints));
            hintsCheckbox.addListener((checkbox)=>
            {
                // Enables or disables the manuscript scripts of type "tutorial", then stores the
                // choice and saves the profile at once.
                ManuscriptEngine.enableScriptsForType("tutorial", hintsCheckbox.isChecked());
                Core.userProfile.setBool("CURRENT_HINT_CHECKBOX_STATE", hintsCheckbox.isChecked());
                Core.userProfile.save(true);
            });
            
            NICheckboxMesh cursorCheckbox = getChildByName<NICheckboxMesh>("cursorCheckbox");
		
            // This checkbox may be absent from the window; the other controls are used without a
            // null check.
            if (cursorCheckbox != null)
            {
                cursorCheckbox.setChecked(Core.userProfile.getBool("CUSTOM_CURSOR_CHECKBOX_STATE",true));
                cursorCheckbox.addListener((checkbox) =>
                {
                    if (cursorCheckbox.isChecked())
                        Core.cursorManager.setCursor(0);
                    else
                        Core.cursorManager.resetCursor();
                    
                    Core.userProfile.setBool("CUSTOM_CURSOR_CHECKBOX_STATE",cursorCheckbox.isChecked());
                    Core.userProfile.save(true);
                });
            }
        }
    }
}
