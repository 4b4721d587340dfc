/*
 * Finds an object by the name in the first script variable, searching with findChildByNameDeep
 * from a null root, and sets the text of its TextObject to the second variable's value. If the
 * object or its TextObject is missing, nothing changes and the step still finishes.
 */
using ni.game.based;
using ni.game.based.text;
using UnityEngine;

namespace ni.manuscript.expressions.functions
{
	public class SetTextFunction : BinaryFunctionExpression
	{
		public SetTextFunction()
			: base("setTextFunction")
		{
		}

		public override IManuscriptExpression create()
		{
			return new SetTextFunction();
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			VarExpression var = script.getVar(myVar1);
			VarExpression var2 = script.getVar(myVar2);
			Transform transform = BaseObject.findChildByNameDeep(null, var.getValue());
			if (transform != null)
			{
				TextObject component = transform.GetComponent<TextObject>();
				if (component != null)
				{
					component.setText(var2.getValue());
				}
			}
			return true;
		}
	}
}
