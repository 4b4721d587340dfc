using UnityEngine;
using ni.utils.str;

namespace ni.game.based.text
{
    public class TextObjectTMP : TextObject
    {
        protected override void onCreated() {}
        public override void setTextColor(Color color) {}
        public override Color getTextColor() { return Color.white; }
        public override void fitToWidth(float wantedWidth) {}
        public override void setText(string text, string value = null) {}
        public override void setTextAsIs(string text) {}
        public override Bounds getBounds() { return new Bounds(); }
        public override string getText() { return null; }
        public override float getTextWidth() { return 0; }
        public override float getTextHeight() { return 0; }
        public override void setFontStyle(Str fontStyle) {}
        public override Str getFontStyle() { return null; }
    }
    public enum NITextAlignmentOptions { Left, Right }
}
