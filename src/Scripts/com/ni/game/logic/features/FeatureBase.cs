/*
 * Defines a configurable game feature, loaded from JSON, that attaches to an entity, listens for
 * triggers and runs its list of actions when they fire. The triggers are click, hover, a timer, a
 * path check and autorun, and a feature can also carry a resource cost paid from logic variables.
 * loadFromJson must run first, because bind and getTime read the stored JSON again. bind wires
 * each trigger and registers a matching unbinder on the entity's GameObjectDescriptorComponent,
 * and unbind runs those unbinders. Timer jobs and the work progress bar live in the entity's
 * blackboard under keys built from this instance's _id, so several features can share one entity.
 */
using System;
using System.Collections.Generic;
using ni.animation.mesh;
using ni.async;
using ni.utils.math;
using ni.utils.str;
using ni.utils.calc;
using ni.algo.collection;
using ni.ee;
using ni.ee.components;
using ni.game.logic.actions;
using ni.serialization;
using ni.tween;
using ni.tween.ease;
using ni.ui;
using VoidDelegate = ni.async.VoidDelegate;

namespace ni.game.logic.features
{
    using BoolDelegate = ni.async.BoolDelegate;

    public class FeatureBase
    {
        /// <summary>
        /// Kept after loading because bind and getTime read its "conditions" array again, rather
        /// than a parsed copy.
        /// </summary>
        private JsonSerializer myFeatureJson;
        private Str myName;
        private Str myIndicator;
        private Str mySwitchVar;
        private string myDescription;
        private string myPresentationName;
        private string myIconName;
        /// <summary>
        /// Set from the timer condition's "repeat" flag in bind. It decides whether the queued job
        /// repeats and whether the job removes its own timer entry after firing.
        /// </summary>
        private bool myTimerRepeatable = false;
        private Str myTimerProgressBarCondition;
        /// <summary>
        /// 0 means no timer condition has been bound yet. getTime then falls back to scanning the
        /// JSON.
        /// </summary>
        private float myTime = 0;
        /// <summary>
        /// Blackboard key "&lt;name&gt;.unbinded". Every unbinder writes str_unbinded under it,
        /// marking this feature as detached from the entity.
        /// </summary>
        private Str myUnbindKey;
        private int myMinLevel = 0;

        /// <summary>
        /// Each instance draws the next value of the static counter. The value keys this feature's
        /// entry in the shared timers map and names its progress bar key, which keeps them apart
        /// from other features on the same blackboard.
        /// </summary>
        private int _id = _idGenerator++; // IMPORTANT! Don't delete.
        private Str myStrWorkProgressBar = Str.Empty;
        private static int _idGenerator = 0;

        /// <summary>
        /// Actions run in list order by ActionBase.processAllActions whenever a trigger passes.
        /// </summary>
        private AutoArray<ActionBase> myActions = new AutoArray<ActionBase>(8);
        /// <summary>
        /// Each entry pairs a variable name with the amount required. The cost methods compare it
        /// against, subtract it from, or add it to the live logic variable of the same name.
        /// </summary>
        private List<CalcVarBase> myCost = new List<CalcVarBase>();
        private int myWorkersAmount = 1;
        /// <summary>
        /// Multiplies myTime when a timer job is created. For example, a time of 5000 with a
        /// coefficient of 0.5 queues the job after 2500.
        /// </summary>
        private float myTimerCoeff = 1;

        /// <summary>
        /// Blackboard key under which a single HashMap&lt;int, FunctionJob&gt; holds the timers of
        /// all features on one entity.
        /// </summary>
        private static readonly Str str_feature_timerJob = Str.create("feature_timerJob");

        /// <summary>
        /// Accepted values of a timer condition's "progressBarCondition". "always" shows the bar at
        /// once; "hover" shows it only while the pointer is over the entity.
        /// </summary>
        private static readonly Str str_timerProgressBarHover = Str.create("hover");
        private static readonly Str str_timerProgressBarAlways = Str.create("always");

        /// <summary>
        /// Static, so one hook applies to click triggers of every feature. It gets the computed
        /// condition result and returns the result actually used.
        /// </summary>
        public static FeatureHookDelegate myClickConditionHook;
        
        public FeatureBase() { }

