/*
 * Describes one worker role loaded from JSON and, while bound to an entity, registers it with
 * UnitWorkQueue as a base for that role. For a self-based role the bound entity itself becomes a
 * parked worker, and a separate helper entity at its position serves as the base for pathfinding.
 * Static helpers search the spot graph from a role's base to an item and judge whether the route
 * is passable. When it is not, they show a short-lived trail of colored waypoints and pulsing
 * blockers, held in shared static lists. processWorkRequest loads a found path into a worker's
 * PathFollowerComponent and switches its brain to running, with atPlace deciding arrival.
 */
using System;
using System.Collections.Generic;
using ni.algo;
using ni.algo.graph;
using ni.animation.mesh;
using ni.ai.b3;
using ni.ee;
using ni.ee.components;
using ni.events;
using ni.game;
using ni.game.based;
using ni.game.gameresources;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.workqueue;
using ni.game.spots;
using ni.tween;
using ni.tween.ease;
using ni.@async;
using ni.serialization;
using ni.utils;
using ni.utils.str;
using UnityEngine;

namespace ni.game.logic.features
{
    public class WorkerBaseFeature : FeatureBase
    {
        /// <summary>
        /// Role key under which this base is registered in UnitWorkQueue, and which findPathTo
        /// matches against a QueueForWorkAction's actor.
        /// </summary>
        public Str myRole;

        public string myDot;
        
        /// <summary>
        /// Entity used as the path origin: the bound entity, or for a self-based role the helper
        /// base entity created in bind; null after unbind.
        /// </summary>
        public Entity myWorkerBaseEntity;

        /// <summary>
        /// When true, bind treats the bound entity as both the worker and its base.
        /// </summary>
        public bool mySelfBased;
        
        public bool myInvisibleAtBase;

        /// <summary>
        /// Reads the keys role, dot, selfbased and invisibleAtBase; the last three fall back to an
        /// empty string or false when absent.
        /// </summary>
        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            myRole = json.getStr("role");
            myDot = json.getString("dot", string.Empty);
            mySelfBased = json.getBool("selfbased", false);
            myInvisibleAtBase = json.getBool("invisibleAtBase", false);
        }

        private static readonly Str str_worker_parked = Str.create("worker.parked");

        /// <summary>
        /// Gives an entity what it needs to walk a path under AI control: an eight-direction
        /// orientation, a path follower, and a brain whose blackboard belongs to the entity and
        /// starts at the given behaviour tree root.
        /// </summary>
        public static void initWorkerEntity(VersionedEntity entity, Node startBrainTask)
        {
            entity.addComponentAndReturn(Core.entityEngine.createComponent<Orientation8PositionsComponent>());
            entity.addComponentAndReturn(Core.entityEngine.createComponent<PathFollowerComponent>());
            BrainComponent brainComponent = entity.addComponentAndReturn(Core.entityEngine.createComponent<BrainComponent>());
            brainComponent.myBrain = new Blackboard(entity, null);
            brainComponent.myBrain.setRootTask(startBrainTask);
        }

