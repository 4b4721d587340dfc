/*
 * Manuscript function with no arguments; executing it asks TutorialManager to close the fog screen
 * and returns true.
 */
using ni.game.tutorial;
using ni.serialization;

namespace ni.manuscript.expressions.functions
{

    public class CloseFogScreen : BaseFunctionExpression
    {
        public CloseFogScreen() : base("closeFogScreen")
        {

        }

        public override IManuscriptExpression create()
        {
            return new CloseFogScreen();
        }

        public override bool execute(Manuscript script, float deltaTime)
        {
            TutorialManager.closeFogScreen();
            return true;
        }
    }

}
