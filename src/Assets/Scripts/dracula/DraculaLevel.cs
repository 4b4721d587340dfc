/*
 * Sets up one game level at load time, in play mode only. It finds the worker base, adds extra
 * effect animations to one character, and lifts some animation parts to a fixed depth. It also
 * tracks which entities need which craft recipes and routes booster start and finish events to
 * their effects. Boosters come from level properties and BoosterAddEvent and are stored by group
 * in myBoosterNamesByGroup. Each group keeps at most one pending end job in myBoosterEndJobs,
 * which later fires the finish event. The four static speed factors are set to 1 on every load,
 * then changed by boosters and set back when a booster finishes.
 */
namespace dracula
{
    using ni;
    using ni.ai.b3;
    using ni.algo.collection;
    using ni.animation.mesh;
    using Sequence = ni.animation.mesh.Sequence;
    using ni.async;
    using ni.ee;
    using ni.ee.ai;
    using ni.ee.components;
    using ni.events;
    using ni.game.based;
    using ni.game.gameresources.events;
    using ni.game.logic;
    using ni.game.logic.actions;
    using ni.game.logic.craft;
    using ni.game.logic.features;
    using ni.game.logic.workqueue;
    using ni.serialization;
    using ni.time;
    using ni.tween;
    using ni.tween.ease;
    using ni.utils.calc;
    using ni.utils.math;
    using ni.utils.str;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using UnityEngine;

    /// <summary>
    /// Level object that holds the booster and craft state for one loaded level, plus the event
    /// listeners that act on it.
    /// </summary>
    public class DraculaLevel : EELevelObject
    {
        /// <summary>
        /// Speed factors shared by all instances because they are static. onLoaded sets them to 1,
        /// onStartBooster sets them to a booster constant, and onFinishBooster sets them back to 1.
        /// </summary>
        public static float myCharacterRunSpeedCoeff = 1f;
        public static float myCharacterJobSpeedCoeff = 1f;
        public static float myWorkerRunSpeedCoeff = 1f;
        public static float myWorkerJobSpeedCoeff = 1f;
        /// <summary>
        /// Maps a game object type to the name of a sequence part whose depth onLoaded corrects.
        /// The sequence name is the part of the value before its first capital letter, so "work1Up"
        /// names part "work1Up" of sequence "work1".
        /// </summary>
        private static HashMap<Str, Str> myUpCorrectors = initUpCorrectors();
        /// <summary>
        /// The type strings below are matched with ReferenceEquals, so a match depends on getting
        /// the same Str instance back, not on comparing the text.
        /// </summary>
        private static readonly Str str_workerbase = Str.create("workerbase");
        private static readonly Str str_grafinya = Str.create("grafinya");
        private static readonly Str str_iceguard = Str.create("iceguard");
        private static readonly Str str_queueForWork_unbinded = Str.create("queueForWork.unbinded");
        private static readonly Str str_autoCheckCost_unbinded = Str.create("autoCheckCost.unbinded");
        private static readonly Str str_sprayeffects = Str.create("sprayeffects");
        private static readonly Str str_oldlamplighting1 = Str.create("oldlamplighting1");
        private static readonly Str str_baselights = Str.create("baselights");
        private static readonly Str str_zombie = Str.create("zombie");
        private static readonly Str str_work4 = Str.create("work4");
        private static readonly Str str_work5 = Str.create("work5");
        private static readonly Str str_run0 = Str.create("run0");
        private static readonly Str str_autoCheckCost = Str.create("autoCheckCost");
        private static readonly Str str_workCompleted = Str.create("workCompleted");
        private static readonly Str str_itemProduction = Str.create("itemProduction");
        private static readonly Str str_autoproduction = Str.create("autoproduction");
        private static readonly Str str_gatherItem = Str.create("gatherItem");
        /// <summary>
        /// Names of three logic variables, the base name plus suffixes 0 to 2. onStartBooster
        /// raises each by boosterWoodAmuletIncValue and onFinishBooster puts each back to its
        /// default.
        /// </summary>
        private static readonly Str[] str_boosterWoodAmuletVariables = new Str[] {
            Str.create(DraculaSourcesConstants.boosterWoodAmuletVariable + "0"),
            Str.create(DraculaSourcesConstants.boosterWoodAmuletVariable + "1"),
            Str.create(DraculaSourcesConstants.boosterWoodAmuletVariable + "2") };
        /// <summary>
        /// Same scheme as the wood variables, for the stone amulet booster.
        /// </summary>
        private static readonly Str[] str_boosterStoneAmuletVariables = new Str[] {
            Str.create(DraculaSourcesConstants.boosterStoneAmuletVariable + "0"),
            Str.create(DraculaSourcesConstants.boosterStoneAmuletVariable + "1"),
            Str.create(DraculaSourcesConstants.boosterStoneAmuletVariable + "2") };
        /// <summary>
        /// Booster names indexed by group number from 1 to boostersCount, with slot 0 unused, so
        /// the array has boostersCount + 1 slots. addBooster creates each list the first time it is
        /// needed, so any slot may still be null.
        /// </summary>
        private List<Str>[] myBoosterNamesByGroup;
        /// <summary>
        /// One pending end job per booster group, using the same indexing as myBoosterNamesByGroup.
        /// A non-null slot is what isBoosterInProgress reports as a running booster.
        /// </summary>
        private FunctionJob[] myBoosterEndJobs;
        /// <summary>
        /// Set in onEntityLoaded, and the last entity of the workerbase type wins. onLoaded uses it
        /// to place the base light effect and gatherItem uses its position for ResourcesAddedEvent.
        /// </summary>
        public ni.ee.Entity myWorkerBase;
        /// <summary>
        /// For each recipe, the entities whose queueForWork cost includes that recipe's product.
        /// isTimeToUseCraftRecipe checks these entities in turn.
        /// </summary>
        private HashMap<ni.game.logic.craft.CraftRecipe, List<ni.ee.Entity>> entityRequireCraft;
        /// <summary>
        /// For each recipe, the total amount needed, added up over every entity registered for it.
        /// Only reduceRecipeRequirement lowers it, and isRecipeNeeded compares it with 0.
        /// </summary>
        private HashMap<ni.game.logic.craft.CraftRecipe, int> requiredAmountOfCraft;
        /// <summary>
        /// Set to false in onLoaded and set to true the first time a GameplayPauseEvent reports the
        /// game as unpaused.
        /// </summary>
        private bool myStartGameplay;
        /// <summary>
        /// Features whose timer factor the production speed booster last changed. The level destroy
        /// handler sets each of them back to 1.
        /// </summary>
        private List<FeatureBase> myFeaturesUnderBoostItemProductionSpeed;
        private List<FeatureBase> myFeaturesUnderBoostAutoproductionSpeed;
        /// <summary>
        /// Listener for AddLabelActionEvent, present only while the gather booster is running. A
        /// non-null value also stops a second start from registering a second listener.
        /// </summary>
        private IListenerHolder myAddLabelActionEventListenerHolder;

