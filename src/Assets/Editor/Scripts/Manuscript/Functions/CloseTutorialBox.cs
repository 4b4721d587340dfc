/*
 * Manuscript function with no arguments that closes the tutorial box by removing the balloon
 * through TutorialManager, then returns true from execute.
 */
using ni.game.tutorial;
using ni.serialization;

namespace ni.manuscript.expressions.functions
{

    public class CloseTutorialBox : BaseFunctionExpression
    {
        public CloseTutorialBox() : base("closeTutorialBox")
        {

        }

        public override IManuscriptExpression create()
        {            
            return new CloseTutorialBox();
        }

        public override bool execute(Manuscript script, float deltaTime)
        {
            TutorialManager.removeBalloon();         
            return true;
        }
    }

}
