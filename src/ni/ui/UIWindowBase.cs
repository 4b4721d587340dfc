/*
 * Window with an optional logo and a back button that may be either an NIButton or an NIButtonMesh
 * under the same child name. Either kind destroys the window only when its BUTTON_ACTION is
 * CLOSE_WINDOW. The back button is pinned to the left edge of the 16:9 area on creation and on
 * every screen size change. The logo goes through the empty setLogoPosition hook, which subclasses
 * can override.
 */
using ni.camera;
using ni.game.based;
using ni.game.based.ui;
using ni.screen;
using ni.serialization;

namespace ni.ui
{

    public class UIWindowBase : UIWindowBaseObject
    {
        private SpriteObject myLogo;
        private NIButton myBackButton;
        private NIButtonMesh myBackButtonMesh;

        public UIWindowBase() : base()
        {
        }

        #region - IJSONUnSerializable -

        protected override void onCreated()  
        {
            base.onCreated();

            myBackButton = this.getChildByName<NIButton>("BackButton");
            myLogo = this.getChildByName<SpriteObject>("logo");

            if (myBackButton != null)
            {
                myBackButton.addListener((NIButtonBase btn) => { if(btn.BUTTON_ACTION=="CLOSE_WINDOW")  destroy(); });
            }

            myBackButtonMesh = this.getChildByName<NIButtonMesh>("BackButton");
            if (myBackButtonMesh != null)
            {
                myBackButtonMesh.addListener((NIButtonBaseMesh btn) => { if(btn.BUTTON_ACTION=="CLOSE_WINDOW") destroy(); });
            }

            setLogoPosition();
            setBackButtonPosition();
        }

        public SpriteObject getLogo()
        {
            return myLogo;
        }

        private void setBackButtonPosition()
        {
            if (myBackButton != null)
            {
                // Offsets by half the button width so that its left edge, not its centre, sits on
                // the 16:9 boundary.
                myBackButton.gameObject.transform.SetLocalX(CameraUtils.getMinX16x9() + myBackButton.getSize().x / 2);
            }
        }

        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
        {
            // Passes false so the base does not call onCreated itself; onCreated then runs once
            // below, after all deserialization is done.
            base._unSerializeImpl(serializer, false);

            if (callOnCreate)
                onCreated();

        }

        protected override void onChangeScreenSize(ChangeScreenSizeEvent evt)
        {
            base.onChangeScreenSize(evt);

            setLogoPosition();
            setBackButtonPosition();
        }
        protected virtual void setLogoPosition()
         {
         }

        #endregion - IJSONUnSerializable -
    }
}
