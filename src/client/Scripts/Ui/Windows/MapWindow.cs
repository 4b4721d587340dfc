/*
 * Runs the level-select map screen and a pause screen. MapWindow finds its child objects, places
 * panels by screen aspect, and centres a large background on the level to play. It then sets each
 * level button to current, open or locked. Static popups shared by all instances show level and
 * bonus info on hover. A shared flag lets only the first play click through and then disables
 * every button. Each frame the map scrolls toward a mouse held near the screen edge.
 * UIWindowPauseObject halts manuscripts and game time until closed, then raises
 * PauseWindowClosedEvent.
 */
#region

using ni;
using ni.@async;
using ni.camera;
using ni.events;
using ni.game.logic;
using ni.game.based;
using ni.game.based.ui;
using ni.game.based.text;
using ni.manuscript;
using ni.resources;
using ni.screen;
using ni.time;
using ni.ui;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

#endregion

namespace dracula.ui
{
    public class MapWindow : UIWindowBase
    {
        private const float SCROLL_MAX_SPEED = 1.0f;
        /// <summary>
        /// Half-width and half-height, in world units, of the central zone where the mouse causes
        /// no scrolling.
        /// </summary>
        private const float SCROLL_STILL_ZONE_X = 5.4f;
        private const float SCROLL_STILL_ZONE_Y = 3.6f;
        /// <summary>
        /// World-space size of the background map; initBack uses half of it to limit scrolling and
        /// initBorder uses it to scale the border.
        /// </summary>
        private const float BACK_MAP_SIZE_X = 25.6f;
        private const float BACK_MAP_SIZE_Y = 14.0f;

        private MeshAnimatorObject myBackMap;
        private MeshAnimatorObject myBonusBack4;

        private MeshAnimatorObject myLogo;
        private MeshAnimatorObject myBorder;

        private Multiline myButtonsBack0;

        private TextObjectTMP myInfoText;

        private bool myIsPlayButtonPressed;

        /// <summary>
        /// How far the map may move from centre on each axis; set by initBack and used as the clamp
        /// bound in setBackPosition.
        /// </summary>
        private float myAvailableBackOffsetX;
        private float myAvailableBackOffsetY;
        
        /// <summary>
        /// Static, so every MapWindow reuses the same popup; onCreated creates it only while it is
        /// null.
        /// </summary>
        private static MapInfoPopup myMapInfoPopup;
        public static BonusButtonInfoPopup myBonusButtonInfoPopup;
        private bool myIsBonusButtonInfoPopupShowEnabled = true;

        /// <summary>
        /// Last map position stored in hundredths of a unit, so small float drift does not count as
        /// movement.
        /// </summary>
        private int myLastBackPositionX;
        private int myLastBackPositionY;
        private bool isMapWasMoved;
        private bool isMapScrollLocked;
        private int myFirstNotPassedLevel;
        private static readonly Str PASSED_LEVELS = Str.create("%PASSED_LEVELS%");
        private static readonly Str strDataWindows_MapInfoPopup = Str.create("Data/Windows/MapInfoPopup");
        private static readonly Str strDataWindows_BonusButtonInfoPopup = Str.create("Data/Windows/BonusButtonInfoPopup");
  
        public MapWindow()
        {
        }

