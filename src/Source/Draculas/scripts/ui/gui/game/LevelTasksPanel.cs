/*
 * Runs the in-level HUD strip that lists the current level's tasks and its booster slots.
 * LevelTasksPanel places one TaskUIContainer per task along a stretched background and lays the
 * strip out again when the screen size changes. The nested BonusManager finds the booster widgets
 * by child name and reacts to booster start, finish and add events. It runs timed jobs for the
 * per-group charge bars, for a horizontal bar shared by groups 3 to 5, for countdown texts and for
 * a hover tooltip. onCreated must run before initialize, which binds the current level, builds the
 * task rows and resets every booster group.
 */
using dracula.ui;
using ni;
using ni.@async;
using ni.camera;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.screen;
using ni.tween;
using ni.ui;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;
using System.Collections.Generic;
using UnityEngine;

namespace dracula.ui
{
    public class LevelTasksPanel : UIWindowBase
    {
        /// <summary>
        /// Local x of the first task row inside TasksBack. Each later row is shifted right by the
        /// previous row's getXOffset.
        /// </summary>
        private const float initialXOffset = 1.2f;
        /// <summary>
        /// Rows share this y and z. Only x varies between tasks.
        /// </summary>
        private const float defaultYpositionTask = -0.52f;
        private const float defaultZpositionTask = -0.25f;

        /// <summary>
        /// Bound in initialize and left null until then. Every level-dependent step checks it for
        /// null first.
        /// </summary>
        private DraculaLevel myDraculaLevel;
        private Multiline myTasksBack;
        private List<TaskUIContainer> myTaskUIContainers;
        /// <summary>
        /// Created with the panel. Its initialize must run in onCreated before any booster event
        /// arrives, because it fills every per-group widget array from this panel's children.
        /// </summary>
        private BonusManager myBoosterManager = new BonusManager();

        public LevelTasksPanel() : base()
        { }

        protected override void onCreated()
        {
            base.onCreated();

            // Runs before the listeners are registered, so a booster event never reaches empty
            // arrays.
            myBoosterManager.initialize(this);
            clearHoverCollider();
            // Must be fetched before addTaskUIContainers, which parents every row to this
            // background.
            myTasksBack = getChildByName<Multiline>("TasksBack");
            myTaskUIContainers = new List<TaskUIContainer>();
            // Pre-creates five hidden rows. initialize only creates more when a level has more
            // tasks than that.
            addTaskUIContainers(5);

            // isStarted picks the handler. Start locks the slot and plays its active animation.
            // Finish unlocks it and restarts its charge.
            listenEvents<BoosterEvent>(delegate (BoosterEvent evt)
            {
                if (evt.isStarted)
                {
                    myBoosterManager.onStartBooster(evt.boosterName);
                }
                else
                {
                    myBoosterManager.onFinishBooster(evt.boosterName);
                }
            });

            listenEvents<BoosterAddEvent>(delegate (BoosterAddEvent evt)
            {
                // Queued with zero delay rather than run inline, so the group rebuild happens on
                // the job processor's next pass instead of inside the event dispatch.
                Core.jobProcessor.queueJob(0, delegate ()
                {
                    // Reset comes first so the old widgets, the lit button and the pending charge
                    // job are cleared before the new group contents are bound.
                    myBoosterManager.resetBoosterGroup(evt.group);
                    myBoosterManager.initBoosterGroup(evt.group);

                    // Restart boosters progressbar.
                    if (evt.group >= 3 && evt.group <= 5)
                    {
                        // Groups 3 to 5 share one chained horizontal bar. Adding to any of them
                        // restarts the whole chain from group 3's segment.
                        myBoosterManager.restartHorizontalProgressbar();
                    }
                }, "BoosterAddJob");
            });

            listenEvents<HideAllPopupsEvent>(delegate (HideAllPopupsEvent evt)
            {
                // Also cancels any pending show or hide job, so a delayed tooltip cannot pop up
                // after the popups were dismissed.
                myBoosterManager.hideBonusInfoTooltip();
            });

            addDestroyHandler(delegate ()
            {
                // Stops the tooltip jobs when the panel is destroyed. The show job still checks
                // isAlive as a second guard.
                myBoosterManager.cancelBonusInfoTooltipJobs();
            });
        }

        /// <summary>
        /// Call once per level after onCreated. It can be called again for a new level, because
        /// rows are reused and booster groups are fully reset.
        /// </summary>
        public void initialize()
        {
            myDraculaLevel = LevelObject.getLevelObject() as DraculaLevel;
            // Must precede resetBoosters below, because initBoosterGroup reads the manager's own
            // level reference, not this panel's.
            myBoosterManager.setDraculaLevel(myDraculaLevel);
            // Runs after myDraculaLevel is assigned, so the count of central booster slots comes
            // from the new level.
            setPanelPositionAndSize();

            if (myDraculaLevel != null)
            {
                int tasksCount = myDraculaLevel.getTasksCount();
                // Only grows the pool. A level with fewer tasks keeps the extra rows and hides
                // them below.
                if (tasksCount > myTaskUIContainers.Count)
                {
                    addTaskUIContainers(tasksCount);
                }

                for (int i = 0; i < tasksCount; i++)
                {
                    // Binds each task to the row at the same index, which also sets its text, its
                    // completed style and its state-change callback.
                    myTaskUIContainers[i].initialize(myDraculaLevel.getTask(i));
                }

                for (int i = tasksCount; i < myTaskUIContainers.Count; i++)
                {
                    // Hides rows left over from a level with more tasks.
                    myTaskUIContainers[i].setActive(false);
                }

                // Layout comes after initialize because each row's offset depends on its freshly
                // set text width.
                arrangeTasks(tasksCount);
                myBoosterManager.resetBoosters();
            }

            // Cleared per level, so the "different booster than last time" counter in the bonus
            // button listener only compares clicks within this level.
            myBoosterManager.myLastUsedActiveBooster = Str.Empty;
        }

        /// <summary>
        /// The argument is a target total, not a number to add. Rows are created from the current
        /// count up to tasksCount, and a smaller target creates nothing.
        /// </summary>
        private void addTaskUIContainers(int tasksCount)
        {
            for (int i = myTaskUIContainers.Count; i < tasksCount; i++)
            {
                TaskUIContainer taskContainer = BaseObject.createObject<TaskUIContainer>();
                myTasksBack.addChild(taskContainer);
                // New rows start hidden. The row's initialize shows it when a task is bound.
                taskContainer.setActive(false);
                myTaskUIContainers.Add(taskContainer);
            }
        }

        protected override void onHide()
        {
            myBoosterManager.hideBonusInfoTooltip();
        }

