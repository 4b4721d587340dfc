/*
 * Builds a horizontal border bar from a shared layout file and stretches it to the 16:9 area of
 * the camera. loadBorder loads the layout, picks up the Multiline named multiBorder, gives it the
 * chosen texture and then calls the onLoadBorder hook, which by default sizes and places the bar.
 * Later screen size changes repeat that sizing. Until loadBorder has found the Multiline, sizing
 * does nothing.
 */
using ni.game.based;
using ni.screen;
using ni.utils.math;
using ni.utils.str;

using UnityEngine;

using ni.camera;


namespace ni.ui
{

    public class UIBorderBase : UIWindowBaseObject
    {
        //==================================================================
        // Class Fields
        //==================================================================
        public static Str PATH_BORDER = Str.create("Data/Windows/Border");

        //==================================================================
        // Member Fields
        //==================================================================
        protected Multiline myMultiline;
        private float myZ = -0.1f;
        //==================================================================
        // Member Methods
        //==================================================================
        public UIBorderBase() : base()
         {
         }

        protected override void onCreated()
        {
            base.onCreated();
        }

        protected override void onChangeScreenSize(ChangeScreenSizeEvent evt)
        {
            setBorderPosAndSize();
        }

        public void setBorderPosAndSize()
        {
            if (myMultiline != null)
            {
                gameObject.transform.localPosition = new Vector3(CameraUtils.getMinX16x9(), myMultiline.getWindowHeight() / 2, myZ);
                // Part 2 takes whatever width parts 0, 1 and 3 leave, so the four parts together
                // span the 16:9 width exactly. For example, bounds of -8 and 8 with parts of 1, 2
                // and 1 give part 2 a width of 12.
                myMultiline.setPartWidth(2, CameraUtils.getMaxX16x9() - CameraUtils.getMinX16x9() - myMultiline.getPartWidth(0) - myMultiline.getPartWidth(1) - myMultiline.getPartWidth(3));
                myMultiline.applyModifications();
            }
        }

        public void loadBorder(string name)
        {
            loadFromFile(PATH_BORDER);
            myMultiline = this.getChildByName<Multiline>("multiBorder");
            if (myMultiline != null)
                myMultiline.setTexture(Str.create("Textures/ui/borders/" + name));

            onLoadBorder();
        }

        protected virtual void onLoadBorder()
        {
            setBorderPosAndSize();
        }

    }
}