        public DraculaLevel()
        {
            // Both arrays get one extra slot so that a group number can be used directly as the
            // index.
            this.myBoosterNamesByGroup = new List<Str>[DraculaSourcesConstants.boostersCount + 1];
            this.myBoosterEndJobs = new FunctionJob[DraculaSourcesConstants.boostersCount + 1];
            this.entityRequireCraft = new HashMap<ni.game.logic.craft.CraftRecipe, List<ni.ee.Entity>>();
            this.requiredAmountOfCraft = new HashMap<ni.game.logic.craft.CraftRecipe, int>();
            this.myFeaturesUnderBoostItemProductionSpeed = new List<ni.game.logic.features.FeatureBase>();
            this.myFeaturesUnderBoostAutoproductionSpeed = new List<ni.game.logic.features.FeatureBase>();
        }
        private static void mapAdd(HashMap<Str, Str> map, string key, string value)
        {
            map.Add(Str.create(key), Str.create(value));
        }
        /// <summary>
        /// Builds the type-to-sequence-part table with ten entries: five bridges, the escalator,
        /// three webs and the gate.
        /// </summary>
        private static HashMap<Str, Str> initUpCorrectors()
        {
            HashMap<Str, Str> dictionary = new HashMap<Str, Str>();
            mapAdd(dictionary, "bridge0", "idle1Up");
            mapAdd(dictionary, "bridge1", "idle1Up");
            mapAdd(dictionary, "bridge2", "idle1Up");
            mapAdd(dictionary, "bridge3", "idle1Up");
            mapAdd(dictionary, "bridge4", "idle1Up");
            mapAdd(dictionary, "escalator", "work0Up");
            mapAdd(dictionary, "web0", "work1Up");
            mapAdd(dictionary, "web1", "work1Up");
            mapAdd(dictionary, "web2", "work1Up");
            mapAdd(dictionary, "gate", "work1Up");
            return dictionary;
        }
        /// <summary>
        /// Ignores the grid size it is given and only builds the level structure with a null
        /// argument.
        /// </summary>
        public override void prepareForEditor(int xSize, int ySize)
        {
            this.prepareStructure(null);
        }

        /// <summary>
        /// Sorts a building type string into three cases. The six shop-like types allow both repair
        /// and upgrade. The four base-like types allow repair only, for example "biobase" gives
        /// isForRepair true and isForUpgrade false. Any other string, including null, gives false
        /// for both.
        /// </summary>
        public static void isBuildingForRepairOrUpgrade(string type, out bool isForRepair, out bool isForUpgrade)
        {
            if (((type == "bloodburgershop") || (type == "sawmillshop")) || ((type == "quarryshop") || (type == "mintshop")) || ((type == "laboratory") || (type == "houseoffire")))
            {
                isForRepair = true;
                isForUpgrade = true;
            }
            else if (((type == "biobase") || (type == "frankebase")) || ((type == "masterbase") || (type == "sheepmanshouse")))
            {
                isForRepair = true;
                isForUpgrade = false;
            }
            else
            {
                isForRepair = false;
                isForUpgrade = false;
            }
        }

        /// <summary>
        /// Runs for each entity as the level loads. In play mode it remembers the worker base and
        /// adds the extra animations to the grafinya character. In the editor it does nothing
        /// beyond the base call.
        /// </summary>
        protected override void onEntityLoaded(int layer, ni.ee.Entity entity)
        {
            base.onEntityLoaded(layer, entity);
            if (!ni.Core.EDITOR_MODE)
            {
                NameComponent component = entity.getComponent<NameComponent>(NameComponent.index);
                if (object.ReferenceEquals(component.GameObjectType, str_workerbase))
                {
                    this.myWorkerBase = entity;
                }
                else if (object.ReferenceEquals(component.GameObjectType, str_grafinya))
                {
                    this.customizeGrafinya(entity);
                }
            }
        }

        /// <summary>
        /// Adds two child animators to the entity's animator as sequence parts. A spray effect is
        /// tied to sequence work4 and a lamp to work5, each copied from its resource's idle0
        /// sequence. Both start disabled. The callback for sequence changes then places the spray
        /// for the current camera, or starts the lamp fade.
        /// </summary>
        private void customizeGrafinya(ni.ee.Entity entity)
        {
            MeshAnimatorComponent component = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            MeshAnimatorImpl meshAnimator = component.meshAnimator as MeshAnimatorImpl;
            MeshAnimatorImpl sprayMeshAnimator = MeshAnimator.createFromResource(str_sprayeffects, true) as MeshAnimatorImpl;
            Sequence sequence = sprayMeshAnimator.getSequence(SystemStrings.str_idle0);
            // The resource's idle0 sequence is registered again under the name work4 so that the
            // part can play along with the host's work4 sequence.
            sprayMeshAnimator._sys_addSequence(str_work4, sequence);
            meshAnimator.addSequencePart(str_work4, str_sprayeffects, sprayMeshAnimator, Vector3.zero);
            sprayMeshAnimator.setSequence(str_work4, false);
            sprayMeshAnimator.setEnabled(false);
            MeshAnimatorImpl oldLampAnimator = MeshAnimator.createFromResource(str_oldlamplighting1, true) as MeshAnimatorImpl;
            Vector4 hsba = oldLampAnimator.getHSBA();
            // Sets the lamp's alpha to 0 while keeping its hue, saturation and brightness. The
            // tween chain then fades it in and out.
            oldLampAnimator.setHSBA(new Vector4(hsba.x, hsba.y, hsba.z, 0f));
            sequence = oldLampAnimator.getSequence(SystemStrings.str_idle0);
            oldLampAnimator._sys_addSequence(str_work5, sequence);
            meshAnimator.addSequencePart(str_work5, str_oldlamplighting1, oldLampAnimator, Vector3.zero);
            oldLampAnimator.setSequence(str_work5, false);
            oldLampAnimator.setEnabled(false);
            // The lamp sits at one fixed local offset for every camera, unlike the spray, which is
            // placed per camera below.
            oldLampAnimator.getBaseObject().transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            oldLampAnimator.getBaseObject().transform.localPosition = new Vector3(0.18f, 0.05f, -0.1f);
            oldLampAnimator.getBaseObject().transform.localScale = new Vector3(1f, 1f, 1f);

            // Lamp timing: wait 0.25 s, fade in for 0.5 s, hold for 2.75 s, fade out for 0.5 s,
            // which is 4 s in all.
            ITween[] tweens = new ITween[] {
                new TweenDelay(0.25f, 0f, null, null, true), 
                TweenEffects.alphaEffect(oldLampAnimator, true, 0f, 1f, 0.5f, EaseCubic.easeIn), 
                new TweenDelay(2.75f, 0f, null, null, true), 
                TweenEffects.alphaEffect(oldLampAnimator, true, 1f, 0f, 0.5f, EaseCubic.easeOut) };
            TweenChain tween = new TweenChain(tweens, true);
            // When the chain finishes it removes itself from the engine and rewinds, so the next
            // work5 sequence can add the same chain again and play it from the start.
            tween.setTweenCompletedDelegate(delegate ()
            {
                TweenEngine.removeTween(tween);
                tween.rewind();
            });

            // Runs whenever the host animator switches sequence. Entering work4 places the spray,
            // and entering work5 starts the lamp chain. Any other sequence changes nothing.
            meshAnimator.setChangedSequenceDelegate(delegate ()
            {
                if (object.ReferenceEquals(meshAnimator.getCurrentSequenceName(), str_work4))
                {
                    // Each of the eight camera indexes gets its own angle and offset for the
                    // spray. Indexes 3 to 6 also use an x scale of -1, which mirrors the spray for
                    // views that face the other way. Any index outside 0 to 7 leaves the last
                    // placement as it was.
                    switch (meshAnimator.getCameraIndex())
                    {
                        case 0:
                            sprayMeshAnimator.getBaseObject().transform.localEulerAngles = new Vector3(0f, 0f, 332f);
                            sprayMeshAnimator.getBaseObject().transform.localPosition = new Vector3(0.74f, 0.1f, -0.1f);
                            sprayMeshAnimator.getBaseObject().transform.localScale = new Vector3(1f, 1f, 1f);
                            break;

                        case 1:
                            sprayMeshAnimator.getBaseObject().transform.localEulerAngles = new Vector3(0f, 0f, 9f);
                            sprayMeshAnimator.getBaseObject().transform.localPosition = new Vector3(0.62f, 0.49f, -0.1f);
                            sprayMeshAnimator.getBaseObject().transform.localScale = new Vector3(1f, 1f, 1f);
                            break;

                        case 2:
                            sprayMeshAnimator.getBaseObject().transform.localEulerAngles = new Vector3(0f, 0f, 77f);
                            sprayMeshAnimator.getBaseObject().transform.localPosition = new Vector3(0f, 0.65f, 0.001f);
                            sprayMeshAnimator.getBaseObject().transform.localScale = new Vector3(1f, 1f, 1f);
                            break;

                        case 3:
                            sprayMeshAnimator.getBaseObject().transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                            sprayMeshAnimator.getBaseObject().transform.localPosition = new Vector3(-0.64f, 0.45f, -0.1f);
                            sprayMeshAnimator.getBaseObject().transform.localScale = new Vector3(-1f, 1f, 1f);
                            break;

                        case 4:
                            sprayMeshAnimator.getBaseObject().transform.localEulerAngles = new Vector3(0f, 0f, 25f);
                            sprayMeshAnimator.getBaseObject().transform.localPosition = new Vector3(-0.78f, 0.14f, -0.1f);
                            sprayMeshAnimator.getBaseObject().transform.localScale = new Vector3(-1f, 1f, 1f);
                            break;

                        case 5:
                            sprayMeshAnimator.getBaseObject().transform.localEulerAngles = new Vector3(0f, 0f, 57f);
                            sprayMeshAnimator.getBaseObject().transform.localPosition = new Vector3(-0.55f, -0.21f, -0.1f);
                            sprayMeshAnimator.getBaseObject().transform.localScale = new Vector3(-1f, 1f, 1f);
                            break;

                        case 6:
                            sprayMeshAnimator.getBaseObject().transform.localEulerAngles = new Vector3(0f, 0f, 102f);
                            sprayMeshAnimator.getBaseObject().transform.localPosition = new Vector3(-0.07f, -0.4f, -0.1f);
                            sprayMeshAnimator.getBaseObject().transform.localScale = new Vector3(-1f, 1f, 1f);
                            break;

                        case 7:
                            sprayMeshAnimator.getBaseObject().transform.localEulerAngles = new Vector3(0f, 0f, 299f);
                            sprayMeshAnimator.getBaseObject().transform.localPosition = new Vector3(0.58f, -0.25f, -0.1f);
                            sprayMeshAnimator.getBaseObject().transform.localScale = new Vector3(1f, 1f, 1f);
                            break;
                    }
                }
                else if (object.ReferenceEquals(meshAnimator.getCurrentSequenceName(), str_work5))
                {
                    // Adding the chain while an earlier run is still playing depends on how
                    // TweenEngine treats a tween that is already added. The completion callback is
                    // what removes it.
                    TweenEngine.addTween(tween);
                }
            });
        }


