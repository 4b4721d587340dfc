/*
 * Looks up one GameObject by the tag named in the first script variable, stores it in the result
 * variable, and finishes in a single call.
 */
using UnityEngine;

namespace ni.manuscript.expressions.functions
{
	public class FindByTagExpression : BinaryFunctionExpression
	{
		public FindByTagExpression()
			: base("findByTag")
		{
		}

		public override IManuscriptExpression create()
		{
			return new FindByTagExpression();
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			VarExpression var = script.getVar(myVar1);
			// When no active object carries the tag, the result variable receives null.
			GameObject gameObject = GameObject.FindWithTag(var.getValue());
			VarExpression var2 = script.getVar(myResultVarName);
			var2.setObjectValue(gameObject);
			return true;
		}
	}
}
