/*
 * Extends the border with a top sprite attached to its Multiline. Once the base has loaded and
 * sized the border, the sprite is created, parented to the Multiline and placed at its horizontal
 * middle. Whenever the screen size changes, the base resizes first and the sprite is then
 * re-centred against the new width.
 */
using ni.camera;
using ni.game.based;
using ni.screen;
using ni.utils.math;
using ni.utils.str;

using UnityEngine;

namespace ni.ui
{

    public class UIBorder : UIBorderBase
    {
        //==================================================================
        // Member Fields
        //==================================================================
        private SpriteObject myTopElement;

        //==================================================================
        // Member Methods
        //==================================================================
        public UIBorder() : base()
         {
         }

        protected override void onChangeScreenSize(ChangeScreenSizeEvent evt)
        {
            base.onChangeScreenSize(evt);
            // Runs after the base call so that the width read here already reflects the new screen
            // size.
            setTopElementPos();
        }

        private void setTopElementPos()
        {
            if (myTopElement != null)
                myTopElement.transform.localPosition = new Vector3(NIMathUtils.truncate2digits(myMultiline.getWindowWidth() / 2), -myTopElement.getSize().y / 2, -0.01f);
        }

        protected override void onLoadBorder()
        {
            base.onLoadBorder();

            if (myMultiline != null)
            {
                myTopElement = BaseObject.createObject<SpriteObject>();
                myTopElement.setSprite(Str.create("Textures/ui/top0"));
                myMultiline.addChild(myTopElement, Vector3.zero);

                setTopElementPos();
            }
        }
    }
}
