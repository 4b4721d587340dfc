/*
 * Level side panel that lists special-resource counters and shows the craft buttons available for
 * the current level. On level load one updater listens to each logic variable returned for
 * "special.resource", and each value change adds, updates or removes a counter row; a map finds
 * rows by variable name and a list keeps their display order. Rows stack down from topX/topY by
 * stepY, which tightens when a sixth row appears, and later rows stay hidden. Craft buttons are
 * packed into saved positions in recipe-type order and blink when a recipe's use time arrives;
 * level unload destroys all updaters and rows.
 */
using System.Collections.Generic;
using UnityEngine;
using ni.algo.collection;
using ni.algo.types;
using ni.utils.calc;
using ni.events;
using ni.game.based;
using ni.game.based.ui;
using ni.game.based.text;
using ni.game.logic.craft;
using ni.utils.str;
using ni.tween;
using ni.ui;
using ni.utils.math;
using ni.game.gameresources.events;
using ni;

namespace dracula.ui {
    public class LevelCraftPanel : UIWindowBase {
        private static readonly Str strSpecialResourceComponentPath = Str.create("Data/Windows/SpecialResourceComponent");
        private static readonly Str strSpecialResources = Str.create("special.resource");

        /// <summary>
        /// Threshold for the tighter step; position updates place up to maxDisplayed + 1 rows, i.e.
        /// six.
        /// </summary>
        private int maxDisplayed = 5;
        /// <summary>
        /// Number of rows placed so far, also the slot index for the next row added.
        /// </summary>
        private int currentlyDisplayed = 0;
        private float topX = -0.48f;
        private float topY = 0.17f;
        /// <summary>
        /// Vertical spacing between rows; set to -0.82 when a sixth row appears and back to -0.91
        /// once five or fewer remain.
        /// </summary>
        private float stepY = -0.91f;

        /// <summary>
        /// Display order of the counters; the map below holds the same names, and add and remove
        /// keep both in step.
        /// </summary>
        private List<Str> mySpecialResourceList = new List<Str>();
        private HashMap<Str, SpecialResourceComponent> mySpecialResourceComponentsMap = new HashMap<Str, SpecialResourceComponent>();
        private List<CalcVarBase> myVariables;
        private List<SpecialResourceAmountUpdater> myUpdaters = new List<SpecialResourceAmountUpdater>();
        /// <summary>
        /// Buttons and their original positions share an index; initializeCraftButtons reuses the
        /// positions as packed slots for whichever buttons are active.
        /// </summary>
        private List<CraftButton> myCraftButtons = new List<CraftButton>();
        private List<Vector3> myCraftButtonLocalPositions = new List<Vector3>();

        public LevelCraftPanel() : base() { }

        protected override void onCreated() {
            int index = 0;
            while (true) {
                // Buttons are found by consecutive names starting at CraftButton0; the first
                // missing number ends the scan.
                CraftButton craftButton = getChildByName<CraftButton>("CraftButton" + index);
                if (craftButton == null) {
                    break;
                }
                myCraftButtons.Add(craftButton);
                myCraftButtonLocalPositions.Add(craftButton.transform.localPosition);
                ++index;
            }

            // Updaters are only set up outside editor mode.
            Core.eventRouter.registerListener<LevelLoadedEvent>(delegate(LevelLoadedEvent evn) {
                if (!Core.EDITOR_MODE) {
                    initialize();
                }
            });

            // Destroying each updater removes its variable listener; then every row is destroyed
            // and the slot counter reset.
            Core.eventRouter.registerListener<LevelUnLoadedEvent>(delegate {
                for (int i = 0; i < myUpdaters.Count; i++) {
                    myUpdaters[i].destroy();
                }
                myUpdaters.Clear();

                foreach (HashMap<Str, SpecialResourceComponent>.Entry entry in mySpecialResourceComponentsMap) {
                    SpecialResourceComponent value = entry.Value;
                    value.destroy();
                }
                mySpecialResourceComponentsMap.Clear();
                mySpecialResourceList.Clear();
                currentlyDisplayed = 0;
            });

            // Newly opened recipes re-evaluate which buttons are visible without stopping buttons
            // that are blinking.
            listenEvents<CraftRecipeOpenEvent>(delegate {
                initializeCraftButtons(false);
            });

            listenEvents<CraftRecipeTimeToUseEvent>(delegate(CraftRecipeTimeToUseEvent evt) {
                for (int i = 0; i < myCraftButtons.Count; i++) {
                    // Every button whose type matches the event's recipe starts blinking.
                    if (evt.RECIPE.getType() == myCraftButtons[i].getCraftRecipeType()) {
                        myCraftButtons[i].startBlinking();
                    }
                }
            });
        }