        /// <summary>
        /// Returns the entity's queueForWork feature, or null in two cases: the blackboard holds
        /// the queueForWork.unbinded key, or the entity has no descriptor. A missing blackboard is
        /// allowed here. Other methods treat a null result as the sign that the entity no longer
        /// takes work.
        /// </summary>
        private FeatureBase getQueueForWorkFeature(ni.ee.Entity entity)
        {
            BlackboardComponent component = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
            if ((component != null) && component.myBlackboard.Contains(str_queueForWork_unbinded))
            {
                return null;
            }
            GameObjectDescriptorComponent component2 = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
            if (component2 != null)
            {
                return component2.myGameObjectDescriptor.getFeature(SystemStrings.str_queueForWork);
            }
            return null;
        }
        /// <summary>
        /// Same lookup for the autoCheckCost feature, with its own unbinded key. Here the
        /// blackboard is read without a null check.
        /// </summary>
        private FeatureBase getAutoCheckCostFeature(ni.ee.Entity entity)
        {
            BlackboardComponent component = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
            if (component.myBlackboard.Contains(str_autoCheckCost_unbinded))
            {
                return null;
            }
            GameObjectDescriptorComponent component2 = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
            if (component2 != null)
            {
                return component2.myGameObjectDescriptor.getFeature(str_autoCheckCost);
            }
            return null;
        }
        /// <summary>
        /// Lowers the needed amount for a recipe by one, with no lower bound. Once the value
        /// reaches 0 or less, isRecipeNeeded returns false.
        /// </summary>
        public void reduceRecipeRequirement(ni.game.logic.craft.CraftRecipe recipe)
        {
            this.requiredAmountOfCraft[recipe] = this.requiredAmountOfCraft[recipe] - 1;
        }
        /// <summary>
        /// Registers an entity as needing a recipe and adds its amount to the recipe total. For
        /// example, entities needing 3 and 2 give a total of 5. The entity list is created on first
        /// use, and an entity added twice appears twice in it.
        /// </summary>
        private void addEntityRequiredCraft(ni.game.logic.craft.CraftRecipe recipe, ni.ee.Entity entity, int amount)
        {
            List<ni.ee.Entity> list = this.entityRequireCraft[recipe];
            if (object.ReferenceEquals(list, null))
            {
                list = new List<ni.ee.Entity>();
                this.entityRequireCraft[recipe] = list;
            }
            this.requiredAmountOfCraft[recipe] += amount;
            list.Add(entity);
        }
        /// <summary>
        /// Takes the entity out of the recipe's list, creating an empty list if there was none. The
        /// summed amount in requiredAmountOfCraft stays the same.
        /// </summary>
        private void removeEntityRequiredCraft(ni.game.logic.craft.CraftRecipe recipe, ni.ee.Entity entity)
        {
            List<ni.ee.Entity> list = this.entityRequireCraft[recipe];
            if (object.ReferenceEquals(list, null))
            {
                list = new List<ni.ee.Entity>();
                this.entityRequireCraft[recipe] = list;
            }
            list.Remove(entity);
        }
        public bool isRecipeNeeded(ni.game.logic.craft.CraftRecipe recipe)
        {
            return (this.requiredAmountOfCraft[recipe] > 0);
        }
        /// <summary>
        /// Checks whether some registered entity can use the recipe now. If one can, it fires
        /// CraftRecipeTimeToUseEvent and stops at that first entity. The list is walked from the
        /// end because entities that no longer have a queueForWork feature are removed during the
        /// loop.
        /// </summary>
        public bool isTimeToUseCraftRecipe(ni.game.logic.craft.CraftRecipe recipe)
        {
            List<ni.ee.Entity> list = this.entityRequireCraft[recipe];
            if (object.ReferenceEquals(list, null))
            {
                return false;
            }
            for (int i = list.Count - 1; i >= 0; i--)
            {
                ni.ee.Entity entity = list[i];
                if (object.ReferenceEquals(this.getQueueForWorkFeature(entity), null))
                {
                    this.removeEntityRequiredCraft(recipe, entity);
                }
                // The check looks at the logic variable named after the recipe's first product. It
                // counts only while that variable equals 0, so a product already in stock keeps
                // the event from firing.
                CalcVarBase variable = ni.Core.logicManager.getVariable(recipe.getCraftProduct()[0].getName());
                BlackboardComponent component = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
                // All five conditions must hold: the product count is 0, the recipe is available
                // at this level number, the craft can be completed, the entity still has a
                // queueForWork feature, and no worker has accepted the entity for work yet.
                if (((TypeConvert.asFloat(variable.getValue()) == 0f) && recipe.isAvailable(this.getLevelNum())) && ((recipe.canBeCompletedCraft() && !object.ReferenceEquals(this.getQueueForWorkFeature(entity), null)) && object.ReferenceEquals(component.myBlackboard[SystemStrings.str_acceptedForWork], null)))
                {
                    ni.Core.eventRouter.fireEvent<CraftRecipeTimeToUseEvent>(new CraftRecipeTimeToUseEvent(recipe));
                    return true;
                }
            }
            return false;
        }
        public override void onLoaded()
        {
            // The static factors keep their values from earlier levels, so they are set back to 1
            // before anything else. Otherwise a booster that was running when a previous level
            // ended would carry over.
            DraculaLevel.myWorkerRunSpeedCoeff = 1f;
            DraculaLevel.myWorkerJobSpeedCoeff = 1f;
            DraculaLevel.myCharacterRunSpeedCoeff = 1f;
            DraculaLevel.myCharacterJobSpeedCoeff = 1f;
            base.onLoaded();
            if (!ni.Core.EDITOR_MODE)
            {
                // Indexes recipes by the name of their first product so that cost entries can be
                // matched to recipes by name. If two recipes share a first product, the later one
                // replaces the earlier one.
                HashMap<Str, ni.game.logic.craft.CraftRecipe> recipesMap = new HashMap<Str, ni.game.logic.craft.CraftRecipe>();
                List<ni.game.logic.craft.CraftRecipe> craftRecipes = ni.Core.gameObjectDescriptorManager.getCraftRecipes();
                for (int k = 0; k < craftRecipes.Count; k++)
                {
                    ni.game.logic.craft.CraftRecipe recipe = craftRecipes[k];
                    recipesMap[recipe.getCraftProduct()[0].getName()] = recipe;
                }

                // Goes through every entity that has both an animator and a name. For those it
                // applies the depth correction and collects craft requirements from their
                // queueForWork cost.
                IAutoArrayRO<ni.ee.Entity> entitiesFor = ni.Core.entityEngine.getEntitiesFor(Group.all(new System.Type[] { typeof(MeshAnimatorComponent), typeof(NameComponent) }).get());
                for (int i = 0; i < entitiesFor.size(); i++)
                {
                    ni.ee.Entity entity = entitiesFor[i];
                    NameComponent component = entity.getComponent<NameComponent>(NameComponent.index);
                    MeshAnimatorComponent component2 = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                    if (component2 != null)
                    {
                        // A type missing from myUpCorrectors gives a null or empty value, and the
                        // correction is skipped.
                        Str upSequence = myUpCorrectors[component.GameObjectType];
                        if (!Str.isNullOrEmpty(upSequence))
                        {
                            int num1 = StringUtils.indexOfCapitalLetter(upSequence.String, 0);
                            // The prefix before the capital letter names the sequence and the full
                            // value names the part. For "idle1Up" that is sequence "idle1" and
                            // part "idle1Up".
                            MeshAnimator meshAnimator = component2.meshAnimator._sys_getSequencePart(Str.create(upSequence.String.Substring(0, num1)), upSequence);
                            if (meshAnimator != null)
                            {
                                // The move runs later as a job with delay 0. It puts the part 69
                                // units below the grid layer's z and keeps its x and y.
                                ni.Core.jobProcessor.queueJob(0, () => {
                                    Vector3 position = meshAnimator.getBaseObject().transform.position;
                                    meshAnimator.getBaseObject().transform.position = new Vector3(position.x, position.y, this.getGridLayer().transform.position.z - 69f);
                                }, "up correction", false, 0);
                            }
                        }
                        this.getCraftRequirementsFromFeature(this.getQueueForWorkFeature(entity), recipesMap, entity, component2);
                    }
                }
                this.myStartGameplay = false;
                // "gameplay:started" is fired only once per load: the first time the game is
                // unpaused, before the flag is set.
                this.listenEvents<GameplayPauseEvent>(evt =>
                {
                    if (!evt.myPaused && !this.myStartGameplay)
                    {
                        ni.Core.eventRouter.fireEvent<ActionEvent>(new ActionEvent("gameplay:started", (ni.game.based.BaseObject) null));
                        this.myStartGameplay = true;
                    }
                });
                // Adds each produced amount to the logic variable with the resource's name.
                // Resources with no such variable are ignored.
                this.listenEvents<ResourceProducedEvent>(evt =>
                {
                    CalcVarBase local = ni.Core.logicManager.tryGetVariable(evt.RESOURCE_NAME);
                    if (local != null)
                    {
                        local.inc(evt.AMOUNT);
                    }
                });
                // When the level is destroyed it stops the gather listener and sets the boosted
                // production timers back to factor 1. Without this, those features would keep the
                // boosted speed.
                this.addDestroyHandler(() =>
                {
                    if (this.myAddLabelActionEventListenerHolder != null)
                    {
                        this.myAddLabelActionEventListenerHolder.unlisten();
                        this.myAddLabelActionEventListenerHolder = null;
                    }
                    for (int i = 0; i < this.myFeaturesUnderBoostItemProductionSpeed.Count; i++)
                    {
                        FeatureBase local = this.myFeaturesUnderBoostItemProductionSpeed[i];
                        local.setTimerCoeff(1f);
                    }
                    for (int j = 0; j < this.myFeaturesUnderBoostAutoproductionSpeed.Count; j++)
                    {
                        FeatureBase local2 = this.myFeaturesUnderBoostAutoproductionSpeed[j];
                        local2.setTimerCoeff(1f);
                    }
                }, null);
                CalcVarBase variable = ni.Core.logicManager.getVariable((Str) SystemStrings.str_worker);
                Str runToWork = Str.create("runToWork");
                // Builds each new worker as a zombie mesh entity driven by the runToWork behaviour
                // tree. Its pivot is taken from the "pivot" dot, and it starts on the run0
                // sequence.
                ni.Core.gameObjectDescriptorManager.registerRoleFabric(SystemStrings.str_worker, () =>
                {
                    VersionedEntity entity = new MeshAnimatorSerializer(str_zombie, SystemStrings.str_idle0).createEntity();
                    ni.game.logic.features.WorkerBaseFeature.initWorkerEntity(entity, AIEngine.getBTree(runToWork));
                    TransformDataComponent component = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
                    component.pivot = ni.ee.components.DotsComponent.getDotAbsolutePositionForEntity((ni.ee.Entity) entity, (Str) SystemStrings.str_pivot);
                    MeshAnimatorComponent component2 = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                    MeshAnimator meshAnimator = component2.meshAnimator;
                    meshAnimator.setSequence(str_run0, false);
                    return entity;
                });
                // The starting number of workers comes from the worker logic variable, converted
                // to int.
                ni.game.logic.workqueue.UnitWorkQueue.registerWorkersAmount((Str) SystemStrings.str_worker, (int) variable.getValue());
                this.listenEvents<ni.game.logic.actions.TagEvent>(evt =>
                {
                });
                // Sends booster events to the start or finish handler according to isStarted. The
                // end job in onStartBooster fires a finish event that comes back through here.
                this.listenEvents<BoosterEvent>(evt =>
                {
                    if (evt.isStarted)
                    {
                        this.onStartBooster(evt.boosterName);
                    }
                    else
                    {
                        this.onFinishBooster(evt.boosterName);
                    }
                });
                this.listenEvents<BoosterAddEvent>(evt =>
                {
                    this.addBooster(evt.boosterName, evt.group);
                });
                // A click runs a pulse effect on the gameplay processor. An entity without a
                // TweenComponent gets no effect. If a pulse already exists, it is moved forward by
                // a very large time step so that it reaches its end, then rewound and replayed
                // rather than created again.
                this.listenEvents<EntityClickEvent>(evt =>
                {
                    ni.Core.gameplayProcessor.queueJob(0, () =>
                    {
                        TweenComponent component = evt.myEntity.getComponent<TweenComponent>(TweenComponent.index);
                        if (component != null)
                        {
                            ITween tween = component.getTween(SystemStrings.str_click);
                            if (tween != null)
                            {
                                tween.update(2.1474836E+09f);
                            }
                            else
                            {
                                tween = TweenEffects.pulseScaleForClickedEntityEffect(evt.myEntity, true);
                                component.addTween(SystemStrings.str_click, tween);
                            }
                            tween.rewind();
                            TweenEngine.addTween(tween);
                        }
                    }, "EntityClickEvent", false, 0);
                });
                // While gameplay is running, hovering over an iceguard sets the disableMoving flag
                // on its blackboard, and moving away removes the flag. Hover events that arrive
                // before gameplay starts are ignored.
                this.listenEvents<EntityHoverEnterEvent>(evt =>
                {
                    if (!object.ReferenceEquals(evt.entity, null) && this.isGameplayStarted())
                    {
                        NameComponent nameComponent = evt.entity.getComponent<NameComponent>(NameComponent.index);
                        if ((!object.ReferenceEquals(nameComponent, null)) && object.ReferenceEquals(nameComponent.GameObjectType, str_iceguard))
                        {
                            BlackboardComponent blackboardComponent = evt.entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
                            blackboardComponent.myBlackboard[SystemStrings.str_disableMoving] = true;
                        }
                    }
                });
                this.listenEvents<EntityHoverLeaveEvent>(evt =>
                {
                    if (!object.ReferenceEquals(evt.entity, null) && this.isGameplayStarted())
                    {
                        NameComponent nameComponent = evt.entity.getComponent<NameComponent>(NameComponent.index);

                        if ((!object.ReferenceEquals(nameComponent, null)) && object.ReferenceEquals(nameComponent.GameObjectType, str_iceguard))
                        {
                            BlackboardComponent bb = evt.entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
                            bb.myBlackboard.Remove(SystemStrings.str_disableMoving);
                        }
                    }
                });

                // Registers boosters declared as level properties: any property whose name
                // contains "booster." and whose value is not null. The cast unboxes, so the value
                // must be a boxed long, which is used as the group number.
                List<Variable> variableHelpList = this.getProperties();
                for (int i = 0; i < variableHelpList.Count; ++i)
                {
                    Str name = variableHelpList[i].getName();
                    object value = this.getPropertyValue(name);
                    if (name.String.Contains("booster.") && value != null)
                    {
                        this.addBooster((Str) name, (long) value);
                    }
                }

                // If a worker base was found, a light effect is shown on it once, 500 ms later.
                // The effect is created as a separate entity and placed relative to the base.
                if (!object.ReferenceEquals(this.myWorkerBase, null))
                {
                    ni.Core.gameplayProcessor.queueJob(500, () =>
                    {
                        VersionedEntity entity = new MeshAnimatorSerializer(str_baselights, SystemStrings.str_idle0).createEntity();
                        MeshAnimatorComponent component = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                        MeshAnimator animator = component.meshAnimator;
                        this.getGridLayer().addChild(animator.getBaseObject(), new Vector3());
                        TransformDataComponent component2 = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
                        TransformDataComponent component3 = this.myWorkerBase.getComponent<TransformDataComponent>(TransformDataComponent.index);
                        // Offsets from the worker base: x minus 0.08, y minus 0.2, z plus 9, with
                        // a scale of 1.4 and a fixed angle.
                        component2.x = component3.x + -0.08f;
                        component2.y = component3.y - 0.2f;
                        component2.z = component3.z + 9f;
                        component2.setScale(1.4f, 1.4f);
                        component2.setXYAngle(5.9864793f);
                        // Starts with alpha 0 so that the chain below can fade the light in.
                        animator.setHSBA(new Vector4(0.027777778f, 0.6f, 0.01f, 0f));
                        TransformComponent component4 = entity.getComponent<TransformComponent>(TransformComponent.index);
                        component2._system_setUpdateTransform(component4.myTransform);

                        // Fade in for 1 s, hold for 2 s, fade out for 1 s. At the end the entity's
                        // unload policies are applied and the entity is removed.
                        ITween[] tweens = new ITween[] {
                            TweenEffects.alphaEffect(animator, true, 0f, 1f, 1f, EaseCubic.easeIn), 
                            new TweenDelay(2f, 0f, null, null, true), 
                            TweenEffects.alphaEffect(animator, true, 1f, 0f, 1f, EaseCubic.easeOut) };
                        TweenChain tween = new TweenChain(tweens, true);
                        tween.setTweenCompletedDelegate(() =>
                        {
                            LevelUnloadedPoliciesComponent levelUnloadedPoliciesComponent = entity.getComponent<LevelUnloadedPoliciesComponent>(LevelUnloadedPoliciesComponent.index);
                            if (!object.ReferenceEquals(levelUnloadedPoliciesComponent, null))
                            {
                                levelUnloadedPoliciesComponent.apply((VersionedEntity) entity);
                            }
                            ni.Core.entityEngine.removeEntity(entity);
                        });
                        TweenEngine.addTween(tween);
                        // If the light's object is destroyed before the chain ends, the chain is
                        // destroyed with it, so it is never left running on a removed object.
                        animator.getBaseObject().addDestroyHandler(() => tween.destroy(), null);
                    }, "workbase blinking", false, 0);
                }

                this.listenEvents<ImpossiblePathEvent>(evt =>
                {
                    ni.Core.audioManager.playSound("path_blocked", false, 8, false);
                });
                // On every trigger event, the task sound plays once for each task that is
                // complete. The same sound therefore repeats for tasks that were already complete.
                this.listenEvents<ni.game.logic.TriggerEvent>(evt =>
                {
                    for (int i = 0; i < this.getTasksCount(); i++)
                    {
                        if (this.getTask(i).isComplete())
                        {
                            ni.Core.audioManager.playSound("task", false, 8, false);
                        }
                    }
                });
                // A second BoosterEvent listener that only plays a sound, and only when a booster
                // starts whose name is registered in a group above 0.
                this.listenEvents<ni.game.gameresources.events.BoosterEvent>(evt =>
                {
                    if (evt.isStarted)
                    {
                        int boosterGroup = this.getBoosterGroup(evt.boosterName);
                        if (boosterGroup > 0)
                        {
                            ni.Core.audioManager.playSound("craft_activated", false, 8, false);
                        }
                    }
                });
                this.listenEvents<BoosterAvailableEvent>(evt =>
                {
                    ni.Core.audioManager.playSound("craft_activated", false, 8, false);
                });
                this.listenEvents<CheckMarkEvent>(evt =>
                {
                    ni.Core.audioManager.playSound(evt.isAdded ? "queue_add" : "queue_remove", false, 8, false);
                });
                this.listenEvents<HouseBuildReadyEvent>(evt =>
                {
                    ni.Core.audioManager.playSound("building_ready", false, 8, false);
                });
                this.listenEvents<dracula.ui.ShowCraftPopupEvent>(evt =>
                {
                    ni.Core.audioManager.playSound("craft_show", false, 8, false);
                });
                this.listenEvents<CraftCompleteEvent>(evt =>
                {
                    ni.Core.audioManager.playSound("craft_create", false, 8, false);
                });
                this.listenEvents<WorkAcceptedEvent>(evt =>
                {
                    int values;
                    switch (evt.worker.String)
                    {
                        case "dog":
                            if (UnityEngine.Random.Range(0, 2) > 0)
                            {
                                ni.Core.audioManager.playSoundPausable("dog_happily_barking", false, 8);
                            }
                            break;

                        case "worker":
                            values = UnityEngine.Random.Range(-6, 6);
                            if (values > 0)
                            {
                                ni.Core.audioManager.playSoundPausable("zombie_" + values, false, 8);
                            }
                            break;

                        case "master":
                            values = UnityEngine.Random.Range(0, 3);
                            if (values > 0)
                            {
                                ni.Core.audioManager.playSoundPausable("master_" + values, false, 8);
                            }
                            break;

                        case "botanist":
                            values = UnityEngine.Random.Range(0, 2);
                            if (values > 0)
                            {
                                ni.Core.audioManager.playSoundPausable("botanist_" + values, false, 8);
                            }
                            break;

                        case "franky":
                            values = UnityEngine.Random.Range(0, 3);
                            if (values > 0)
                            {
                                ni.Core.audioManager.playSoundPausable("frenky_" + values, false, 8);
                            }
                            break;

                        case "dracula2":
                            values = UnityEngine.Random.Range(0, 6);
                            if (values > 0)
                            {
                                ni.Core.audioManager.playSoundPausable("dracula_" + values, false, 8);
                            }
                            break;
                    }
                });
                this.listenEvents<ResourcesAddedEvent>(evt =>
                {
                    ni.Core.audioManager.playSound("resource_get", false, 8, false);
                });
                this.listenEvents<ResourcesRemovedEvent>(evt =>
                {
                });
            }
        }
        /// <summary>
        /// Adds a booster name to group 1 to boostersCount, creating the list if needed. A
        /// duplicate within the same group, or a group outside that range, only logs a warning. A
        /// name is only checked against its own group, so it may end up in more than one group, and
        /// getBoosterGroup then returns the lowest of them.
        /// </summary>
        private void addBooster(Str name, long group)
        {
            if ((group >= 1L) && (group <= DraculaSourcesConstants.boostersCount))
            {
                if (this.myBoosterNamesByGroup[group] == null)
                {
                    this.myBoosterNamesByGroup[group] = new List<Str>();
                }
                if (!this.myBoosterNamesByGroup[group].Contains(name))
                {
                    this.myBoosterNamesByGroup[group].Add(name);
                }
                else
                {
                    ni.log.warn(("addBooster() warning: booster " + name) + " already added");
                }
            }
            else
            {
                ni.log.warn(((("addBooster() warning: found booster with incorrect group: name = " + name) + ", group = ") + group));
            }
        }
        public bool isGameplayStarted()
        {
            return this.myStartGameplay;
        }
        /// <summary>
        /// For each cost entry whose name matches a recipe product, registers the entity as needing
        /// that recipe. The amount is the larger of the tag or trader limit and the cost value. For
        /// example, a cost of 1 with tag craftLimit_&lt;recipe&gt;_4 gives 4. It then queues a job
        /// that checks the recipe from time to time, and ties the cleanup to the animator's
        /// destruction.
        /// </summary>
        private void getCraftRequirementsFromFeature(FeatureBase featureBase, HashMap<Str, ni.game.logic.craft.CraftRecipe> recipesMap, ni.ee.Entity entity, MeshAnimatorComponent mac)
        {
            if (featureBase != null)
            {
                List<CalcVarBase> cost = featureBase.getCost();
                for (int j = 0; j < cost.Count; j++)
                {
                    CalcVarBase needed = cost[j];
                    ni.game.logic.craft.CraftRecipe recipe = recipesMap[needed.getName()];
                    if (!object.ReferenceEquals(recipe, null))
                    {
                        this.addEntityRequiredCraft(recipe, entity, Math.Max(this.getRequiredCraftRecipesAmount(entity, recipe.getName()), TypeConvert.asInt(needed.getValue())));
                        // job is declared before it is assigned so that the lambda can refer to it
                        // and cancel its own job.
                        FunctionJob job = null;
                        // Delay of 2500 ms plus a random 250 to 749 ms, so entities loaded
                        // together do not all check at the same moment. Once the entity loses its
                        // queueForWork feature, the job removes the entity from the recipe and
                        // cancels itself.
                        job = ni.Core.gameplayProcessor.queueJob(2500 + UnityEngine.Random.Range(250, 750), () =>
                        {
                            if (object.ReferenceEquals(this.getQueueForWorkFeature(entity), null))
                            {
                                this.removeEntityRequiredCraft(recipe, entity);
                                ni.Core.gameplayProcessor.cancelJob(job);
                            }
                            else
                            {
                                this.isTimeToUseCraftRecipe(recipe);
                            }
                        }, "check craft access", true, 0);
                        // When the animator's object is destroyed, the entity is removed from the
                        // recipe list and its check job is cancelled.
                        mac.meshAnimator.getBaseObject().addDestroyHandler(() =>
                        {
                            this.removeEntityRequiredCraft(recipe, entity);
                            ni.Core.gameplayProcessor.cancelJob(job);
                        }, null);
                    }
                }
            }
        }

