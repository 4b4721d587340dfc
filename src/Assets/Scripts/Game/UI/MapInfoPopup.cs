/*
 * Runs a delayed hover popup for a map level. setTexts stores a delegate that builds the label and
 * body text later. showPopup waits a timeout, runs that delegate, sizes the background to the
 * text, places the popup near the given point clamped to the camera, and starts scale and jump
 * tweens. hidePopup hides at once or after a timeout. Each entry point cancels both pending jobs
 * first, so at most one show or hide is pending and the latest call wins. Subclasses can override
 * the offsets and the sizing.
 */
using ni;
using ni.@async;
using ni.camera;
using ni.core;
using ni.game.based.ui;
using ni.ui;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;
using ni.tween;
using ni.game.based.text;
using ni.game.gameresources;
using ni.game.logic;

namespace dracula.ui
{
    public class MapInfoPopup : UIWindowBase
    {
        private static readonly Str LEVEL_NOT_AVAILABLE = Str.create("%LEVEL_NOT_AVAILABLE%");
        private static readonly Str LEVEL_PLAYED_TIMES = Str.create("%LEVEL_PLAYED_TIMES%");
        private static readonly Str best_time_with_value = Str.create("%best_time_with_value%");

        private TextObjectTMP myLabel;
        /// <summary>
        /// Resting y values captured at creation; setBackSizeAndTextPosition restores them on every
        /// show.
        /// </summary>
        private float myLabelY0;

        protected TextObjectTMP myText;
        private float myTextY0;

        protected Multiline myMultilineBack;

        /// <summary>
        /// Captured once so each show can reset scale that an interrupted tween left behind.
        /// </summary>
        private Vector3 myLocalScale;

        /// <summary>
        /// Deferred so the text reflects gameplay mode and progress at show time, not at setTexts
        /// time.
        /// </summary>
        protected VoidDelegate myUpdateTextsDelegate;

        private ITween myShowTween1;
        private ITween myShowTween2;

        private FunctionJob myHidePopupJob;
        private FunctionJob myShowPopupJob;


        protected override void onCreated()
        {
            base.onCreated();

            myLabel = getChildByName<TextObjectTMP>("Label");
            if (myLabel != null)
            {
                myLabelY0 = myLabel.transform.localPosition.y;
            }
            myText = getChildByName<TextObjectTMP>("Text");
            if (myText != null)
            {
                myTextY0 = myText.transform.localPosition.y;
            }
            myMultilineBack = getChildByName<Multiline>("MultilineBack");

            myLocalScale = getGameObject().transform.localScale;

            // Stops pending jobs and tweens so no callback touches the destroyed window.
            addDestroyHandler(
                delegate
                {
                    cancelJobs();
                    destroyTweens();
                }
            );
        }

        /// <summary>
        /// A non-forced hide waits mapInfoPopupHideTimeout. A showPopup in that window cancels it,
        /// so moving between items does not flicker.
        /// </summary>
        public void hidePopup(bool forcedHide = false)
        {
            cancelJobs();
            if (forcedHide)
            {
                hideNow();
            }
            else
            {
                myHidePopupJob = Core.jobProcessor.queueJob(DraculaSourcesConstants.mapInfoPopupHideTimeout,
                    delegate
                    {
                        hideNow();
                    }, "HidePopupJob");
            }
        }

        public void showPopup(Vector3 position)
        {
            cancelJobs();
            myShowPopupJob = Core.jobProcessor.queueJob(DraculaSourcesConstants.mapInfoPopupShowTimeout,
                delegate
                {
                    // Forces a hide and clears this job's own reference before rebuilding, so the
                    // popup always starts from a hidden state.
                    hidePopup(true);
                    destroyTweens();
                    var gameObject = getGameObject();
                    gameObject.transform.localScale = myLocalScale;

                    if (myUpdateTextsDelegate != null)
                        myUpdateTextsDelegate();

                    setBackSizeAndTextPosition();
                    // Clamping works on a center point using the window size. The transform is
                    // then shifted by half the size; for example, width 4 at clamped x 10 puts it
                    // at x 8.
                    float x = CameraUtils.getClampedX(position.x + getOffsetX(), myMultilineBack.getWindowWidth());
                    float y = CameraUtils.getClampedY(position.y + myMultilineBack.getWindowHeight() / 2f + getOffsetY(), myMultilineBack.getWindowHeight());
                    gameObject.transform.position = new Vector3(x - myMultilineBack.getWindowWidth() / 2f,
                        y + myMultilineBack.getWindowHeight() / 2f,
                        gameObject.transform.position.z);

                    showNow();

                    myShowTween1 = TweenEffects.showPopupScaleTween(gameObject, false);
                    TweenEngine.addTween(myShowTween1);
                    myShowTween2 = TweenEffects.showPopupJumpTween(gameObject, false);
                    TweenEngine.addTween(myShowTween2);

                }, "ShowPopupJob");
        }

