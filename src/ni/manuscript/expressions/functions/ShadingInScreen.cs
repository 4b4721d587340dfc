/*
 * Starts the level shading tween once and holds the script until the tween's completion callback
 * fires. The two flags step through not started, started and waiting, then completed. The call
 * after completion resets both flags, so the expression can run again.
 */
using ni.tween;

namespace ni.manuscript.expressions.functions
{
	public class ShadingInScreen : BaseFunctionExpression
	{
		private bool myCompleted;

		private bool myStarted;

		public ShadingInScreen()
			: base("shadingInScreen")
		{
		}

		public override IManuscriptExpression create()
		{
			return new ShadingInScreen();
		}

		public override void clear()
		{
			myCompleted = false;
			myStarted = false;
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			if (myCompleted)
			{
				clear();
				return true;
			}
			if (myStarted)
			{
				return false;
			}
			myStarted = true;
			Core.levelManager.createShadingTween(delegate
			{
				myCompleted = true;
			});
			return false;
		}
	}
}
