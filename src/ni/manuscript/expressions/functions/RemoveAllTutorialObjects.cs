/*
 * Calls TutorialManager.removeAllObjects and finishes in the same call; it reads no script
 * variables.
 */
using ni.game.tutorial;

namespace ni.manuscript.expressions.functions
{
	public class RemoveAllTutorialObjects : BinaryFunctionExpression
	{
		public RemoveAllTutorialObjects()
			: base("removeAllTutorialObjects")
		{
		}

		public override IManuscriptExpression create()
		{
			return new RemoveAllTutorialObjects();
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			TutorialManager.removeAllObjects();
			return true;
		}
	}
}