        public override void bind(VersionedEntity entity)
        {
            // The debug label uses the entity's object type name when it has a NameComponent,
            // otherwise its ToString, followed by its version.
            if (SystemConstants.DebugMode)
            {
                string debugId = String.Empty;
                if (entity != null)
                {
                    var nac = entity.getComponent<NameComponent>(NameComponent.index);
                    debugId = (nac != null ? nac.GameObjectType.String : entity.ToString()) + " (ver." + entity.getVersion() + ")";
                }
                else
                {
                    debugId = "null";
                }
                log.info("Called WorkerBaseFeature.bind() for entity " + debugId + ", myRole = " + myRole);
            }
            base.bind(entity);
            // Registration happens for every bound entity; unbind undoes it with the same role and
            // instance.
            UnitWorkQueue.registerWorkerRole(myRole, this);
            myWorkerBaseEntity = entity;
            // A self-based role makes the bound entity a worker in place: it is counted as a
            // worker, started on the idle tree, handed to its role type handler, and parked at its
            // current position.
            if (mySelfBased)
            {
                UnitWorkQueue.incWorker(myRole, entity);
                initWorkerEntity(entity, AIEngine.getBTree(SystemStrings.str_idle));
                var gdc = entity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
                Core.gameObjectDescriptorManager.getRoleTypeHandler(gdc.myGameObjectDescriptor.getRoleType())(entity,
                    gdc.myGameObjectDescriptor.getRoleType());
                var trdc = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
                Dot dot = DotsComponent.getDotForEntity(entity, SystemStrings.str_pivot);
                // The pivot dot is stored on the transform data and the position is shifted by it,
                // so with a pivot of (0.1, 0.2) an entity at (3, 4) ends up at (3.1, 4.2); atPlace
                // later subtracts this pivot back out.
                if (dot != null)
                {
                    trdc.pivot = dot.myPosition;
                    trdc.setPosition(trdc.positionAsVector3() + dot.myPosition);
                }
                var bbc = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
                // The parked flag on the blackboard, together with the camera, position and
                // sequence saved below, records the worker's resting state at the base.
                bbc.myBlackboard[str_worker_parked] = true;
                var tc = entity.getComponent<TransformComponent>(TransformComponent.index);
                trdc._system_setUpdateTransform(tc.myTransform);
                var o8pc = entity.getComponent<Orientation8PositionsComponent>(Orientation8PositionsComponent.index);
                var mac = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                // Orientation follows the mesh animator's current camera index, so the worker
                // keeps the facing it was placed with.
                o8pc.setOrientationAsCamera(mac.meshAnimator.getCameraIndex());
                UnitWorkQueue.storeInitialCameraAndPosition(bbc, mac.meshAnimator.getCameraIndex(),
                    trdc.positionAsVector3(), mac.meshAnimator.getCurrentSequenceIndex());

                // Replaces myWorkerBaseEntity with a new helper entity standing where the worker
                // was parked, so paths from findPathTo start there even after the worker walks
                // away.
                myWorkerBaseEntity = Core.entityEngine.createEntity();
                myWorkerBaseEntity.addComponent(Core.entityEngine.createComponent<SerializerComponent>());
                myWorkerBaseEntity.addComponent(Core.entityEngine.createComponent<DotsComponent>());
                var lupc = myWorkerBaseEntity.addComponentAndReturn(Core.entityEngine.createComponent<LevelUnloadedPoliciesComponent>());
                // The destroy policy removes the helper entity when the level unloads.
                lupc.myPolicies.add(CommonSerializer._DestroyEntityPolicy);
                var tdc = myWorkerBaseEntity.addComponentAndReturn(Core.entityEngine.createComponent<TransformDataComponent>());
                var tc1 = myWorkerBaseEntity.addComponentAndReturn(Core.entityEngine.createComponent<TransformComponent>());
                // The helper's GameObject is named after the role and parented to the grid layer
                // at the origin; its transform data carries the worker's x and y.
                tc1.myTransform = new GameObject("WORKERBASE: " + myRole).transform;
                EELevelObject level = LevelObject.getLevelObject() as EELevelObject;
                level.getGridLayer().addChild(tc1.myTransform.gameObject, new Vector3(0, 0, 0));
                tdc.x = trdc.x;
                tdc.y = trdc.y;
                Core.entityEngine.addEntity(myWorkerBaseEntity);
                // The helper's z is copied from the worker's local transform z in a job queued
                // with zero delay, so it takes the value the transform has when the job runs
                // rather than at this point.
                Core.gameplayProcessor.queueJob(0, delegate { tdc.z = tc.myTransform.localPosition.z; } , "create worker base");
            }
        }

        /// <summary>
        /// Unregisters the role and drops the base reference; the helper base entity is left to its
        /// level-unload policy.
        /// </summary>
        public override void unbind(VersionedEntity entity)
        {
            base.unbind(entity);
            UnitWorkQueue.unRegisterWorkerRole(myRole, this);
            myWorkerBaseEntity = null;
        }