        public void setSpecialResourceComponentValue(Str varName, int varValue) {
            // A value of 0 removes the row; any other value creates the row if needed and then
            // shows the number.
            if (varValue == 0) {
                removeSpecialResourceComponent(varName);
            } else {
                // A null result means no row exists yet for this variable.
                SpecialResourceComponent srComponent = mySpecialResourceComponentsMap[varName];
                if (srComponent == null) {
                    srComponent = Core.windowManager.createAsControl<SpecialResourceComponent>("SpecialResourceComponent");
                    srComponent.loadFromFile(strSpecialResourceComponentPath);
                    srComponent.setIcon(varName);
                    mySpecialResourceComponentsMap.Add(varName, srComponent);
                    mySpecialResourceList.Add(varName);
                    addSpecialResourceComponent(srComponent);
                }
                srComponent.setValue(varValue);
            }
        }

        private void addSpecialResourceComponent(SpecialResourceComponent specialResourceComponent) {
            // The row is parented at the next slot before any visibility check: slot 2 with step
            // -0.91 sits at y 0.17 - 1.82 = -1.65.
            addChild(specialResourceComponent, new Vector3(topX, topY + (stepY * currentlyDisplayed)));
            // Slots 0 to 4 just zoom in.
            if (currentlyDisplayed < maxDisplayed) {
                ++currentlyDisplayed;
                GameObject componentObject = specialResourceComponent.getGameObject();
                ITween zoomEffect = TweenEffects.zoomEffect(componentObject, false);
                zoomEffect.rewind();
                TweenEngine.addTween(zoomEffect);
            } else if (currentlyDisplayed == maxDisplayed) {
                ++currentlyDisplayed;
                GameObject componentObject = specialResourceComponent.getGameObject();
                ITween zoomEffect = TweenEffects.zoomEffect(componentObject, false);
                zoomEffect.rewind();
                TweenEngine.addTween(zoomEffect);

                stepY = -0.82f;
                updateSpecialResourceComponentsPosition();
            } else {
                specialResourceComponent.setActive(false);
            }
        }

        public void removeSpecialResourceComponent(Str varName) {
            SpecialResourceComponent srComponent = mySpecialResourceComponentsMap[varName];

            if (srComponent != null) {
                mySpecialResourceComponentsMap.Remove(varName);
                mySpecialResourceList.Remove(varName);
                srComponent.destroy();
                // Back to the wide step once five or fewer remain; the reposition below then
                // reveals any hidden row that now falls within the first six.
                if (mySpecialResourceList.Count <= maxDisplayed && stepY != -0.91f) {
                    stepY = -0.91f;
                }
                updateSpecialResourceComponentsPosition();
            }
        }

        /// <summary>
        /// Rebuilds positions from list order, activating the first six rows and leaving the rest
        /// untouched; currentlyDisplayed ends as the number placed.
        /// </summary>
        private void updateSpecialResourceComponentsPosition() {
            IEnumerator<Str> enumerator = mySpecialResourceList.GetEnumerator();
            currentlyDisplayed = 0;
            while (enumerator.MoveNext()) {
                if (currentlyDisplayed <= maxDisplayed) {
                    SpecialResourceComponent srComponent = mySpecialResourceComponentsMap[enumerator.Current];
                    srComponent.setActive(true);
                    srComponent.transform.localPosition = new Vector3(topX, topY + (stepY * currentlyDisplayed));
                    ++currentlyDisplayed;
                } else {
                    break;
                }
            }
        }