        /// <summary>
        /// Places rows left to right by accumulating widths. For example, with text widths 1.0 and
        /// 2.0 the first row is at x 1.2, the second at 1.2 + 0.5 + 1.0 = 2.7, and a third would
        /// start at 2.7 + 0.5 + 2.0 = 5.2.
        /// </summary>
        private void arrangeTasks(int tasksCount)
        {
            float x = initialXOffset;
            for (int i = 0; i < tasksCount; i++)
            {
                myTaskUIContainers[i].transform.localPosition = new Vector3(x, defaultYpositionTask, defaultZpositionTask);
                x += myTaskUIContainers[i].getXOffset();
            }
        }

        protected override void onChangeScreenSize(ChangeScreenSizeEvent evt)
        {
            base.onChangeScreenSize(evt);
            // Stretches the background again and moves the booster slots to the new screen edges.
            setPanelPositionAndSize();
        }

        /// <summary>
        /// Sizes TasksBack to the 16:9 visible width and positions the booster slots. It runs on
        /// every screen-size change and from initialize.
        /// </summary>
        private void setPanelPositionAndSize()
        {
            // Part 2 of the background gets twice the distance from a 3.36 inset to the right
            // edge. For example, a max x of 5.0 gives (5.0 - 3.36) * 2 = 3.28.
            float right = (CameraUtils.getMaxX16x9() - 3.36f) * 2;
            myTasksBack.setPartWidth(2, right);
            // The new part width is applied before getWindowWidth is read, so the x shift below
            // uses the updated width.
            myTasksBack.applyModifications();
            // Moves the background so its world x is minus half of its new total width.
            myTasksBack.transform.position = myTasksBack.transform.position.SetX(-myTasksBack.getWindowWidth() / 2);

            myBoosterManager.calculateBoosterPositions();

            if (myDraculaLevel != null)
            {
                // Boosters foot icon animation.
                int footIconToPlay = 0;

                // If booster of third group exists.
                if (myDraculaLevel.getBoostersAmountInGroup(3) > 0)
                {
                    // The count only goes up while groups 3, 4 and 5 are present in a row from
                    // group 3. If groups 3 and 5 exist but 4 does not, the count is 1.
                    footIconToPlay++;

                    // If booster of fourth group exists.
                    if (myDraculaLevel.getBoostersAmountInGroup(4) > 0)
                    {
                        footIconToPlay++;

                        // If booster of fifth group exists.
                        if (myDraculaLevel.getBoostersAmountInGroup(5) > 0)
                        {
                            footIconToPlay++;
                        }
                    }
                }

                // A count of 0 leaves the central slots where they were.
                myBoosterManager.setCentralBoosterPositions(footIconToPlay);
            }
        }

        /// <summary>
        /// One task row: a left-aligned name, a separator mesh and a strike line shown only when
        /// the task is complete.
        /// </summary>
        private class TaskUIContainer : DisplayObject
        {
            /// <summary>
            /// Font style used while the task is open. The completed style below swaps it in
            /// setCompleted.
            /// </summary>
            private static readonly Str str_TaskTextFontStyle = Str.create("BrushtypeSemiboldNormalWhite28_UnderlayDarkBlue");
            private static readonly Str str_TaskCompletedTextFontStyle = Str.create("BrushtypeSemiboldNormalLightGreen28_UnderlayDarkBlue");
            private static readonly Str str_DelimeterResource = Str.create("bgtasckline");
            private static readonly Str str_TaskLineResource = Str.create("tasklinecomplete");

            /// <summary>
            /// The strike line shares the text's x and y and sits slightly nearer in z (-0.23
            /// against -0.22), so it draws over the text.
            /// </summary>
            private static readonly Vector3 taskTextPosition = new Vector3(0.76f, -0.18f, -0.22f);
            private static readonly Vector3 taskLinePosition = new Vector3(0.76f, -0.18f, -0.23f);
            /// <summary>
            /// Gap added after each row's text width when the next row is laid out.
            /// </summary>
            private const float defaultXOffset = 0.5f;

            private TextObjectTMP myTaskText;
            private MeshAnimatorObject myTaskDelimeter;
            private MeshAnimatorObject myTaskLine;

            public TaskUIContainer() : base()
            { }

            /// <summary>
            /// Builds the children once. initialize only updates text and visibility, so a row can
            /// be reused across levels.
            /// </summary>
            protected override void onCreated()
            {
                myTaskText = BaseObject.createObject<TextObjectTMP>();
                myTaskText.name = "TaskText";
                myTaskText.getRectTransform().SetWidth(1.0f);
                myTaskText.Alignment = NITextAlignmentOptions.Left;
                myTaskText.setFontStyle(str_TaskTextFontStyle);
                addChild(myTaskText.getBaseObject());
                myTaskText.transform.localPosition = taskTextPosition;

                myTaskDelimeter = BaseObject.createObject<MeshAnimatorObject>();
                myTaskDelimeter.setMesh(str_DelimeterResource);
                addChild(myTaskDelimeter);

                myTaskLine = BaseObject.createObject<MeshAnimatorObject>();
                myTaskLine.setMesh(str_TaskLineResource);
                addChild(myTaskLine);
                myTaskLine.transform.localPosition = taskLinePosition;
            }

            /// <summary>
            /// Shows the row, sets its text and applies the task's current state. It then registers
            /// a callback so later completions restyle the row and animate the strike.
            /// </summary>
            public void initialize(Task task)
            {
                setActive(true);
                myTaskText.setText(task.getLocalizedName());

                myTaskDelimeter.setActive(true);

                setCompleted(task.isComplete());
                // The callback captures this row, so a task completed later in play updates the
                // same container.
                task.setOnChangeStateDelegate(delegate (bool isTaskComplete)
                {
                    // Recalculate roll animation for new text.
                    if (isTaskComplete)
                    {
                        // Centers the strike on the text plus a small margin. For example, a text
                        // width of 1.0 puts its x at 0.25 + 0.5 = 0.75.
                        myTaskLine.transform.localPosition = myTaskLine.transform.localPosition.SetX(0.25f + myTaskText.getTextWidth() / 2f);

                        // Scales the mesh so its width (twice extents.x) equals text width + 0.3.
                        // For example, text width 1.0 and extents.x 0.5 give a scale of 1.3 / 1.0
                        // = 1.3.
                        myTaskLine.transform.localScale = myTaskLine.transform.localScale.SetX(
                            (myTaskText.getTextWidth() + 0.3f) / (2f * myTaskLine.myMeshAnimator.recalculateBounds().extents.x));

                        // Play tween effect.
                        GameObject o = myTaskLine.getGameObject();
                        ITween t = TweenEffects.zoomEffect(o, true);
                        // Rewinding restarts the zoom from its beginning before it is handed to
                        // the tween engine.
                        t.rewind();
                        TweenEngine.addTween(t);
                    }

                    // Restyles after the strike is sized, so the line is shown with its final
                    // geometry.
                    setCompleted(isTaskComplete);
                });
            }

