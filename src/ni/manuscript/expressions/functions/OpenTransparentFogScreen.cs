using ni.game.tutorial;

namespace ni.manuscript.expressions.functions
{
	/// <summary>
	/// Opens the tutorial fog screen and completes in the same call.
	/// </summary>
	public class OpenTransparentFogScreen : BaseFunctionExpression
	{
		public OpenTransparentFogScreen()
			: base("openTransparentFog")
		{
		}

		public override IManuscriptExpression create()
		{
			return new OpenTransparentFogScreen();
		}

		public override bool execute(Manuscript script, float deltaTime)
		{
			TutorialManager.openFogScreen();
			return true;
		}
	}
}
