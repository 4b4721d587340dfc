/*
 * Watches the distance between a bound entity and every entity that has a configured role. It runs
 * one action list when a target comes closer than a threshold, and another when the target moves
 * back beyond it. loadFromJson reads the point mode, the threshold and both action lists. bind
 * builds a per-frame listener for the entity, stores it in the entity's blackboard under the label
 * and registers it with the gameplay processor; unbind unregisters it and removes it again. Each
 * listener records which targets were last seen near, so actions fire only when a target changes
 * side.
 */
using System.Collections.Generic;
using UnityEngine;

// ----------------------------------------------------------------------------
using ni.ee;
using ni.ee.components;
using ni.game.logic.actions;
using ni.serialization;

// ----------------------------------------------------------------------------
using ni.utils.str;

// ----------------------------------------------------------------------------
using ni.algo.collection;
using ni.async;

// ----------------------------------------------------------------------------
namespace ni.game.logic.features {
    // ------------------------------------------------------------------------
    public class CheckDistanceFeature : FeatureBase {
        // --------------------------------------------------------------------
        private string myComparePoints;
        /// <summary>
        /// The entities with this role are fetched anew on every frame, so targets that gain or
        /// lose the role are picked up without rebinding.
        /// </summary>
        private ni.utils.str.Str myToRole;
        /// <summary>
        /// Blackboard key for the listener; two instances bound to one entity with the same label
        /// replace each other's listener on bind.
        /// </summary>
        private ni.utils.str.Str myLabel;
        /// <summary>
        /// Threshold in world units, derived from pixels in loadFromJson.
        /// </summary>
        private float myDistance;
        /// <summary>
        /// When true, actions run on the target entity that crossed the threshold; otherwise they
        /// run on the bound entity.
        /// </summary>
        private bool myActWithTo;
        /// <summary>
        /// Run when a target goes from inside the threshold to outside it.
        /// </summary>
        private AutoArray<ActionBase> myActionsMore = new AutoArray<ActionBase>(8);
        /// <summary>
        /// Run when a target goes from outside the threshold to inside it.
        /// </summary>
        private AutoArray<ActionBase> myActionsLess = new AutoArray<ActionBase>(8);

        public CheckDistanceFeature() :
            base() {
        }

        // --------------------------------------------------------------------
        public override void loadFromJson(ni.serialization.JsonSerializer json) {
            // load base feature params
            base.loadFromJson(json);
            // load own params
            myComparePoints = json.getString("comparePoints", "centers");
            myToRole = json.getStr("to");
            myLabel = json.getStr("label");
            // Example: distanceInPixels 250 gives 2.5; dividing by 100.0f keeps the result
            // fractional instead of truncating as integer division would.
            myDistance = json.getInt("distanceInPixels", 0) / 100.0f;
            myActWithTo = json.getBool("actWithTo", false);
            // Each array item becomes one action through ActionFabric, in array order; a missing
            // array leaves the list empty.
            ni.serialization.JsonSerializer.Array array_a = json.getArray("actionsMore");

            if (array_a != null) {
                for (int ai = 0; ai < array_a.size(); ++ai) {
                    ni.serialization.JsonSerializer node_a = array_a.getItem(ai);
                    myActionsMore.add(ActionFabric.loadFromJson(node_a));
                }
            }

            // The same variable is reused for the second list.
            array_a = json.getArray("actionsLess");

            if (array_a != null) {
                for (int ai = 0; ai < array_a.size(); ++ai) {
                    ni.serialization.JsonSerializer node_a = array_a.getItem(ai);
                    myActionsLess.add(ActionFabric.loadFromJson(node_a));
                }
            }
        }