            /// <summary>
            /// Completed shows the strike line and the green style. Not completed hides the line
            /// and restores the white style.
            /// </summary>
            public void setCompleted(bool completed)
            {
                myTaskLine.setActive(completed);
                if (completed)
                {
                    myTaskText.setFontStyle(str_TaskCompletedTextFontStyle);
                }
                else
                {
                    myTaskText.setFontStyle(str_TaskTextFontStyle);
                }
            }

            /// <summary>
            /// Horizontal space this row takes in arrangeTasks, so it must be read after the text
            /// is set.
            /// </summary>
            public float getXOffset()
            {
                return defaultXOffset + myTaskText.getTextWidth();
            }
        }

        /// <summary>
        /// Owns every booster slot widget. Each per-group array is indexed by booster group number
        /// 1 to boostersCount, and index 0 stays empty.
        /// </summary>
        private class BonusManager
        {
            /// <summary>
            /// Logic-manager counters, bumped from the bonus button listener only for groups above
            /// 2.
            /// </summary>
            private static readonly Str strUsedActivebooster = Str.create("used.activebooster");
            private static readonly Str str_used_activebooster10_onlevel = Str.create("used.activebooster10.onlevel");
            private static readonly Str str_used_activeboosterspair_onlevel = Str.create("used.activeboosterspair.onlevel");
            /// <summary>
            /// A bonus button is taken as clickable only when its resource name equals this value.
            /// See isBonusButtonAvailable.
            /// </summary>
            private static readonly Str str_dpbonusbtn1 = Str.create("dpbonusbtn1");
            /// <summary>
            /// The one booster handled specially in onFinishBooster, where it is removed from the
            /// level after use.
            /// </summary>
            private static readonly Str str_booster_levelup_amulet = Str.create("booster.levelup.amulet");

            // Icons.
            private static readonly Str str_icobonuswood = Str.create("icobonuswood");
            private static readonly Str str_icobonusstone = Str.create("icobonusstone");
            private static readonly Str str_icobonusrun = Str.create("icobonusrun");
            private static readonly Str str_icobonuswork = Str.create("icobonuswork");
            private static readonly Str str_icobonusupgrade = Str.create("icobonusupgrade");
            private static readonly Str str_icobonustornado = Str.create("icobonustornado");
            private static readonly Str str_icobonusbag = Str.create("icobonusbag");
            private static readonly Str str_icobonushouse = Str.create("icobonushouse");
            private static readonly Str str_icobonusfastrun = Str.create("icobonusfastrun");
            private static readonly Str str_icobonusfastwork = Str.create("icobonusfastwork");
            private static readonly Str str_icobonusworkerplus = Str.create("icobonusworkerplus");

            /// <summary>
            /// Static, so one tooltip reference is shared by every BonusManager. Each initialize
            /// replaces it with a newly created tooltip.
            /// </summary>
            private static InfoTooltip myBonusInfoTooltip;

            private DraculaLevel myDraculaLevel;
            /// <summary>
            /// Booster whose tooltip was last shown. It lets the hover handler ignore repeated
            /// enters on the same slot while its show job is still held.
            /// </summary>
            private Str myLastOwnerBoosterName = Str.Empty;
            private LevelTasksPanel myLevelTasksPanel;

            /// <summary>
            /// Stay non-null from queueing until cancelBonusInfoTooltipJobs clears them. The hover
            /// handler uses this to tell that a tooltip is pending or visible.
            /// </summary>
            private FunctionJob myShowBonusInfoTooltipJob = null;
            private FunctionJob myHideBonusInfoTooltipJob = null;

            public MeshAnimatorObject[] myBonuses;
            public NIButtonMesh[] myChangeBonusButtons;
            public MeshAnimatorObject[] myChangeBonusButtonBacks;
            public MeshAnimatorObject[] myBonusIcons;
            public MeshAnimatorObject[] myBonusActives;
            /// <summary>
            /// Each delegate array remembers the hover handler added to its widget, so
            /// initializeBoosterUI can remove it before adding a replacement. Without this,
            /// switching boosters would stack handlers.
            /// </summary>
            public VoidDelegate[] myBonusActivesRaycastEnterDelegates;
            public NIButtonMesh[] myBonusButtons;
            public VoidDelegate[] myBonusButtonsRaycastEnterDelegates;
            public NIButtonMesh[] myBonusButtonsDark;
            public VoidDelegate[] myBonusButtonsDarkRaycastEnterDelegates;
            public NIProgressbarMesh[] myBonusProgressbars;
            public FunctionJob[] myBonusProgressJobs;
            public Multiline[] myBonusMultilineProgressbars;
            public FunctionJob[] myBonusMultilineProgressJobs;
            public MeshAnimatorObject[] myBonusTimerBacks;
            public TextObjectTMP[] myBonusTimers;
            public FunctionJob[] myBonusTimerJobs;

            /// <summary>
            /// Used by the pair counter. A click on a different group-3-plus booster than this one
            /// increments the pair variable.
            /// </summary>
            public Str myLastUsedActiveBooster;
            /// <summary>
            /// When false, the horizontal bar jobs keep ticking but change nothing, which freezes
            /// the bar while a group 3 to 5 booster runs.
            /// </summary>
            private bool myIsHorizontalProgressbarEnabled;
            /// <summary>
            /// Group whose horizontal segment is currently filling. Zero means none is claimed yet,
            /// so the next group with a bar takes the slot.
            /// </summary>
            private int myActiveBonusMultilineProgressbarIndex;

            public BonusManager()
            { }

