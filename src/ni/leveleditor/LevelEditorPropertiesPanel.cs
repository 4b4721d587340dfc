/*
 * Shows a popup with free-form info text and resizes its multiline frame to the text. setInfoText
 * writes the text, uses its measured height as the height of part 2 of the frame, applies the
 * change, then repositions both the text and the frame from the resulting window height.
 */
using UnityEngine;
using ni.leveleditor.meshanimator;
using ni.ui;
using ni.resources;
using ni.game.based;
using ni.game.based.ui;
using ni.utils.str;
using ni.game.based.text;
using ni.game.spots;
using ni.game;
using ni.ee;
using ni.animation.mesh;
using ni.ee.components;
using ni.utils.debug;
using JetBrains.Annotations;
using ni.animation;
using ni.utils;
using ni.utils.math;

namespace ni.leveleditor
{
    public class LevelEditorObjectInfoPopup : UIWindowBase
    {
        private Multiline myInfoMultline;
        private TextObject myInfoText;

        protected override void onCreated()
        {
            base.onCreated();
            myInfoMultline = getChildByName<Multiline>("InfoMultiline");
            myInfoText = getChildByName<TextObject>("InfoText");
        }

        public void setInfoText(string text)
        {
            // Without the InfoText child nothing is set; without the multiline the text is set but
            // no resizing or repositioning happens.
            if (myInfoText != null)
            {
                myInfoText.setTextAsIs(text);
                if (myInfoMultline != null)
                {
                    Bounds bounds = myInfoText.getBounds();
                    myInfoMultline.setPartHeight(2, bounds.size.y);
                    // Modifications are applied before getWindowHeight is read, so both positions
                    // below use the new height.
                    myInfoMultline.applyModifications();
                    myInfoText.gameObject.transform.SetLocalY(-myInfoMultline.getWindowHeight()/2);
                    myInfoMultline.gameObject.transform.SetLocalY(myInfoMultline.getWindowHeight() + 0.32f);
                }
            }
        }
    }
}
