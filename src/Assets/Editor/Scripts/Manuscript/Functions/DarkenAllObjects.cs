/*
 * In one call, applies the tutorial darken colour to the animator of every entity that has both a
 * mesh animator and a blackboard, then fires a DarkenEvent with true.
 */
using ni.ee;
using ni.ee.components;
using ni.game.tutorial;
using ni.serialization;

using UnityEngine;

namespace ni.manuscript.expressions.functions
{

    public class DarkenAllObjects : BaseFunctionExpression
    {
        public DarkenAllObjects() : base("darkenAllObjects")
        {

        }

        public override IManuscriptExpression create()
        {
            return new DarkenAllObjects();
        }

        public override bool execute(Manuscript script, float deltaTime)
        {
            // Entities with a mesh animator but no BlackboardComponent are left untouched.
            var meshesAnimatorGroup = Core.entityEngine.getEntitiesFor(Group.all(typeof(MeshAnimatorComponent), typeof(BlackboardComponent)).get());
            for (int i = 0; i < meshesAnimatorGroup.size(); i++)
            {
                VersionedEntity entity = (VersionedEntity)meshesAnimatorGroup[i].getOwner();
                MeshAnimatorComponent meshAnimatorComponent = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
                TutorialManager.setDarkenHSBA(meshAnimatorComponent.meshAnimator);
            }

            // The event fires after the loop, so listeners see every matching animator already
            // darkened.
            Core.eventRouter.fireEvent(new DarkenEvent(true));

            return true;
        }
    }

}