        // --------------------------------------------------------------------
        private FrameListener createLambda(ni.ee.VersionedEntity from) {
            // Near/far state owned by the closures below; one dictionary per createLambda call, so
            // each bind starts fresh.
            Dictionary<VersionedEntity, bool> bMoreByEntity = new Dictionary<VersionedEntity, bool>();
            // Looked up once, when the listener is created, rather than on every frame.
            TransformDataComponent tdcFrom = from.getComponent<TransformDataComponent>(TransformDataComponent.index);
            // an entity not seen yet counts as farther than the distance
            bool wasMore(VersionedEntity entity) {
                bool more;
                // An unseen entity yields true, so a target already inside the threshold on its
                // first frame fires the "less" actions, while one starting outside fires nothing.
                return !bMoreByEntity.TryGetValue(entity, out more) || more;
            }

            // The mode picks which points are measured; an unrecognized string falls through to
            // "centers".
            switch (myComparePoints) {
            case "pivots":
                return (float elapsed) => {
                    List<VersionedEntity> entities = Core.gameObjectDescriptorManager.getEntitiesWithRole(myToRole);

                    // With no targets there is nothing to compare, so the frame is skipped.
                    if (entities.Count == 0) {
                        return;
                    }

                    // Pivot point of the bound entity: absolute position of its pivot dot minus
                    // the transform's pivot value; both ends use this form in this mode.
                    Vector2 fromPivot = DotsComponent.getDotAbsolutePositionForEntity((Entity)from, SystemStrings.str_pivot) - tdcFrom.pivot;

                    for (int i = 0; i < entities.Count; i++) {
                        VersionedEntity entity = entities[i];
                        TransformDataComponent tdc = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
                        Vector2 pivot = DotsComponent.getDotAbsolutePositionForEntity((Entity)entity, SystemStrings.str_pivot) - tdc.pivot;
                        Vector2 vDist = fromPivot - pivot;
                        bool bMore = wasMore(entity);

                        // Both comparisons are strict, so a distance exactly equal to the
                        // threshold fires nothing and keeps the stored state. Example with
                        // threshold 2.5: a target at 2.0 that counted as far runs the "less"
                        // actions and is stored as near; at 2.0 again nothing happens; at 3.0 the
                        // "more" actions run.
                        if (vDist.magnitude < myDistance && bMore) {
                            bMoreByEntity[entity] = false;
                            // The completion callback is empty, so nothing waits on the actions
                            // finishing.
                            ActionBase.processAllActions(
                                this, myActionsLess, myActWithTo ? entity : from, () => { }
                            );
                        } else if (vDist.magnitude > myDistance && !bMore) {
                            bMoreByEntity[entity] = true;
                            ActionBase.processAllActions(
                                this, myActionsMore, myActWithTo ? entity : from, () => { }
                            );
                        }
                    }
                };

            // Pivot of the bound entity against the transform position of each target.
            case "fromPivot":
                return (float elapsed) => {
                    List<VersionedEntity> entities = Core.gameObjectDescriptorManager.getEntitiesWithRole(myToRole);

                    if (entities.Count == 0) {
                        return;
                    }

                    Vector2 fromPivot = DotsComponent.getDotAbsolutePositionForEntity((Entity)from, SystemStrings.str_pivot) - tdcFrom.pivot;

                    for (int i = 0; i < entities.Count; i++) {
                        VersionedEntity entity = entities[i];
                        TransformDataComponent tdc = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
                        // The same pivot formula as above is used for the bound entity, and the
                        // plain position for the target.
                        Vector2 vDist = fromPivot - tdc.positionAsVector2();
                        bool bMore = wasMore(entity);

                        if (vDist.magnitude < myDistance && bMore) {
                            bMoreByEntity[entity] = false;
                            ActionBase.processAllActions(
                                this, myActionsLess, myActWithTo ? entity : from, () => { }
                            );
                        } else if (vDist.magnitude > myDistance && !bMore) {
                            bMoreByEntity[entity] = true;
                            ActionBase.processAllActions(
                                this, myActionsMore, myActWithTo ? entity : from, () => { }
                            );
                        }
                    }
                };

            // Transform position of the bound entity against the pivot of each target.
            case "toPivot":
                return (float elapsed) => {
                    List<VersionedEntity> entities = Core.gameObjectDescriptorManager.getEntitiesWithRole(myToRole);

                    if (entities.Count == 0) {
                        return;
                    }

                    for (int i = 0; i < entities.Count; i++) {
                        VersionedEntity entity = entities[i];
                        TransformDataComponent tdc = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
                        Vector2 pivot = DotsComponent.getDotAbsolutePositionForEntity((Entity)entity, SystemStrings.str_pivot) - tdc.pivot;
                        Vector2 vDist = tdcFrom.positionAsVector2() - pivot;
                        bool bMore = wasMore(entity);

                        if (vDist.magnitude < myDistance && bMore) {
                            bMoreByEntity[entity] = false;
                            ActionBase.processAllActions(
                                this, myActionsLess, myActWithTo ? entity : from, () => { }
                            );
                        } else if (vDist.magnitude > myDistance && !bMore) {
                            bMoreByEntity[entity] = true;
                            ActionBase.processAllActions(
                                this, myActionsMore, myActWithTo ? entity : from, () => { }
                            );
                        }
                    }
                };

            // Transform positions of both entities; also the default for an unknown mode.
            case "centers":
            default:
                return (float elapsed) => {
                    List<VersionedEntity> entities = Core.gameObjectDescriptorManager.getEntitiesWithRole(myToRole);

                    if (entities.Count == 0) {
                        return;
                    }

                    for (int i = 0; i < entities.Count; i++) {
                        VersionedEntity entity = entities[i];
                        TransformDataComponent tdc = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
                        Vector2 vDist = tdcFrom.positionAsVector2() - tdc.positionAsVector2();
                        bool bMore = wasMore(entity);

                        if (vDist.magnitude < myDistance && bMore) {
                            bMoreByEntity[entity] = false;
                            ActionBase.processAllActions(
                                this, myActionsLess, myActWithTo ? entity : from, () => { }
                            );
                        } else if(vDist.magnitude > myDistance && !bMore) {
                            bMoreByEntity[entity] = true;
                            ActionBase.processAllActions(
                                this, myActionsMore, myActWithTo ? entity : from, () => { }
                            );
                        }
                    }
                };
            }
        }

        // --------------------------------------------------------------------
        public override void bind(ni.ee.VersionedEntity entity) {
            base.bind(entity);
            BlackboardComponent bc = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
            // A value under the label that is not a FrameListener yields null through "as" and is
            // then overwritten.
            FrameListener curFrameListener = bc.myBlackboard[myLabel] as FrameListener;

            if (curFrameListener != null) {
                // Unregistering the earlier listener keeps a single listener per label running on
                // the gameplay processor after a repeated bind.
                Core.gameplayProcessor.removeFramesListener(curFrameListener);
            }

            // The new listener has empty near/far state, so rebinding resets which targets count
            // as near.
            curFrameListener = createLambda(entity);
            bc.myBlackboard[myLabel] = curFrameListener;
            Core.gameplayProcessor.addFramesListener(curFrameListener);
        }

        public override void unbind(ni.ee.VersionedEntity entity) {
            base.unbind(entity);
            BlackboardComponent bc = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
            // The listener stored by bind is looked up by the same label and unregistered before
            // its blackboard entry is removed.
            Core.gameplayProcessor.removeFramesListener(bc.myBlackboard[myLabel] as ni.async.FrameListener);
            bc.myBlackboard.Remove(myLabel);
        }
    };
}