        /// <summary>
        /// Margin in world units that atPlace adds on each side of the target's bounds.
        /// </summary>
        private const float DIST = 0.08f;

        /// <summary>
        /// Pending job that clears the current waypoint trail; it is cancelled when a new trail
        /// replaces it.
        /// </summary>
        private static FunctionJob myShowImpassablePath = null;

        /// <summary>
        /// Jobs that will create waypoint markers, one per path node, kept until the trail is
        /// cleared.
        /// </summary>
        private static List<FunctionJob> myCreateImpassablePath = new List<FunctionJob>();

        /// <summary>
        /// Waypoint marker entities currently shown.
        /// </summary>
        private static List<VersionedEntity> myImpossiblePath = new List<VersionedEntity>();

        /// <summary>
        /// Pulse tweens on the blockers of the last shown path.
        /// </summary>
        private static List<ITween> myBlockersTweens = new List<ITween>();

        /// <summary>
        /// Set when the trail should be red from the current marker on. It is true from the start
        /// when no worker base exists, and otherwise the first blocked node turns it on.
        /// </summary>
        private static bool bRedFlagForShowImpassablePath = false;

        /// <summary>
        /// Removes the whole trail. It cancels the scheduled clear-up and any markers not yet
        /// created, then applies each marker's level-unload policies before removing the marker
        /// from the entity engine. With nothing shown, every step is skipped.
        /// </summary>
        private static void destroyImpossiblePath()
        {
            if (myShowImpassablePath != null)
            {
                Core.jobProcessor.cancelJob(myShowImpassablePath);
                myShowImpassablePath = null;
            }
            if (myCreateImpassablePath.Count > 0)
            {
                for (int i = 0; i < myCreateImpassablePath.Count; i++)
                {
                    FunctionJob fj = myCreateImpassablePath[i];
                    Core.jobProcessor.cancelJob(fj);
                }
                myCreateImpassablePath.Clear();
            }
            for (int i = 0; i < myImpossiblePath.Count; i++)
            {
                var veio = myImpossiblePath[i];
                LevelUnloadedPoliciesComponent lupc = veio.getComponent<LevelUnloadedPoliciesComponent>(LevelUnloadedPoliciesComponent.index);
                if (lupc != null)
                {
                    lupc.apply(veio);
                }
                Core.entityEngine.removeEntity(veio);
            }
            myImpossiblePath.Clear();
        }
            

        /// <summary>
        /// Resolves the role from the item's queueForWork feature when none is given, returning
        /// null if the item lacks the descriptor, feature or action. The first registered base of
        /// the role becomes the origin and is returned through workerBaseFeature. With none
        /// registered, the first entity found for the first of the descriptor's base roles that has
        /// any becomes the origin. In that case workerBaseFeature stays null, which makes
        /// showImpassablePath draw the route red.
        /// </summary>
        public static List<Node<SpotNode>> findPathTo(Entity itemToWorkOn, out WorkerBaseFeature workerBaseFeature, Str workerRole = null)
        {
            workerBaseFeature = null;
            if (workerRole == null)
            {
                GameObjectDescriptorComponent gdc = itemToWorkOn.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
                if (gdc == null)
                {
                    return null;
                }
                var baseFeatureBase = gdc.myGameObjectDescriptor.getFeature(SystemStrings.str_queueForWork);
                if (baseFeatureBase == null)
                {
                    return null;
                }
                QueueForWorkAction qfwa = baseFeatureBase.getActionByType(SystemStrings.str_queueForWork) as QueueForWorkAction;
                if (qfwa == null)
                {
                    return null;
                }
                workerRole = qfwa.myActor;
            }
            List<Node<SpotNode>> path = null;
            List<WorkerBaseFeature> workerBases = UnitWorkQueue.getWorkerBases(workerRole);
            if (workerBases != null && workerBases.Count > 0)
            {
                workerBaseFeature = workerBases[0];
                // Only the first registered base for the role is tried.
                path = findPath(workerBaseFeature.myWorkerBaseEntity, itemToWorkOn, true);
            }
            else
            {
                GameObjectDescriptor gd = Core.gameObjectDescriptorManager.getDescriptor(workerRole);
                if (gd != null && gd.getBaseRole() != null)
                {
                    Str[] baseRoles = gd.getBaseRole();
                    foreach (Str baseRole in baseRoles)
                    {
                        List<VersionedEntity> listOfVe = Core.gameObjectDescriptorManager.getEntitiesWithRole(baseRole);
                        // Base roles without entities are skipped; the search stops at the first
                        // role that has one and yields null if none do.
                        if (listOfVe.Count > 0)
                        {
                            path = findPath(listOfVe[0], itemToWorkOn, true);
                            break;
                        }
                    }
                }
            }
            return path;
        }