        protected override void onCreated()
        {
            // myLogo is assigned before base.onCreated, unlike the other children, because the
            // setLogoPosition override reads it.
            myLogo = getChildByName<MeshAnimatorObject>("Logo");
            
            base.onCreated();
            
            myBackMap = getChildByName<MeshAnimatorObject>("BackMap");
            myBonusBack4 = getChildByName<MeshAnimatorObject>("BonusBack4");
            myButtonsBack0 = getChildByName<Multiline>("ButtonsBack0");

            myBorder = getChildByName<MeshAnimatorObject>("Border");

            myInfoText = getChildByName<TextObjectTMP>("InfoText");
            
            setBonusPanelPosition();
            setBottomPanelPositionAndSize();

            if (myMapInfoPopup == null)
            {
                myMapInfoPopup = Core.windowManager.openWindow<MapInfoPopup>(strDataWindows_MapInfoPopup, WindowType.Tooltip);
                Core.park(myMapInfoPopup.transform);
            }
            // Hidden on every window creation, including when the popup was created earlier.
            myMapInfoPopup.hidePopup(true);

            if (myBonusButtonInfoPopup == null)
            {
                myBonusButtonInfoPopup = Core.windowManager.openWindow<BonusButtonInfoPopup>(strDataWindows_BonusButtonInfoPopup, WindowType.Tooltip);
                Core.park(myBonusButtonInfoPopup.transform);
            }
            myBonusButtonInfoPopup.hidePopup(true);

            myIsPlayButtonPressed = false;


            initBack();

            initBorder();

            // The localized template gets {0} = passed-level count, digit-grouped if enabled, and
            // {1} = total levels, using the extra-mode count in extra mode.
            var str = Core.locale.get(PASSED_LEVELS);
            var passedLevelsCount = SystemConstants.UseDigitGrouping
                ? StringUtils.formatNumber(LogicHelper.getPassedLevelsCount(), Core.locale.get(DraculaStrings.str_digitGroupingSymbolKey))
                : LogicHelper.getPassedLevelsCount().ToString();
            str = string.Format(str, passedLevelsCount,
                (LogicHelper.isExtraMode() ? SystemConstants.ExtraLevelsNumber : SystemConstants.LevelsNumber).ToString());
            myInfoText.setTextAsIs(str);
 
            //SEARCH: ADD_MORE_LEVELS
            myFirstNotPassedLevel = LogicHelper.getFirstNotPassedLevel();
            var self = LogicHelper.getLevelToPlay(); 
            // The level number comes from the name suffix, e.g. "PlayLevelButton12" gives 12;
            // buttons whose suffix does not give a positive number are left untouched.
            foreach (NIButtonMesh button in GetComponentsInChildren<NIButtonMesh>())
            {
                string buttonName = button.name;
                if (buttonName.StartsWith("PlayLevelButton"))
                {
                    button.setBlockRepeatedClick(true);
                    string levelNum = buttonName.Substring("PlayLevelButton".Length);
                    int num = 0;
                    NIMathUtils.TryParse(levelNum, out num);
                    if (num > 0)
                    {
                        // Three states: the level to play gets the mapico2 mesh and hides its
                        // number text; levels up to the first unpassed one, or every level when
                        // both debug and cheat mode are on, show stars; all later levels are
                        // disabled, shown as mapico1 with no stars or number.
                        if (num == self)
                        {
                            button.setMesh(Str.create("mapico2"));
                            setStars(button, num);
                            hideLevelNumText(num);
                        }
                        else if (num <= myFirstNotPassedLevel || SystemConstants.DebugMode && SystemConstants.CheatMode)
                        {
                            setStars(button, num);
                        }
                        else
                        {
                            button.setMesh(Str.create("mapico1"));
                            button.setEnabled(false);
                            hideStars(button);
                            hideLevelNumText(num);
                        }
                        // Only the first level click across the window goes through: it sets the
                        // flag and locks every button. Any later click that still arrives blanks
                        // that button's BUTTON_ACTION.
                        button.addListener(delegate(NIButtonBaseMesh btn)
                        {           
                            if (myIsPlayButtonPressed)
                            {
                                button.BUTTON_ACTION = string.Empty;
                            }
                            else
                            {
                                myIsPlayButtonPressed = true;
                                lockAllButtons();   
                            }
                        });

                        // num is captured per button, so each hover shows that button's level
                        // texts at the button's position, unless a play press has already
                        // happened.
                        button.addOnHoverEnterDelegate(delegate()
                        { 
                            if (!myIsPlayButtonPressed)
                            {
                                myMapInfoPopup.setTexts(num);
                                myMapInfoPopup.showPopup(button.transform.position);
                            }
                            else
                            {
                                myMapInfoPopup.hidePopup(true);
                            }
                        });

                        button.addOnHoverLeaveDelegate(delegate()
                        {
                            myMapInfoPopup.hidePopup();
                        });

                    }

                }
            }

            // Each bonus button unlocks once the first unpassed level is above its threshold; e.g.
            // BonusButton2 needs myFirstNotPassedLevel of 26 or more.
            initBonusButton("BonusButton0", "%mirrorpart0%", 13);
            initBonusButton("BonusButton1", "%mirrorpart1%", 19);
            initBonusButton("BonusButton2", "%mirrorpart2%", 25);
            initBonusButton("BonusButton3", "%mirrorpart3%", 42);
            initBonusButton("BonusButton4", "%mirrorpart4%", 49);
            
            NIButtonMesh playButton = getChildByName<NIButtonMesh>("PlayButton");
            if (playButton != null)
            {
                // Starts the first unpassed standard level, capped at 50; e.g. 57 plays "50", and
                // 12 plays "12".
                playButton.addListener(btn =>
                {
                    if (!myIsPlayButtonPressed)
                    {
                        myIsPlayButtonPressed = true;
                        lockAllButtons();
                        int firstNotPassedStandardLevel = LogicHelper.getFirstNotPassedStandardLevel();
                        if (firstNotPassedStandardLevel > 50) //SEARCH: ADD_MORE_LEVELS
                        {
                            (Core.getBootManager() as DraculaBootManager).playLevel("50");
                        }
                        else
                        {
                            (Core.getBootManager() as DraculaBootManager).playLevel(firstNotPassedStandardLevel.ToString());
                        }
                    }
                });
            }
 
            // Outside debug mode this hides buttons numbered above LevelsNumber, stopping at the
            // first missing name; in debug mode the condition is false at once, so nothing is
            // hidden.
            for (int i = SystemConstants.LevelsNumber+1; !SystemConstants.DebugMode; i++) 
            { 
                NIButtonMesh playLevelButton = getChildByName<NIButtonMesh>("PlayLevelButton" + i); 
                if (playLevelButton != null) 
                { 
                    playLevelButton.setActive(false); 
                } 
                else
                {
                    break; 
                }
            }

            CalcVarBase tutorialVar = Core.logicManager.getVariable(SystemStrings.str_IsTutorialActive);
            // A positive tutorial value hides both popups and blocks bonus popups; zero or below
            // allows them again. The id is kept so the destroy handler can remove this listener.
            ulong tutorialVarListenerId = tutorialVar.addValueListener(
                delegate (CalcVarBase calcVar, System.IComparable oldValue, System.IComparable newValue)
                {
                    float visibleSec = TypeConvert.asFloat(newValue);
                    if (visibleSec > (float)0)
                    {
                        myMapInfoPopup.hidePopup(true);
                        myBonusButtonInfoPopup.hidePopup(true);
                        myIsBonusButtonInfoPopupShowEnabled = false;
                    }
                    else
                    {
                        myIsBonusButtonInfoPopupShowEnabled = true;
                    }
                }
            );
                
            // The popups are static and outlive this window, so they are hidden here and the
            // tutorial listener is detached.
            addDestroyHandler(new HookHandler(delegate()
                {
                    myMapInfoPopup.hidePopup(true);
                    myBonusButtonInfoPopup.hidePopup(true);
                    tutorialVar.removeValueListener(tutorialVarListenerId);
                })
            );

            // The map sound is skipped only when the profile records entry from the lobby.
            if (Core.userProfile.getString("LAST_MAP_ENTER_ACTION") != "GOTO_MAP_FROM_LOBBY")
            {
                Core.audioManager.playSound("map_play");
            }
        }

