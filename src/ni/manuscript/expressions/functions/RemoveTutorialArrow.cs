/*
 * Removes the tutorial arrow through the tutorial manager and finishes in the same call; it reads
 * no script variables.
 */
using ni.game.tutorial;

namespace ni.manuscript.expressions.functions
{
	public class RemoveTutorialArrow : BinaryFunctionExpression
	{
		public RemoveTutorialArrow()
			: base("removeTutorialArrow")
		{
		}

		public override IManuscriptExpression create()
		{
			return new RemoveTutorialArrow();
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			TutorialManager.removeArrow();
			return true;
		}
	}
}