        /// <summary>
        /// Returns true and shows feedback when there is no worker base or the path fails
        /// isPathPassable, including a null path; otherwise it removes any shown trail and returns
        /// false. Feedback fires ImpossiblePathEvent and replaces the previous trail and blocker
        /// pulses. It then pulses each blocker of the first blocked node, queues one marker per
        /// node, and schedules its removal with a delay of 2000.
        /// </summary>
        public static bool showImpassablePath(List<Node<SpotNode>> path, WorkerBaseFeature workerBaseFeature)
        {
            List<VersionedEntity> blockers = null;
            if (workerBaseFeature == null || !isPathPassable(path, out blockers))
            {
                Core.eventRouter.fireEvent(new ImpossiblePathEvent());
                destroyImpossiblePath();
                for (int i = 0; i < myBlockersTweens.Count; i++)
                {
                    var tween = myBlockersTweens[i];
                    // Each old pulse is advanced by float.MaxValue to reach its end state before
                    // it is destroyed.
                    tween.update(float.MaxValue);
                    tween.destroy();
                }
                myBlockersTweens.Clear();
                // blockers stays null when workerBaseFeature is null, since isPathPassable is then
                // not called.
                if (blockers != null)
                {
                    for (int i = 0; i < blockers.Count; i++)
                    {
                        VersionedEntity veio = blockers[i];
                        ITween tween = TweenEffects.pulseScaleForBlockerEntityEffect(veio, true);
                        myBlockersTweens.Add(tween);
                        TweenEngine.addTween(tween);
                        var mac = veio.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                        // The pulse is also destroyed if the blocker's base object is destroyed
                        // first.
                        mac.meshAnimator.getBaseObject().addDestroyHandler(new HookHandler(()=>tween.destroy()));
                    }
                }
                bRedFlagForShowImpassablePath = workerBaseFeature == null;
                // Marker creation is staggered by index (see createWayPoint), so the trail appears
                // node by node.
                for (int i = 0; path != null && i < path.Count; i++)
                {
                    createWayPoint(path, i);
                }
                myShowImpassablePath = Core.jobProcessor.queueJob(2000, delegate { myShowImpassablePath = null; destroyImpossiblePath(); } , "destroy path");
                return true;
            }
            destroyImpossiblePath();
            return false;
        }


