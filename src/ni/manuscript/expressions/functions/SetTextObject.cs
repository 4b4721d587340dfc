/*
 * Sets the text of the TextObject on the GameObject held in the first script variable to the
 * string in the second. A GameObject without a TextObject is left as is, and the step finishes in
 * one call.
 */
using ni.game.based.text;
using UnityEngine;

namespace ni.manuscript.expressions.functions
{
	public class SetTextObject : BinaryFunctionExpression
	{
		public SetTextObject()
			: base("setTextObject")
		{
		}

		public override IManuscriptExpression create()
		{
			return new SetTextObject();
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			VarExpression var = script.getVar(myVar1);
			VarExpression var2 = script.getVar(myVar2);
			GameObject gameObject = var.getValueAsObject() as GameObject;
			TextObject component = gameObject.GetComponent<TextObject>();
			if (component != null)
			{
				component.setText(var2.getValue());
			}
			return true;
		}
	}
}
