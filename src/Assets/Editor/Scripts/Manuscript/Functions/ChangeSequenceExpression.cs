/*
 * Switches an entity's mesh animation to a stored sequence by stopping the animator first and
 * setting the new sequence from the stop callback. execute returns true at once, so the script
 * goes on without waiting for the callback to run.
 */
using ni.ee;
using ni.ee.components;
using ni.serialization;
using ni.utils.str;

using UnityEngine;

namespace ni.manuscript.expressions.functions
{
    public class ChangeSequenceExpression : BinaryFunctionExpression
    {
        public ChangeSequenceExpression() : base("changeSequence")
        {
            
        }

        Str mySequence;

        public override IManuscriptExpression create()
        {
            return new ChangeSequenceExpression();
        }

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);
            // An empty sequence is left out of the JSON.
            if (!Str.isNullOrEmpty(mySequence))
            {
                serializer.add("sequence", mySequence);
            }
        }

        public override void unSerialize(JsonSerializer serializer)
        {
            mySequence = serializer.getStr("sequence");
            base.unSerialize(serializer);
        }

        public override bool execute(Manuscript script, float deltaTime)
        {
            VarExpression objectVar = script.getVar(myVar1);

            // A value that is not an Entity makes this step do nothing.
            Entity entity = objectVar.getValueAsObject() as Entity;

            if (entity != null)
            {
                MeshAnimatorComponent meshAnimator = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);

                // setSequence runs inside the callback, so the switch happens only when stop
                // invokes it.
                meshAnimator.meshAnimator.stop(
                    () =>
                    {
                        meshAnimator.meshAnimator.setSequence(mySequence);
                    }
                 );

            }

            return true;
        }
    }
}