        /// <summary>
        /// The start spot is the spot nearest the from entity's pivot dot. The target point is the
        /// to entity's blocker dot, else its pivot dot, else its transform position, and the finish
        /// spot is the spot nearest that point. Node states are cleared before the wave search, and
        /// graphs with fewer than two nodes give null. With addFinishPoint, a terminator node at
        /// the target's exact x and y is appended.
        /// </summary>
        public static List<Node<SpotNode>> findPath(Entity from, Entity to, bool addFinishPoint = true)
        {
            EELevelObject level = LevelObject.getLevelObject() as EELevelObject;
            Vector3 from_a = DotsComponent.getDotAbsolutePositionForEntity(from, SystemStrings.str_pivot);
            Spot startSpot = level.findNearestSpot(from_a);
            Dot dot = DotsComponent.getDotForEntity(to, SystemStrings.str_blocker);
            if (dot == null)
            {
                dot = DotsComponent.getDotForEntity(to, SystemStrings.str_pivot);
            }
            var trdc = to.getComponent<TransformDataComponent>(TransformDataComponent.index);
            Vector3 to_a;
            Spot finishSpot;
            if (dot != null)
            {
                to_a = DotsComponent.getDotAbsolutePositionForEntity(to, dot, trdc, false);
                finishSpot = level.findNearestSpot(to_a);
            }
            else
            {
                to_a = trdc.positionAsVector3();
                finishSpot = level.findNearestSpot(to_a);
            }

            Graph<SpotNode> graph = level.getSpotGraph();
            graph.clearNodeStates();
            if (graph.getNodesCount() < 2)
            {
                return null;
            }
            // Blocked spots cost 10000 instead of 1, so the search goes around them when it can
            // but may still pass through one when no other route exists; isPathPassable therefore
            // checks the result.
            var path = WaveSearch<SpotNode>.findPath(graph.getNode(startSpot.mySpotData), graph.getNode(finishSpot.mySpotData), delegate(SpotNode spot) { return spot.isBlocked() ? 10000 : 1; });
            if (path != null && addFinishPoint)
            {
                Node<SpotNode> fin = path[path.Count - 1];
                    SpotNode node = new SpotNode(null, true);
                    // The appended node sits 0.0001 above the last real spot in z and has no
                    // entity, so isTerminator marks it and processWorkRequest does not take it as
                    // the finish spot.
                    node.myPosition = new Vector3(to_a.x, to_a.y, fin.getValue().myPosition.z+0.0001f);
                    path.Add(new Node<SpotNode>(node));
                }
            return path;
        }

        private static void createWayPoint(List<Node<SpotNode>> path, int index)
        {
            // Marker i is created after a delay of 5 * i, for example 0, 5 and 10 for the first
            // three nodes; the job is kept so destroyImpossiblePath can cancel it.
            FunctionJob job = Core.jobProcessor.queueJob(5 * index, delegate { _createWayPoint(path, index); }, "show waypoints");
            myCreateImpassablePath.Add(job);
        }

        private static readonly Str str_wrongpoint = Str.create("wrongpoint");

        private static readonly Vector4 redRGBT = new Vector4(1f, 0, 0, 0.75f);
        private static readonly Vector4 greenRGBT = new Vector4(0, 1f, 0, 0.75f);

        /// <summary>
        /// Creates one marker at the node's position on the grid layer and records it for removal.
        /// Red is used once the flag is set or when this node is blocked, and a blocked node sets
        /// the flag. With markers created in index order, a six-node path blocked at index 2
        /// therefore shows nodes 0 and 1 green and nodes 2 to 5 red.
        /// </summary>
        private static void _createWayPoint(List<Node<SpotNode>> path, int index)
        {
            VersionedEntity entity = new MeshAnimatorSerializer(str_wrongpoint, SystemStrings.str_idle0).createEntity();
            MeshAnimatorComponent mac = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            MeshAnimator _src_mac = mac.meshAnimator;
            TransformDataComponent tdc = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            Vector3 pos = path[index].getValue().myPosition;
            if (bRedFlagForShowImpassablePath || path[index].getValue().isBlocked())
            {
                _src_mac.setRGBT(redRGBT);
                bRedFlagForShowImpassablePath = true;
            }
            else
            {
                _src_mac.setRGBT(greenRGBT);
            }
            tdc.setPosition(pos);
            myImpossiblePath.Add(entity);
            EELevelObject level = LevelObject.getLevelObject() as EELevelObject;
            level.getGridLayer().addChild(_src_mac.getBaseObject(), new Vector3(0, 0, 0));
            // For more than five nodes, the first 60 percent get 0.4 and the rest rise linearly
            // toward 1. With 10 nodes, start is 6 and last is 4, so indices 0 to 6 get 0.4 and
            // index 9 gets 0.4 + 3 * 0.15 = 0.85. Paths of five or fewer nodes use 1 for every
            // marker.
            float delay = 1;
            if (path.Count > 5)  
            {
                int start = (int)(path.Count * 0.6f);
                if (start > index)
                {
                    delay = 0.4f;
                }
                else
                {
                    int last = path.Count - start;
                    delay = 0.4f + (index - start)*(0.6f/last);
                }
            }
            TweenComponent tweenComponent = entity.getComponent<TweenComponent>(TweenComponent.index);
            // The looping ping-pong tween is added only when the marker entity has a
            // TweenComponent and the tween is created.
            if (tweenComponent != null)
            {
                ITween tween = TweenEffects.createEntityTween(entity, 0.2f, delay, looped: true, pingpong: true);
                if (tween != null)
                {
                    TweenEngine.addTween(tween);
                    tweenComponent.addTween(str_waypoint,tween);
                }
            }
        }
        private static readonly Str str_waypoint = Str.create("waypoint");

