/*
 * Builds the main menu. On creation it fires a mainMenuWindowCreated event and refreshes the
 * greeting whenever the player changes. It wires an optional exit button to a confirmation box
 * that quits, and sets up three gameplay-mode buttons. All mode buttons share one static tooltip
 * window. That tooltip is created only while the static field is null and then parked, so later
 * menus reuse it. Hovering a mode button shows its description; picking a mode sets it and
 * disables every mode button.
 */
using System.Collections.Generic;
using ni;
using ni.@async;
using ni.core;
using ni.events;
using ni.game.based;
using ni.game.based.ui;
using ni.game.gameresources;
using ni.game.gameresources.events;
using ni.ui;
using ni.user;
using ni.utils.str;
namespace dracula.ui
{
    public class MainMenuWindowFabric : BaseObjectFabric<MainMenuWindow>
    {
        public MainMenuWindowFabric()
            : base(false, true)
        {
        }
    }

    public class MainMenuWindow : UIWindowBase
    {
        private NIButtonMesh myExitButton = null;
        /// <summary>
        /// Localized greeting template; setUserName puts the player name into its first format
        /// slot.
        /// </summary>
        private static readonly Str hello_player = Str.create("%hello_player%");
        private static readonly Str strDataWindows_ConfirmationBox0 = Str.create("Data/Windows/ConfirmationBox0");
        private static readonly Str strDataWindows_BonusButtonInfoPopup = Str.create("Data/Windows/BonusButtonInfoPopup");
        /// <summary>
        /// Static, so it persists across menu instances; every mode button of every menu drives
        /// this one tooltip.
        /// </summary>
        public static BonusButtonInfoPopup myGameplayModesTooltip = null;
        private List<NIButtonMesh> myPlayModeButtonList = new List<NIButtonMesh>();

        protected override void onCreated()
        {
            base.onCreated();

            Core.eventRouter.fireEvent(new ActionEvent("mainMenuWindowCreated"));

            listenEvents<ChangePlayerEvent>(delegate(ChangePlayerEvent evt)
            {
                setUserName(Core.userProfile.getCurrentPlayerName());
            });

            myExitButton = getChildByName<NIButtonMesh>("ExitButton");

            // The exit button is optional; without it no quit path is wired here.
            if (myExitButton != null)
            {
                myExitButton.addListener((btn) =>
                {
                    var confirmationWindow = Core.windowManager.openWindow<ConfirmationWindowMesh>(
                        strDataWindows_ConfirmationBox0, WindowType.System);

                    confirmationWindow.setFirstText("%EXIT_GAME?%");
                    confirmationWindow.setActionButtonText("%YES_BTN%");
                    confirmationWindow.setCancelButtonText("%NO_BTN%");
                    confirmationWindow.setActionDelegate(delegate
                    {
                        // Quitting happens only through the confirmation box's action button.
                        BaseBootManager.quit();
                    });
                });
            }

            initPlayModeButton("NormalModeButton", "%normal_mode_desc%", "normal");
            initPlayModeButton("CasualModeButton", "%casual_mode_desc%", "casual");
            initPlayModeButton("FreeModeButton", "%free_mode_desc%", "free");

            // Created once, offset from its anchor, and parked. Each new menu only force-hides it.
            if (myGameplayModesTooltip == null)
            {
                myGameplayModesTooltip = Core.windowManager.openWindow<BonusButtonInfoPopup>(strDataWindows_BonusButtonInfoPopup, WindowType.Tooltip);
                myGameplayModesTooltip.offsetX = 4f;
                myGameplayModesTooltip.offsetY = -0.6f;
                Core.park(myGameplayModesTooltip.transform);
            }
            myGameplayModesTooltip.hidePopup(true);
            // When the menu is destroyed, the tooltip is hidden without force, through the delayed
            // hide path, and not destroyed, so the next menu can reuse it.
            addDestroyHandler(
                delegate
                {
                    myGameplayModesTooltip.hidePopup();
                }
            );
        }

        /// <summary>
        /// buttonText is a localization key passed to the tooltip on hover. A missing button is
        /// skipped and never enters the lock list.
        /// </summary>
        private void initPlayModeButton(string buttonName, string buttonText, string gameplayMode)
        {
            var button = getChildByName<NIButtonMesh>(buttonName);
            if (button != null)
            {
                button.addListener((btn) =>
                {
                    Core.setGameplayMode(gameplayMode);

                    // Locking right after a choice stops a second mode from being picked. Clearing
                    // the hover-enter delegates keeps the tooltip from reappearing.
                    lockAllPlayModeButtons();
                    myGameplayModesTooltip.hidePopup(true);
                });
                button.addOnHoverEnterDelegate(delegate
                {
                    myGameplayModesTooltip.setTexts(buttonText);
                    myGameplayModesTooltip.showPopup(button.transform.position);
                });
                button.addOnHoverLeaveDelegate(delegate
                {
                    myGameplayModesTooltip.hidePopup();
                });
                myPlayModeButtonList.Add(button);
            }
        }

        private void lockAllPlayModeButtons()
        {
            for (int i = 0; i < myPlayModeButtonList.Count; i++)
            {
                myPlayModeButtonList[i].clearOnHoverEnterDelegate();
                myPlayModeButtonList[i].setEnabled(false);
            }
        }

        public void setUserName(string name)
        {
            // The name is prefixed with a white color tag and substituted into the localized
            // template.
            setTextAsIs("UserName", string.Format(Core.locale.get(hello_player), "<color=#FFFFFF>" + name));
        }

        /// <summary>
        /// Empty override, so the base logo placement is not applied to this window.
        /// </summary>
        protected override void setLogoPosition()
        {
        }
    }
}