        /// <summary>
        /// Returns 3 for any entity whose role starts with "trader". Otherwise it looks for a
        /// semicolon-separated tag of the form craftLimit_&lt;recipe&gt;_&lt;n&gt;. For example,
        /// "big;craftLimit_potion_2" gives 2 for recipe potion. If nothing matches, it returns 0.
        /// </summary>
        private int getRequiredCraftRecipesAmount(ni.ee.Entity entity, Str recipeName)
        {
            GameObjectDescriptorComponent component = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
            if (!object.ReferenceEquals(component, null) && component.myGameObjectDescriptor.getRole().String.StartsWith("trader"))
            {
                return 3;
            }
            TagsComponent component3 = entity.getComponent<TagsComponent>(TagsComponent.index);
            if (!object.ReferenceEquals(component3, null))
            {
                string[] strArray = component3.myTags.Split(new char[] { ';' });
                for (int i = 0; i < strArray.Length; i++)
                {
                    string[] strArray2 = strArray[i].Split(new char[] { '_' });
                    int result = 0;
                    if (((strArray2[0] == "craftLimit") && (strArray2[1] == recipeName.String)) && NIMathUtils.TryParse(strArray2[2], out result))
                    {
                        return result;
                    }
                }
            }
            return 0;
        }
        /// <summary>
        /// First applies the booster's effect, chosen by its name. Then, if the booster has a
        /// group, it schedules that group's end job. Names with no case still get an end job if
        /// they are registered in a group. A booster with no group gets its effect but no end job.
        /// </summary>
        private void onStartBooster(Str boosterName)
        {
            switch (boosterName.String)
            {
                case "booster.wood.amulet":
                    for (int index = 0; index < str_boosterWoodAmuletVariables.Length; index++)
                    {
                        CalcVarBase base2 = ni.Core.logicManager.getVariable(str_boosterWoodAmuletVariables[index]);
                        if (!object.ReferenceEquals(base2, null))
                        {
                            base2.inc(DraculaSourcesConstants.boosterWoodAmuletIncValue);
                        }
                    }
                    break;

                case "booster.stone.amulet":
                    for (int num4 = 0; num4 < str_boosterStoneAmuletVariables.Length; num4++)
                    {
                        CalcVarBase base3 = ni.Core.logicManager.getVariable(str_boosterStoneAmuletVariables[num4]);
                        if (!object.ReferenceEquals(base3, null))
                        {
                            base3.inc(DraculaSourcesConstants.boosterStoneAmuletIncValue);
                        }
                    }
                    break;

                case "booster.runspeed.amulet":
                    DraculaLevel.myCharacterRunSpeedCoeff = DraculaSourcesConstants.booster_runspeed_amulet;
                    break;

                case "booster.jobspeed.amulet":
                    DraculaLevel.myCharacterJobSpeedCoeff = DraculaSourcesConstants.booster_jobspeed_amulet;
                    break;

                case "booster.levelup.amulet":
                    this.levelUpBuildings();
                    break;

                case "booster.gather.amulet":
                    // Starts only if no gather listener exists yet. It gathers everything labelled
                    // now, then listens for newly labelled entities while the booster runs.
                    if (object.ReferenceEquals(this.myAddLabelActionEventListenerHolder, null))
                    {
                        this.gatherItems();
                        this.myAddLabelActionEventListenerHolder = ni.Core.eventRouter.registerListener<AddLabelActionEvent>((EventCallback<AddLabelActionEvent>) delegate (AddLabelActionEvent evn)
                        {
                            if (object.ReferenceEquals(evn.label, str_gatherItem))
                            {
                                MeshAnimatorComponent component = evn.entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                                MeshAnimator animator = component.meshAnimator;
                                // The collider is removed right away so the item cannot be
                                // clicked. The gather itself runs later as a job.
                                animator.removeCollider();
                                ni.Core.jobProcessor.queueJob(0, delegate
                                {
                                    this.gatherItem(evn.entity);
                                }, "GatherItemJob", false, 0);
                            }
                        }, false);
                    }
                    break;

                case "booster.produce.amulet":
                    this.itemProductionBuildings();
                    break;

                case "booster.productionspeed.amulet":
                    this.itemProductionSpeed(DraculaSourcesConstants.booster_productionspeed_amulet);
                    this.autoproductionSpeed(DraculaSourcesConstants.booster_productionspeed_amulet);
                    break;

                case "booster.worker.runspeed.amulet":
                    DraculaLevel.myWorkerRunSpeedCoeff = DraculaSourcesConstants.booster_worker_runspeed_amulet;
                    break;

                case "booster.worker.jobspeed.amulet":
                    DraculaLevel.myWorkerJobSpeedCoeff = DraculaSourcesConstants.booster_worker_jobspeed_amulet;
                    break;

                case "booster.worker.add.amulet":
                    // Adds booster_worker_add_amulet workers and announces the new count at the
                    // base.
                    ni.game.logic.workqueue.UnitWorkQueue.registerWorkersAmount((Str) SystemStrings.str_worker, DraculaSourcesConstants.booster_worker_add_amulet);
                    ni.Core.eventRouter.fireEvent<WorkersAmountAtBaseChangedEvent>(new WorkersAmountAtBaseChangedEvent(SystemStrings.str_worker, ni.game.logic.workqueue.UnitWorkQueue.getWorkersAtBaseCount(SystemStrings.str_worker)));
                    break;
            }
            int num = this.getBoosterGroup(boosterName);
            if (num >= 1)
            {
                // Starting a booster in a group that already has a pending end job cancels that
                // job and starts the timer again. No finish event is then fired for the booster
                // the cancelled job belonged to.
                if (this.myBoosterEndJobs[num] != null)
                {
                    ni.Core.gameplayProcessor.cancelJob(this.myBoosterEndJobs[num]);
                    this.myBoosterEndJobs[num] = null;
                }
                int boosterTimeInMilliseconds = this.getBoosterTimeInMilliseconds(boosterName);
                // A time of 0, which unknown names also get, schedules no end job. The booster
                // then stays in effect and isBoosterInProgress reports false for its group.
                if (boosterTimeInMilliseconds > 0)
                {
                    // When the time runs out, the job clears its group slot and then fires a
                    // finish BoosterEvent, which reaches onFinishBooster through the listener in
                    // onLoaded.
                    this.myBoosterEndJobs[num] = ni.Core.gameplayProcessor.queueJob(boosterTimeInMilliseconds, () =>
                    {
                        if (this.myBoosterEndJobs[num] != null)
                        {
                            ni.Core.gameplayProcessor.cancelJob(this.myBoosterEndJobs[num]);
                            this.myBoosterEndJobs[num] = null;
                        }
                        ni.Core.eventRouter.fireEvent<BoosterEvent>(new BoosterEvent(boosterName, false, true));
                    }, "WaitForBoosterEndJob", false, 0);
                }
            }
        }