        /// <summary>
        /// Parses the fields, builds the action list and parses the cost string. It also fixes this
        /// instance's progress-bar key and unbind key, which later calls depend on.
        /// </summary>
        public virtual void loadFromJson(JsonSerializer featureJson)
        {
            // Built here, not at construction, so the key is set by the time bind or a timer needs
            // it.
            myStrWorkProgressBar = Str.create("workProgressBar" + _id);
            myFeatureJson = featureJson;
            myName = myFeatureJson.getStr("name");
            myUnbindKey = Str.create(getName() + ".unbinded");
            myIndicator = myFeatureJson.getStr("indicator");
            myDescription = myFeatureJson.getString("description", string.Empty);
            myPresentationName = myFeatureJson.getString("presentationName", string.Empty);
            myWorkersAmount = myFeatureJson.getInt("workersAmount", 1);
            myIconName = myFeatureJson.getString("iconName", string.Empty);
            mySwitchVar = myFeatureJson.getStr("switchvar");
            myMinLevel = myFeatureJson.getInt("minLevel", 0);

            // A missing "actions" array leaves the list empty, and hasActions then reports false.
            JsonSerializer.Array actions = myFeatureJson.getArray("actions");
            if (actions != null)
            {
                for (int i = 0; i < actions.size(); ++i)
                {
                    JsonSerializer action = actions.getItem(i);
                    myActions.add(ActionFabric.loadFromJson(action));
                }
            }

            // The cost is a ';'-separated list of name=value pairs. For example, "gold=10;wood=5"
            // yields two CalcVarFloat entries, gold with 10 and wood with 5.
            string cost = featureJson.getString("cost", string.Empty);
            if (!string.IsNullOrEmpty(cost))
            {
                string[] vars = cost.Split(';');
                foreach (var item in vars)
                {
                    string[] kv = item.Split('=');
                    // Temp decision, watch out!
                    myCost.Add(new CalcVarFloat(Str.create(kv[0]), NIMathUtils.ParseToFloat(kv[1]), 0, string.Empty));
                }
            }
        }

        public int getMinLevel()
        {
            return myMinLevel;
        }

        /// <summary>
        /// Gates the feature on a logic variable. An empty switch name passes, a variable that
        /// can't be found fails, and otherwise the value passes when its int conversion is not 0.
        /// </summary>
        public bool checkSwitchVar()
        {
            if (Str.isNullOrEmpty(mySwitchVar))
            {
                return true;
            }

            CalcVarBase switchVar = Core.logicManager.getVariable(mySwitchVar);
            if (switchVar != null)
            {
                return TypeConvert.asInt(switchVar.getValue()) != 0;
            }

            return false;
        }

        public string getIndicator()
        {
            return myIndicator.String;
        }

        public int getWorkersAmount()
        {
            return myWorkersAmount;
        }

        public string getDescription()
        {
            return myDescription;
        }

        public void setDescription(string description)
        {
            myDescription = description;
        }

        public string getPresentationName()
        {
            return myPresentationName;
        }

        public string getIconName()
        {
            return myIconName;
        }

        /// <summary>
        /// Does nothing unless this feature already has a timer on the entity. When one exists, it
        /// cancels it and queues a fresh one with the current coefficient, so a value from
        /// setTimerCoeff takes effect on a running timer.
        /// </summary>
        public void restartTimerJob(VersionedEntity entity)
        {
            if (entity != null)
            {
                BlackboardComponent blackboardComponent = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
                FunctionJob timer = getTimer(blackboardComponent, _id);
                if (timer != null)
                {
                    cancelTimerJob(entity);
                    createTimerJob(entity, myTimerCoeff * myTime);
                }
            }
        }

        public void setTimerCoeff(float coeff)
        {
            myTimerCoeff = coeff;
        }

        public Str getName()
        {
            return myName;
        }

        /// <summary>
        /// Returns the bound timer time when set. Before bind, it returns the "time" of the first
        /// condition whose type is timer, or 0 when there is no such condition. For example,
        /// conditions [{type: click}, {type: timer, time: 3000}] give 3000.
        /// </summary>
        public float getTime()
        {
            if (myTime != 0)
            {
                return myTime;
            }

            JsonSerializer.Array conditions = myFeatureJson.getArray("conditions");
            if (conditions == null)
            {
                return 0;
            }

            for (int i = 0; i < conditions.size(); ++i)
            {
                JsonSerializer condition = conditions.getItem(i);
                Str type = condition.getStr("type");
                if (type == SystemStrings.str_timer)
                {
                    return condition.getFloat("time", 0);
                }
            }

            return 0;
        }

        public List<CalcVarBase> getCost()
        {
            return myCost;
        }

