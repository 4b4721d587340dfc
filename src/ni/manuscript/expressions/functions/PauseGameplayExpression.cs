/*
 * Sets the global pause state from the boolean value of the first script variable, so the same
 * step both pauses and unpauses. It finishes immediately.
 */
using ni.time;

namespace ni.manuscript.expressions.functions
{
	public class PauseGameplayExpression : BinaryFunctionExpression
	{
		public PauseGameplayExpression()
			: base("pauseGameplay")
		{
		}

		public override IManuscriptExpression create()
		{
			return new PauseGameplayExpression();
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			VarExpression var = script.getVar(myVar1);
			TimeManager.setPause(var.getValueAsBool());
			return true;
		}
	}
}
