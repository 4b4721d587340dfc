/*
 * Static tutorial state shared by the scenario code. openFogScreen and closeFogScreen keep at most
 * one fog screen open. addObject lifts objects and entities to OBJECTS_Z and remembers their old
 * z, which removeObject and removeAllObjects restore. Arrows and balloons are only collected until
 * removeArrow or removeBalloon destroys them all. setDarkenHSBA darkens level mesh animators,
 * except those of tutorial entities, and saves the old colours in the entity's blackboard.
 */
using System.Collections.Generic;
using ni.animation.mesh;
using ni.ee;
using ni.ee.components;
using ni.game.based;
using ni.game.logic;
using ni.ui;
using UnityEngine;

namespace ni.game.tutorial
{
    // What a tutorial scenario shows over the level: a transparent fog screen that catches the clicks,
    // the tutorial objects lifted in front of it (the only ones the player can click), arrows and balloons,
    // and the darkening of the other objects.
    public static class TutorialManager
    {
        // z of the fog screen (the SystemTopNoModal window layer, FogScreen keeps it there)
        public const float FOG_Z = 10f;
        // the tutorial objects stand between the fog and the balloons (z -1)
        public const float OBJECTS_Z = FOG_Z - 1f;

        // lightness taken off the darkened objects (shader's -1..1 scale)
        private const float DARKEN_LIGHTNESS = 0.5f;

        private static FogScreen myFogScreen;

        private static readonly List<GameObject> myObjects = new List<GameObject>();
        /// <summary>
        /// Holds local z values, restored with SetLocalZ.
        /// </summary>
        private static readonly Dictionary<GameObject, float> myObjectsLocalZ = new Dictionary<GameObject, float>();

        private static readonly List<VersionedEntity> myEntities = new List<VersionedEntity>();
        /// <summary>
        /// Holds the TransformDataComponent z before lifting. Entities without that component have
        /// no entry.
        /// </summary>
        private static readonly Dictionary<VersionedEntity, float> myEntitiesZ = new Dictionary<VersionedEntity, float>();

        private static readonly List<GameObject> myArrows = new List<GameObject>();
        private static readonly List<GameObject> myBalloons = new List<GameObject>();

        //-------------------------------------------------------------------------
        // fog screen
        //-------------------------------------------------------------------------

        public static void openFogScreen()
        {
            // Calling this while a fog screen is open does nothing.
            if (myFogScreen != null)
            {
                return;
            }

            myFogScreen = BaseObject.createObject<FogScreen>();
            myFogScreen.name = "tutorialFogScreen";

            // a transparent plane over the whole screen: its collider takes the clicks meant for anything behind it
            Camera camera = Core.mainCamera;
            Vector3 min = camera.ScreenToWorldPoint(Vector3.zero);
            // The opposite screen corners give the size and centre of the visible area.
            Vector3 max = camera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, 0));
            BoxCollider collider = myFogScreen.gameObject.AddComponent<BoxCollider>();
            collider.size = new Vector3(Mathf.Abs(max.x - min.x), Mathf.Abs(max.y - min.y), 0.01f);
            myFogScreen.registerHoverCollider(collider);
            myFogScreen.transform.position = new Vector3((min.x + max.x) / 2, (min.y + max.y) / 2, FOG_Z);