        /// <summary>
        /// buttonText is passed to the bonus popup's setTexts. A locked button gets the defiicons
        /// mesh and no info popup. The scroll-lock delegates are added either way, so hovering any
        /// bonus button freezes edge scrolling.
        /// </summary>
        private void initBonusButton(string buttonName, string buttonText, int showAfterLevel)
        {
            NIButtonMesh bonusButton = myBonusBack4.getChildByName<NIButtonMesh>(buttonName);
            if (myFirstNotPassedLevel > showAfterLevel || SystemConstants.DebugMode)
            {
                bonusButton.addOnHoverEnterDelegate(delegate()
                { 
                    if (myIsBonusButtonInfoPopupShowEnabled)
                    { 
                        myBonusButtonInfoPopup.setTexts(buttonText);
                        myBonusButtonInfoPopup.showPopup(bonusButton.transform.position);
                    }
                });

                bonusButton.addOnHoverLeaveDelegate(delegate()
                {
                    myBonusButtonInfoPopup.hidePopup();
                });
            }
            else
            {
                bonusButton.setMesh(Str.create("defiicons"));
            }

            bonusButton.addOnHoverEnterDelegate(delegate()
            {
                isMapScrollLocked = true;
            });
            bonusButton.addOnHoverLeaveDelegate(delegate()
            {
                isMapScrollLocked = false;
            });
        }

