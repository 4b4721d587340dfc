/*
 * Starts the level unshading tween and finishes in the same call without waiting for the tween to
 * end.
 */
namespace ni.manuscript.expressions.functions
{
	public class ShadingOutScreen : BaseFunctionExpression
	{
		public ShadingOutScreen()
			: base("shadingOutScreen")
		{
		}

		public override IManuscriptExpression create()
		{
			return new ShadingOutScreen();
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			Core.levelManager.createUnshadingTween();
			return true;
		}
	}
}