            Core.windowManager.addWindow(myFogScreen, WindowType.SystemTopNoModal);
            myFogScreen.registerForUpdates();
        }

        public static void closeFogScreen()
        {
            if (myFogScreen == null)
            {
                return;
            }

            FogScreen fogScreen = myFogScreen;
            // The field is cleared first, so a call made during the teardown returns at once.
            myFogScreen = null;
            fogScreen.clearHoverCollider();
            Core.windowManager.removeWindow(fogScreen);
            fogScreen.destroy();
        }

        //-------------------------------------------------------------------------
        // tutorial objects
        //-------------------------------------------------------------------------

        public static void addObject(GameObject gameObject)
        {
            if (gameObject == null || myObjects.Contains(gameObject))
            {
                return;
            }

            myObjects.Add(gameObject);
            Transform transform = gameObject.transform;
            myObjectsLocalZ[gameObject] = transform.localPosition.z;
            transform.SetZ(OBJECTS_Z);
        }

        public static void addObject(VersionedEntity entity)
        {
            // Dead entities and duplicates are not added.
            if (entity == null || !entity.isAlive() || myEntities.Contains(entity))
            {
                return;
            }

            myEntities.Add(entity);

            TransformDataComponent transformData = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
            if (transformData != null)
            {
                myEntitiesZ[entity] = transformData.z;
                float z = OBJECTS_Z;
                TransformComponent transformComponent = entity.getComponent<TransformComponent>(TransformComponent.index);
                // For a local position under a parent, the parent's world z is subtracted so the
                // world z lands on OBJECTS_Z. Example: parent at z 3 gives a local z of 6.
                if (transformData.LocalPosition && transformComponent != null && transformComponent.myTransform != null && transformComponent.myTransform.parent != null)
                {
                    z -= transformComponent.myTransform.parent.position.z;
                }
                transformData.z = z;
            }

            // a tutorial object is never darkened
            EntityUtils.removeDarken(entity);
        }

        public static void removeObject(GameObject gameObject)
        {
            // Remove returns false for an object not in the list, so only added objects are
            // restored.
            if (gameObject == null || !myObjects.Remove(gameObject))
            {
                return;
            }

            float z;
            if (myObjectsLocalZ.TryGetValue(gameObject, out z))
            {
                myObjectsLocalZ.Remove(gameObject);
                gameObject.transform.SetLocalZ(z);
            }
        }

        public static void removeObject(VersionedEntity entity)
        {
            if (entity == null || !myEntities.Remove(entity))
            {
                return;
            }

            float z;
            if (myEntitiesZ.TryGetValue(entity, out z))
            {
                myEntitiesZ.Remove(entity);
                // A dead entity loses its saved z without a restore.
                if (entity.isAlive())
                {
                    TransformDataComponent transformData = entity.getComponent<TransformDataComponent>(TransformDataComponent.index);
                    if (transformData != null)
                    {
                        transformData.z = z;
                    }
                }
            }
        }

        public static void removeAllObjects()
        {
            // Goes backwards, because each removeObject takes its item out of the list.
            for (int i = myObjects.Count - 1; i >= 0; i--)
            {
                removeObject(myObjects[i]);
            }

            for (int i = myEntities.Count - 1; i >= 0; i--)
            {
                removeObject(myEntities[i]);
            }

            myObjects.Clear();
            myObjectsLocalZ.Clear();
            myEntities.Clear();
            myEntitiesZ.Clear();
        }

        public static List<GameObject> getObjects()
        {
            // Returns the live list, not a copy; changes made by callers affect the manager.
            return myObjects;
        }

        public static List<VersionedEntity> getEntities()
        {
            return myEntities;
        }

        public static bool isTutorialObject(Entity entity)
        {
            if (entity == null)
            {
                return false;
            }

            for (int i = 0; i < myEntities.Count; i++)
            {
                // Compares each stored entity with the owner of the given entity.
                if (myEntities[i].Equals(entity.getOwner()))
                {
                    return true;
                }
            }

            return false;
        }

        //-------------------------------------------------------------------------
        // arrows and balloons
        //-------------------------------------------------------------------------

        public static void addArrow(GameObject arrow)
        {
            if (arrow != null && !myArrows.Contains(arrow))
            {
                myArrows.Add(arrow);
            }
        }

        public static void removeArrow()
        {
            for (int i = 0; i < myArrows.Count; i++)
            {
                // Destroys every collected arrow and empties the list.
                destroyObject(myArrows[i]);
            }
            myArrows.Clear();
        }

        public static void addBalloon(GameObject balloon)
        {
            if (balloon != null && !myBalloons.Contains(balloon))
            {
                myBalloons.Add(balloon);
            }
        }

        public static void removeBalloon()
        {
            for (int i = 0; i < myBalloons.Count; i++)
            {
                destroyObject(myBalloons[i]);
            }
            myBalloons.Clear();
        }

        private static void destroyObject(GameObject gameObject)
        {
            if (gameObject == null)
            {
                return;
            }

            BaseObject baseObject = gameObject.GetComponent<BaseObject>();
            if (baseObject != null)
            {
                // A BaseObject is taken out of the window manager before it is destroyed.
                Core.windowManager.removeWindow(baseObject);
                baseObject.destroy();
            }
            else
            {
                BaseObject.destroy(gameObject);
            }
        }

        //-------------------------------------------------------------------------
        // darkening
        //-------------------------------------------------------------------------

        // darkens the mesh animator of a level object, keeping its colours in the entity's blackboard
        // for EntityUtils.removeDarken; the tutorial objects stay as they are
        public static void setDarkenHSBA(MeshAnimator meshAnimator)
        {
            if (meshAnimator == null)
            {
                return;
            }

            VersionedEntity entity = findEntity(meshAnimator);
            if (entity == null || isTutorialObject(entity))
            {
                return;
            }

            BlackboardComponent blackboardComponent = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
            // An already saved value means this entity is already darkened, so a second call
            // neither darkens it again nor overwrites the original colours.
            if (blackboardComponent.myBlackboard[SystemStrings.str_tutorialDarkenHSBA] != null)
            {
                return;
            }

            Vector4 hsba = meshAnimator.getHSBA();
            blackboardComponent.myBlackboard[SystemStrings.str_tutorialDarkenHSBA] = hsba;
            blackboardComponent.myBlackboard[SystemStrings.str_tutorialDarkenRGBT] = meshAnimator.getRGBT();
            // Lowers only the lightness (z). Example: 0.2 becomes -0.3, and -0.8 stops at -1.
            meshAnimator.setHSBA(new Vector4(hsba.x, hsba.y, Mathf.Max(-1f, hsba.z - DARKEN_LIGHTNESS), hsba.w));
        }

        private static VersionedEntity findEntity(MeshAnimator meshAnimator)
        {
            // This is a linear scan over every entity with both components; it returns the owner
            // of the first match, or null.
            var entities = Core.entityEngine.getEntitiesFor(Group.all(typeof(MeshAnimatorComponent), typeof(BlackboardComponent)).get());
            for (int i = 0; i < entities.size(); i++)
            {
                MeshAnimatorComponent meshAnimatorComponent = entities[i].getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                if (meshAnimatorComponent != null && meshAnimatorComponent.meshAnimator == meshAnimator)
                {
                    return entities[i].getOwner();
                }
            }

            return null;
        }
    }
}