        private void setStars(NIButtonBaseMesh button, int levelNum)
        {
            // The star count is read from a profile key built as mode + "_STARS_LEVEL_" + level
            // and is used directly as the starsIcon frame index.
            int numStars = Core.userProfile.getInt(Core.getCurrentGameplayMode()+"_STARS_LEVEL_" + levelNum);
            MeshAnimatorObject starsIcon = button.getChildByName<MeshAnimatorObject>("starsIcon");
            starsIcon.setFrame(numStars);
        }   
       
        private void hideStars(NIButtonBaseMesh button)
        {
            MeshAnimatorObject starsIcon = button.getChildByName<MeshAnimatorObject>("starsIcon");
            starsIcon.setActive(false);
        }

        private void hideLevelNumText(int levelNum)
        {
            TextObjectTMP playLevelText = getChildByName<TextObjectTMP>("PlayLevelText" + levelNum);
            playLevelText.setActive(false);
        }

        /// <summary>
        /// Clearing hover-enter delegates stops further popups after a press; hover-leave delegates
        /// stay, so open popups can still close.
        /// </summary>
        private void lockAllButtons()
        {
            foreach (NIButtonMesh button in GetComponentsInChildren<NIButtonMesh>())
            {
                button.setEnabled(false);
                button.clearOnHoverEnterDelegate();
            }
        }

        private void setBonusPanelPosition()
        {
            if (myBonusBack4 != null)
            {
                // dist rises linearly from 1.07 at 4:3 to 1.98 at 16:9 and is clamped outside that
                // range; an aspect halfway between gives about 1.525. The panel sits that far
                // inside the 21:9 right edge.
                float dist = Mathf.Clamp(1.07f + 0.91f * (CameraUtils.getAspect() - CameraUtils.ASPECT_4_BY_3) / (CameraUtils.ASPECT_16_BY_9 - CameraUtils.ASPECT_4_BY_3),
                    1.07f,
                    1.98f);

                myBonusBack4.transform.position = myBonusBack4.transform.position.SetX(CameraUtils.getMaxX21x9() - dist);
            }
        }
        
        protected override void setLogoPosition()
        {
            if (myLogo != null)
            {
                // Same interpolation for the logo, from 2.58 at 4:3 to 3.88 at 16:9, measured
                // inward from the 21:9 left edge.
                float dist = Mathf.Clamp(2.58f + 1.3f * (CameraUtils.getAspect() - CameraUtils.ASPECT_4_BY_3) / (CameraUtils.ASPECT_16_BY_9 - CameraUtils.ASPECT_4_BY_3),
                    2.58f,
                    3.88f);

                myLogo.transform.position = myLogo.transform.position.SetX(CameraUtils.getMinX21x9() + dist);
            }
        }