        public void setTexts(int levelNumber)
        {
            // levelNumber is captured by the delegate; a later setTexts call replaces it.
            myUpdateTextsDelegate = delegate
            {
                string gameplayMode = Core.getCurrentGameplayMode();

                myLabel.setText("%LEVEL_NUMBER%", levelNumber.ToString());

                var levelText = Core.locale.get(LEVEL_NOT_AVAILABLE);
                // Levels up to the first unpassed one show a play count, and later levels say not
                // available. Debug plus cheat mode unlocks all levels.
                if (levelNumber <= LogicHelper.getFirstNotPassedLevel() || (SystemConstants.DebugMode && SystemConstants.CheatMode))
                {
                    // Keys are built from the mode and level; for example, mode normal and level 5
                    // give normal_PLAY_TIMES_LEVEL_5.
                    int playTimes = Core.userProfile.getInt(gameplayMode + "_PLAY_TIMES_LEVEL_" + levelNumber);
                    levelText = string.Format(Core.locale.get(LEVEL_PLAYED_TIMES),
                        SystemConstants.UseDigitGrouping ?
                            StringUtils.formatNumber(playTimes, Core.locale.get(DraculaStrings.str_digitGroupingSymbolKey))
                            : playTimes.ToString());

                    if (Core.isCurrentGameModeWithTime())
                    {
                        string bestTime = Core.userProfile
                            .getInt(gameplayMode + "_BEST_TIME_LEVEL_" + levelNumber)
                            .millisecondsToTimeString();
                        // Timed modes append the best time for the level on its own line.
                        levelText += "\n" + string.Format(Core.locale.get(best_time_with_value), bestTime);
                    }
                }

                myText.setTextAsIs(levelText);
            };
        }

        protected virtual float getOffsetX()
        {
            return 0f;
        }

        protected virtual float getOffsetY()
        {
            return DraculaSourcesConstants.mapInfoPopupOffsetY;
        }

        private void destroyTweens()
        {
            if (myShowTween1 != null)
                myShowTween1.destroy();
            if (myShowTween2 != null)
                myShowTween2.destroy();
        }

        /// <summary>
        /// References are nulled so later calls skip jobs that were already cancelled.
        /// </summary>
        private void cancelJobs()
        {
            if (myHidePopupJob != null)
            {
                Core.jobProcessor.cancelJob(myHidePopupJob);
                myHidePopupJob = null;
            }
            if (myShowPopupJob != null)
            {
                Core.jobProcessor.cancelJob(myShowPopupJob);
                myShowPopupJob = null;
            }
        }

        protected virtual void setBackSizeAndTextPosition()
        {
            // Part 2 width is the wider text bound minus 1.08, not below 0. A 3.0 label and a 4.5
            // text give 3.42. Height is the two text heights minus 0.42, also not below 0.
            float maxWidth = Mathf.Max(0f, myLabel.getBounds().size.x - 1.08f);
            maxWidth = Mathf.Max(maxWidth, myText.getBounds().size.x - 1.08f);
            myMultilineBack.setPartWidth(2, maxWidth);
            myMultilineBack.setPartHeight(2,
                Mathf.Max(myLabel.getTextHeight() + myText.getTextHeight() - 0.42f, 0f));

            // Applied before the window width is read below, so the texts center on the new size.
            myMultilineBack.applyModifications();

            // Both texts are centered horizontally at half the background width, and their y is
            // reset to the value captured at creation.
            myLabel.transform.localPosition = myLabel.transform.localPosition.SetX(
                myMultilineBack.getWindowWidth() / 2f).SetY(myLabelY0);
            myText.transform.localPosition = myText.transform.localPosition.SetX(
                myMultilineBack.getWindowWidth() / 2f).SetY(myTextY0);
        }
    }
}
