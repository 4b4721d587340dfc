/*
 * Helpers that read a flag and saved colours from an entity's BlackboardComponent; a null or dead
 * entity, or a missing component, makes them return false or do nothing. removeDarken writes the
 * saved HSBA and RGBT back to the mesh animator and then drops both keys.
 */
using ni.ee.components;
using ni.game.logic;
using UnityEngine;

namespace ni.ee
{
    public static class EntityUtils
    {
        // an object being built carries SystemStrings.str_EntityUnderConstruction = true in its blackboard
        public static bool isUnderConstruction(Entity entity)
        {
            if (entity == null || !entity.isAlive())
            {
                return false;
            }

            BlackboardComponent blackboardComponent = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
            if (blackboardComponent == null)
            {
                return false;
            }

            object value = blackboardComponent.myBlackboard[SystemStrings.str_EntityUnderConstruction];
            // Only a boxed true counts; a null or non-bool value gives false.
            return value is bool && (bool)value;
        }

        // gives the entity's mesh animator back the HSBA/RGBT it had before the tutorial darkened it
        // (kept in its blackboard under SystemStrings.str_tutorialDarkenHSBA / str_tutorialDarkenRGBT)
        public static void removeDarken(Entity entity)
        {
            if (entity == null || !entity.isAlive())
            {
                return;
            }

            BlackboardComponent blackboardComponent = entity.getComponent<BlackboardComponent>(BlackboardComponent.index);
            MeshAnimatorComponent meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
            if (blackboardComponent == null || meshAnimatorComponent == null || meshAnimatorComponent.meshAnimator == null)
            {
                return;
            }

            object hsba = blackboardComponent.myBlackboard[SystemStrings.str_tutorialDarkenHSBA];
            // The value is applied only when it is a Vector4; otherwise the animator keeps its
            // current HSBA.
            if (hsba is Vector4)
            {
                meshAnimatorComponent.meshAnimator.setHSBA((Vector4)hsba);
            }
            // The key is removed whether or not its value was a Vector4.
            blackboardComponent.myBlackboard.Remove(SystemStrings.str_tutorialDarkenHSBA);

            object rgbt = blackboardComponent.myBlackboard[SystemStrings.str_tutorialDarkenRGBT];
            if (rgbt is Vector4)
            {
                meshAnimatorComponent.meshAnimator.setRGBT((Vector4)rgbt);
            }
            // RGBT gets the same treatment as HSBA, after it.
            blackboardComponent.myBlackboard.Remove(SystemStrings.str_tutorialDarkenRGBT);
        }
    }
}