        /// <summary>
        /// A null path fails. Blocked nodes are counted, and blockers is set to the list of the
        /// first blocked one; a second blocked node fails at once. With no blocked node the path
        /// passes. With exactly one, the path passes only if that node is the last spot before a
        /// terminator finish, or is the finish itself when there is no terminator. For example,
        /// spots A, B (blocked), C plus a terminator fail, while A, B, C (blocked) plus a
        /// terminator pass.
        /// </summary>
        public static bool isPathPassable(List<Node<SpotNode>> path, out List<VersionedEntity> blockers)
        {
            blockers = null;
            if (path == null)
            {
                return false;
            }
            int blockersCount = 0;
            for (int i = 0; i < path.Count; i++)
            {
                Node<SpotNode> node = path[i];
                if (node.getValue().isBlocked())
                {
                    if (blockers == null)
                    {
                        blockers = node.getValue().getBlockers();
                    }
                    blockersCount++;
                    if (blockersCount > 1)  
                    {
                        return false;
                    }
                }
            }
            // Только один блокер на пути. Но может быть блокером finish точка.
            if (blockersCount == 1)
            {
                // Проверить есть ли финиш # игнорировать блокирование или можно дойти до него.
                SpotNode finish = path[path.Count - 1].getValue();
                if (finish.isTerminator())
                {
                    // Проверить блокирование на последнем споте который не является финишной точкой.
                    SpotNode lastSpot = path[path.Count - 2].getValue();
                    bool blockPass = lastSpot.isBlocked();
                    if (blockPass && blockers == null)
                    {
                        blockers = lastSpot.getBlockers();
                    }
                    return blockPass;
                }
                // Финиша нет, проверяем блокирование.
                return finish.isBlocked();
            }
            return true;
        }

        /// <summary>
        /// Same check, for callers that do not need the blocker list.
        /// </summary>
        public static bool isPathPassable(List<Node<SpotNode>> path)

        {
            List<VersionedEntity> blockers;
            return isPathPassable(path, out blockers);
        }