        /// <summary>
        /// Returns the first action of the given type in list order, or null if none matches.
        /// </summary>
        public ActionBase getActionByType(Str actionType)
        {
            for (int i = 0; i < myActions.size(); ++i)
            {
                if (myActions[i].getType() == actionType)
                {
                    return myActions[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a new list of every matching action, empty when none match, so callers may
        /// change it freely.
        /// </summary>
        public List<ActionBase> getActionsByType(Str actionType)
        {
            List<ActionBase> ret = new List<ActionBase>();
            for (int i = 0; i < myActions.size(); ++i)
            {
                if (myActions[i].getType() == actionType)
                {
                    ret.Add(myActions[i]);
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads each cost entry's variable and compares amounts, failing on the first short
        /// resource. It changes nothing, so the feature's indicator polls it repeatedly.
        /// </summary>
        public bool canDoActions()
        {
            for (int i = 0; i < myCost.Count; ++i)
            {
                // проверяем, что хватает ресов
                CalcVarBase resource_needed = myCost[i];
                CalcVarBase resource_has = Core.logicManager.getVariable(resource_needed.getName()); 
                if (TypeConvert.asFloat( resource_has.getValue() ) < TypeConvert.asFloat( resource_needed.getValue() ))
                {
                    // не хватает хотя бы одного - отказ
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Checks every resource before subtracting any, so a failed call spends nothing. For
        /// example, with a cost of gold=10;wood=5 and 12 gold, 3 wood, it returns false and both
        /// stay unchanged; with 12 gold, 6 wood, it leaves 2 gold, 1 wood.
        /// </summary>
        public bool canDoActionsAndSpend()
        {
            for (int i = 0; i < myCost.Count; ++i)
            {
                // проверяем, что хватает ресов
                CalcVarBase resource_needed = myCost[i];
                CalcVarBase resource_has = Core.logicManager.getVariable(resource_needed.getName());
                if (TypeConvert.asFloat(resource_has.getValue()) < TypeConvert.asFloat(resource_needed.getValue()))
                {
                    // не хватает хотя бы одного - отказ
                    return false;
                }
            }
            // проверка закончилась, ресов хватает - списываем
            for (int i = 0; i < myCost.Count; ++i)
            {
                CalcVarBase refundVar = myCost[i];
                Core.logicManager.getVariable(refundVar.getName()).dec( TypeConvert.asFloat( refundVar.getValue()) );
            }
            return true;
        }

        /// <summary>
        /// Adds every cost amount back to its variable, the reverse of the spend in
        /// canDoActionsAndSpend. Its result is always true.
        /// </summary>
        public bool refundCost()
        {
            for (int i = 0; i < myCost.Count; ++i)
            {
                CalcVarBase refundVar = myCost[i];
                Core.logicManager.getVariable(refundVar.getName()).inc(TypeConvert.asFloat(refundVar.getValue()));
            }
            return true;
        }

        public virtual void doActions(VersionedEntity entity, VoidDelegate completed = null)
        {
            // A null callback is swapped for an empty delegate, so processAllActions always
            // receives one.
            completed = completed == null ? delegate { } : completed;
            ActionBase.processAllActions(this, myActions, entity, completed);
        }

        public bool hasActions()
        {
            return !myActions.isEmpty();
        }

        /// <summary>
        /// Attaches the indicator and then binds each entry of "conditions" in order. The triggers
        /// of one call share a ConditionBlock, so any trigger runs the actions only when every
        /// condition in that block passes. Each binding registers an unbinder under this feature
        /// that undoes it.
        /// </summary>
        public virtual void bind(VersionedEntity entity)
        {
            GameObjectDescriptorComponent gameObjectDescriptorComponent = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);

            // bind indicator
            if (!Str.isNullOrEmpty(myIndicator))
            {
                // The indicator is a separate animator added as the "indicator" reference part.
                // Its sequence is switched by a repeating poll job rather than by events.
                MeshAnimator indicator = MeshAnimator.createFromResource(myIndicator, true);
                indicator.setSequence(SystemStrings.str_idle0);
                MeshAnimatorComponent animatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                MeshAnimator meshAnimator = animatorComponent.meshAnimator;
                meshAnimator.addReferencePart(SystemStrings.str_indicator, indicator);
                // Repeats with delay 100. It shows idle1 when the cost is affordable or the
                // blackboard has an acceptedForWork entry, and idle0 otherwise.
                FunctionJob job = Core.gameplayProcessor.queueJob(100, delegate
                {
                    // Stops updating once the indicator's object is no longer alive.
                    if (!indicator.getBaseObject().isAlive())
                    {
                        return;
                    }
                    BlackboardComponent blackboardComponent = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
                    if (canDoActions() || blackboardComponent.myBlackboard[SystemStrings.str_acceptedForWork] != null)
                    {
                        indicator.setSequence(SystemStrings.str_idle1);
                    }
                    else
                    {
                        indicator.setSequence(SystemStrings.str_idle0);
                    } 
                }, "updateBuildingIndicator", true);
                // Cancels the poll first so it can't touch the indicator, then removes the part.
                // Destruction is deferred to a delay-0 job and done only if the object is still
                // alive.
                gameObjectDescriptorComponent.addUnbinder(this, 
                    delegate
                    {
                        Core.gameplayProcessor.cancelJob(job);
                        meshAnimator.removeReferencePart(SystemStrings.str_indicator);
                        Core.gameplayProcessor.queueJob(0, delegate
                        {
                            if (indicator.getBaseObject().isAlive())
                            {
                                indicator.getBaseObject().destroy();
                            }
                        }, "destroy indicator");
                    });
            }

            // Filled only in DebugMode, where it labels the log lines below with the entity's
            // type, or its ToString text, plus its version.
            string entityName = string.Empty;
            if(SystemConstants.DebugMode)
            {
                if(entity != null)
                {
                    NameComponent nameComponent = entity.getComponent<NameComponent>(NameComponent.index);
                    entityName = (nameComponent == null ? entity.ToString() : nameComponent.GameObjectType.String) + " (ver." + entity.getVersion() + ")";
                }
                else
                {
                    entityName = "null";
                }
            }

            // bind conditions
            JsonSerializer.Array conditions = myFeatureJson.getArray("conditions");
            if (conditions != null)
            {
                ConditionBlock conditionBlock = new ConditionBlock();
                // The blackboard component is fetched once here and captured by every unbinder
                // registered in the loop.
                BlackboardComponent blackboardComponent = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);

                for (int i = 0; i < conditions.size(); ++i)
                {
                    JsonSerializer condition = conditions.getItem(i);
                    Str type = condition.getStr("type");

                    // A blackboard condition is a gate on binding, not a runtime condition. When
                    // it fails, break skips every later condition in the list, while conditions
                    // already bound stay active. For example, with op "!=" and value "busy", a
                    // blackboard holding "busy" stops binding at that point.
                    if (type == SystemStrings.str_blackboard)
                    {
                        Str var = condition.getStr("var");
                        string resultInBlackboard = blackboardComponent.myBlackboard[var] as string;
                        if (condition.getString("op", string.Empty) == "!=")
                        {
                            if (resultInBlackboard == condition.getString("value", string.Empty))
                            {
                                break;
                            }
                        }
                        else
                        {
                            // Any op other than "!=" is treated as equality. A missing var yields
                            // null, which differs from any non-null value.
                            if (resultInBlackboard != condition.getString("value", string.Empty))
                            {
                                break;
                            }
                        }
                    }
                    else if (type == SystemStrings.str_checkPath)
                    {
                        Str targetRole = condition.getStr("targetRole");
                        // Passes when an entity with targetRole exists and the path from the first
                        // such entity to this one is passable. It is re-evaluated on each
                        // "SpotUnblocked" ActionEvent.
                        Condition cond = new Condition(conditionBlock, delegate
                        {
                            List<VersionedEntity> entitiesWithRole = Core.gameObjectDescriptorManager.getEntitiesWithRole(targetRole);
                            if(entitiesWithRole != null && entitiesWithRole.Count != 0)
                            {
                                Entity targetEntity = entitiesWithRole[0];
                                List<ni.algo.graph.Node<ni.game.spots.SpotNode>> nodes = WorkerBaseFeature.findPath(targetEntity, entity, true);
                                if(WorkerBaseFeature.isPathPassable(nodes))
                                {
                                    return true;
                                }
                            }
                            return false;
                        });
                        cond.type = type;
  
                        ni.events.IListenerHolder holder = null;
                        // holder is captured by reference, so the handler sees the value assigned
                        // after registerListener returns. The null check guards the time before
                        // that assignment.
                        holder = Core.eventRouter.registerListener<ni.game.gameresources.events.ActionEvent>(delegate(ni.game.gameresources.events.ActionEvent evt) 
                        {
                            // After the first success the listener removes itself, so the path
                            // trigger runs the actions at most once per bind.
                            if(evt.ACTION == "SpotUnblocked" && cond.checkAllConditions())
                            {
                                // если условие сработало, удаляем сами себя
                                if(holder != null) holder.unlisten();
                                doActions(entity);
                            }
                        }, false);

                        gameObjectDescriptorComponent.addUnbinder(this,
                            delegate
                            {
                                blackboardComponent.myBlackboard[myUnbindKey] = SystemStrings.str_unbinded;
                                holder.unlisten();
                            });
                    }

                    // Реакция на нажатие кнопки - добавлем коллайдер, создаем на него cond, 
                    // который срабатывает либо на обычный клик по коллйадеру, 
                    // либо когда клик ставит правое условие и только тогда делает работу
                    else if (type == SystemStrings.str_click)
                    {
                        MeshAnimatorComponent animatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                        MeshAnimator meshAnimator = animatorComponent.meshAnimator;
                        // The collider lets clicks reach this animator.
                        meshAnimator.addCollider(null);

                        // No delegate is given, so this condition passes only while its own
                        // checkAllConditions is running, that is, only for the click being
                        // handled. During a check started by another trigger in the same block, it
                        // fails.
                        Condition cond = new Condition(conditionBlock, null);
                        cond.type = type;

                        // Evaluates the block, lets the static hook replace the result, and runs
                        // the actions only on a true final value.
                        VoidDelegate leftButtonClickListenerHolder = new VoidDelegate(delegate
                        {
                            bool allConditionsCheckState = cond.checkAllConditions();

                            // для преждевременной модификации проверки
                            bool check = allConditionsCheckState;
                            if (myClickConditionHook != null)
                            {
                                check = myClickConditionHook(entity, this, allConditionsCheckState);
                            }

                            if (check)
                            {
                                doActions(entity);
                            }
                        });
                        meshAnimator.addLBClickListener(leftButtonClickListenerHolder);

                        if (SystemConstants.DebugMode)
                        {
                            log.info("FeatureBase.bind() : collider and LBClickListener added for meshAnimator " + meshAnimator.getName() + ", condition type = \"click\", entity : " + entityName);
                        }

                        // Besides the collider and left-click listener, this also clears the
                        // right-click listener on the animator.
                        gameObjectDescriptorComponent.addUnbinder(this,
                            delegate
                            {
                                blackboardComponent.myBlackboard[myUnbindKey] = SystemStrings.str_unbinded;
                                meshAnimator.removeCollider();
                                meshAnimator.removeLBClickListener(leftButtonClickListenerHolder);
                                meshAnimator.setRBClickListener(null);

                                if (SystemConstants.DebugMode)
                                {
                                    log.info("GameObjectDescriptorComponent unbinder: collider, LBClickListener and RBClickListener removed for meshAnimator " + meshAnimator.getName() + ", entity : " + entityName);
                                }
                            });
                    }
                    // Реакция на наведение мыши на кнопку
                    else if (type == SystemStrings.str_hoverEnter)
                    {
                        MeshAnimatorComponent animatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                        MeshAnimator meshAnimator = animatorComponent.meshAnimator;
                        meshAnimator.addCollider(null);
                        // Like the click condition, this passes only during its own check. A block
                        // that also holds a click or hoverLeave condition therefore can't pass on
                        // either event.
                        Condition cond = new Condition(conditionBlock);
                        cond.type = type;
                        VoidDelegate hoverDelegate = new VoidDelegate(delegate
                        {
                            // The check and actions run in a delay-0 job rather than inside the
                            // hover callback itself.
                            Core.jobProcessor.queueJob(0, delegate
                            {
                                if (cond.checkAllConditions())
                                {
                                    doActions(entity);
                                }
                            }, "actions");
                        });
                        meshAnimator.getBaseObject().addOnHoverEnterDelegate(hoverDelegate);

                        if (SystemConstants.DebugMode)
                        {
                            log.info("FeatureBase.bind() : collider and OnHoverEnterDelegate added for meshAnimator " + meshAnimator.getName() + ", condition type = \"hoverEnter\", entity : " + entityName);
                        }

                        gameObjectDescriptorComponent.addUnbinder(this,
                            delegate
                            {
                                blackboardComponent.myBlackboard[myUnbindKey] = SystemStrings.str_unbinded;
                                meshAnimator.getBaseObject().removeOnHoverEnterDelegate(hoverDelegate);

                                if (SystemConstants.DebugMode)
                                {
                                    log.info("GameObjectDescriptorComponent unbinder: OnHoverEnterDelegate removed for meshAnimator " + meshAnimator.getName() + ", entity : " + entityName);
                                }
                            });
                    }

                    // Реакция на уведение мыши от кнопки
                    else if (type == SystemStrings.str_hoverLeave)
                    {
                        MeshAnimatorComponent animatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                        MeshAnimator meshAnimator = animatorComponent.meshAnimator;
                        meshAnimator.addCollider(null);
                        
                        Condition cond = new Condition(conditionBlock);
                        cond.type = type;
                        VoidDelegate hoverDelegate = new VoidDelegate(delegate
                        {
                            Core.jobProcessor.queueJob(0, delegate
                            {
                                if (cond.checkAllConditions())
                                {
                                    doActions(entity);
                                }
                            }, "actions");
                        });
                        meshAnimator.getBaseObject().addOnHoverLeaveDelegate(hoverDelegate);

                        if (SystemConstants.DebugMode)
                        {
                            log.info("FeatureBase.bind() : collider and OnHoverLeaveDelegate added for meshAnimator " + meshAnimator.getName() + ", condition type = \"hoverLeave\", entity : " + entityName);
                        }

                        gameObjectDescriptorComponent.addUnbinder(this,
                            delegate
                            {
                                blackboardComponent.myBlackboard[myUnbindKey] = SystemStrings.str_unbinded;
                                meshAnimator.getBaseObject().removeOnHoverLeaveDelegate(hoverDelegate);
                                if (SystemConstants.DebugMode)
                                {
                                    log.info("GameObjectDescriptorComponent unbinder: OnHoverLeaveDelegate removed for meshAnimator " + meshAnimator.getName() + ", entity : " + entityName);
                                }
                            });
                    }

                    // Работа 
                    else if (type == SystemStrings.str_timer)
                    {
                        // These fields are stored on the instance so restartTimerJob and
                        // createTimerJob can rebuild the timer later with the same settings.
                        myTimerRepeatable = condition.getBool("repeat", false);
                        myTimerProgressBarCondition = condition.getStr("progressBarCondition");
                        myTime = condition.getFloat("time", 0);
                        // The scaled value is used as is, both for the job delay and for the
                        // progress tween.
                        float time = myTimerCoeff * myTime;
                        createTimerJob(entity, time);

                        // Cancelling through cancelTimerJob also removes the timer entry and the
                        // progress bar.
                        gameObjectDescriptorComponent.addUnbinder(this, delegate // если снесли, отменяем работу
                            {
                                blackboardComponent.myBlackboard[myUnbindKey] = SystemStrings.str_unbinded;
                                cancelTimerJob(entity);
                            });
                    }

                    // Автозапуск действий
                    else if (type == SystemStrings.str_autorun)
                    {
                        // Runs at once, during bind, so actions start before any later conditions
                        // in the list are bound.
                        doActions(entity);
                    }
                }
            }
        }

        /// <summary>
        /// With "always", the bar is created and filled over the timer duration. "hover" does the
        /// same but starts the bar invisible and fades it in and out on hover enter and leave. Any
        /// other value creates no bar. The repeatable argument is not read.
        /// </summary>
        private void setupTimerProgressBar(VersionedEntity entity, Str timerCondition, float time, bool repeatable)
        {
            MeshAnimatorComponent meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            GameObjectDescriptorComponent gameObjectDescriptorComponent = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
            BlackboardComponent blackboardComponent = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);

            if (timerCondition.Equals(str_timerProgressBarAlways))
            {
                createProgressBar(entity, blackboardComponent, meshAnimatorComponent, myStrWorkProgressBar);
                setupProgressBarTween(blackboardComponent, time, gameObjectDescriptorComponent);
            }
            else if (timerCondition.Equals(str_timerProgressBarHover))
            {
                createProgressBar(entity, blackboardComponent, meshAnimatorComponent, myStrWorkProgressBar);
                setupProgressBarTween(blackboardComponent, time, gameObjectDescriptorComponent);

                // createProgressBar stored the control under this key just above, so the cast
                // finds it.
                ProgressBarControl progressBar = (ProgressBarControl)blackboardComponent.myBlackboard[myStrWorkProgressBar];

                progressBar.setAlpha(0.0f);
                // Both fade tween variables are captured by the hover handlers below, which
                // replace them. These first instances are built but not added to the engine.
                ni.tween.ITween tweenShowProgressBar = setupShowProgressBarTween(progressBar, gameObjectDescriptorComponent);
                ni.tween.ITween tweenHideProgressBar = setupHideProgressBarTween(progressBar, gameObjectDescriptorComponent);

                MeshAnimator meshAnimator = meshAnimatorComponent.meshAnimator;
                meshAnimator.addCollider(null);

                VoidDelegate hoverEnterDelegate = new VoidDelegate(delegate
                {
                    Core.jobProcessor.queueJob(0, delegate
                    {
                        // Stops a fade-out still running before a fade-in starts, so the two
                        // tweens never write alpha at once.
                        if (tweenHideProgressBar != null)
                        {
                            ni.tween.TweenEngine.removeTween(tweenHideProgressBar);
                            tweenHideProgressBar.destroy();
                            tweenHideProgressBar = null;
                        }
                        
                        // Starts from the current alpha, so reversing mid-fade continues smoothly.
                        // For example, leaving at alpha 0.4 fades 0.4 to 0 over 0.5.
                        tweenShowProgressBar = setupShowProgressBarTween(progressBar, gameObjectDescriptorComponent);
                        ni.tween.TweenEngine.addTween(tweenShowProgressBar);                        
                    }, "show PBar");
                });

                meshAnimator.getBaseObject().addOnHoverEnterDelegate(hoverEnterDelegate);
                gameObjectDescriptorComponent.addUnbinder(this, delegate
                {
                    blackboardComponent.myBlackboard[myUnbindKey] = SystemStrings.str_unbinded;
                    meshAnimator.getBaseObject().removeOnHoverEnterDelegate(hoverEnterDelegate);
                });

                VoidDelegate hoverLeaveDelegate = new VoidDelegate(delegate
                {
                    Core.jobProcessor.queueJob(0, delegate
                    {
                        if(tweenShowProgressBar != null)
                        {
                            ni.tween.TweenEngine.removeTween(tweenShowProgressBar);
                            tweenShowProgressBar.destroy();
                            tweenShowProgressBar = null;
                        }
                        
                        tweenHideProgressBar = setupHideProgressBarTween(progressBar, gameObjectDescriptorComponent);
                        ni.tween.TweenEngine.addTween(tweenHideProgressBar);
                    }, "hide PBar");
                });

                meshAnimator.getBaseObject().addOnHoverLeaveDelegate(hoverLeaveDelegate);
                // This unbinder also removes and destroys whichever fade tweens still exist, in
                // addition to the hover-leave delegate.
                gameObjectDescriptorComponent.addUnbinder(this, delegate
                {
                    if(tweenShowProgressBar != null)
                    {
                        ni.tween.TweenEngine.removeTween(tweenShowProgressBar);
                        tweenShowProgressBar.destroy();
                        tweenShowProgressBar = null;
                    }

                    if(tweenHideProgressBar != null)
                    {
                        ni.tween.TweenEngine.removeTween(tweenHideProgressBar);
                        tweenHideProgressBar.destroy();
                        tweenHideProgressBar = null;
                    }

                    blackboardComponent.myBlackboard[myUnbindKey] = SystemStrings.str_unbinded;
                    meshAnimator.getBaseObject().removeOnHoverLeaveDelegate(hoverLeaveDelegate);
                });
            }
        }

        /// <summary>
        /// Linear fade from the bar's alpha at creation time to 1 over 0.5. rewind is called before
        /// the tween is returned.
        /// </summary>
        private ITween setupShowProgressBarTween(ProgressBarControl progressBar, GameObjectDescriptorComponent gameObjectDescriptorComponent)
        {
            ITween tween = new Tween(0.5f, progressBar.getAlpha(), 1f, EaseLinear.easeNone, delegate(object value) { progressBar.setAlpha((float)value); }, true);
            tween.rewind();
            return tween;
        }

        /// <summary>
        /// Mirror of the fade-in, fading the current alpha to 0 over the same 0.5.
        /// </summary>
        private ITween setupHideProgressBarTween(ProgressBarControl progressBar, GameObjectDescriptorComponent gameObjectDescriptorComponent)
        {
            ITween tween = new Tween(0.5f, progressBar.getAlpha(), 0.0f, EaseLinear.easeNone, delegate(object value) { progressBar.setAlpha((float)value); }, true);
            tween.rewind();
            return tween;
        }

        /// <summary>
        /// Drives the bar value from 0 to 1 over time / 1000. For example, a time of 2500 fills the
        /// bar in 2.5, and on completion the bar returns to the pool.
        /// </summary>
        private void setupProgressBarTween(BlackboardComponent blackboardComponent, float time, GameObjectDescriptorComponent gameObjectDescriptorComponent)
        {
            ITween tween = new Tween(time / 1000.0f, 0.0f, 1.0f, EaseLinear.easeNone, delegate(object value)
            {
                updateProgressBar(blackboardComponent, (float)value, myStrWorkProgressBar);
            }, true);

            tween.setTweenCompletedDelegate(delegate
            {
                removeProgressBar(blackboardComponent, myStrWorkProgressBar);
            });
            // On unbind, a tween not yet finished is advanced by int.MaxValue so it reaches its
            // end value, and is then destroyed.
            gameObjectDescriptorComponent.addUnbinder(this, delegate
            {
                if (!tween.isCompleted())
                {
                    tween.update(int.MaxValue);
                    tween.destroy();
                }
            });
            tween.rewind();
            TweenEngine.addTween(tween);
        }

        /// <summary>
        /// Does nothing when no bar is stored. Otherwise it deactivates the bar and resets its
        /// alpha to 1 before pooling, so a bar taken later from the pool does not stay invisible
        /// after a hover fade.
        /// </summary>
        private static void removeProgressBar(BlackboardComponent blackboardComponent, Str strWorkProgressBar)
        {
            ProgressBarControl progressBar = blackboardComponent.myBlackboard[strWorkProgressBar] as ProgressBarControl;
            if (progressBar != null)
            {
                progressBar.setActive(false);
                progressBar.setAlpha(1.0f);
                ProgressBarControl.pushToPool(progressBar);
                blackboardComponent.myBlackboard.Remove(strWorkProgressBar);
            }
        }

        /// <summary>
        /// The value is the tween's 0..1 progress, and a removed bar is skipped.
        /// </summary>
        private static void updateProgressBar(BlackboardComponent blackboardComponent, float currentWorkPercentage, Str strWorkProgressBar)
        {
            ProgressBarControl progressBar = blackboardComponent.myBlackboard[strWorkProgressBar] as ProgressBarControl;
            if (progressBar != null)
            {
                progressBar.setValue(currentWorkPercentage, false);
            }
        }

        /// <summary>
        /// Takes a pooled bar, activates it, and stores it under this feature's key. It is placed
        /// at the entity's position with both coordinates passed through roundXdigits(.., 2),
        /// lifted 0.08 on y, at z 650. For example, x = 1.5 and y = 2.0 give (1.5, 2.08, 650).
        /// </summary>
        private static void createProgressBar(VersionedEntity entity, BlackboardComponent blackboardComponent, MeshAnimatorComponent mac, Str strWorkProgressBar)
        {
            ProgressBarControl ret = ProgressBarControl.getFromPool("UnitWorkProgressBarControl");
            ret.setActive(true);
            blackboardComponent.myBlackboard[strWorkProgressBar] = ret;

            TransformDataComponent tf = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            ret.transform.position = new UnityEngine.Vector3( NIMathUtils.roundXdigits(tf.x, 2), NIMathUtils.roundXdigits(tf.y, 2) + 0.08f, 650.0f);
        }

        public bool isTimerRepeatable()
        {
            return myTimerRepeatable;
        }

        /// <summary>
        /// Checks the shared timers map for this instance's _id.
        /// </summary>
        public bool hasTimerJob(VersionedEntity entity)
        {
            BlackboardComponent blackboardComponent = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
            return getTimer(blackboardComponent, _id) != null;
        }

        /// <summary>
        /// The progress bar is set up before the job is queued. The job's delay is time truncated
        /// to an int, and the job repeats when myTimerRepeatable is set.
        /// </summary>
        private void createTimerJob(VersionedEntity entity, float time)
        {
            setupTimerProgressBar(entity, myTimerProgressBarCondition, time, myTimerRepeatable);
            BlackboardComponent blackboardComponent = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
            FunctionJob job = Core.gameplayProcessor.queueJob((int)time, delegate
            {
                doActions(entity);
                // A one-shot timer removes its own entry, and with it the progress bar, after
                // running the actions. A repeating timer stays registered until cancelled.
                if (!myTimerRepeatable)
                {
                    removeTimer(blackboardComponent, _id);
                }
            }, "actions",
                        myTimerRepeatable);
            addTimer(blackboardComponent, _id, job);
        }

        /// <summary>
        /// Does nothing when this feature has no timer. Otherwise it cancels the job and removes
        /// both the entry and the progress bar.
        /// </summary>
        public void cancelTimerJob(VersionedEntity entity)
        {
            BlackboardComponent blackboardComponent = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
            FunctionJob job = getTimer(blackboardComponent, _id);
            if (job != null)
            {
                Core.gameplayProcessor.cancelJob(job);
                removeTimer(blackboardComponent, _id);
            }
        }

        /// <summary>
        /// Runs the unbinders this feature registered in bind through the descriptor component.
        /// </summary>
        public virtual void unbind(VersionedEntity entity)
        {
            GameObjectDescriptorComponent descriptorComponent = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
            descriptorComponent.unbind(this);
        }

        /// <summary>
        /// Creates the shared map on first use. A second job under the same _id replaces the first
        /// entry without cancelling that job.
        /// </summary>
        private void addTimer(BlackboardComponent blackboardComponent, int id, FunctionJob job)
        {
            HashMap<int, FunctionJob> timers = blackboardComponent.myBlackboard[str_feature_timerJob] as HashMap<int, FunctionJob>;
            if (timers == null)
            {
                timers = new HashMap<int, FunctionJob>();
                blackboardComponent.myBlackboard[str_feature_timerJob] = timers;
            }
            timers[id] = job;
        }

        /// <summary>
        /// Removing the last entry drops the map from the blackboard, which addTimer then creates
        /// again when needed.
        /// </summary>
        private void removeTimer(BlackboardComponent blackboardComponent, int id)
        {
            removeProgressBar(blackboardComponent, myStrWorkProgressBar);

            HashMap<int, FunctionJob> timers = blackboardComponent.myBlackboard[str_feature_timerJob] as HashMap<int, FunctionJob>;
            if (timers != null)
            {
                timers.Remove(id);
                if (timers.Count == 0)
                {
                    blackboardComponent.myBlackboard.Remove(str_feature_timerJob);
                }
            }
        }

        /// <summary>
        /// A missing map gives null, and hasTimerJob and restartTimerJob treat null as no timer.
        /// </summary>
        private FunctionJob getTimer(BlackboardComponent blackboardComponent, int id)
        {
            HashMap<int, FunctionJob> timers = blackboardComponent.myBlackboard[str_feature_timerJob] as HashMap<int, FunctionJob>;
            return timers == null ? null : timers[id];
        }

        /// <summary>
        /// ANDs every condition of one bind call, stopping at the first that fails. An empty block
        /// passes.
        /// </summary>
        private class ConditionBlock
        {
            public List<Condition> myConditions = new List<Condition>();

            public bool checkAllConditions()
            {
                for (int i = 0; i < myConditions.Count; ++i)
                {
                    Condition cond = myConditions[i];
                    if (cond.check() == false)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// A condition is either a custom check delegate or an event flag whose value is context.
        /// context is true only while this condition runs a block-wide check.
        /// </summary>
        private class Condition
        {
            private bool context;
            public BoolDelegate check;
            private ConditionBlock myConditionBlock;
            public Str type;

            /// <summary>
            /// The constructor adds the condition to its block, so creating one is enough to make
            /// it count toward every trigger's check.
            /// </summary>
            public Condition(ConditionBlock conditionBlock, BoolDelegate checkDelegate = null)
            {
                myConditionBlock = conditionBlock;
                myConditionBlock.myConditions.Add(this);
                if (checkDelegate != null)
                {
                    check = checkDelegate;
                }
                else
                {
                    check = delegate { return context; };
                }
            }

            /// <summary>
            /// Raises context only for this check, which lets the triggering event's condition
            /// pass. context is reset afterwards, so the same condition fails during checks started
            /// by other triggers.
            /// </summary>
            public bool checkAllConditions()
            {
                context = true;
                bool ret = myConditionBlock.checkAllConditions();
                context = false;
                return ret;
            }
        }

        /// <summary>
        /// Signature of myClickConditionHook. It receives the entity, the clicked feature and the
        /// computed condition result, and returns the result the click handler uses.
        /// </summary>
        public delegate bool FeatureHookDelegate(Entity entity, FeatureBase feature, bool allConditionsCheckState);
    }
}