            public void initialize(LevelTasksPanel levelTasksPanel)
            {
                myLevelTasksPanel = levelTasksPanel;
                // Every array has boostersCount + 1 entries, so group numbers index directly
                // without subtracting one.
                myBonuses = new MeshAnimatorObject[DraculaSourcesConstants.boostersCount + 1];
                myChangeBonusButtons = new NIButtonMesh[DraculaSourcesConstants.boostersCount + 1];
                myChangeBonusButtonBacks = new MeshAnimatorObject[DraculaSourcesConstants.boostersCount + 1];
                myBonusIcons = new MeshAnimatorObject[DraculaSourcesConstants.boostersCount + 1];
                myBonusActives = new MeshAnimatorObject[DraculaSourcesConstants.boostersCount + 1];
                myBonusActivesRaycastEnterDelegates = new VoidDelegate[DraculaSourcesConstants.boostersCount + 1];
                myBonusButtons = new NIButtonMesh[DraculaSourcesConstants.boostersCount + 1];
                myBonusButtonsRaycastEnterDelegates = new VoidDelegate[DraculaSourcesConstants.boostersCount + 1];
                myBonusButtonsDark = new NIButtonMesh[DraculaSourcesConstants.boostersCount + 1];
                myBonusButtonsDarkRaycastEnterDelegates = new VoidDelegate[DraculaSourcesConstants.boostersCount + 1];
                myBonusProgressbars = new NIProgressbarMesh[DraculaSourcesConstants.boostersCount + 1];
                myBonusProgressJobs = new FunctionJob[DraculaSourcesConstants.boostersCount + 1];
                myBonusMultilineProgressbars = new Multiline[DraculaSourcesConstants.boostersCount + 1];
                myBonusMultilineProgressJobs = new FunctionJob[DraculaSourcesConstants.boostersCount + 1];
                myBonusTimerBacks = new MeshAnimatorObject[DraculaSourcesConstants.boostersCount + 1];
                myBonusTimers = new TextObjectTMP[DraculaSourcesConstants.boostersCount + 1];
                myBonusTimerJobs = new FunctionJob[DraculaSourcesConstants.boostersCount + 1];

                // One leave handler is shared by all groups. It hides the tooltip and cancels its
                // jobs, and it only acts while the game is running.
                VoidDelegate onBonusRaycastLeaveDelegate =
                    delegate ()
                    {
                        if (UnityExtensions.isRuntime())
                        {
                            hideBonusInfoTooltip();
                        }
                    };

                // Widgets are found by name plus group number, such as "BonusButton3". Any that a
                // slot does not have stay null, and the code below checks for null before use.
                for (int i = 1; i <= DraculaSourcesConstants.boostersCount; i++)
                {
                    myChangeBonusButtons[i] = myLevelTasksPanel.getChildByName<NIButtonMesh>("ChangeBonusButton" + i);
                    myChangeBonusButtonBacks[i] = myLevelTasksPanel.getChildByName<MeshAnimatorObject>("ChangeBonusButtonBack" + i);

                    myBonuses[i] = myLevelTasksPanel.getChildByName<MeshAnimatorObject>("Bonus" + i);

                    myBonusIcons[i] = myLevelTasksPanel.getChildByName<MeshAnimatorObject>("BonusIcon" + i);

                    myBonusButtons[i] = myLevelTasksPanel.getChildByName<NIButtonMesh>("BonusButton" + i);
                    myBonusButtonsDark[i] = myLevelTasksPanel.getChildByName<NIButtonMesh>("BonusButtonDark" + i);

                    myBonusProgressbars[i] = myLevelTasksPanel.getChildByName<NIProgressbarMesh>("BonusProgress" + i);
                    myBonusMultilineProgressbars[i] = myLevelTasksPanel.getChildByName<Multiline>("BonusMultilineProgress" + i);

                    myBonusActives[i] = myLevelTasksPanel.getChildByName<MeshAnimatorObject>("BonusActive" + i);

                    myBonusTimerBacks[i] = myLevelTasksPanel.getChildByName<MeshAnimatorObject>("BonusTimerBack" + i);
                    myBonusTimers[i] = myLevelTasksPanel.getChildByName<TextObjectTMP>("TimerText" + i);

                    if (myBonusButtons[i] != null)
                    {
                        // The leave handler goes on the lit button when one exists, and otherwise
                        // on the active overlay, which then serves as the hover target.
                        myBonusButtons[i].addOnRaycastLeaveDelegate(onBonusRaycastLeaveDelegate);
                    }
                    else
                    {
                        myBonusActives[i].addOnRaycastLeaveDelegate(onBonusRaycastLeaveDelegate);
                    }

                    if (myBonusButtonsDark[i] != null)
                    {
                        myBonusButtonsDark[i].addOnRaycastLeaveDelegate(onBonusRaycastLeaveDelegate);
                    }
                }

                // Initializing tooltip for boosters.
                myBonusInfoTooltip = BaseObject.createObject<InfoTooltip>();
                myBonusInfoTooltip.myText = "BonusInfoTooltip";
                // Raises the tooltip 0.3 above its default offset from the hovered slot.
                myBonusInfoTooltip.myPositionOffset = myBonusInfoTooltip.myPositionOffset.SetY(myBonusInfoTooltip.myPositionOffset.y + 0.3f);
                myBonusInfoTooltip.setup(null);
                myLevelTasksPanel.addChild(myBonusInfoTooltip);
                // Copies the panel's layer to the tooltip and all its children, so the same camera
                // renders them.
                BaseObject.setLayerDeep(myBonusInfoTooltip.transform, myLevelTasksPanel.gameObject.layer);
            }

            /// <summary>
            /// Cancels pending show and hide jobs before hiding, so a queued show cannot reopen the
            /// tooltip.
            /// </summary>
            public void hideBonusInfoTooltip()
            {
                cancelBonusInfoTooltipJobs();
                if (myBonusInfoTooltip != null)
                {
                    myBonusInfoTooltip.setActive(false);
                }
            }

            /// <summary>
            /// Clearing the fields matters: the hover handler reads a non-null show job as "tooltip
            /// already pending for this booster".
            /// </summary>
            public void cancelBonusInfoTooltipJobs()
            {
                if (myShowBonusInfoTooltipJob != null)
                {
                    Core.gameplayProcessor.cancelJob(myShowBonusInfoTooltipJob);
                    myShowBonusInfoTooltipJob = null;
                }
                if (myHideBonusInfoTooltipJob != null)
                {
                    Core.gameplayProcessor.cancelJob(myHideBonusInfoTooltipJob);
                    myHideBonusInfoTooltipJob = null;
                }
            }

            /// <summary>
            /// Returns a group to an empty state. It hides the slot, shows the dark button, resets
            /// the charge bar to 0 of full time, unlocks the change button, hides the horizontal
            /// segment and stops the charge job.
            /// </summary>
            public void resetBoosterGroup(int group)
            {
                if (myBonuses[group] != null)
                {
                    myBonuses[group].setActive(false);
                }
                setBonusButtonAvailable(group, false);
                if (myBonusProgressbars[group] != null)
                {
                    myBonusProgressbars[group].setValue(0);
                    myBonusProgressbars[group].setMaxValue(DraculaSourcesConstants.boosterVerticalProgressbarTime);
                }
                if (myChangeBonusButtons[group] != null)
                {
                    myChangeBonusButtons[group].setEnabled(true);
                }
                if (myBonusMultilineProgressbars[group] != null)
                {
                    myBonusMultilineProgressbars[group].setActive(false);
                }
                if (myBonusProgressJobs[group] != null)
                {
                    Core.gameplayProcessor.cancelJob(myBonusProgressJobs[group]);
                    myBonusProgressJobs[group] = null;
                }
            }

            /// <summary>
            /// Switches between the lit and dark button of a slot. Becoming available also lights
            /// the active overlay and icon and fires BoosterAvailableEvent. Becoming unavailable
            /// leaves the overlay alone.
            /// </summary>
            private void setBonusButtonAvailable(int index, bool isAvailable)
            {
                if (myBonusButtons[index] != null)
                {
                    myBonusButtons[index].setActive(isAvailable);
                }
                if (myBonusButtonsDark[index] != null)
                {
                    myBonusButtonsDark[index].setActive(!isAvailable);
                }

                if (isAvailable)
                {
                    setBoosterActive(index, true);

                    Core.eventRouter.fireEvent(new BoosterAvailableEvent());
                }
            }