        /// <summary>
        /// Switches the worker's brain to the runToWork tree and starts the action's run sequence,
        /// or run0 when none is set. It then reloads the path follower: reset, following, every
        /// node position as a checkpoint, and the last node with an entity as the finish spot. The
        /// request, this base and a cleared cancel flag are stored on UnitWorkComponent, and
        /// IsRunningToWork is set. It always returns true.
        /// </summary>
        public bool processWorkRequest(AddEntityToQueueEvent evt, List<Node<SpotNode>> path, Entity worker)
        {
            BrainComponent bc = worker.getComponent<BrainComponent>(BrainComponent.index);
            bc.myBrain.setRootTask(AIEngine.getBTree(SystemStrings.str_runToWork));
            MeshAnimatorComponent mac = worker.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            MeshAnimator ma = mac.meshAnimator;
            if (Str.isNullOrEmpty(evt.myQueueForWorkAction.myActorRunSequence))
            {
                ma.setSequence(SystemStrings.str_run0, false);
            }
            else
            {
                ma.setSequence(evt.myQueueForWorkAction.myActorRunSequence, false);
            }
            var pfc = worker.getComponent<PathFollowerComponent>(PathFollowerComponent.index);
            pfc._sys_reset();
            pfc.isFollowing = true;
            MeshAnimatorComponent mac1 = worker.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            // The mesh base object is activated so the worker is visible while running.
            mac1.meshAnimator.getBaseObject().setActive(true);
            // The closure captures the worker, its follower and the target entity, so arrival is
            // tested against that target.
            pfc.myAtPlace = () => atPlace(worker, pfc, evt.myEntity);
            for (int i = 0; i < path.Count; i++)
            {
                Node<SpotNode> node = path[i];
                pfc.myCheckpoints.Add(node.getValue().myPosition);
                if (node.getValue().myEntity != null)
                {
                    pfc.myFinishSpot = node.getValue();
                }
            }
            var uwc = worker.getComponent<UnitWorkComponent>(UnitWorkComponent.index);
            uwc.myWorkRequest = evt;
            uwc.myWorkerBaseFeature = this;
            uwc.myIsCancelled = false;
            uwc.myGameObjectDescriptorComponent = evt.myEntity.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
            bc.myBrain.setBoolVar(SystemStrings.str_IsRunningToWork, true);
            return true;
        }

        /// <summary>
        /// Arrival test used by the path follower. It returns false while more than three
        /// checkpoints remain; with 10 checkpoints, for example, it can succeed only from
        /// checkpoint 7. The worker's point is its pivot dot minus the pivot stored in bind, and it
        /// must lie inside the target box widened by DIST on every side.
        /// </summary>
        private bool atPlace(Entity worker, PathFollowerComponent pfcWorker, Entity target)
        {
            if (pfcWorker.myCheckpoints.Count - pfcWorker.myCurrentCheckpoint > 3)
            {
                return false;
            }
            var trdc = worker.getComponent<TransformDataComponent>(TransformDataComponent.index);
            Vector2 dot = DotsComponent.getDotAbsolutePositionForEntity(worker, SystemStrings.str_pivot) - trdc.pivot;
            Vector2 dot_target;
            Bounds bounds;
            // A target with a pivot dot and no workerBase feature is reduced to that single point
            // with empty bounds. For a pivot at (1, 2), the worker must then reach x 0.92 to 1.08
            // and y 1.92 to 2.08. Other targets use the point from the empty-named dot lookup and
            // the mesh's recalculated bounds.
            if (DotsComponent.isDotExistsForEntity(target, SystemStrings.str_pivot))
            {
                var gdc = target.getComponent<GameObjectDescriptorComponent>(GameObjectDescriptorComponent.index);
                WorkerBaseFeature wbf = gdc.myGameObjectDescriptor.getFeature(SystemStrings.str_workerBase) as WorkerBaseFeature;
                if (wbf == null)
                {
                    dot_target = DotsComponent.getDotAbsolutePositionForEntity(target, SystemStrings.str_pivot);
                    bounds = new Bounds();
                }
                else
                {
                    dot_target = DotsComponent.getDotAbsolutePositionForEntity(target, Str.Empty);
                    var mac = target.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                    bounds = mac.meshAnimator.recalculateBounds();
                }
            }
            else 
            {
                dot_target = DotsComponent.getDotAbsolutePositionForEntity(target, Str.Empty);
                var mac = target.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                bounds = mac.meshAnimator.recalculateBounds();
            }
            float minx = dot_target.x + bounds.min.x - DIST;
            float maxx = dot_target.x + bounds.max.x + DIST;
            float miny = dot_target.y + bounds.min.y - DIST;
            float maxy = dot_target.y + bounds.max.y + DIST;

            if (dot.x >= minx && dot.x <= maxx && dot.y >= miny && dot.y <= maxy)
            {
                return true;
            }
            return false;
        }
    }
}
