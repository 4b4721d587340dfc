/*
 * Error popup whose child button named CloseButton destroys the window on any click; without that
 * child the window has no close handler.
 */
using ni.game.based;
using ni.game.based.ui;
using ni.screen;

namespace ni.ui
{

    public class UIErrorWindow : UIWindowBaseObject
    {
        public UIErrorWindow() : base()
         {
         }

        protected override void onCreated()  
        {
            base.onCreated();
            NIButton closeButton = this.getChildByName<NIButton>("CloseButton");
            if (closeButton != null)
            {
                closeButton.addListener((NIButtonBase evt) => { destroy(); });
            }
        }
    }
}