            /// <summary>
            /// Binds a group to the first booster the level lists for it. A null or empty list
            /// leaves the group in the state resetBoosterGroup left it.
            /// </summary>
            public void initBoosterGroup(int group)
            {
                List<Str> boosterNames = myDraculaLevel.getBoosterNamesByGroup(group);
                if (boosterNames != null && boosterNames.Count > 0)
                {
                    // Initializing UI.
                    initializeBoosterUI(boosterNames[0]);

                    // Reset booster UI.
                    setBonusButtonAvailable(group, false);
                    // The explicit deactivation is needed because setBonusButtonAvailable with
                    // false leaves the active overlay as it was.
                    setBoosterActive(group, false);

                    // Starts charging from zero. When charging completes and the group is not in
                    // use, the lit button is shown.
                    restartBonusProgressbar(group);

                    // Call something to initialize booster worker computer and program.
                    if (group == 1 || group == 2)
                    {
                        Str name = boosterNames[0];
                        Core.gameplayProcessor.queueJob(0, delegate ()
                        {
                            // Enable booster mechanics.
                            Core.eventRouter.fireEvent(new BoosterEvent(name, true, true));
                        }, "init booster mechanics");
                    }

                    // Picks the slot frame for the middle central groups. Frame 2 when no
                    // following group list exists, otherwise frame 1.
                    if (group == 3 || group == 4)
                    {
                        // If one more group is missing. (4th from 3rd, or 5th from 4th).
                        if (myDraculaLevel.getBoosterNamesByGroup(group + 1) == null)
                        {
                            // Set right arrow as last.
                            myBonuses[group].setSequence(2);
                        }
                        else
                        {
                            // Else set middle icon.
                            myBonuses[group].setSequence(1);
                        }
                    }
                }
            }

            /// <summary>
            /// True only when the bar exists and its value equals its maximum, using the float
            /// equal helper.
            /// </summary>
            private bool isBoosterProgressbarFinished(int index)
            {
                return myBonusProgressbars[index] != null && myBonusProgressbars[index].getValue().equal(myBonusProgressbars[index].getMaxValue());
            }

            /// <summary>
            /// Binds one booster's name to its group slot. It wires the hover tooltip, the click
            /// action, the change button and the icon. It is called again whenever the slot
            /// switches booster, so old handlers and listeners are replaced.
            /// </summary>
            private void initializeBoosterUI(Str boosterName)
            {
                int g = myDraculaLevel.getBoosterGroup(boosterName);
                if (g > 0)
                {
                    // The slot widget is also captured as the tooltip anchor in the hover handler
                    // below.
                    MeshAnimatorObject bonus = myBonuses[g];
                    bonus.setActive(true);

                    // Delegate to setup tooltip.
                    VoidDelegate onRaycastDelegate =
                        delegate ()
                        {
                            if (UnityExtensions.isRuntime())
                            {
                                // Returns while this booster's show job is still held, which
                                // includes the time its tooltip is visible, so moving between the
                                // same slot's widgets does not restart the delay.
                                if (myLastOwnerBoosterName == boosterName && myShowBonusInfoTooltipJob != null)
                                {
                                    return;
                                }

                                int showTimeDelay = 200;
                                if (showTimeDelay != -1)
                                {
                                    cancelBonusInfoTooltipJobs();
                                    // Shows the tooltip after a 200 ms hover delay, then queues
                                    // its own hide after boosterInfoPopupLifetime.
                                    myShowBonusInfoTooltipJob = Core.gameplayProcessor.queueJob(showTimeDelay, delegate ()
                                    {
                                        if (!myLevelTasksPanel.isAlive())
                                        {
                                            return;
                                        }
                                        // The text key is built as "%" + booster name + "_desc%"
                                        // and is anchored at this slot's widget.
                                        myBonusInfoTooltip.initialize("%" + boosterName + "_desc%", bonus);
                                        myBonusInfoTooltip.setActive(true);

                                        myHideBonusInfoTooltipJob = Core.gameplayProcessor.queueJob(DraculaSourcesConstants.boosterInfoPopupLifetime, delegate ()
                                        {
                                            hideBonusInfoTooltip();
                                        }, "HideBonusInfoTooltipJob");
                                        myLastOwnerBoosterName = boosterName;
                                    }, "ShowBonusInfoTooltipJob");
                                }
                            }
                        };

                    // Removes the previous handler from the lit button, the dark button and the
                    // overlay before the replacements below are added.
                    if (myBonusButtonsRaycastEnterDelegates[g] != null)
                    {
                        myBonusButtons[g].removeOnRaycastEnterDelegate(myBonusButtonsRaycastEnterDelegates[g]);
                        myBonusButtonsDark[g].removeOnRaycastEnterDelegate(myBonusButtonsRaycastEnterDelegates[g]);
                        myBonusActives[g].removeOnRaycastEnterDelegate(myBonusButtonsRaycastEnterDelegates[g]);
                    }
                    if (myBonusButtons[g] != null)
                    {
                        if (myBonusButtonsRaycastEnterDelegates[g] != null)
                        {
                            myBonusButtons[g].removeOnRaycastEnterDelegate(myBonusButtonsRaycastEnterDelegates[g]);
                        }
                        // The lit button is the hover target when it exists. Otherwise the active
                        // overlay gets the handler, matching where initialize put the leave
                        // handler.
                        myBonusButtons[g].addOnRaycastEnterDelegate(onRaycastDelegate);
                        myBonusButtonsRaycastEnterDelegates[g] = onRaycastDelegate;
                    }
                    else
                    {
                        if (myBonusActivesRaycastEnterDelegates[g] != null)
                        {
                            myBonusActives[g].removeOnRaycastEnterDelegate(myBonusActivesRaycastEnterDelegates[g]);
                        }

                        myBonusActives[g].addOnRaycastEnterDelegate(onRaycastDelegate);
                        myBonusActivesRaycastEnterDelegates[g] = onRaycastDelegate;
                    }

                    if (myBonusButtonsDark[g] != null)
                    {
                        if (myBonusButtonsDarkRaycastEnterDelegates[g] != null)
                        {
                            myBonusButtonsDark[g].removeOnRaycastEnterDelegate(myBonusButtonsDarkRaycastEnterDelegates[g]);
                        }

                        myBonusButtonsDark[g].addOnRaycastEnterDelegate(onRaycastDelegate);
                        myBonusButtonsDarkRaycastEnterDelegates[g] = onRaycastDelegate;
                    }

                    // Setting bonus UI.
                    if (myBonusButtons[g] != null)
                    {
                        // Listeners are cleared first, so each call leaves exactly one click
                        // action bound to the current booster name.
                        myBonusButtons[g].removeAllListeners();
                        myBonusButtons[g].addListener(delegate (NIButtonBaseMesh b)
                        {
                            // The click does nothing unless the button currently shows the
                            // available resource.
                            if (isBonusButtonAvailable(b))
                            {
                                Core.eventRouter.fireEvent(new BoosterEvent(boosterName, true, true));

                                // Statistics are kept only for groups 3 and above. The 10-use
                                // variable is incremented on every click once the running count
                                // reaches 10, not just once.
                                if (g > 2)
                                {
                                    CalcVarBase availableBoosters = Core.logicManager.getVariable(strUsedActivebooster);
                                    availableBoosters.inc(1);
                                    if (TypeConvert.asInt(availableBoosters.getValue()) >= 10)
                                    {
                                        Core.logicManager.getVariable(str_used_activebooster10_onlevel).inc(1);
                                    }
                                    if (!Str.isNullOrEmpty(myLastUsedActiveBooster) && myLastUsedActiveBooster != boosterName)
                                    {
                                        Core.logicManager.getVariable(str_used_activeboosterspair_onlevel).inc(1);
                                    }
                                    myLastUsedActiveBooster = boosterName;
                                }
                            }
                        });
                    }

                    // The group's current list decides whether the change button and its back are
                    // shown. Cycling needs at least two boosters.
                    List<Str> boosterNames = myDraculaLevel.getBoosterNamesByGroup(g);

                    if (myChangeBonusButtons[g] != null)
                    {
                        myChangeBonusButtons[g].setActive(boosterNames.Count > 1);

                        if (boosterNames.Count > 1)
                        {
                            myChangeBonusButtons[g].removeAllListeners();
                            myChangeBonusButtons[g].addListener(delegate (NIButtonBaseMesh b)
                            {
                                hideBonusInfoTooltip();

                                // Picks the next booster in the list captured when this listener
                                // was bound, wrapping to the first after the last.
                                Str newBoosterName = getNextListValue(boosterName, boosterNames);
                                initializeBoosterUI(newBoosterName);

                                // A booster with zero duration is switched over at once by
                                // stopping the old one and starting the new one. Timed boosters
                                // are only rebound and wait for the next click.
                                if (myDraculaLevel.getBoosterTimeInMilliseconds(newBoosterName) == 0)
                                {
                                    Core.eventRouter.fireEvent(new BoosterEvent(boosterName, false, true));
                                    Core.eventRouter.fireEvent(new BoosterEvent(newBoosterName, true, true));
                                }
                            });
                        }
                    }

                    if (myChangeBonusButtonBacks[g] != null)
                    {
                        myChangeBonusButtonBacks[g].setActive(boosterNames.Count > 1);
                    }

                    if (myBonusIcons[g] != null)
                    {
                        // The frame shows active (0) or inactive (1), as set by setBoosterActive,
                        // so it is saved across the mesh swap to keep that state.
                        int frame = myBonusIcons[g].getFrame();
                        myBonusIcons[g].setMesh(getBonusIcon(boosterName));
                        myBonusIcons[g].setFrame(frame);
                    }
                }
            }

