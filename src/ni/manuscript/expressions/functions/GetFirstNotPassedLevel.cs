/*
 * Stores the value returned by LogicHelper.getFirstNotPassedLevel, converted to float, in the
 * result script variable and finishes at once.
 */
using ni.game.logic;

namespace ni.manuscript.expressions.functions
{
	public class GetFirstNotPassedLevel : BinaryFunctionExpression
	{
		public GetFirstNotPassedLevel()
			: base("getFirstNotPassedLevel")
		{
		}

		public override IManuscriptExpression create()
		{
			return new GetFirstNotPassedLevel();
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			VarExpression var = script.getVar(myResultVarName);
			var.setValue((float)LogicHelper.getFirstNotPassedLevel());
			return true;
		}
	}
}
