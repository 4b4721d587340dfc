/*
 * Destroys a Unity GameObject held in a script variable through its BaseObject component,
 * finishing in one call.
 */
using ni.ee;
using ni.ee.components;
using ni.game.based;
using ni.serialization;
using ni.utils.str;

using UnityEngine;

namespace ni.manuscript.expressions.functions
{

    public class DestroyExpression : BinaryFunctionExpression
    {
        public DestroyExpression() : base("destroy")
        {

        }

        public override IManuscriptExpression create()
        {
            return new DestroyExpression();
        }

        public override bool execute(Manuscript script, float deltaTime)
        {
            VarExpression objectVar = script.getVar(myVar1);
            // Values that are not GameObjects, such as entities, are ignored here; destroyMA
            // handles versioned entities.
            GameObject go = objectVar.getValueAsObject() as GameObject;

            if (go != null)
            {
                BaseObject bo = go.GetComponent<BaseObject>();
                bo.destroy();
            }

            return true;
        }
    }

}