        private void setBottomPanelPositionAndSize()
        {
            if (myButtonsBack0 != null)
            {
                // Width of part 2 of the bottom panel; e.g. getMaxX16x9 = 8 gives (8 - 5.6) * 2 +
                // 1.92 = 6.72.
                float additionWidth21x9 = (CameraUtils.getMaxX16x9() - 1.68f - 3.92f) * 2 + 1.92f;
                myButtonsBack0.setPartWidth(2, additionWidth21x9);

                // Applied before getWindowWidth is read, so the width used for centring includes
                // the new part.
                myButtonsBack0.applyModifications();
                
                // Shifting left by half the width centres the panel on x = 0.
                myButtonsBack0.transform.position = myButtonsBack0.transform.position.SetX(-myButtonsBack0.getWindowWidth() / 2f);
            }

            if (myInfoText != null)
            {
                // Places the info text at the panel's horizontal middle in local space.
                myInfoText.transform.localPosition = myInfoText.transform.localPosition.SetX(myButtonsBack0.getWindowWidth() / 2f);
            }
        }

        protected override void onChangeScreenSize(ChangeScreenSizeEvent evt)
        {
            base.onChangeScreenSize(evt);

            setBonusPanelPosition();
            setBottomPanelPositionAndSize();

            // initBack recomputes the scroll limits for the new size and re-centres the map on the
            // level to play, discarding any scroll.
            initBack();

            initBorder();
        }

        protected override void onUpdateEvent()
        {
            updateMapScroll();

            // The level popup would stay at a stale position, so it is hidden in any frame the map
            // moved.
            if (isMapWasMoved)
            {
                if (myMapInfoPopup.isActive())
                {
                    myMapInfoPopup.hidePopup(true);
                }
            }
        }

        /// <summary>
        /// Edge scrolling: speed grows with distance past the still zone, and the map moves
        /// opposite the mouse, bringing that side into view. E.g. mouse x = 7.4 moves it left by
        /// 2.0 units per second. It does nothing while the window cannot take events or a bonus
        /// button is hovered.
        /// </summary>
        private void updateMapScroll()
        {
            if (!Core.windowManager.isWindowAccessibleForEvents(this) || isMapScrollLocked)
            {
                return;
            }

            float mouseX = Core.mainCamera.ScreenToWorldPoint(Input.mousePosition).x;
            float mouseY = Core.mainCamera.ScreenToWorldPoint(Input.mousePosition).y;

            float nextBackPosX = myBackMap.transform.position.x;
            float nextBackPosY = myBackMap.transform.position.y;

            if (mouseX > SCROLL_STILL_ZONE_X)
            {
                float deltaSpeed = (mouseX - SCROLL_STILL_ZONE_X) * Time.deltaTime * SCROLL_MAX_SPEED;
                nextBackPosX -= deltaSpeed;
            }
            else if (-SCROLL_STILL_ZONE_X > mouseX)
            {
                float deltaSpeed = (-mouseX - SCROLL_STILL_ZONE_X) * Time.deltaTime * SCROLL_MAX_SPEED;
                nextBackPosX += deltaSpeed;
            }

            if (mouseY > SCROLL_STILL_ZONE_Y)
            {
                float deltaSpeed = (mouseY - SCROLL_STILL_ZONE_Y) * Time.deltaTime * SCROLL_MAX_SPEED;
                nextBackPosY -= deltaSpeed;
            }
            else if (-SCROLL_STILL_ZONE_Y > mouseY)
            {
                float deltaSpeed = (-mouseY - SCROLL_STILL_ZONE_Y) * Time.deltaTime * SCROLL_MAX_SPEED;
                nextBackPosY += deltaSpeed;
            }

            setBackPosition(nextBackPosX, nextBackPosY);
        }

