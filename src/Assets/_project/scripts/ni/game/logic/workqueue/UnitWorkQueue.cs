/*
 * Static dispatcher that matches jobs queued on entities with worker units, per role. A job
 * arrives as an AddEntityToQueueEvent and passes the checks in _tryAddToQueue. It then goes into a
 * per-role red-black tree, spends its cost and gets a check-mark entity, and workers pull the
 * minimum entry through acceptWork until the job is fully staffed. Each worker is tracked in
 * per-role at-base, out-of-base and free sets: parkWorkerAtBase and incWorker put it back at base,
 * while decWorker and busyWorker take it out. Cancelling refunds the cost and flags the assigned
 * workers, and level unload clears all bookkeeping; the static constructor wires these listeners
 * on first use of any member.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ni.algo.collection;
using ni.algo.graph;
using ni.algo.tree;
using ni.animation.mesh;
using ni.ee;
using ni.ee.ai;
using ni.ee.components;
using ni.events;
using ni.game.based;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.game.spots;
using ni.game.units;
using ni.serialization;
using ni.tween;
using ni.tween.ease;
using ni.utils;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;
using UnityEngine;

namespace ni.game.logic.workqueue {
    public static class UnitWorkQueue {
        /// <summary>
        /// Maps each queued entity to the arrow check-mark entity shown over it; removeCheckMark,
        /// the level-completed listener and clearQueue drop entries.
        /// </summary>
        private static HashMap<VersionedEntity, VersionedEntity> mapCheckMarks = new HashMap<VersionedEntity, VersionedEntity>();
        /// <summary>
        /// Maps each queued entity to its job event. An entry outlives the job's removal from the
        /// tree once it is fully staffed, and only removeCheckMark, cancelWorkOnItem or clearQueue
        /// drop it; _tryAddToQueue uses it to treat a repeat request as already queued.
        /// </summary>
        private static HashMap<VersionedEntity, AddEntityToQueueEvent> mapJobs = new HashMap<VersionedEntity, AddEntityToQueueEvent>();

        /// <summary>
        /// Worker bases registered per role; acceptWork and registerWorkersAmount use only the
        /// first entry of each list.
        /// </summary>
        private static HashMap<Str, List<WorkerBaseFeature>> myWorkerAcceptors = new HashMap<Str, List<WorkerBaseFeature>>();

        /// <summary>
        /// Pending jobs per role, ordered by AddEntityToQueueEvent.CompareTo through
        /// QueueEntryComparer; the minimum node is served first.
        /// </summary>
        private static HashMap<Str, RedBlackTree> myWorkQueue = new HashMap<Str, RedBlackTree>();
        /// <summary>
        /// Per-role count of removals that could not be done at once because no worker was at base;
        /// parkWorkerAtBase pays one off per returning worker.
        /// </summary>
        private static HashMap<Str, int> myWorkersRemove = new HashMap<Str, int>();
        /// <summary>
        /// Workers currently at base per role; incWorker adds them and decWorker moves them to the
        /// out-of-base set.
        /// </summary>
        private static HashMap<Str, HashSet<VersionedEntity>> myWorkersAtBase = new HashMap<Str, HashSet<VersionedEntity>>();
        /// <summary>
        /// Workers away from base, moved here by decWorker and taken out again by incWorker.
        /// </summary>
        private static HashMap<Str, HashSet<VersionedEntity>> myWorkersOutOfBase = new HashMap<Str, HashSet<VersionedEntity>>();
        /// <summary>
        /// At-base workers with no job; freeWorker and incWorker add, busyWorker removes.
        /// </summary>
        private static HashMap<Str, HashSet<VersionedEntity>> myFreeWorkersAtBase = new HashMap<Str, HashSet<VersionedEntity>>();
        /// <summary>
        /// Away-from-base workers marked free by freeWorker; canGetWork gives these priority over
        /// workers at base.
        /// </summary>
        private static HashMap<Str, HashSet<VersionedEntity>> myFreeWorkersOutOfBase = new HashMap<Str, HashSet<VersionedEntity>>();

        private static readonly Str str_arrowapply = Str.create("arrowapply");

        /// <summary>
        /// Runs on first use of any member of the class. The listeners tie the queue to level
        /// completion, level unload, job requests and cancellations.
        /// </summary>
        static UnitWorkQueue() {
            Core.eventRouter.registerListener<TriggerCompletedEvent>((TriggerCompletedEvent action) => {
                switch (action.TRIGGER_ACTION) {
                // On level completion every check mark is destroyed and announced as cleared, but
                // jobs stay in mapJobs and the queues until the level unloads.
                case "levelCompleted":

                    foreach (HashMap<VersionedEntity, VersionedEntity>.Entry it in mapCheckMarks) {
                        if (it.Value != null)
                        {
                            _destroyCheckMark(it.Value);
                            Core.eventRouter.fireEvent(new CheckMarkEvent(it.Key, false));
                        }
                    }
                    mapCheckMarks.Clear();

                    break;
                }
            }, false);

            Core.eventRouter.registerListener<LevelUnLoadedEvent>((LevelUnLoadedEvent evt) =>
            {
                clearQueue();
            }, false);

            Core.eventRouter.registerListener((AddEntityToQueueEvent evt) => tryAddToQueue(evt), false);
            Core.eventRouter.registerListener((CancelWorkOnItemEvent evt) => tryCancelWorkOnItem(evt), false);
        }

        /// <summary>
        /// Has no body; calling it runs the static constructor and so registers the listeners
        /// above.
        /// </summary>
        public static void init() {
        }

        /// <summary>
        /// This getter and the three below lazily create the role's set; the null check relies on
        /// the map yielding null for a role not seen yet.
        /// </summary>
        private static HashSet<VersionedEntity> getFreeWorkersAtBaseSet(Str role) {
            HashSet<VersionedEntity> hashSet = myFreeWorkersAtBase[role];
            if (hashSet == null) {
                hashSet = new HashSet<VersionedEntity>();
                myFreeWorkersAtBase[role] = hashSet;
            }

            return hashSet;
        }

        private static HashSet<VersionedEntity> getFreeWorkersOutOfBaseSet(Str role) {
            HashSet<VersionedEntity> hashSet = myFreeWorkersOutOfBase[role];
            if (hashSet == null) {
                hashSet = new HashSet<VersionedEntity>();
                myFreeWorkersOutOfBase[role] = hashSet;
            }

            return hashSet;
        }

        private static HashSet<VersionedEntity> getWorkersAtBaseSet(Str role) {
            HashSet<VersionedEntity> hashSet = myWorkersAtBase[role];
            if (hashSet == null) {
                hashSet = new HashSet<VersionedEntity>();
                myWorkersAtBase[role] = hashSet;
            }

            return hashSet;
        }

        private static HashSet<VersionedEntity> getWorkersOutOfBaseSet(Str role) {
            HashSet<VersionedEntity> hashSet = myWorkersOutOfBase[role];
            if (hashSet == null) {
                hashSet = new HashSet<VersionedEntity>();
                myWorkersOutOfBase[role] = hashSet;
            }

            return hashSet;
        }

        /// <summary>
        /// A worker already away from base may take work at any time; a worker at base may do so
        /// only when no free worker is waiting away from base. Example: with one free out-of-base
        /// worker in the role, an at-base worker gets false.
        /// </summary>
        public static bool canGetWork(Str role, VersionedEntity worker) {
            HashSet<VersionedEntity> hashSet = getWorkersOutOfBaseSet(role);
            if (hashSet.Contains(worker)) {
                return true;
            }

            HashSet<VersionedEntity> hashSet2 = getFreeWorkersOutOfBaseSet(role);
            return hashSet2.Count == 0;
        }

        /// <summary>
        /// Spawns count workers of the role, hides their mesh and places them at the first
        /// registered base's dot. It then parks them and starts the idle behaviour tree. A failed
        /// creation logs and stops the loop, so fewer than count workers may exist.
        /// </summary>
        public static void registerWorkersAmount(Str role, int count) {
            for (int i = 0; i < count; i++) {
                VersionedEntity versionedEntity = Core.gameObjectDescriptorManager.createAndBindEntity(role, true);
                if (versionedEntity != null) {
                    MeshAnimatorComponent component = versionedEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                    component.meshAnimator.getBaseObject().setActive(false);
                    List<WorkerBaseFeature> workerBases = getWorkerBases(role);
                    if (workerBases != null && workerBases.Count > 0) {
                        WorkerBaseFeature workerBaseFeature = workerBases[0];
                        UnitsManager.placeEntityAtDot(versionedEntity, Str.create(workerBaseFeature.myDot), workerBaseFeature.myWorkerBaseEntity, false, 0f, 0f, 0f);
                        TransformDataComponent transformData = versionedEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
                        // The entity pivot is added after placing at the dot, then pushed to the
                        // Unity transform.
                        transformData.x += transformData.pivot.x;
                        transformData.y += transformData.pivot.y;
                        transformData._system_setUpdateTransform(versionedEntity.getComponent<TransformComponent>(TransformComponent.index).myTransform);
                    }

                    // Parking stores the placed pose as the parked pose when none is stored yet,
                    // and puts the worker in the at-base and free sets unless a removal is pending
                    // for the role.
                    parkWorkerAtBase(versionedEntity);
                    BrainComponent component2 = versionedEntity.getComponent<BrainComponent>(BrainComponent.index);
                    ni.ai.b3.BehaviorTree bTree = ni.ai.b3.AIEngine.getBTree(SystemStrings.str_idle);
                    component2.myBrain.setRootTask(bTree);
                }
                else {
                    Debug.LogError("Cannot create worker role = " + role);
                    break;
                }
            }
        }

        /// <summary>
        /// Stores the pose that parkWorkerAtBase restores on each later park: camera orientation
        /// index, position and animation sequence.
        /// </summary>
        public static void storeInitialCameraAndPosition(BlackboardComponent blackboardComponent, int cameraIndex, Vector3 position,
            int sequenceIndex) {
            blackboardComponent.myBlackboard[SystemStrings.str_workerParkedCamera] = cameraIndex;
            blackboardComponent.myBlackboard[SystemStrings.str_workerParkedPosition] = position;
            blackboardComponent.myBlackboard[SystemStrings.str_workerParkedSequence] = sequenceIndex;
        }

        /// <summary>
        /// Returns a worker to its parked state. It restores or records the parked pose, delivers a
        /// carried bag and resets the work state. It then either deletes the worker to pay a
        /// pending removal or returns it to the at-base and free sets.
        /// </summary>
        public static void parkWorkerAtBase(VersionedEntity worker) {
            UnitWorkComponent component = worker.getComponent<UnitWorkComponent>(UnitWorkComponent.index);
            BlackboardComponent component2 = worker.getComponent<BlackboardComponent>(BlackboardComponent.index);
            // This flag is what lets decWorker later move the worker out of the at-base set.
            component2.myBlackboard[SystemStrings.str_worker_parked] = true;

            Orientation8PositionsComponent component3 = worker.getComponent<Orientation8PositionsComponent>(Orientation8PositionsComponent.index);
            TransformDataComponent component4 = worker.getComponent<TransformDataComponent>(TransformDataComponent.index);
            MeshAnimatorComponent component5 = worker.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);

            // The first park records the current orientation, position and sequence; later parks
            // restore them, so the worker reappears with the same orientation, x/y position and
            // sequence.
            if (component2.myBlackboard.Contains(SystemStrings.str_workerParkedCamera)) {
                component3.setOrientationAsCamera((int) component2.myBlackboard[SystemStrings.str_workerParkedCamera]);
                Vector3 vector = (Vector3) component2.myBlackboard[SystemStrings.str_workerParkedPosition];
                component4.x = vector.x;
                component4.y = vector.y;
                component5.meshAnimator.setSequence((int) component2.myBlackboard[SystemStrings.str_workerParkedSequence], false);
            }
            else {
                storeInitialCameraAndPosition(component2, component3.convertOrientation(), component4.positionAsVector3(),
                    component5.meshAnimator.getCurrentSequenceIndex());
            }

            // A bag is delivered only when the job's result is "bag" and it was not cancelled;
            // cancelWorkOnItem sets myIsCancelled, so a cancelled trip delivers nothing.
            if (component.myWorkRequest != null && !component.myIsCancelled &&
                component.myWorkRequest.myQueueForWorkAction.myResult == "bag") {
                // The returned-to-base feature stored on the blackboard runs its actions for this
                // worker. Its change-variables list is announced at the worker base position, and
                // the key is removed so one return delivers once.
                FeatureBase featureBase = component2.myBlackboard[SystemStrings.str_returnedToBase] as FeatureBase;
                if (featureBase != null) {
                    featureBase.doActions(worker);
                    ActionBase actionByType = featureBase.getActionByType(SystemStrings.str_changeVariables);
                    if (actionByType != null) {
                        List<CalcVarBase> variables = (actionByType as ChangeVariablesAction).myVariables;
                        if (variables.Count > 0) {
                            Core.eventRouter.fireEvent(new ResourcesAddedEvent(variables,
                                component.myWorkerBaseFeature.myWorkerBaseEntity.getComponent<TransformComponent>(TransformComponent.index)
                                    .myTransform.position));
                        }
                    }

                    component2.myBlackboard.Remove(SystemStrings.str_returnedToBase);
                }
            }

            component.reset();
            GameObjectDescriptorComponent component6 = worker.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
            Str role = component6.myGameObjectDescriptor.getRole();
            // A pending removal from unRegisterWorkersAmount is paid by deleting this worker
            // instead of parking it; e.g. a counter of 2 becomes 1 and the worker is destroyed.
            int workersToRemove = getWorkersToRemove(role);
            if (workersToRemove > 0) {
                getWorkersOutOfBaseSet(role).Remove(worker);
                getFreeWorkersOutOfBaseSet(role).Remove(worker);
                removeWorker(worker);
                setWorkersToRemove(role, workersToRemove - 1);
            } else {
                incWorker(component6.myGameObjectDescriptor.getRole(), worker);
                WorkerBaseFeature workerBaseFeature = component6.myGameObjectDescriptor.getFeature(SystemStrings.str_workerBase) as WorkerBaseFeature;
                // The mesh stays visible only for a self-based worker base that is not marked
                // invisible at base; a missing worker-base feature also hides it.
                if (workerBaseFeature == null || !workerBaseFeature.mySelfBased || workerBaseFeature.myInvisibleAtBase)
                {
                    component5.meshAnimator.getBaseObject().setActive(false);
                }
            }
        }

        /// <summary>
        /// Marks a worker free in the set matching where it is: workers in the out-of-base set go
        /// to the out-of-base free set, all others to the at-base free set.
        /// </summary>
        public static void freeWorker(Str role, VersionedEntity worker) {
            if (getWorkersOutOfBaseSet(role).Contains(worker)) {
                getFreeWorkersOutOfBaseSet(role).Add(worker);
            }
            else {
                getFreeWorkersAtBaseSet(role).Add(worker);
            }
        }

        /// <summary>
        /// Takes the worker out of both free sets; its at-base or out-of-base membership is
        /// unchanged.
        /// </summary>
        public static void busyWorker(Str role, VersionedEntity worker) {
            getFreeWorkersAtBaseSet(role).Remove(worker);
            getFreeWorkersOutOfBaseSet(role).Remove(worker);
        }

        /// <summary>
        /// acceptWork and _tryAddToQueue compare a job's needs against this sum of both free sets.
        /// </summary>
        public static int freeWorkersCount(Str role) {
            return getFreeWorkersAtBaseSet(role).Count + getFreeWorkersOutOfBaseSet(role).Count;
        }

        /// <summary>
        /// Moves the worker back to base and marks it free in one step, then broadcasts the new
        /// at-base count.
        /// </summary>
        public static void incWorker(Str workerRole, VersionedEntity worker) {
            getWorkersAtBaseSet(workerRole).Add(worker);
            getWorkersOutOfBaseSet(workerRole).Remove(worker);
            getFreeWorkersAtBaseSet(workerRole).Add(worker);
            getFreeWorkersOutOfBaseSet(workerRole).Remove(worker);
            Core.eventRouter.fireEvent(new WorkersAmountAtBaseChangedEvent(workerRole, getWorkersAtBaseCount(workerRole)));
        }

        /// <summary>
        /// Moves the worker out of base only while it carries the parked flag, and clears the flag
        /// so a repeat call leaves the sets alone. The at-base count is broadcast either way, and
        /// the free sets are left to busyWorker.
        /// </summary>
        public static void decWorker(Str workerRole, VersionedEntity worker) {
            BlackboardComponent component = worker.getComponent<BlackboardComponent>(BlackboardComponent.index);
            if (component.myBlackboard.Contains(SystemStrings.str_worker_parked)) {
                getWorkersAtBaseSet(workerRole).Remove(worker);
                getWorkersOutOfBaseSet(workerRole).Add(worker);
                component.myBlackboard.Remove(SystemStrings.str_worker_parked);
            }

            Core.eventRouter.fireEvent(new WorkersAmountAtBaseChangedEvent(workerRole, getWorkersAtBaseCount(workerRole)));
        }

        public static int getWorkersAtBaseCount(Str role) {
            return getWorkersAtBaseSet(role).Count;
        }

        public static int getWorkersOutOfBaseCount(Str role) {
            return getWorkersOutOfBaseSet(role).Count;
        }

        public static int getWorkersToRemove(Str role) {
            return myWorkersRemove[role];
        }

        public static void setWorkersToRemove(Str role, int counter) {
            myWorkersRemove[role] = counter;
        }

        /// <summary>
        /// Removes count workers of the role. Each pass deletes one at-base worker, and when none
        /// is at base the removal is deferred by raising the counter for parkWorkerAtBase. Example:
        /// with 3 at base and count 5, 3 are removed now and 2 stay pending.
        /// </summary>
        public static void unRegisterWorkersAmount(Str role, int count) {
            HashSet<VersionedEntity> workersAtBaseSet = getWorkersAtBaseSet(role);
            for (int i = 0; i < count; i++) {
                if (workersAtBaseSet.Count > 0) {
                    // Takes whichever worker the set enumerates first; the break right after
                    // Remove ends the enumeration before the changed set is iterated again.
                    foreach (VersionedEntity current in workersAtBaseSet) {
                        workersAtBaseSet.Remove(current);
                        getFreeWorkersAtBaseSet(role).Remove(current);
                        removeWorker(current);
                        break;
                    }
                }
                else {
                    myWorkersRemove[role]++;
                }
            }
        }

        /// <summary>
        /// Applies the entity's level-unloaded policies, if it has any, before removing it from the
        /// entity engine.
        /// </summary>
        public static void removeWorker(VersionedEntity entity) {
            LevelUnloadedPoliciesComponent component = entity.getComponent<LevelUnloadedPoliciesComponent>(LevelUnloadedPoliciesComponent.index);
            if (component != null) {
                component.apply(entity);
            }

            Core.entityEngine.removeEntity(entity);
        }

        public static bool isThereWork(Str role) {
            return getQueue(role).Count > 0;
        }

        /// <summary>
        /// Assigns the worker to the front job of its role's queue. It refuses when there is no
        /// job, no registered base, too few free workers to fill the job's open slots, or no path
        /// from the worker to the job entity.
        /// </summary>
        public static bool acceptWork(Str role, VersionedEntity worker) {
            RedBlackTree queue = getQueue(role);
            if (queue == null || queue.Count == 0) {
                return false;
            }

            List<WorkerBaseFeature> list = myWorkerAcceptors[role];
            if (list == null || list.Count <= 0) return false;
            RBNode minimumNode = queue.GetMinimumNode();
            AddEntityToQueueEvent addEntityToQueueEvent = (AddEntityToQueueEvent) minimumNode.Key;
            QueueForWorkFeature myQueueForWorkFeature = addEntityToQueueEvent.myQueueForWorkFeature;
            int needWorkers = myQueueForWorkFeature.getWorkersAmount();
            int usedWorkers = addEntityToQueueEvent.myWorkers.Count;
            // Example: a job needing 3 workers with 1 already assigned has delta 2, so it is
            // refused while only 1 worker of the role is free.
            int delta = needWorkers - usedWorkers;
            if (delta > freeWorkersCount(role))
            {
                return false;
            }

            WorkerBaseFeature workerBaseFeature = list[0];
            Entity myEntity = addEntityToQueueEvent.myEntity;
            List<Node<SpotNode>> path = WorkerBaseFeature.findPath(worker, myEntity, true);
            if (path == null) {
                return false;
            }

            // The job stays at the front of the queue until its last slot is filled, so several
            // workers can join the same job, one call each.
            addEntityToQueueEvent.myWorkers.Add(worker);
            if (addEntityToQueueEvent.myWorkers.Count == myQueueForWorkFeature.getWorkersAmount()) {
                queue.RB_Delete(minimumNode);
            }

            // The first registered base handles the request with the found path; the worker then
            // leaves the at-base set if parked, and both free sets.
            workerBaseFeature.processWorkRequest(addEntityToQueueEvent, path, worker);
            decWorker(role, worker);
            busyWorker(role, worker);
            return true;
        }

        /// <summary>
        /// Reinserts the job into the role's queue, where the comparer places it again.
        /// </summary>
        public static void rejectWork(Str role, AddEntityToQueueEvent work) {
            getQueue(role).RB_Insert(work);
        }

        public static List<WorkerBaseFeature> getWorkerBases(Str role) {
            return myWorkerAcceptors[role];
        }

        /// <summary>
        /// Adds the base to the role's acceptor list, creating the list on first use; duplicates
        /// are not checked, so a base registered twice appears twice.
        /// </summary>
        public static void registerWorkerRole(Str role, WorkerBaseFeature workerBaseFeature) {
            List<WorkerBaseFeature> list = myWorkerAcceptors[role];
            if (list == null) {
                list = new List<WorkerBaseFeature>();
                myWorkerAcceptors[role] = list;
            }

            list.Add(workerBaseFeature);
        }

        public static void unRegisterWorkerRole(Str role, WorkerBaseFeature workerBaseFeature) {
            List<WorkerBaseFeature> list = myWorkerAcceptors[role];
            if (list != null) {
                list.Remove(workerBaseFeature);
            }
        }

        /// <summary>
        /// Same teardown as removeWorker, used for check-mark entities.
        /// </summary>
        private static void _destroyCheckMark(VersionedEntity checkMark) {
            LevelUnloadedPoliciesComponent component = checkMark.getComponent<LevelUnloadedPoliciesComponent>(LevelUnloadedPoliciesComponent.index);
            if (component != null) {
                component.apply(checkMark);
            }

            Core.entityEngine.removeEntity(checkMark);
        }

        /// <summary>
        /// The job mapping is dropped even when no mark exists; the result tells only whether a
        /// mark was destroyed and CheckMarkEvent(false) fired.
        /// </summary>
        public static bool removeCheckMark(VersionedEntity entity) {
            mapJobs.Remove(entity);
            VersionedEntity versionedEntity = mapCheckMarks[entity];
            if (versionedEntity != null) {
                mapCheckMarks.Remove(entity);
                _destroyCheckMark(versionedEntity);
                Core.eventRouter.fireEvent(new CheckMarkEvent(entity, false));
                return true;
            }

            return false;
        }

        /// <summary>
        /// When _tryAddToQueue returns false, the entity's queue-for-work feature runs its
        /// could-not-queue actions. The out flag is set only on a new insert, which returns true,
        /// so in effect only the false result decides; an already queued entity returns true and
        /// runs nothing.
        /// </summary>
        private static void tryAddToQueue(AddEntityToQueueEvent evt) {
            bool impossiblePath;
            bool flag = _tryAddToQueue(evt, out impossiblePath);
            if (!impossiblePath && !flag) {
                GameObjectDescriptorComponent component = evt.myEntity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
                QueueForWorkFeature queueForWorkFeature =
                    component.myGameObjectDescriptor.getFeature(SystemStrings.str_queueForWork) as QueueForWorkFeature;
                if (queueForWorkFeature != null) {
                    queueForWorkFeature.doActionsWhenCannotQueueForFork(evt.myEntity);
                }
            }
        }

        private static void tryCancelWorkOnItem(CancelWorkOnItemEvent evt) {
            Str myActor = evt.myQueueForWorkAction.myActor;
            cancelWorkOnItem((VersionedEntity) evt.myEntity, myActor);
        }

        /// <summary>
        /// Cancels the entity's job: flags its workers as cancelled, removes it from the queue and
        /// the map, refunds the cost and clears the accepted-for-work blackboard entry. Returns
        /// false when no job was recorded, after still removing any check mark.
        /// </summary>
        public static bool cancelWorkOnItem(VersionedEntity entity, Str role) {
            // The job must be read before removeCheckMark, which drops it from mapJobs.
            AddEntityToQueueEvent addEntityToQueueEvent = mapJobs[entity];
            removeCheckMark(entity);
            if (addEntityToQueueEvent != null) {
                List<VersionedEntity> myWorkers = addEntityToQueueEvent.myWorkers;
                for (int i = 0; i < myWorkers.Count; i++) {
                    Entity entity2 = myWorkers[i];
                    UnitWorkComponent component = entity2.getComponent<UnitWorkComponent>(UnitWorkComponent.index);
                    // Workers already under way keep going; the flag makes parkWorkerAtBase skip
                    // the bag delivery when they return.
                    component.myIsCancelled = true;
                }

                addEntityToQueueEvent.myWorkers.Clear();
                getQueue(role).RB_Delete(addEntityToQueueEvent);
                mapJobs.Remove(entity);
                GameObjectDescriptorComponent component3 = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
                FeatureBase feature = component3.myGameObjectDescriptor.getFeature(SystemStrings.str_queueForWork);
                if (feature != null) {
                    // The refund pairs with the spend in addCheckMark; the same cost list is
                    // announced at the entity position and as a RefundCostEvent.
                    feature.refundCost();

                    if (feature.getCost().Count > 0)
                    {
                        Core.eventRouter.fireEvent(new ResourcesAddedEvent(feature.getCost(), entity.getComponent<TransformComponent>(TransformComponent.index).myTransform.position));
                        Core.eventRouter.fireEvent(new RefundCostEvent(feature.getCost())); 
                    }
                }

                BlackboardComponent component4 = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
                component4.myBlackboard[SystemStrings.str_acceptedForWork] = null;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Lazily creates the role's queue, so callers never get null.
        /// </summary>
        private static RedBlackTree getQueue(Str role) {
            RedBlackTree redBlackTree = myWorkQueue[role];
            if (redBlackTree == null) {
                redBlackTree = new RedBlackTree(new QueueEntryComparer());
                myWorkQueue[role] = redBlackTree;
            }

            return redBlackTree;
        }

        /// <summary>
        /// Checks a job request and queues it. It returns false for a destroyed or
        /// under-construction entity and for a feature that no longer matches the descriptor,
        /// unless the entity has a features menu. It also returns false when the feature cannot
        /// afford its actions, when there is no base or passable path, or in "normal" mode when no
        /// worker is free. An entity already queued returns true with nothing changed.
        /// </summary>
        private static bool _tryAddToQueue(AddEntityToQueueEvent evt, out bool markChanged)
        {
            markChanged = false;
            NameComponent component = evt.myEntity.getComponent<NameComponent>(NameComponent.index);
            if (component.MarkedAsDestroyed)
            {
                return false;
            }

            if (EntityUtils.isUnderConstruction(evt.myEntity))
            {
                return false;
            }

            GameObjectDescriptorComponent component2 = evt.myEntity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
            if (component2 != null)
            {
                // The event's feature must be the same object that the descriptor holds under that
                // name; a mismatch passes only if the entity has a features-menu feature.
                if (component2.myGameObjectDescriptor.getFeature(evt.myQueueForWorkFeature.getName()) !=
                    evt.myQueueForWorkFeature)
                {
                    if (null == component2.myGameObjectDescriptor.getFeature(SystemStrings.str_featuresMenu))
                    {
                        return false;
                    }
                }
            }
            
            Str myActor = evt.myQueueForWorkAction.myActor;
            // A repeat request for an entity with a recorded job succeeds without queueing it
            // twice.
            if (mapJobs[evt.myEntity] != null)
            {
                return true;
            }

            WorkerBaseFeature workerBaseFeature;
            List<Node<SpotNode>> list = WorkerBaseFeature.findPathTo(evt.myEntity, out workerBaseFeature, myActor);
            if (list != null)
            {
                // A path that showImpassablePath reports on is treated as no path.
                if (WorkerBaseFeature.showImpassablePath(list, workerBaseFeature))
                    list = null;
            }
            
            FeatureBase myQueueForWorkFeature = evt.myQueueForWorkFeature;
            if (myQueueForWorkFeature != null && !myQueueForWorkFeature.canDoActions()) {
                log.info("Cannot do action, due to lack of resources: actor = " + myActor);
                return false;
            }

            if (workerBaseFeature == null)
            {
                return false;
            }

            if (list != null)
            {
                int num = freeWorkersCount(myActor);
                // Outside "normal" gameplay mode the job is queued even with no free worker.
                if (Core.getCurrentGameplayMode() == "normal" && num <= 0) {
                    return false;
                }
                getQueue(myActor).RB_Insert(evt);
                addCheckMark(myQueueForWorkFeature, evt);
                markChanged = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Spends the job's cost, creates and places the check-mark entity, records the mark and
        /// the job, flags the entity as accepted for work and fires the related events.
        /// _tryAddToQueue checked canDoActions just before, and the result of canDoActionsAndSpend
        /// is not read.
        /// </summary>
        private static void addCheckMark(FeatureBase queueForWork, AddEntityToQueueEvent evt) {
            queueForWork.canDoActionsAndSpend();
            List<CalcVarBase> cost = queueForWork.getCost();
            if (cost.Count > 0) {
                Core.eventRouter.fireEvent(new ResourcesRemovedEvent(cost, evt.myEntity.getComponent<TransformComponent>(TransformComponent.index).myTransform.position));
            }

            TransformDataComponent component = evt.myEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            VersionedEntity versionedEntity = new MeshAnimatorSerializer(str_arrowapply, SystemStrings.str_idle0).createEntity();
            MeshAnimatorComponent component2 = versionedEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            MeshAnimator meshAnimator = component2.meshAnimator;
            DisplayObject gridLayer = LevelObject.getLevelObject().getGridLayer();
            gridLayer.addChild(meshAnimator.getBaseObject(), new Vector3());

            Dot baseCenterDotForEntity = DotsComponent.getBaseCenterDotForEntity(evt.myEntity);
            Vector3 dotAbsolutePositionForEntity = DotsComponent.getDotAbsolutePositionForEntity(evt.myEntity, baseCenterDotForEntity, component);
            Bounds bounds = meshAnimator.recalculateBounds();
            // The mark is shifted right by a sixth of its own width from the entity's base center
            // dot. Example: dot x 10.0 and mark width 1.2 give x 10.2. y drops by the entity
            // pivot, and z is the grid layer's local z minus 90 minus the dot z, with x and y
            // rounded to 2 digits.
            float num = (bounds.max.x - bounds.min.x) / 6f;
            TransformDataComponent component2x = versionedEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            component2x.setPosition(new Vector3(NIMathUtils.roundXdigits(dotAbsolutePositionForEntity.x + num, 2),
                NIMathUtils.roundXdigits(dotAbsolutePositionForEntity.y - component.pivot.y, 2),
                gridLayer.transform.localPosition.z - 90f - dotAbsolutePositionForEntity.z));
            component2x.setScale(SystemConstants.CheckMarkScale, SystemConstants.CheckMarkScale);
            TransformComponent component3 = versionedEntity.getComponent<TransformComponent>(TransformComponent.index);
            component2x._system_setUpdateTransform(component3.myTransform);
            // Both maps are filled here and nowhere else, so isEntityMarked and the repeat-request
            // check in _tryAddToQueue see the job from now on.
            mapCheckMarks[evt.myEntity] = versionedEntity;
            mapJobs[evt.myEntity] = evt;
            BlackboardComponent component4 = evt.myEntity.getComponent<BlackboardComponent>(BlackboardComponent.index);
            component4.myBlackboard[SystemStrings.str_acceptedForWork] = SystemStrings.str_acceptedForWork;
            Str myActor = evt.myQueueForWorkAction.myActor;
            Core.eventRouter.fireEvent(new WorkAcceptedEvent(myActor));
            Core.eventRouter.fireEvent(new WorkersAmountAtBaseChangedEvent(myActor, getWorkersAtBaseCount(myActor)));
            // The mark fades in over 0.25 s; its destroy handler advances the tween far past that
            // duration and then destroys it, so the tween does not outlive the mark.
            ITween tween = TweenEffects.alphaEffect(meshAnimator, true, 0f, 1f, 0.25f, EaseCubic.easeIn);
            TweenEngine.addTween(tween);
            meshAnimator.getBaseObject().addDestroyHandler(new HookHandler(delegate {
                tween.update(2.14748365E+09f);
                tween.destroy();
            }), null);
            Core.eventRouter.fireEvent(new CheckMarkEvent(evt.myEntity, true));
        }

        public static int getMarkersCount() {
            return mapCheckMarks.Count;
        }

        public static bool isEntityMarked(VersionedEntity entity) {
            return !(mapCheckMarks[entity] == null);
        }

        /// <summary>
        /// Resets per-level state on unload. Worker base registrations in myWorkerAcceptors are
        /// kept, and mark entities are not destroyed here.
        /// </summary>
        public static void clearQueue() {
            myWorkersRemove.Clear();
            myWorkersAtBase.Clear();
            myWorkersOutOfBase.Clear();
            myFreeWorkersAtBase.Clear();
            myFreeWorkersOutOfBase.Clear();
            mapCheckMarks.Clear();
            mapJobs.Clear();
            myWorkQueue.Clear();
        }

        public delegate void WorkerAcceptor();

        /// <summary>
        /// Adapts RedBlackTree's untyped IComparer to AddEntityToQueueEvent.CompareTo; any other
        /// object type fails the cast.
        /// </summary>
        private class QueueEntryComparer : IComparer {
            public int Compare(object x1, object y1) {
                AddEntityToQueueEvent addEntityToQueueEvent = (AddEntityToQueueEvent) x1;
                AddEntityToQueueEvent other = (AddEntityToQueueEvent) y1;
                return addEntityToQueueEvent.CompareTo(other);
            }
        }
    }
}
