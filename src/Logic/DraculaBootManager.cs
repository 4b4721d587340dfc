/*
 * Boots the game and wires its level flow: it registers features, actions, enumerations, window
 * factories and event listeners, and then drives per-frame timing and input. The startup order is
 * onStartBeginProcess, then onStartEndProcess, which calls initGameLogic before initGUI, so the
 * listeners exist before any level loads. Loading a level plays its foreword, then pauses the game
 * until the first click outside any window. Completing a level runs fireworks, saves stars, times
 * and achievements on the async processor, then shows the win popup after a delay. The static
 * hooks arrangeIndicators and unbindHandler attach and remove the bobbing indicators above
 * entities when a descriptor binds or unbinds.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ni;
using ni.core;
using ni.async;
using ni.animation.mesh;
using ni.camera;
using ni.ee;
using ni.ee.components;
using ni.events;
using ni.game.based;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.leveleditor;
using ni.time;
using ni.tween;
using ni.tween.ease;
using ni.ui;
using ni.user;
using ni.utils.calc;
using ni.utils.debug;
using ni.utils.material;
using ni.utils.math;
using ni.utils.mesh;
using AchieveManager = ni.game.achievements.AchieveManager;
using CraftRecipeOpenEvent = ni.game.logic.craft.CraftRecipeOpenEvent;
using ActionEvent = ni.game.gameresources.events.ActionEvent;
using ResourceSetEvent = ni.game.gameresources.events.ResourceSetEvent;
using Str = ni.utils.str.Str;
using dracula.ai;


namespace dracula
{
    /// <summary>
    /// BootManager for the game.
    /// Starts a Level and puts the UI in the front.
    /// </summary>
    public class DraculaBootManager:BaseBootManager 
    {
        /// <summary>
        /// Static so that other code can reach the level HUD without a manager instance; it is
        /// created hidden in initGameLogic and shown through showUI.
        /// </summary>
        public static dracula.ui.LevelMainUIWindow myLevelMainUIWindow;
		/// <summary>
		/// Opened once in initGameLogic and parked; pausing and finishing a level cancel any
		/// pending achievement toast through it.
		/// </summary>
		private dracula.ui.AchieveFoundWindow myAchieveFoundTooltip;
		/// <summary>
		/// Holds the last win popup so that a new level completion destroys the previous one before
		/// opening another.
		/// </summary>
		public dracula.ui.LevelWinPopup myLevelWinPopup;
		
		/// <summary>
		/// True while a freshly started level waits for the player's first click; processShortcuts
		/// clears it and unpauses, and the level-start job sets it again and pauses.
		/// </summary>
		public static bool myWaitForFirstClick = true;

        /// <summary>
        /// Names of logic variables shared with level scripts: levelTime accumulates milliseconds
        /// in Update, mouseclick counts clicks, and the last-level values are written when a level
        /// completes.
        /// </summary>
        private static readonly Str strMouseClick = Str.create("mouseclick");
		private static readonly Str strLastLevelTime = Str.create("lastLevelTime");
		private static readonly Str strLevelTime = Str.create("levelTime");
		private static readonly Str strLastLevelStars = Str.create("lastLevelStars");
		private static readonly Str strLastLevelBestTime = Str.create("lastLevelBestTime");
		private static readonly Str strRitualReady = Str.create("ritual.ready");
		private static readonly Str strMaxstarAllLevels = Str.create("maxstar.alllevels");
		private static readonly Str strMouseclickDelay15 = Str.create("mouseclickDelay15");

        private static readonly Str str_buildingIndicatorUpdateJob = Str.create("buildingIndicatorUpdateJob");
        private static readonly Str str_buildingIndicator = Str.create("buildingIndicator");
        private static readonly Str str_indicator = Str.create("indicator");
        private static readonly Str str_run0 = Str.create("run0");
        private static readonly Str str_housebuildready = Str.create("housebuildready");
        private static readonly Str str_houseupgradeready = Str.create("houseupgradeready");


				private static readonly Str strDataWindows_ConfirmationBox0 = Str.create("Data/Windows/ConfirmationBox0");
				private static readonly Str strDataWindows_PauseGameBox = Str.create("Data/Windows/PauseGameBox");
				private static readonly Str strDataWindows_PauseGameBoxStandard = Str.create("Data/Windows/PauseGameBoxStandard");
				private static readonly Str strDataWindows_options = Str.create("Data/Windows/options");
				private static readonly Str strDataWindows_achieves = Str.create("Data/Windows/achieves");
				private static readonly Str strDataWindows_AchieveFound = Str.create("Data/Windows/AchieveFound");
				private static readonly Str strDataWindows_LevelWinPopup = Str.create("Data/Windows/LevelWinPopup");
				private static readonly Str strDataWindows_authors = Str.create("Data/Windows/authors");
				private static readonly Str strDataWindows_changePlayerWindow = Str.create("Data/Windows/changePlayerWindow");
				private static readonly Str strDataWindows_mainMenuStandard = Str.create("Data/Windows/mainMenuStandard");
				private static readonly Str strDataWindows_map = Str.create("Data/Windows/map");

				
        private ni.game.based.BaseObject myScreenBordersHolder;

        private dracula.ui.UIWindowPauseObject myPauseWindow;

		
	    /// <summary>
	    /// Realtime of the last mouse click in seconds; it stays -1 until the first click, which
	    /// keeps the idle counter in Update from running before then.
	    /// </summary>
	    private float myLastMouseClickTime = -1;

        protected override void onProcessDataModel(DataModel model) {
            
        }

		/// <summary>
		/// Supplies the game-specific data model to the base boot manager.
		/// </summary>
		protected override DataModel createDataModel() {
			return new DraculaGameDataModel();
		}

        /// <summary>
        /// Null-checked because a toggle can arrive before initGameLogic has created the HUD.
        /// </summary>
        public override void toggleShowUI()
        {
            if (myLevelMainUIWindow != null)
            {
                myLevelMainUIWindow.toggleShowUI();
            }
        }

        public override void showUI(bool isShow)
        {
            // The HUD is kept hidden in editor mode whatever the caller asks.
            myLevelMainUIWindow.showUI(Core.EDITOR_MODE == false && isShow);
        }
		
		/// <summary>
		/// Runs first in startup, before any level or window logic, so the feature and action
		/// factories are registered before descriptors that reference them are processed.
		/// </summary>
		protected override void onStartBeginProcess() {

            FeatureFabric.registerFeatureFabric(Str.create("workCompleted"), delegate { return new dracula.logic.WorkCompletedFeature(); });

            ActionFabric.registerAction(Str.create("setSelectorByName"), new SetSelectorByObjName());
            ActionFabric.registerAction(Str.create("fireResourceAddedEvent"), new FireResourceAddedEvent());


            // With vsync enabled the frame cap is set to -1, which leaves the frame rate to the
            // platform default; with vsync off the configured target frame rate applies.
            QualitySettings.vSyncCount = SystemConstants.vSyncCount;

            if (SystemConstants.vSyncCount == 0)
            {
                Application.targetFrameRate = SystemConstants.TargetFrameRate;
            }
            else
            {
                Application.targetFrameRate = -1;
            }


            // The AI initialises here, before onStartEndProcess sets up game logic that creates
            // units.
            DraculaAI.initAI();


		}

		/// <summary>
		/// Runs after onStartBeginProcess; initGameLogic must precede initGUI and started() because
		/// it creates the HUD and registers the listeners that later events rely on.
		/// </summary>
		protected override void onStartEndProcess() {
			
            Core.cursorManager.readCursorTextures(DraculaCursorNames.getCursorNames());

            Core.cursorManager.setCursor(0);

	

		    // Registers the three gameplay modes; the flag passed with each mode is true for
		    // normal and casual and false for free.
		    Core.registerGameMode("normal", true);
			Core.registerGameMode("casual", true);
			Core.registerGameMode("free", false);

			initGameLogic();
			
		    initGUI();

		    started();
					
			Core.levelManager.setLevelObjectType(typeof(dracula.DraculaLevel));

            // Every window load starts an unshading tween; only the standard main menu also gets
            // player selection and fading.
            Core.eventRouter.registerListener<UIWindowLoadedEvent>(delegate(UIWindowLoadedEvent e)
            {
                Core.levelManager.createUnshadingTween(0.5f);

                if (e.windowPath == strDataWindows_mainMenuStandard) {
                    onMainMenuLoaded(e.windowObject);
                    Core.levelManager.fadingOn();
                }
            }, false);

            if (SystemConstants.DebugMode && SystemConstants.CheatMode) {
                CheatManager.init();
            }

            
            Core.levelManager.setLevelObjectType(typeof(dracula.DraculaLevel));

            // For objects named botanist the run0 sequence is registered again under idle0, so
            // idle requests play the run animation.
            MeshAnimator.registerMeshAnimatorPatch(Str.create("botanist"), delegate(Str objectName, MeshAnimator meshAnimator) {

                var animatorImpl = meshAnimator as MeshAnimatorImpl;

                var seq = animatorImpl.getSequence(str_run0);
                animatorImpl._sys_addSequence(SystemStrings.str_idle0, seq);

            });

            // Forces the camera clear colour to be fully opaque while keeping its RGB.
            var backgroundColor = Core.mainCamera.backgroundColor;
            backgroundColor.a = 1f;
            Core.mainCamera.backgroundColor = backgroundColor;
		}

        /// <summary>
        /// Runs at the start of every Update; it ignores clicks outside a level, clicks while the
        /// level object does not accept events, and clicks on any collider that belongs to a
        /// window.
        /// </summary>
        private void processShortcuts()
        {
            if (LevelManager.InLevel == false) {
                return;
            }

            var levelObject = LevelObject.getLevelObject();
            if (levelObject == null) {
                return;
            }

            if (Core.windowManager.isWindowAccessibleForEvents(levelObject) == false) {
                return;
            }

            // The loop climbs to the outermost window of the clicked collider; any parent window
            // at all means the click hit UI, so the first-click unpause is not consumed.
            if (Core.windowManager.isAnyClicked())
            {
                var col = Core.windowManager.getTopCollision().collider;
                if (col != null) {
                    var b = Core.windowManager.getRegisteredCollider(col);
                    if (b != null) {
                        var wnd = b.getParentWindow();
                        UIWindowBaseObject parentWnd = null;
                        while (wnd != null)
                        {
                            parentWnd = wnd;
                            wnd = wnd.getParentWindow();
                        }

                        if (parentWnd != null)
                        {
                            return;
                        }
                    }
                }
                

                // Only the first qualifying click acts: it clears the flag, broadcasts the change,
                // and queues the unpause with delay 100 on the job processor.
                if (myWaitForFirstClick)
                {
                    myWaitForFirstClick = false;
                    Core.eventRouter.fireEvent(new WaitForFirstClickChangedEvent(myWaitForFirstClick));

                    Core.jobProcessor.queueJob(100, delegate {
                        TimeManager.setPause(false);
                    }, "unpause");

                   
                }

            }
        }


		
		public void initGUI() {
        
            // Quality level 0 is applied along with its expensive settings.
            QualitySettings.SetQualityLevel(0, true);

		    
		}

        /// <summary>
        /// Installed as GameObjectDescriptorManager.unbindHook; it undoes what arrangeIndicators
        /// created for repair or upgrade buildings and, for every entity, removes the selector that
        /// SetSelectorByObjName registered.
        /// </summary>
        public static void unbindHandler(VersionedEntity entity, GameObjectDescriptor god)
        {
            bool bHouseForRepair;
            bool bHouseForUpgrade;
            dracula.DraculaLevel.isBuildingForRepairOrUpgrade(god.getName().String, out bHouseForRepair, out bHouseForUpgrade);

            if (bHouseForRepair || bHouseForUpgrade)
            {
                // The update job is found through the blackboard entry written by
                // arrangeIndicators; cancelling it and removing the key keeps the job from
                // touching the entity after unbind.
                var blackboardComponent = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
                var buildingIndicatorUpdateJob = blackboardComponent.myBlackboard[str_buildingIndicatorUpdateJob] as FunctionJob;
                Core.gameplayProcessor.cancelJob(buildingIndicatorUpdateJob);
                blackboardComponent.myBlackboard.Remove(str_buildingIndicatorUpdateJob);

                var animatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                var meshAnimator = animatorComponent.meshAnimator;
                var buildingIndicator = meshAnimator.getReferencePart(str_buildingIndicator);
                // The indicator is destroyed only while its object is still alive, which keeps an
                // indicator that is already gone from being destroyed a second time.
                if (buildingIndicator != null && buildingIndicator.getBaseObject().isAlive())
                {
                    meshAnimator.removeReferencePart(str_buildingIndicator);
                    buildingIndicator.getBaseObject().destroy();
                }
            }


            ObjectSelector.removeObjectSelector(SetSelectorByObjName.str_SetSelectorByObjName, entity);
            
        }

        /// <summary>
        /// Places an indicator in the level grid layer at z -70, with x shifted by xCorrector and y
        /// lowered by yCorrector, both rounded to two decimals. Example: position (1.234, 2.0) with
        /// yCorrector -0.3 gives (1.23, 2.3). When isMoving is true it also builds an endless
        /// up-and-down bob.
        /// </summary>
        private static void arrangeIndicator(VersionedEntity entity, MeshAnimator indicator, Vector3 indicatorsPosition, float xCorrector, float yCorrector, bool isMoving)
	    {
            var levelObject = LevelObject.getLevelObject();

            var indicatorX = NIMathUtils.roundXdigits(indicatorsPosition.x + xCorrector, 2);
            var indicatorY = NIMathUtils.roundXdigits(indicatorsPosition.y - yCorrector, 2);

            levelObject.getGridLayer().addChild(indicator.getBaseObject(), new Vector3(indicatorX, indicatorY, -70f));

            if (isMoving)
            {
                var pos = indicator.getBaseObject().transform.position;

                var pos1 = new Vector2(pos.x, pos.y);
                // The bob rises 0.16 units over 1.05 seconds with cubic ease and comes back the
                // same way; the chain repeats.
                var pos2 = new Vector2(pos.x, pos.y + 0.16f);


                var tween1 = TweenEffects.moveEffectXY(indicator.getBaseObject().transform.gameObject, pos1, pos2,
                    true, 1.05f, EaseCubic.easeInOut);
                var tween2 = TweenEffects.moveEffectXY(indicator.getBaseObject().transform.gameObject, pos2, pos1,
                    true, 1.05f, EaseCubic.easeInOut);

                var t = new TweenChain(
                    new ITween[]
                    {
                        tween1,
                        tween2
                    },
                    true
                    );
                t.repeatable(true);


                // The chain is handed to the tween engine only when debug mode is on and the
                // EnableMovingIndicators debug flag, which defaults to true, is set.
                if (SystemConstants.DebugMode && DebugConfig.getBool("EnableMovingIndicators", true))
                {
                    TweenEngine.addTween(t);
                }


                // The indicator's destroy handler destroys the tween, so the chain does not
                // outlive the indicator object.
                indicator.getBaseObject().addDestroyHandler(new HookHandler(() => t.destroy()), null);

                var tweenComponent = entity.getComponent<TweenComponent>(TweenComponent.index);

                // Entities without a TweenComponent still get the indicator; the tween is then
                // simply not registered under the indicator key.
                if (tweenComponent != null)
                {
                    entity.getComponent<TweenComponent>(TweenComponent.index).addTween(SystemStrings.str_indicator, t);
                }
            }
		}


        /// <summary>
        /// Installed as GameObjectDescriptorManager.bindHook. It computes the entity's scaled
        /// horizontal bounds, adds a build or upgrade indicator for repair or upgrade buildings,
        /// then positions any existing indicator reference part above the entity.
        /// </summary>
        public static void arrangeIndicators(VersionedEntity entity, GameObjectDescriptor god)
	    {
            var animatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            var meshAnimator = animatorComponent.meshAnimator;

            var bounds = meshAnimator.recalculateBounds();

            float boundsMinX;
            float boundsMaxX;

            var transformComponent = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            // A negative X scale mirrors the mesh, so min and max swap to keep boundsMinX no
            // greater than boundsMaxX. Example: bounds -1..3 with scale -2 give min -6 and max 2;
            // with scale 2 they give -2 and 6.
            if (transformComponent.getScaleX() > 0f)
            {
                boundsMinX = bounds.min.x * transformComponent.getScaleX();
                boundsMaxX = bounds.max.x * transformComponent.getScaleX();
            }
            else 
            {
                boundsMinX = bounds.max.x * transformComponent.getScaleX();
                boundsMaxX = bounds.min.x * transformComponent.getScaleX();
            }

		    bool bHouseForRepair;
			bool bHouseForUpgrade;
			DraculaLevel.isBuildingForRepairOrUpgrade(god.getName().String, out bHouseForRepair, out bHouseForUpgrade);

            if (bHouseForRepair || bHouseForUpgrade)
            {
                MeshAnimator buildingIndicator = null;
                var queueForWork = god.getFeature(SystemStrings.str_queueForWork);

                // An entity in idle0 gets the build-ready indicator; an upgradeable building that
                // is not in idle0 gets the upgrade indicator only when its queueForWork feature
                // has actions. Otherwise no indicator is created.
                if (meshAnimator.getCurrentSequenceName() == SystemStrings.str_idle0)
                {
                    buildingIndicator = MeshAnimator.createFromResource(str_housebuildready, true);
                }
                else if (bHouseForUpgrade && queueForWork.hasActions())
                {
                    buildingIndicator = MeshAnimator.createFromResource(str_houseupgradeready, true);
                }
                
                if (buildingIndicator != null)
                {
                    var indicatorScale = 0.6f;
                    buildingIndicator.getBaseObject().transform.localScale = new Vector3(indicatorScale, indicatorScale, indicatorScale);
                    buildingIndicator.setSequence(SystemStrings.str_idle0);
                    animatorComponent.meshAnimator.addReferencePart(str_buildingIndicator, buildingIndicator);

                    FunctionJob job = null;
                    // The job runs with delay 100 and cancels itself once the indicator dies.
                    // While the work queue can act it switches to idle1 and fires
                    // HouseBuildReadyEvent only on the switch from idle0, so the event is raised
                    // once per transition rather than on every tick.
                    job = Core.gameplayProcessor.queueJob(100,
                        delegate
                        {
                            if (buildingIndicator.getBaseObject().isAlive() == false)
                            {                            
                                Core.gameplayProcessor.cancelJob(job);
                                return;
                            }

                            if (queueForWork != null && queueForWork.canDoActions()) {                            
                                if (buildingIndicator.getCurrentSequenceName() == SystemStrings.str_idle0) {
                                    Core.eventRouter.fireEvent(new HouseBuildReadyEvent());
                                }
                                
                                buildingIndicator.setSequence(SystemStrings.str_idle1);
                            } else {

                                buildingIndicator.setSequence(SystemStrings.str_idle0);
                            }
                        }, "updateIndicator", true);


                    // The job is stored on the blackboard for unbindHandler, and the indicator's
                    // destroy handler also cancels it and clears the key, so either path stops it.
                    var bb = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
                    bb.myBlackboard[str_buildingIndicatorUpdateJob] = job;
                    buildingIndicator.getBaseObject().addDestroyHandler(new HookHandler(() =>
                    {
                        Core.gameplayProcessor.cancelJob(job);
                        bb.myBlackboard.Remove(str_buildingIndicatorUpdateJob);
                    }), null);

                   

                    var dot = DotsComponent.getDotForEntity(entity, str_buildingIndicator);
                    Vector3 indicatorsPosition;

                    if (dot == null) {
                        // Without a reference dot the indicator goes over the bounds centre, since
                        // max - (max - min)/2 equals (min + max)/2, at the top edge scaled by Y,
                        // plus the pivot. Example: scaled bounds -6..2 put it 2 units left of x
                        // plus pivot.
                        indicatorsPosition = new Vector3(transformComponent.x + boundsMaxX - (boundsMaxX - boundsMinX) / 2 + transformComponent.pivot.x,
                            transformComponent.y + bounds.max.y * transformComponent.getScaleY() + transformComponent.pivot.y, 
                            -90f);
                    } else {
                        var dotLocalPos = DotsComponent.getDotAbsolutePositionForEntity(entity, dot, null, true);
                        indicatorsPosition = new Vector3(dotLocalPos.x, dotLocalPos.y, -90f);
                    }

                    var indicatorBounds = buildingIndicator.recalculateBounds();
                    // The scaled bottom of the indicator's own bounds is passed as yCorrector,
                    // which lifts the indicator so its bottom edge rests on the computed point;
                    // e.g. min.y -0.5 at scale 0.6 raises it by 0.3.
                    arrangeIndicator(entity, buildingIndicator, indicatorsPosition, 0, indicatorBounds.min.y * indicatorScale, true);	
                }
            }


		    // The generic indicator is one the animator already carries as a reference part; it is
		    // only repositioned here and never created.
		    var indicator = meshAnimator.getReferencePart(str_indicator);
			if (indicator == null) {
                return;
            }

            Vector3 indicatorsPos;

            var refPointDot = DotsComponent.getDotForEntity(entity, str_indicator);
            if (refPointDot == null) {
                indicatorsPos = new Vector3(transformComponent.x + boundsMaxX - (boundsMaxX - boundsMinX) / 2 + transformComponent.pivot.x,
                    transformComponent.y + bounds.max.y * transformComponent.getScaleY() + transformComponent.pivot.y, -90f);
            } else {
                // Unlike the building indicator, this dot position is read with the final flag
                // false.
                var dotLocalPos = DotsComponent.getDotAbsolutePositionForEntity(entity, refPointDot, null, false);
                indicatorsPos = new Vector3(dotLocalPos.x, dotLocalPos.y, -90f);
            }

            var indicatorBounds1 = indicator.recalculateBounds();
            arrangeIndicator(entity, indicator, indicatorsPos, 0, indicatorBounds1.min.y, true);				
		}
		
		/// <summary>
		/// Called from onStartEndProcess. It installs the bind hooks, window factories and units
		/// manager, then registers the listeners that drive menus, level completion, resources and
		/// character roles, and creates the HUD, achievement toast and screen borders.
		/// </summary>
		public void initGameLogic() {

            GameObjectDescriptorManager.bindHook = DraculaBootManager.arrangeIndicators;
            GameObjectDescriptorManager.unbindHook = DraculaBootManager.unbindHandler;


            registerWindowFabrics();

			DraculaUnitsManager.initialize();
			
		
		    Core.eventRouter.registerListener<ActionEvent>(delegate(ActionEvent action)
		    {
		        log.i("red", "core", "Action: " + action.ACTION);

		        // UI buttons and triggers send plain action strings; unknown strings fall through
		        // to the PLAY_LEVEL_ prefix check in the default branch.
		        switch (action.ACTION)
		        {
		            case "REPLAY_LEVEL":
		                replayLevel();
		                break;
		            
		            case "PLAY_NEXT_LEVEL":
		                playNextLevel();
		                break;
                case "REPLAY_LEVEL_WITH_CONFIRMATION":
                    var confirmationWindow = Core.windowManager.openWindow<ni.ui.ConfirmationWindowMesh>(strDataWindows_ConfirmationBox0, WindowType.System);
                    confirmationWindow.setFirstText("%RESTART_LEVEL?%");
                    confirmationWindow.setActionButtonText("%YES_BTN%");
                    confirmationWindow.setCancelButtonText("%NO_BTN%");

                    confirmationWindow.setActionDelegate(delegate {
                        replayLevel();
                    });
                    break;
                case "PAUSE_GAME":
                    if (myAchieveFoundTooltip != null)
                    {
                        myAchieveFoundTooltip.cancelShow();
                    }
                    
                    // A pause window is opened only while none is held; collector's edition builds
                    // use a different layout.
                    if (myPauseWindow == null)
                    {
                        if (SystemConstants.CollectorsEdition)
                        {
                            myPauseWindow = Core.windowManager.openWindow<dracula.ui.UIWindowPauseObject>(strDataWindows_PauseGameBox, WindowType.System);
                        }
                        else
                        {
                            myPauseWindow = Core.windowManager.openWindow<dracula.ui.UIWindowPauseObject>(strDataWindows_PauseGameBoxStandard, WindowType.System);
                        }
                        
                    }

		                
		                break;
                case "GOTO_MAP_WITH_CONFIRMATION":
                    var confirmationWindow1 = Core.windowManager.openWindow<ni.ui.ConfirmationWindowMesh>(strDataWindows_ConfirmationBox0, WindowType.System);
                    confirmationWindow1.setFirstText("%GOTO_MAP?%");
                    confirmationWindow1.setActionButtonText("%YES_BTN%");
                    confirmationWindow1.setCancelButtonText("%NO_BTN%");

                    confirmationWindow1.setActionDelegate(delegate {
                        Core.audioManager.stopBackgroundMusic();
                        // The action that led to the map is stored in the profile before the map
                        // loads, so the map can tell how it was entered.
                        Core.userProfile.setString("LAST_MAP_ENTER_ACTION", action.ACTION);
                        Core.levelManager.loadLevelOrWindow(strDataWindows_map);
                    });
                    break;
                case "GOTO_MAP_FROM_LOBBY":
                case "GOTO_MAP":
                    Core.userProfile.setString("LAST_MAP_ENTER_ACTION", action.ACTION);
                    Core.levelManager.loadLevelOrWindow(strDataWindows_map);
                    break;
                case "GOTO_MENU":
		                Core.levelManager.loadLevelOrWindow(strDataWindows_mainMenuStandard);
		                break;
                case "GOTO_OPTIONS":
		                Core.windowManager.openWindow<ni.ui.OptionsWindow>(strDataWindows_options, WindowType.System);
		                break;
		            case "GOTO_ACHIEVES":
		                Core.windowManager.openWindow<dracula.ui.AchievesWindow>(strDataWindows_achieves, WindowType.System);
		                break;
                case "GOTO_AUTHORS":
		                openAuthorsWindow();
		                break;
                case "CHANGE_PLAYER":
		                openChangePlayerWindow();
		                break;
		        
		            default:
		                // Prefix match: PLAY_LEVEL_12 calls playLevel with "12"; strings without
		                // the prefix are ignored after logging.
		                if (action.ACTION.IndexOf("PLAY_LEVEL_") == 0) {
		                    playLevel(action.ACTION.Substring("PLAY_LEVEL_".Length));
		                }
		                break;
		        }


		    }, false);

		    myLevelMainUIWindow = BaseObject.createObject<dracula.ui.LevelMainUIWindow>(null, true);
            myLevelMainUIWindow.setActive(false);
						
			myLevelMainUIWindow.transform.parent = this.transform.transform;						

            myAchieveFoundTooltip = Core.windowManager.openWindow<dracula.ui.AchieveFoundWindow>(strDataWindows_AchieveFound, WindowType.SystemTop);
            // The toast is opened once, hidden and parked, then reused for every achievement.
            myAchieveFoundTooltip.myPositionOffset = new Vector3(0.29f, (float) DraculaSourcesConstants.achieveTooltipOffsetY, -1f);
            myAchieveFoundTooltip.hideNow();

            Core.park(myAchieveFoundTooltip.transform);

            createOuterBorders();

            Core.eventRouter.registerListener<EditorModeChangedEvent>(delegate
            {
                setOuterBordersVisible(!Core.EDITOR_MODE);
            }, false);
            
            var mouseClickVar = Core.logicManager.getVariable(strMouseClick);

            // Every click bumps the mouseclick logic variable and restarts the idle timer read in
            // Update.
            Core.eventRouter.registerListener<MouseClickEvent>(delegate
            {
                mouseClickVar.inc(1);
                myLastMouseClickTime = TimeManager.getRealtimeSinceStartup(true);
            }, false);

            // Shared across completions so that the delayed job can hide the rocket that the same
            // completion created.
            PrefabObject rocket = null;

            Core.eventRouter.registerListener<TriggerCompletedEvent>(delegate (TriggerCompletedEvent action)
            {
                switch (action.TRIGGER_ACTION)
                {
                    case "craft.open":
                        // The trigger parameter holds the recipe name; the recipe is marked open
                        // and a CraftRecipeOpenEvent carries the same name.
                        Core.gameObjectDescriptorManager.getCraftRecipeByName(Str.create((string)action.myParameter))
                            .setIsOpenByUser(true);
                        Core.eventRouter.fireEvent(new CraftRecipeOpenEvent((string)action.myParameter));
                        break;
                    
                    case "achieveCompleted":
                        var achieveId = action.myParameter.ToString();
                        
                        log.e("red", "AchieveManager", "BM - call setAchieveCompleted(true): " + achieveId);
                        AchieveManager.setAchieveCompleted(achieveId, true);
                        break;
                    
                    // Completion path: rocket and fireworks, fog, level marked completed, the
                    // all-levels star check, achievement listening stopped, stats saved in an
                    // async job, then a delayed job that pauses and shows the win popup after the
                    // afterword.
                    case "levelCompleted":

                        rocket = BaseObject.createObject<PrefabObject>(null, true);
                        rocket.setFromResource(Str.create("Prefabs/Rocket"));

                        rocket.transform.position = new Vector3(0, -5f, 510f);
                        
                        playFireworksSound(0);
                        // Two fireworks volleys, the second 3000 after the first; see
                        // playFireworksSound for the timing within each volley.
                        playFireworksSound(3000);

                        Core.windowManager.addFogScreen();

                         var levelObject = LevelObject.getLevelObject();

                        Guard.NullLocalVariable(levelObject, "levelObject");

                        levelObject.setCompleted(true);

                         var gameplayMode = Core.getCurrentGameplayMode();
                        var levelNum = levelObject.getLevelNum();

                        int levelTime = 0;

                        // The check starts at the last level and walks down while each level holds
                        // 3 stars in this mode, counting the current level as 3 stars when its
                        // time beats the 3-star time. Reaching 0 means every level is at 3 stars,
                        // and maxstar.alllevels is incremented. Example: with 3 levels, levels 3
                        // and 2 at 3 stars and level 1 at 2, the loop stops at 1.
                        if (levelNum >= 0 && Core.isCurrentGameModeWithTime()) {
                            levelTime = TypeConvert.asInt(Core.logicManager.getVariable(strLevelTime).getValue());

                            var lastStar = SystemConstants.LevelsNumber;

                            while (lastStar > 0)
                            {
                                var stars = Core.userProfile.getInt(gameplayMode + "_STARS_LEVEL_" + lastStar);

                                if (lastStar == levelNum && levelTime < levelObject.getLevel3StarsTime() )
                                {
                                    stars = 3;
                                }

                                if (stars < 3)
                                {
                                    break;
                                }

                                lastStar--;
                            }

                            if (lastStar == 0)
                            {
                                Core.logicManager.getVariable(strMaxstarAllLevels).inc(1);
                            }
                        }

                        // Completing any level numbered 34 or higher increments ritual.ready.
                        if (levelNum >= 34)
                        {
                            Core.logicManager.getVariable(strRitualReady).inc(1);
                        }

                        // Listening stops before the async save, so nothing recorded after
                        // completion is included in the saved achievements.
                        AchieveManager.stopListen();

                        // The stats are computed and saved on the async processor. levelTime is
                        // re-read in timed modes and stays 0 otherwise, which gives 3 stars
                        // whenever the 3-star time is positive.
                        Core.asyncProcessor.queueJob(0, delegate
                        {
                            AchieveManager.save("achieve");

                            if (levelNum >= 0) {

                                if (Core.isCurrentGameModeWithTime()) {
                                    levelTime = TypeConvert.asInt(Core.logicManager.getVariable(strLevelTime).getValue());
                                    Debug.Log("levelTime: " + levelTime);
                                }

                                Core.logicManager.setVariableValue(strLastLevelTime, levelTime);

                                int stars = 0;

                                // Thresholds are multiples of the 3-star time T: under T gives 3,
                                // under (TwoStarsTimeRatio + 1)·T gives 2, under (OneStarTimeRatio
                                // + TwoStarsTimeRatio + 1)·T gives 1, else 0. Example: T = 100000
                                // ms and both ratios 0.5 give 3, 2 or 1 stars under 100000, 150000
                                // or 200000 ms.
                                if (levelTime < levelObject.getLevel3StarsTime()) {
                                    stars = 3;
                                } else if (levelTime < (SystemConstants.TwoStarsTimeRatio + 1f) * levelObject.getLevel3StarsTime()) {
                                    stars = 2;
                                } else if (levelTime < (SystemConstants.OneStarTimeRatio + SystemConstants.TwoStarsTimeRatio + 1f) * levelObject.getLevel3StarsTime()) {
                                    stars = 1;
                                }

                                Core.logicManager.setVariableValue(strLastLevelStars, stars);

                                var currentStars = Core.userProfile.getInt(gameplayMode + "_STARS_LEVEL_" + levelNum);

                                // A stored star count is only raised, never lowered by a slower
                                // replay.
                                if (stars > currentStars ) {
                                    Core.userProfile.setInt(gameplayMode + "_STARS_LEVEL_" + levelNum, stars);
                                }

                                Core.userProfile.setInt(gameplayMode + "_LAST_COMPLETED_LEVEL", levelNum);
                                Core.userProfile.setBool(gameplayMode + "_COMPLETED_LEVEL_" + levelNum, true);

                                int playTimes = Core.userProfile.getInt(gameplayMode + "_PLAY_TIMES_LEVEL_" + levelNum);
                                Core.userProfile.setInt(gameplayMode + "_PLAY_TIMES_LEVEL_" + levelNum, playTimes + 1);

                                var bestTime = Core.userProfile.getInt(gameplayMode + "_BEST_TIME_LEVEL_" + levelNum);


								// A new best time is stored when none exists yet (0 or less) or
								// when a positive time beats the stored one. Example: stored
								// 90000, new 85000 replaces it; stored 90000, new 95000 keeps
								// 90000.
								if ((bestTime > 0 && levelTime > 0 && levelTime < bestTime) || bestTime <= 0) {

									Core.userProfile.setInt(gameplayMode + "_BEST_TIME_LEVEL_" + levelNum, levelTime);
									bestTime = levelTime;

								}

								Core.logicManager.setVariableValue(strLastLevelBestTime, bestTime);

								Core.userProfile.save(false);

                            }
                        }, "levelCompleted");

						
                        showUI(true);

                        // Levels 36 and 50 use their own delays before the win sequence; all
                        // others use the shared constant.
                        int fireworksDelay = DraculaSourcesConstants.LevelCompletedEventDelay;
                        if (levelNum == 36) {
                            fireworksDelay = 15000;
                        } else if (levelNum == 50) {
                            fireworksDelay = 2300;
                        }
                        
                        float startCalc = UnityEngine.Time.realtimeSinceStartup;
                        int fireworksDelayCalc = (int)((UnityEngine.Time.realtimeSinceStartup - startCalc) * 1000f);

                        // The delay is clamped so it never goes negative before being queued.
                        int delay = fireworksDelay - fireworksDelayCalc;
                        if (delay < 0) {
                            delay = 0;
                        }

                        Core.gameplayProcessor.queueJob(delay, delegate
                        {
                            if (rocket != null) {
                                rocket.setActive(false);
                            }

                            if (myAchieveFoundTooltip != null)
                            {
                                myAchieveFoundTooltip.cancelShow();
                            }

                            // The game pauses and the fog is removed before the afterword, so the
                            // popup opens over a frozen level.
                            TimeManager.setPause(true);

                            Core.windowManager.removeFogScreen();

                            processAfterword(levelObject, delegate
                            {
								log.i("red", "core", "LEVEL COMPLETED FOR: " + levelTime);

								if (myLevelWinPopup != null)
								{
								    myLevelWinPopup.destroy();
								}

							    myLevelWinPopup = Core.windowManager.openWindow<dracula.ui.LevelWinPopup>(strDataWindows_LevelWinPopup, WindowType.System);
                                myLevelWinPopup.initialize();

                                Core.audioManager.stopMusic();
                                Core.audioManager.stopBackgroundMusic();
                                Core.audioManager.playSound("win_window");

                            });

                        }, "LevelCompletedJob");
                        
                        break;
		        }
		    }, false);

            // Mirrors resource-set events into the logic variable of the same name, if one exists;
            // unknown resource names are ignored.
            Core.eventRouter.registerListener<ResourceSetEvent>(delegate(ResourceSetEvent evt)
            {
                var resourceVar = Core.logicManager.tryGetVariable(evt.RESOURCE_NAME);
                if (resourceVar != null)
                {
                    resourceVar.setValue(evt.AMOUNT);
                }
            }, false);

            // Every character gets work and speed components. The lambdas read the static level
            // coefficients on each call, so coefficient changes made later during the level take
            // effect at once. Workers additionally multiply by the worker-specific coefficients.
            Core.gameObjectDescriptorManager.registerRoleTypeHandler(Str.create("character"), delegate(VersionedEntity character, Str role)
            {
                var unitWork = character.addComponentAndReturn<UnitWorkComponent>(Core.entityEngine.createComponent<UnitWorkComponent>());
                var speed = character.addComponentAndReturn<SpeedComponent>(Core.entityEngine.createComponent<SpeedComponent>());

                if (role == SystemStrings.str_worker)
                {
                    speed.getValue = () => DraculaSourcesConstants.WorkerSpeed * DraculaLevel.myCharacterRunSpeedCoeff * DraculaLevel.myWorkerRunSpeedCoeff;
                    unitWork.myJobSpeedCoeff = () => DraculaLevel.myCharacterJobSpeedCoeff * DraculaLevel.myWorkerJobSpeedCoeff;
                }
                else
                {
                    speed.getValue = () => DraculaSourcesConstants.CharacterSpeed * DraculaLevel.myCharacterRunSpeedCoeff;
                    unitWork.myJobSpeedCoeff = () => DraculaLevel.myCharacterJobSpeedCoeff;
                }
            });

		}
		
		/// <summary>
		/// Queues one volley of four sounds at delay+500, +2000, +2750 and +3000 on the job
		/// processor.
		/// </summary>
		private void playFireworksSound(int delay)
		{
		    Core.jobProcessor.queueJob(delay + 500, delegate {
                Core.audioManager.playSound("Fireworks 1");
		    }, "FireLaunch");

            Core.jobProcessor.queueJob(delay + 2000, delegate {
                Core.audioManager.playSound("Fireworks 2");
		    }, "FireBoom1");

            Core.jobProcessor.queueJob(delay + 2750, delegate {
                Core.audioManager.playSound("Fireworks 2");
		    }, "FireBoom2");

            Core.jobProcessor.queueJob(delay + 3000, delegate {
                Core.audioManager.playSound("Fireworks 3");
		    }, "FireAfter");
		}

        /// <summary>
        /// Builds two 25.6 × 7.4 planes at y = ±12.8 under a parked holder, using the HSBA shader,
        /// so that setOuterBordersVisible can toggle both together when editor mode changes.
        /// </summary>
        public void createOuterBorders() {

            myScreenBordersHolder = BaseObject.createObject<BaseObject>(null, true);
            myScreenBordersHolder.name = "ScreenBordersHolder";

            Core.park(myScreenBordersHolder.transform);

            var screenBorderObjectTop = BaseObject.createObject<BaseObject>(null, true);
            screenBorderObjectTop.name = "screenBorderObjectTop";

            MeshUtils.createPlaneMesh(screenBorderObjectTop, 25.6f, 7.4f);

            myScreenBordersHolder.addChild(screenBorderObjectTop, new Vector3(0, 12.8f, 0));

            var screenBorderObjectTopRenderer = screenBorderObjectTop.GetComponent<MeshRenderer>();
            screenBorderObjectTopRenderer.material.shader = MaterialUtils.shaderHSBA;
            screenBorderObjectTopRenderer.material.SetVector("_HSLAAdjust", new Vector4(0, 0, -100, 1));


            var screenBorderObjectBottom = BaseObject.createObject<BaseObject>(null, true);
            screenBorderObjectBottom.name = "screenBorderObjectBottom";

            MeshUtils.createPlaneMesh(screenBorderObjectBottom, 25.6f, 7.4f);

            myScreenBordersHolder.addChild(screenBorderObjectBottom, new Vector3(0, -12.8f, 0));

            var screenBorderObjectBottomRenderer = screenBorderObjectBottom.GetComponent<MeshRenderer>();
            screenBorderObjectBottomRenderer.material.shader = MaterialUtils.shaderHSBA;
            screenBorderObjectBottomRenderer.material.SetVector("_HSLAAdjust", new Vector4(0, 0, -100, 1));

        }

		/// <summary>
		/// Before createOuterBorders runs the holder is null and the call does nothing.
		/// </summary>
		public void setOuterBordersVisible(bool isVisible) {
			if (myScreenBordersHolder != null) {
				myScreenBordersHolder.setActive(isVisible);
			}
		}

		public static ni.ui.AuthorsWindow openAuthorsWindow() {
			return Core.windowManager.openWindow<ni.ui.AuthorsWindow>(strDataWindows_authors, WindowType.System);
		}

		public static ni.ui.ChangePlayerWindow openChangePlayerWindow() {
			return Core.windowManager.openWindow<ni.ui.ChangePlayerWindow>(strDataWindows_changePlayerWindow, WindowType.System);
		}
		
		private void registerWindowFabrics() {
			Core.windowManager.registerWindowFabric(strDataWindows_mainMenuStandard, new dracula.ui.MainMenuWindowFabric());
			Core.windowManager.registerWindowFabric(strDataWindows_map, new dracula.ui.MapWindowFabric());
		}
		
		public override void onSetupEnumerations() {
			DraculaButtonSkinEnum.registerInCore();
			DraculaFontStyleEnum.registerInCore();
			DraculaCheckboxSkinEnum.registerInCore();
			DraculaProgressbarSkinEnum.registerInCore();
            DraculaHoverableSpriteObjectSkinEnum.registerInCore();

            DraculaMeshAnimatorsNameEnum.registerInCore();
        }

	    /// <summary>
	    /// The order is fixed: first-click handling, then the base update, then camera fitting,
	    /// then timers.
	    /// </summary>
	    public override void Update() {

	        processShortcuts();

            base.Update();
            
            // Outside editor mode, and when camera adjustment is enabled, the camera is refitted
            // every frame and the offscreen and helper layers are excluded from its view.
            if (SystemConstants.AdjustCamera && Core.EDITOR_MODE == false) {

                CameraUtils.adjustBetween_21x9_And_4x3(Core.mainCamera, 5.4f);
                
                CameraUtils.excludeLayer(Core.mainCamera, "Offscreen");
                CameraUtils.excludeLayer(Core.mainCamera, "Offscreen1");
                CameraUtils.excludeLayer(Core.mainCamera, "CompoundButton");
                CameraUtils.excludeLayer(Core.mainCamera, "SlideArea");
            }

            CalcVarBase levelTime = Core.logicManager.getVariable(strLevelTime);
		        
			// levelTime accumulates delta time in milliseconds; the true argument selects the
			// manager's variant of delta time. levelCompleted reads this total for stars and best
			// time.
			levelTime.inc(TimeManager.getDeltaTime(true) * 1000f);

			if (myLastMouseClickTime > 0) {
				float curTime = TimeManager.getRealtimeSinceStartup(true);
				float noMouseClickTime = (curTime - myLastMouseClickTime);

                // After more than 15 seconds without a click the idle counter rises by one on
                // every frame, not once, until the next click resets the timer.
                if (noMouseClickTime > 15f) {

                    CalcVarBase mouseclickDelay15 = Core.logicManager.getVariable(strMouseclickDelay15);
					
					mouseclickDelay15.inc(1);
				}
			}
			
		}

		/// <summary>
		/// Errors while loading the achievement config are reported to the error manager instead of
		/// thrown, and the reset runs in either case.
		/// </summary>
		protected override void onChangePlayerHandler(ChangePlayerEvent evt) {
			base.onChangePlayerHandler(evt);

			try {
				AchieveManager.loadConfig("achieve");
			} catch (Exception ex) {
                Core.errorManager.registerException(ex, string.Empty);
			}

			AchieveManager.reset("achieve");

		}
		
        /// <summary>
        /// Runs when the standard main menu finishes loading. When the profiles index cannot be
        /// loaded, a new one is created and an error is shown, and player selection waits for that
        /// window to close; the early return keeps the selection from running twice.
        /// </summary>
        private void onMainMenuLoaded(UIWindowBaseObject windowObject) {

            if (Core.userProfile.isUserProfilesInfoLoaded() == false) {

                try {
                    Core.userProfile.loadUserProfilesInfo();

                } catch (Exception) {
                    Core.userProfile.createUserProfilesInfo();

                    var infoWindow = Core.windowManager.openWindow<InfoWindow>(Str.create(SystemConstants.InfoWindowPath), WindowType.System);
                    infoWindow.setInfoText("%USER_PROFILES_INFO_FILE_ERROR%");

                    infoWindow.setClosedDelegate(delegate {
                        Core.jobProcessor.queueJob(0, delegate {
                            tryToChangePlayer(Core.userProfile.getCurrentPlayerIndex(), setSaturationHolder);
                                                        
                            var mainMenu = (windowObject as dracula.ui.MainMenuWindow);

                            mainMenu.setUserName(Core.userProfile.getCurrentPlayerName());
                        }, "SetOrCreatePlayerJob");
                        
                    });

                    return;
                }
            }



            tryToChangePlayer(Core.userProfile.getCurrentPlayerIndex(), setSaturationHolder);

            var mainMenuWindow = (windowObject as dracula.ui.MainMenuWindow);

            mainMenuWindow.setUserName(Core.userProfile.getCurrentPlayerName());
            
            
            
        }
		
		/// <summary>
		/// The camera HSBA effect is created and enabled only when the player's stored saturation
		/// is non-zero; the default of 0 leaves the camera untouched.
		/// </summary>
		private void setSaturationHolder() {
			
			var mySaturationSB = Core.userProfile.getPlayerFloatData(Core.userProfile.getCurrentPlayerIndex(), "HSBA.saturation", 0f);

			var mainCamera = Core.mainCamera;
            
            if (NIMathUtils.notZero(mySaturationSB)) {

                var mainCameraUIHSB = mainCamera.gameObject.GetOrCreate<VellaLioOtherHSBA>();

                mainCameraUIHSB._HSLAAdjust = new Vector4(0, mySaturationSB, 0, 1);
                mainCameraUIHSB.enabled = true;

                mainCameraUIHSB.updateShader();
            } 
		}

        /// <summary>
        /// Outside editor mode it records the last played level, closes all craft recipes, shows
        /// the HUD on the next job, clears the tutorial flag and plays the foreword before gameplay
        /// starts.
        /// </summary>
        protected override void onLevelLoadedHandler(LevelLoadedEvent anEvent)
        {
            base.onLevelLoadedHandler(anEvent);

            if (Core.EDITOR_MODE == false)
            {
                int levelNum = anEvent.levelObject.getLevelNum();
                Core.userProfile.setInt(Core.getCurrentGameplayMode() + "_LAST_PLAYED_LEVEL", levelNum);

                Core.levelManager.createUnshadingTween(0.5f);

                var recipes = Core.gameObjectDescriptorManager.getCraftRecipes();
                for(var i = 0; i < recipes.Count; i++) {
                    recipes[i].setIsOpenByUser(false);
                }

                Core.jobProcessor.queueJob(0, delegate {

                    myLevelMainUIWindow.initialize();

                    showUI(true);
                }, "ShowLevelUIJob");

                Core.logicManager.getVariable(SystemStrings.str_IsTutorialActive).setValue(0);
		        
                
                processForeword(anEvent.levelObject, new JobDelegate(delegate {

                    // A pending briefing delegate takes precedence and is cleared before it is
                    // called, so it runs once; otherwise gameplay starts after delay 100 with
                    // achievements listening, the game paused and the level waiting for the first
                    // click.
                    if (myBriefingCompletedDelegate != null) {
                        var a = myBriefingCompletedDelegate;
                        myBriefingCompletedDelegate = null;
                        a();

                    } else if (anEvent.levelObject != null) {
                        Core.jobProcessor.queueJob(100, delegate {
                            AchieveManager.startListen();

                            myWaitForFirstClick = true;
                            Core.eventRouter.fireEvent(new WaitForFirstClickChangedEvent(myWaitForFirstClick));

                            TimeManager.setPause(true);

                            var levelObject = anEvent.levelObject as EELevelObject;
                            levelObject.startTasksListening();
                        }, "gameplay:started");

                    }
                }));



                // When the level object is destroyed, achievements stop listening and are saved
                // only if the level was not completed, since the completion path already saves
                // them.
                anEvent.levelObject.addDestroyHandler(new HookHandler(() => {
                    AchieveManager.stopListen();

                    if (!anEvent.levelObject.isCompleted()) {
		                AchieveManager.save("achieve");
		            }
                }), null);
			}
		}
        
        /// <summary>
        /// On unload the HUD is hidden and any open gameplay-mode or bonus popup from the menu and
        /// map is closed.
        /// </summary>
        protected override void onLevelUnLoadedHandler(LevelUnLoadedEvent anEvent) {
            base.onLevelUnLoadedHandler(anEvent);

            showUI(false);

            var gameplayModesTooltip = ui.MainMenuWindow.myGameplayModesTooltip;
            if (gameplayModesTooltip != null)
            {
                gameplayModesTooltip.hidePopup(true);
            }

            var bonusButtonInfoPopup = ui.MapWindow.myBonusButtonInfoPopup;

            if (bonusButtonInfoPopup != null)
            {
                bonusButtonInfoPopup.hidePopup(true);
            }

		}
        
    }

}
