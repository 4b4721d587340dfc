/*
 * Map info popup with public, adjustable offsets and one text; it stretches the middle part of its
 * multi-part background to fit that text and centres the text over the background.
 */
using UnityEngine;
using ni.async;
using ni.ui.tooltip;
using ni.utils.str;
using ni;

namespace dracula.ui {
    public class BonusButtonInfoPopup : MapInfoPopup {

        public float offsetX = 0;
        public float offsetY = -1.75f;

        public void setTexts(string text) {
            // Text is applied later through the stored delegate instead of immediately.
            myUpdateTextsDelegate = delegate { myText.setText(text, string.Empty); };
        }

        protected override float getOffsetY() {
            return offsetY;
        }

        protected override float getOffsetX() {
            return offsetX;
        }

        protected override void setBackSizeAndTextPosition() {
            // Text 3.08 wide gives part 2 a width of 2; anything narrower than 1.08 clamps to 0.
            float textWidth = Mathf.Max(0, myText.getBounds().size.x - 1.08f);
            myMultilineBack.setPartWidth(2, textWidth);
            myMultilineBack.applyModifications();

            myText.transform.localPosition = myText.transform.localPosition.SetX(myMultilineBack.getWindowWidth() / 2);
        }
    } //End class
} //End namespace