            /// <summary>
            /// Shows the countdown back and text for a running timed booster, starting from whole
            /// seconds. For example, 15500 ms shows 15 and counts down once per second.
            /// </summary>
            private void restartBonusTimer(int group, int timeInMilliseconds)
            {
                if (myBonusTimerJobs[group] != null)
                {
                    Core.gameplayProcessor.cancelJob(myBonusTimerJobs[group]);
                }

                if (myBonusTimerBacks[group] != null)
                {
                    myBonusTimerBacks[group].setActive(true);
                }

                if (myBonusTimers[group] != null)
                {
                    // Integer division drops the milliseconds below a full second.
                    int totalSeconds = timeInMilliseconds / 1000;
                    myBonusTimers[group].setText(totalSeconds.ToString());

                    myBonusTimerJobs[group] = Core.gameplayProcessor.queueJob(1000, delegate ()
                    {
                        totalSeconds--;

                        // The text stops at 0. The job itself keeps running until onFinishBooster
                        // or the next restart cancels it.
                        if (totalSeconds >= 0)
                        {
                            myBonusTimers[group].setText(totalSeconds.ToString());
                        }
                    }, "UpdateBoosterTimerJob" + group, true);
                }
            }

            /// <summary>
            /// Refills a slot's vertical charge bar from 0 in 20 equal steps. For example, a full
            /// time of 10000 gives ticks of 500 ms, each adding 500, and the bar is full after 20
            /// ticks.
            /// </summary>
            private void restartBonusProgressbar(int group)
            {
                if (myBonusProgressbars[group] != null)
                {
                    myBonusProgressbars[group].setValue(0);
                    myBonusProgressbars[group].setMaxValue(DraculaSourcesConstants.boosterVerticalProgressbarTime);

                    if (myBonusProgressJobs[group] != null)
                    {
                        Core.gameplayProcessor.cancelJob(myBonusProgressJobs[group]);
                    }

                    // The step is both the tick delay and the value added per tick, so the bar
                    // tracks elapsed time. Integer division drops any remainder, and an extra tick
                    // then passes the maximum.
                    int deltaTime = DraculaSourcesConstants.boosterVerticalProgressbarTime / 20;
                    myBonusProgressJobs[group] = Core.gameplayProcessor.queueJob(deltaTime, delegate ()
                    {
                        float value = myBonusProgressbars[group].getValue() + deltaTime;
                        myBonusProgressbars[group].setValue(value);
                        if (value >= myBonusProgressbars[group].getMaxValue())
                        {
                            Core.gameplayProcessor.cancelJob(myBonusProgressJobs[group]);
                            myBonusProgressJobs[group] = null;

                            // The lit button appears only if the level reports no booster of this
                            // group in progress. Otherwise the bar stays full and the button dark
                            // until onFinishBooster.
                            if (myDraculaLevel != null && !myDraculaLevel.isBoosterInProgress(group))
                            {
                                setBonusButtonAvailable(group, true);
                            }
                        }
                    }, "BonusProgressJob" + group, true);
                }
            }

            /// <summary>
            /// Restarts the shared horizontal chain. Clearing the active index lets the first group
            /// with a bar claim it, while the later groups' bars are hidden and their jobs stopped.
            /// </summary>
            public void restartHorizontalProgressbar()
            {
                myActiveBonusMultilineProgressbarIndex = 0;
                for (int groupIndex = 1; groupIndex <= DraculaSourcesConstants.boostersCount; groupIndex++)
                {
                    restartBonusMultilineProgressbar(groupIndex);
                }
            }

