/*
 * Shows or hides the object in the first script variable, according to the boolean in the second,
 * and finishes in one call.
 */
using ni.ee;
using ni.ee.components;
using ni.game.based;
using UnityEngine;

namespace ni.manuscript.expressions.functions
{
	public class SetObjectActive : BinaryFunctionExpression
	{
		public SetObjectActive()
			: base("setObjectActive")
		{
		}

		public override IManuscriptExpression create()
		{
			return new SetObjectActive();
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			VarExpression var = script.getVar(myVar1);
			VarExpression var2 = script.getVar(myVar2);
			GameObject gameObject = var.getValueAsObject() as GameObject;
			// When the value is not a GameObject, it is treated as an entity, and the GameObject
			// of its mesh animator's base object is used instead.
			if (gameObject == null)
			{
				Entity entity = var.getValueAsObject() as Entity;
				MeshAnimatorComponent component = entity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
				gameObject = component.meshAnimator.getBaseObject().gameObject;
			}
			gameObject.SetActive(var2.getValueAsBool());
			return true;
		}
	}
}
