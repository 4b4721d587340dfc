/*
 * Removes a versioned entity held in a script variable from the entity engine, finishing in one
 * call. If the entity has level-unloaded policies, they are applied first.
 */
using ni.ee;
using ni.ee.components;
using ni.serialization;
using ni.utils.str;

using UnityEngine;

namespace ni.manuscript.expressions.functions
{

    public class DestroyExpressionMA : BinaryFunctionExpression
    {
        public DestroyExpressionMA() : base("destroyMA")
        {

        }

        public override IManuscriptExpression create()
        {
            return new DestroyExpressionMA();
        }

        public override bool execute(Manuscript script, float deltaTime)
        {
            VarExpression objectVar = script.getVar(myVar1);
            // Any other value type, including GameObjects, leaves the engine unchanged.
            VersionedEntity entity = objectVar.getValueAsObject() as VersionedEntity;

            if (entity != null)
            {
                // Policies are applied while the entity is still in the engine, and removal comes
                // after.
                LevelUnloadedPoliciesComponent policies = entity.getComponent<LevelUnloadedPoliciesComponent>(LevelUnloadedPoliciesComponent.index);

                if (policies != null)
                {
                    policies.apply(entity);
                }

                Core.entityEngine.removeEntity(entity);
            }

            return true;
        }
    }

}
