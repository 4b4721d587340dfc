/*
 * Info popup with head and body texts, an OK button and a decorative border. Clicking OK first
 * calls the delegate from setClosedDelegate, if one is set, and then destroys the window. The
 * border is created through the window manager, attached as a child and loaded with border1, which
 * selects the Textures/ui/borders/border1 texture.
 */
using ni.game.based;
using ni.game.based.ui;
using ni.screen;
using ni.async;

using UnityEngine;

namespace ni.ui
{

    public class UIWindowInfo : UIWindowBaseObject
    {

        VoidDelegate myClosedDelegate;
        UIBorderBase myBorder;

        #region Public Functions

        public UIWindowInfo() : base()
        {
        }

        protected override void onCreated()
        {
            base.onCreated();
            NIButton okButton = this.getChildByName<NIButton>("OK_button");
            if(okButton != null)
            {
                okButton.addListener((btn) =>
                {
                    if(null != myClosedDelegate)
                    {
                        myClosedDelegate();
                    }
                    destroy();
                });
            }

            myBorder = Core.windowManager.createAsControl<UIBorder>("changePlayerWindowBorder");

            addChild(myBorder, Vector3.zero);

            myBorder.loadBorder("border1");
        }

        public void setHeadText(string text)
        {
            setText("headText", text);
        }

        public void setInfoText(string text)
        {
            setText("infoText", text);
        }

        public void setClosedDelegate(VoidDelegate closedDelegate) 
        {
            // Replaces any earlier delegate; only the one set before OK is clicked will run.
            myClosedDelegate = closedDelegate;
        }

        #endregion
    }
}