        /// <summary>
        /// Undoes each booster's effect. The variable boosters go back to their defaults, the speed
        /// factors go back to 1, and the gather listener is removed. The worker booster removes one
        /// worker here. Levelup and produce have no lasting effect to undo.
        /// </summary>
        private void onFinishBooster(Str boosterName)
        {
            switch (boosterName.String)
            {
                case "booster.wood.amulet":
                    for (int index = 0; index < str_boosterWoodAmuletVariables.Length; index++)
                    {
                        CalcVarBase base2 = ni.Core.logicManager.getVariable(str_boosterWoodAmuletVariables[index]);
                        if (!object.ReferenceEquals(base2, null))
                        {
                            base2.setDefaultValue();
                        }
                    }
                    break;

                case "booster.stone.amulet":
                    for (int num4 = 0; num4 < str_boosterStoneAmuletVariables.Length; num4++)
                    {
                        CalcVarBase base3 = ni.Core.logicManager.getVariable(str_boosterStoneAmuletVariables[num4]);
                        if (!object.ReferenceEquals(base3, null))
                        {
                            base3.setDefaultValue();
                        }
                    }
                    break;

                case "booster.runspeed.amulet":
                    DraculaLevel.myCharacterRunSpeedCoeff = 1f;
                    break;

                case "booster.jobspeed.amulet":
                    DraculaLevel.myCharacterJobSpeedCoeff = 1f;
                    break;

                case "booster.levelup.amulet":
                    break;

                case "booster.gather.amulet":
                    if (!object.ReferenceEquals(this.myAddLabelActionEventListenerHolder, null))
                    {
                        this.myAddLabelActionEventListenerHolder.unlisten();
                        this.myAddLabelActionEventListenerHolder = null;
                    }
                    break;

                case "booster.produce.amulet":
                    break;

                case "booster.productionspeed.amulet":
                    this.itemProductionSpeed(1f);
                    this.autoproductionSpeed(1f);
                    break;

                case "booster.worker.runspeed.amulet":
                    DraculaLevel.myWorkerRunSpeedCoeff = 1f;
                    break;

                case "booster.worker.jobspeed.amulet":
                    DraculaLevel.myWorkerJobSpeedCoeff = 1f;
                    break;

                case "booster.worker.add.amulet":
                    ni.game.logic.workqueue.UnitWorkQueue.unRegisterWorkersAmount((Str) SystemStrings.str_worker, 1);
                    ni.Core.eventRouter.fireEvent<WorkersAmountAtBaseChangedEvent>(new WorkersAmountAtBaseChangedEvent(SystemStrings.str_worker, ni.game.logic.workqueue.UnitWorkQueue.getWorkersAtBaseCount(SystemStrings.str_worker)));
                    break;
            }
        }
        /// <summary>
        /// Runs the workCompleted actions on every entity labelled levelUpBoost. Going from the end
        /// keeps the loop valid if an action removes the entity from the label list.
        /// </summary>
        private void levelUpBuildings()
        {
            List<ni.ee.VersionedEntity> entityList = ni.ee.components.LabelComponent.getEntityList((Str) Str.create("levelUpBoost"));
            for (int i = entityList.Count - 1; i >= 0; i--)
            {
                VersionedEntity entity = entityList[i];
                GameObjectDescriptorComponent component = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
                FeatureBase base2 = component.myGameObjectDescriptor.getFeature(str_workCompleted);
                if (base2 != null)
                {
                    base2.doActions(entity, null);
                }
            }
        }
        /// <summary>
        /// Makes each item production building with a pending timer produce now. Timers that do not
        /// repeat are cancelled first, so the item is not produced a second time when the timer
        /// ends. Repeating timers are left running.
        /// </summary>
        private void itemProductionBuildings()
        {
            List<VersionedEntity> entityList = LabelComponent.getEntityList(str_itemProduction);
            for (int i = entityList.Count - 1; i >= 0; i--)
            {
                VersionedEntity entity = entityList[i];
                GameObjectDescriptorComponent component = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
                FeatureBase base2 = component.myGameObjectDescriptor.getFeature(str_itemProduction);
                if ((base2 != null) && base2.hasTimerJob(entity))
                {
                    if (!base2.isTimerRepeatable())
                    {
                        base2.cancelTimerJob(entity);
                    }
                    base2.doActions(entity, null);
                }
            }
        }
        private void gatherItems()
        {
            List<VersionedEntity> entityList = LabelComponent.getEntityList((Str) str_gatherItem);
            for (int i = entityList.Count - 1; i >= 0; i--)
            {
                this.gatherItem(entityList[i]);
            }
        }
        /// <summary>
        /// Finishes an item at once. It cancels any worker queued for it, then runs its
        /// workCompleted and returnedToBase actions. If returnedToBase changes variables, it fires
        /// ResourcesAddedEvent at the worker base position, which needs myWorkerBase to be set.
        /// </summary>
        private void gatherItem(VersionedEntity entity)
        {
            FeatureBase base3;
            GameObjectDescriptorComponent component2 = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
            FeatureBase featureBase = component2.myGameObjectDescriptor.getFeature(SystemStrings.str_queueForWork);
            if (featureBase != null)
            {
                QueueForWorkAction action = featureBase.getActionByType(SystemStrings.str_queueForWork) as QueueForWorkAction;
                if (action != null)
                {
                    UnitWorkQueue.cancelWorkOnItem(entity, action.myActor);
                }
            }
            if ((base3 = component2.myGameObjectDescriptor.getFeature(str_workCompleted)) != null)
            {
                base3.doActions(entity, null);
            }
            if ((base3 = component2.myGameObjectDescriptor.getFeature(SystemStrings.str_returnedToBase)) != null)
            {
                base3.doActions(entity, null);
                ActionBase actionByType = base3.getActionByType(SystemStrings.str_changeVariables);
                if (actionByType != null)
                {
                    List<CalcVarBase> list = (actionByType as ChangeVariablesAction).myVariables;
                    if (list.Count > 0)
                    {
                        ni.Core.eventRouter.fireEvent<ResourcesAddedEvent>(new ResourcesAddedEvent(list, this.myWorkerBase.getComponent<TransformComponent>(TransformComponent.index).myTransform.position));
                    }
                }
            }
        }
        /// <summary>
        /// Applies coeff to the itemProduction timer of every labelled entity and restarts the
        /// timer so the new speed takes effect. The list of boosted features is cleared and rebuilt
        /// on every call. The booster passes its constant on start and 1 on finish.
        /// </summary>
        private void itemProductionSpeed(float coeff)
        {
            this.myFeaturesUnderBoostItemProductionSpeed.Clear();
            List<VersionedEntity> entityList = LabelComponent.getEntityList(str_itemProduction);
            for (int i = entityList.Count - 1; i >= 0; i--)
            {
                VersionedEntity entity = entityList[i];
                GameObjectDescriptorComponent component = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
                FeatureBase item = component.myGameObjectDescriptor.getFeature(str_itemProduction);
                if (item != null)
                {
                    item.setTimerCoeff(coeff);
                    item.restartTimerJob(entity);
                    this.myFeaturesUnderBoostItemProductionSpeed.Add(item);
                }
            }
        }
        /// <summary>
        /// Same as itemProductionSpeed, but for the autoproduction feature, still on entities
        /// labelled itemProduction.
        /// </summary>
        private void autoproductionSpeed(float coeff)
        {
            this.myFeaturesUnderBoostAutoproductionSpeed.Clear();
            List<VersionedEntity> entityList = LabelComponent.getEntityList(str_itemProduction);
            for (int i = entityList.Count - 1; i >= 0; i--)
            {
                VersionedEntity entity = entityList[i];
                GameObjectDescriptorComponent component = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
                FeatureBase item = component.myGameObjectDescriptor.getFeature(str_autoproduction);
                if (item != null)
                {
                    item.setTimerCoeff(coeff);
                    item.restartTimerJob(entity);
                    this.myFeaturesUnderBoostAutoproductionSpeed.Add(item);
                }
            }
        }
        /// <summary>
        /// index is a group number from 1 to boostersCount. It reports true while that group has an
        /// end job waiting.
        /// </summary>
        public bool isBoosterInProgress(int index)
        {
            return (this.myBoosterEndJobs[index] != null);
        }
        /// <summary>
        /// May return null for a group with no boosters, and always does for group 0.
        /// </summary>
        public List<Str> getBoosterNamesByGroup(int groupIndex)
        {
            return this.myBoosterNamesByGroup[groupIndex];
        }
        public int getBoostersAmountInGroup(int groupIndex)
        {
            List<Str> boosterNamesByGroup = this.getBoosterNamesByGroup(groupIndex);
            if (boosterNamesByGroup != null)
            {
                return boosterNamesByGroup.Count;
            }
            return 0;
        }
        /// <summary>
        /// Removes the name from the first group that holds it. Any pending end job for that group
        /// is left alone.
        /// </summary>
        public void removeBooster(Str boosterName)
        {
            for (int i = 1; i <= DraculaSourcesConstants.boostersCount; i++)
            {
                List<Str> list = this.myBoosterNamesByGroup[i];
                if ((list != null) && list.Contains(boosterName))
                {
                    list.Remove(boosterName);
                    break;
                }
            }
        }
        /// <summary>
        /// Returns the lowest group from 1 to boostersCount that holds the name, or 0 if no group
        /// does. Callers treat 0 as not registered.
        /// </summary>
        public int getBoosterGroup(Str boosterName)
        {
            for (int i = 1; i <= DraculaSourcesConstants.boostersCount; i++)
            {
                List<Str> list = this.myBoosterNamesByGroup[i];
                if ((list != null) && list.Contains(boosterName))
                {
                    return i;
                }
            }
            return 0;
        }
        /// <summary>
        /// Looks up the duration constant for each known booster name. Any other name gives 0,
        /// which onStartBooster reads as no end job.
        /// </summary>
        public int getBoosterTimeInMilliseconds(Str boosterName)
        {
            switch (boosterName.String)
            {
                case "booster.wood.amulet":
                    return DraculaSourcesConstants.boosterWoodAmuletTime;

                case "booster.stone.amulet":
                    return DraculaSourcesConstants.boosterStoneAmuletTime;

                case "booster.runspeed.amulet":
                    return DraculaSourcesConstants.boosterRunspeedAmuletTime;

                case "booster.jobspeed.amulet":
                    return DraculaSourcesConstants.boosterJobspeedAmuletTime;

                case "booster.worker.runspeed.amulet":
                    return DraculaSourcesConstants.boosterWorkerRunspeedAmuletTime;

                case "booster.worker.jobspeed.amulet":
                    return DraculaSourcesConstants.boosterWorkerJobspeedAmuletTime;

                case "booster.worker.add.amulet":
                    return DraculaSourcesConstants.boosterWorkerAddAmuletTime;

                case "booster.levelup.amulet":
                    return DraculaSourcesConstants.boosterLevelupAmuletTime;

                case "booster.gather.amulet":
                    return DraculaSourcesConstants.boosterGatherAmuletTime;

                case "booster.produce.amulet":
                    return DraculaSourcesConstants.boosterProduceAmuletTime;

                case "booster.productionspeed.amulet":
                    return DraculaSourcesConstants.boosterProductionspeedAmuletTime;
            }
            return 0;
        }
        /// <summary>
        /// Adds no work of its own and only calls the base update.
        /// </summary>
        protected override void onUpdateEvent()
        {
            base.onUpdateEvent();
        }
    }
}