        private void initBack()
        {
            // Allowed offset is half the map minus the visible half-extent, e.g. 12.8 - 9.6 = 3.2
            // per side; a view wider than the map clamps to 0, which disables scrolling on that
            // axis.
            myAvailableBackOffsetX = Mathf.Clamp(BACK_MAP_SIZE_X / 2 - CameraUtils.getMaxX21x9(), 0, BACK_MAP_SIZE_X / 2);
            myAvailableBackOffsetY = Mathf.Clamp(BACK_MAP_SIZE_Y / 2 - CameraUtils.getMaxY(), 0, BACK_MAP_SIZE_Y / 2);
            
            int levelToPlay = LogicHelper.getLevelToPlay();
            NIButtonMesh levelToPlayButton = getChildByName<NIButtonMesh>("PlayLevelButton" + levelToPlay);
            if (levelToPlayButton != null)
            {
                // Negating the button's local position brings that level to screen centre, subject
                // to the clamp in setBackPosition.
                setBackPosition(-levelToPlayButton.transform.localPosition.x, -levelToPlayButton.transform.localPosition.y);
            }
            else
            {
                setBackPosition(0,0);
            }
        }

        private void initBorder()
        {
            // 25.6 * 0.375 = 9.6, so the border's x scale is 1 when the 21:9 half-width is 9.6 and
            // grows in proportion.
            myBorder.transform.localScale = myBorder.transform.localScale.SetX(CameraUtils.getMaxX21x9() / (BACK_MAP_SIZE_X * 0.375f));
        }

        private void setBackPosition(float newX, float newY)
        {
            newX = Mathf.Clamp(newX, -myAvailableBackOffsetX, myAvailableBackOffsetX);
            newY = Mathf.Clamp(newY, -myAvailableBackOffsetY, myAvailableBackOffsetY);
            myBackMap.transform.position = myBackMap.transform.position.SetX(newX).SetY(newY);
            // Movement is compared in truncated hundredths, e.g. 1.234 becomes 123, so changes
            // under 0.01 do not count.
            isMapWasMoved = (int) (newX * 100) != myLastBackPositionX || (int) (newY * 100) != myLastBackPositionY;
            myLastBackPositionX = (int) (newX * 100);
            myLastBackPositionY = (int) (newY * 100);
        }
    }

    /// <summary>
    /// Pause screen: it marks the level inactive and blocks manuscript execution while open, and
    /// pauses time from a delayed job.
    /// </summary>
    public class UIWindowPauseObject : UIWindowBase
    {
        private bool myIsClosed;

        protected override void onCreated()
        {
            base.onCreated();
            LevelManager.InLevel = false;

            ManuscriptEngine.allowExecution(false);

            // The job checks myIsClosed, so a window closed before it runs does not leave time
            // paused.
            Core.jobProcessor.queueJob(100, delegate ()
            {
                if (!myIsClosed)
                {
                    TimeManager.setPause(true);
                }
            }, "pause");

            NIButtonMesh guideButton = getChildByName<NIButtonMesh>("Guide");
            if (guideButton != null)
            {
                guideButton.addListener(delegate (NIButtonBaseMesh evt)
                {
                });
            }
            
            NIButtonMesh continueButton = getChildByName<NIButtonMesh>("ContinueButton");
            if (continueButton != null)
            {
                continueButton.addListener(delegate (NIButtonBaseMesh evt)
                {
                    closeWindow();
                });
            }

            // Manuscript execution is re-enabled whenever the window is destroyed, however it
            // closes.
            addDestroyHandler(new HookHandler(() =>
            {
                ManuscriptEngine.allowExecution(true);
            }));
        }
        
        /// <summary>
        /// Unpauses and destroys the window, then queues the event with delay 0 so it is fired from
        /// the job processor, not inside this call.
        /// </summary>
        private void closeWindow()
        {
            myIsClosed = true;
            TimeManager.setPause(false);
            
            destroy();
            
            Core.jobProcessor.queueJob(0, delegate ()
            {
                Core.eventRouter.fireEvent(new PauseWindowClosedEvent());
            }, "FirePauseWindowClosedEventJob");
        }
    }

    /// <summary>
    /// Carries no data; it only signals that the pause window has closed.
    /// </summary>
    public class PauseWindowClosedEvent : AbstractEvent
    {
        
    }
}