        public void initializeCraftButtons(bool resetBlinking = true) {
            // Types are walked in descriptor order, so available buttons take saved positions 0,
            // 1, … in that order: if the second type is unavailable, the third type's button moves
            // into position 1.
            List<Str> types = Core.gameObjectDescriptorManager.getCraftRecipeTypes();
            int buttonIndex = 0;
            for (int index = 0; index < types.Count; ++index) {
                Str type = types[index];
                CraftButton craftButton = getCraftButtonByRecipeType(type);
                // Recipe types with no matching button are skipped, and buttons whose type is not
                // listed are left as they are.
                if (craftButton != null) {
                    if (resetBlinking) {
                        craftButton.stopBlinking();
                    }
                    // Availability is checked per type against the current level's number.
                    int levelNum = LevelObject.getLevelObject().getLevelNum();
                    if (Core.gameObjectDescriptorManager.isAnyCraftRecipeAvailable(type, levelNum)) {
                        craftButton.transform.localPosition = myCraftButtonLocalPositions[buttonIndex];
                        ++buttonIndex;
                        craftButton.setActive(true);
                    } else {
                        craftButton.setActive(false);
                    }
                }
            }
        }

        private CraftButton getCraftButtonByRecipeType(Str craftRecipeType) {
            for (int index = 0; index < myCraftButtons.Count; ++index) {
                if (myCraftButtons[index].getCraftRecipeType() == craftRecipeType) {
                    return myCraftButtons[index];
                }
            }
            return null;
        }

        public void initialize() {
            // One updater per special-resource variable; each forwards value changes to
            // setSpecialResourceComponentValue.
            myVariables = Core.logicManager.getVariables(strSpecialResources);
            myUpdaters.Clear();
            for (int index = 0; index < myVariables.Count; index++) {
                myUpdaters.Add(new SpecialResourceAmountUpdater(this, myVariables[index]));
            }

            initializeCraftButtons();
        }

        /// <summary>
        /// One counter row: an icon fitted into a 0.4 square next to a number.
        /// </summary>
        private class SpecialResourceComponent : UIWindowBase {
            private TextObjectTMP specialResourceCount;
            private MeshAnimatorObject specialResourceIcon;

            public SpecialResourceComponent() : base() { }

            protected override void onCreated() {
                specialResourceCount = getChildByName<TextObjectTMP>("SpecialResourceCount");
                specialResourceIcon = getChildByName<MeshAnimatorObject>("SpecialResourceIcon");
            }

            public void setIcon(Str varName) {
                // The icon name comes from the game data model's resource entry for the variable
                // name.
                Str icon = Core.getBootManager().getGameDataModel().getResource(varName).getIcon();
                specialResourceIcon.setMesh(icon);

                Bounds boundsLocal = specialResourceIcon.myMeshAnimator.recalculateBounds();
                Vector3 size = specialResourceIcon.getSize();
                // Uniform scale that fits the larger side to 0.4: a size of 0.8 by 0.5 gives
                // min(0.5, 0.8) = 0.5.
                float scale = Mathf.Min(0.4f / size.x, 0.4f / size.y);
                specialResourceIcon.transform.localScale = new Vector3(scale, scale, 1);
                // Offsets by the scaled bounds centre so the icon's centre lands on the row
                // origin.
                specialResourceIcon.transform.localPosition = new Vector3(-boundsLocal.center.x * scale, -boundsLocal.center.y * scale, 0);
            }

            public void setValue(int value) {
                specialResourceCount.setText(value.ToString(), string.Empty);
            }
        }

        /// <summary>
        /// Listens to one logic variable and pushes its value, as an int, to the panel; destroying
        /// it removes the listener.
        /// </summary>
        private class SpecialResourceAmountUpdater : Destroyable {
            private Str myVarName;
            private int myVarValue;
            private LevelCraftPanel myPanel;

            public SpecialResourceAmountUpdater(LevelCraftPanel panel, CalcVarBase calcVar) : base(null) {
                this.myPanel = panel;
                myVarName = calcVar.getName();
                // The listener id is captured so the destroy handler unregisters exactly this
                // listener.
                ulong listenerId = calcVar.addValueListener(varListenerHolder);
                addHandler(delegate {
                    calcVar.removeValueListener(listenerId);
                });
            }

            public Str getVarName() {
                return myVarName;
            }

            public void varListenerHolder(CalcVarBase calcVar, System.IComparable oldValue, System.IComparable newValue) {
                myVarValue = newValue.asInt();
                myPanel.setSpecialResourceComponentValue(myVarName, myVarValue);
            }
        }
    }
}