            /// <summary>
            /// Fills one group's horizontal segment. A segment only runs if no other group holds
            /// the active slot. When it fills, it frees the slot and starts the next group's
            /// segment.
            /// </summary>
            private void restartBonusMultilineProgressbar(int index)
            {
                if (myBonusMultilineProgressbars[index] != null)
                {
                    if (myActiveBonusMultilineProgressbarIndex > 0 && myActiveBonusMultilineProgressbarIndex != index)
                    {
                        myBonusMultilineProgressbars[index].setActive(false);
                        if (myBonusMultilineProgressJobs[index] != null)
                        {
                            Core.gameplayProcessor.cancelJob(myBonusMultilineProgressJobs[index]);
                            myBonusMultilineProgressJobs[index] = null;
                        }
                        return;
                    }

                    myActiveBonusMultilineProgressbarIndex = index;

                    myBonusMultilineProgressbars[index].setActive(true);
                    // Part 2 is the fill part and starts at zero width.
                    myBonusMultilineProgressbars[index].setPartWidth(2, 0);
                    myBonusMultilineProgressbars[index].applyModifications();

                    if (myBonusMultilineProgressJobs[index] != null)
                    {
                        Core.gameplayProcessor.cancelJob(myBonusMultilineProgressJobs[index]);
                    }

                    float deltaTime = 100;
                    float maxWidth = getBonusMultilineProgressbarWidth(index);

                    // Shares the total horizontal time among segments by width. With the widths
                    // below (0.86, 0.4 and 0.4, total 1.66), group 3 gets 0.86 / 1.66 of the time.
                    float fullLength = DraculaSourcesConstants.boosterHorizontalProgressbarTime * maxWidth / getBonusMultilineProgressbarFullWidth();
                    // This works out to 100 * total width / total time per tick, the same rate for
                    // every segment. For example, a total time of 16600 gives 0.01 per 100 ms, so
                    // group 3 fills in 8.6 s and groups 4 and 5 in 4 s each.
                    float deltaWidth = getBonusMultilineProgressbarWidth(index) / (fullLength / deltaTime);

                    // Copies the index for the closure, which the tick and the chaining read.
                    int localIndex = index;
                    myBonusMultilineProgressJobs[index] = Core.gameplayProcessor.queueJob((int) deltaTime, delegate ()
                    {
                        if (!myIsHorizontalProgressbarEnabled)
                        {
                            return;
                        }

                        if (myBonusMultilineProgressbars[localIndex] != null)
                        {
                            float currentWidth = myBonusMultilineProgressbars[localIndex].getPartWidth(2);
                            // Clamped, so the final tick ends exactly at maxWidth and the
                            // completion check below is met.
                            float newWidth = Mathf.Clamp(currentWidth + deltaWidth, 0, maxWidth);
                            myBonusMultilineProgressbars[localIndex].setPartWidth(2, newWidth);
                            myBonusMultilineProgressbars[localIndex].applyModifications();
                            if (newWidth >= maxWidth)
                            {
                                Core.gameplayProcessor.cancelJob(myBonusMultilineProgressJobs[localIndex]);
                                myBonusMultilineProgressJobs[localIndex] = null;

                                setBonusButtonAvailable(localIndex, true);

                                // Chains only while the next index is within the arrays. If that
                                // next group has no bar, the chain stops there.
                                if (localIndex <= DraculaSourcesConstants.boostersCount - 1)
                                {
                                    // Freed before the recursive call, so the next group passes
                                    // the "another group is active" check and claims the slot.
                                    myActiveBonusMultilineProgressbarIndex = 0;
                                    restartBonusMultilineProgressbar(localIndex + 1);
                                }
                            }
                        }
                    }, "BonusProgressJob" + index, true);
                }
            }

            // Set Dracula level.
            public void setDraculaLevel(DraculaLevel draculaLevel)
            {
                myDraculaLevel = draculaLevel;
            }

            // Reset all boosters to apply levelpack savings.
            public void resetBoosters()
            {
                hideBonusInfoTooltip();

                for (int i = 1; i <= DraculaSourcesConstants.boostersCount; i++)
                {
                    resetBoosterGroup(i);
                }

                for (int i = 1; i <= DraculaSourcesConstants.boostersCount; i++)
                {
                    initBoosterGroup(i);
                }
                // Set before the restart, because the tick jobs return early while this flag is
                // false.
                myIsHorizontalProgressbarEnabled = true;
                restartHorizontalProgressbar();
            }

            /// <summary>
            /// Shows or hides the active overlay, and plays its animation at 15 FPS only when
            /// requested. The icon frame is 0 when active and 1 when inactive, and the countdown
            /// back is visible only during a played activation.
            /// </summary>
            private void setBoosterActive(int index, bool isActive, bool playAnimation = false)
            {
                if (myBonusActives[index] != null)
                {
                    myBonusActives[index].setActive(isActive);
                    if (playAnimation)
                    {
                        myBonusActives[index].myMeshAnimator.setCurrentSequenceFPS(15);
                        myBonusActives[index].myMeshAnimator.play();
                    }
                    else
                    {
                        myBonusActives[index].myMeshAnimator.stop();
                    }
                }

                if (myBonusIcons[index] != null)
                {
                    myBonusIcons[index].setFrame(isActive ? 0 : 1);
                }

                if (myBonusTimerBacks[index] != null)
                {
                    myBonusTimerBacks[index].setActive(playAnimation);
                }
            }

            /// <summary>
            /// Availability is read from the button's current resource name, not from a stored
            /// flag.
            /// </summary>
            private bool isBonusButtonAvailable(NIButtonBaseMesh button)
            {
                return button.getResName() == str_dpbonusbtn1;
            }

            /// <summary>
            /// Returns a finished booster's slot to charging. The level-up booster is used up: it
            /// is removed, and the slot moves to the next booster in its group or is hidden when
            /// none remain.
            /// </summary>
            public void onFinishBooster(Str boosterName)
            {
                if (myDraculaLevel != null)
                {
                    int g = myDraculaLevel.getBoosterGroup(boosterName);
                    if (g > 0)
                    {
                        if (boosterName == str_booster_levelup_amulet)
                        {
                            hideBonusInfoTooltip();

                            // The next name is taken before removal, while the current booster's
                            // position in the list still exists.
                            Str newBoosterName = getNextListValue(boosterName, myDraculaLevel.getBoosterNamesByGroup(g));

                            myDraculaLevel.removeBooster(boosterName);

                            int newAmountOfBoosters = myDraculaLevel.getBoosterNamesByGroup(g).Count;
                            if (newAmountOfBoosters == 0)
                            {
                                myBonuses[g].setActive(false);
                                return;
                            }
                            else
                            {
                                boosterName = newBoosterName;
                                initializeBoosterUI(boosterName);
                            }
                        }

                        setBoosterActive(g, false);
                        // Only timed boosters unlock the change button here, matching
                        // onStartBooster, which only locks it for them.
                        if (myChangeBonusButtons[g] != null && myDraculaLevel.getBoosterTimeInMilliseconds(boosterName) > 0)
                        {
                            myChangeBonusButtons[g].setEnabled(true);
                        }
                        if (myBonusTimerJobs[g] != null)
                        {
                            Core.gameplayProcessor.cancelJob(myBonusTimerJobs[g]);
                        }

                        // This sets the bar back to 0, so the check below is true only when the
                        // full time is itself 0. Otherwise the lit button waits for the charge job
                        // to complete.
                        restartBonusProgressbar(g);

                        if (isBoosterProgressbarFinished(g))
                        {
                            setBonusButtonAvailable(g, true);
                        }
                        else
                        {
                            setBonusButtonAvailable(g, false);
                        }

                        if (g >= 3 && g <= 5)
                        {
                            // Turns the horizontal chain back on. It was reset to zero at start,
                            // so filling resumes from the beginning of group 3's segment.
                            myIsHorizontalProgressbarEnabled = true;
                        }
                    }
                }
            }

            /// <summary>
            /// Marks a started booster's slot as running. It plays the active animation, locks
            /// switching for timed boosters, hides the lit button and starts the countdown when the
            /// booster has a duration.
            /// </summary>
            public void onStartBooster(Str boosterName)
            {
                if (myDraculaLevel != null)
                {
                    int g = myDraculaLevel.getBoosterGroup(boosterName);
                    if (g > 0)
                    {
                        setBoosterActive(g, true, true);

                        if (myChangeBonusButtons[g] != null && myDraculaLevel.getBoosterTimeInMilliseconds(boosterName) > 0)
                        {
                            myChangeBonusButtons[g].setEnabled(false);
                        }
                        setBonusButtonAvailable(g, false);

                        int time = myDraculaLevel.getBoosterTimeInMilliseconds(boosterName);
                        if (time > 0)
                        {
                            restartBonusTimer(g, time);
                        }

                        // Groups 3 to 5 share one charge chain. Starting any of them freezes and
                        // resets the chain, makes all three slots unavailable and switches off the
                        // overlays of the two others.
                        if (g >= 3 && g <= 5)
                        {
                            myIsHorizontalProgressbarEnabled = false;
                            restartHorizontalProgressbar();
                            for (int i = 3; i <= 5; i++)
                            {
                                setBonusButtonAvailable(i, false);
                                if (i != g)
                                {
                                    setBoosterActive(i, false);
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Returns the element after currentValue, wrapping to the first. With [a, b, c], b
            /// gives c, c gives a, and an absent value gives a. The list must not be empty, because
            /// values[0] is read on the wrap path.
            /// </summary>
            public static Str getNextListValue(Str currentValue, List<Str> values)
            {
                int index = values.IndexOf(currentValue);
                if (index >= 0 && index < values.Count - 1)
                {
                    return values[index + 1];
                }
                return values[0];
            }

            // Bonus name needs too much time to remember operator. it's better just to write switch case.
            private Str getBonusIcon(Str bonusName)
            {
                // Maps a booster name to its icon mesh by exact string match.
                switch (bonusName.String)
                {
                    case "booster.wood.amulet":
                        {
                            return str_icobonuswood;
                        }
                    case "booster.stone.amulet":
                        {
                            return str_icobonusstone;
                        }
                    case "booster.runspeed.amulet":
                        {
                            return str_icobonusrun;
                        }
                    case "booster.jobspeed.amulet":
                        {
                            return str_icobonuswork;
                        }
                    case "booster.levelup.amulet":
                        {
                            return str_icobonusupgrade;
                        }
                    case "booster.gather.amulet":
                        {
                            return str_icobonustornado;
                        }
                    case "booster.produce.amulet":
                        {
                            return str_icobonusbag;
                        }
                    case "booster.productionspeed.amulet":
                        {
                            return str_icobonushouse;
                        }
                    case "booster.worker.runspeed.amulet":
                        {
                            return str_icobonusfastrun;
                        }
                    case "booster.worker.jobspeed.amulet":
                        {
                            return str_icobonusfastwork;
                        }
                    case "booster.worker.add.amulet":
                        {
                            return str_icobonusworkerplus;
                        }
                }

                // Any name not listed falls back to the job-speed icon.
                return str_icobonuswork;
            }

            /// <summary>
            /// Only groups 3, 4 and 5 have horizontal segments. Every other index has zero width.
            /// </summary>
            private float getBonusMultilineProgressbarWidth(int index)
            {
                switch (index)
                {
                    case 3: return 0.86f;
                    case 4: return 0.4f;
                    case 5: return 0.4f;
                }
                return 0;
            }

            /// <summary>
            /// Sums the widths for groups 1 to boostersCount. Only 3 to 5 add anything, so the
            /// total is 0.86 + 0.4 + 0.4 = 1.66.
            /// </summary>
            private float getBonusMultilineProgressbarFullWidth()
            {
                float width = 0;
                for (int i = 1; i <= DraculaSourcesConstants.boostersCount; i++)
                {
                    width += getBonusMultilineProgressbarWidth(i);
                }
                return width;
            }

            /// <summary>
            /// Spreads 1 to 3 central slots 1.23 apart around x 0.43. For example, two slots go to
            /// -0.19 and 1.04. Any other count leaves the positions unchanged.
            /// </summary>
            public void setCentralBoosterPositions(int centerBoostersCount)
            {
                switch (centerBoostersCount)
                {
                    case 1:
                        myBonuses[3].transform.localPosition = myBonuses[3].transform.localPosition.SetX(0.43f);
                        break;
                    case 2:
                        myBonuses[3].transform.localPosition = myBonuses[3].transform.localPosition.SetX(-0.19f);
                        myBonuses[4].transform.localPosition = myBonuses[4].transform.localPosition.SetX(1.04f);
                        break;
                    case 3:
                        myBonuses[3].transform.localPosition = myBonuses[3].transform.localPosition.SetX(-0.8f);
                        myBonuses[4].transform.localPosition = myBonuses[4].transform.localPosition.SetX(0.43f);
                        myBonuses[5].transform.localPosition = myBonuses[5].transform.localPosition.SetX(1.66f);
                        break;
                }
            }

            /// <summary>
            /// Pins the left pair of slots 1.78 inside the left 16:9 edge and the right pair 2.04
            /// inside the right edge. The gap within each pair is measured before moving, so it is
            /// kept.
            /// </summary>
            public void calculateBoosterPositions()
            {
                float width = myBonuses[2].transform.position.x - myBonuses[1].transform.position.x;
                myBonuses[1].transform.position = myBonuses[1].transform.position.SetX(CameraUtils.getMinX16x9() + 1.78f);
                myBonuses[2].transform.position = myBonuses[1].transform.position.SetX(myBonuses[1].transform.position.x + width);

                width = myBonuses[7].transform.position.x - myBonuses[6].transform.position.x;
                myBonuses[7].transform.position = myBonuses[7].transform.position.SetX(CameraUtils.getMaxX16x9() - 2.04f);
                myBonuses[6].transform.position = myBonuses[6].transform.position.SetX(myBonuses[7].transform.position.x - width);
            }
        }
    }
}
