/*
 * Text tooltip whose content is loaded from the InfoTooltip window file and whose background is
 * resized to fit the text. initialize attaches it to an owner, stores the text and runs setup.
 */
using ni.utils;
using ni.tween;
using ni.game.based;
using ni.utils.str;
using ni.ui.tooltip;
using ni;
using ni.ui;

using UnityEngine;

namespace dracula.ui {
    public class InfoTooltip : TextTooltip {
        private static readonly Str strInfoTooltipPath = Str.create("Data/Windows/InfoTooltip");

        public InfoTooltip() : base() { }

        protected override BaseObject getContent() {
            UIWindowBaseObject infoTooltipObject = Core.windowManager.createAsControl<UIWindowBaseObject>(strInfoTooltipPath.String);
            infoTooltipObject.loadFromFile(strInfoTooltipPath);
            return infoTooltipObject;
        }

        protected override void resizeTooltip() {
            // Skipped while there is no text or text object; the middle part is sized to the text
            // width minus 0.68 and height minus 0.2, each clamped at 0.
            if (!string.IsNullOrEmpty(myText) && myTextObject != null) {
                getTooltipMainWindow().setPartWidth(2, Mathf.Max(0, myTextObject.getTextWidth() - 0.68f));
                getTooltipMainWindow().setPartHeight(2, Mathf.Max(0, myTextObject.getTextHeight() - 0.2f));
                applyModifications();
            }
        }

        public void initialize(string text, BaseObject owner) {
            // A null owner leaves the tooltip without a parent, but setup still runs.
            if (owner != null) {
                owner.addChild(this);
            }
            myText = text;

            onSetup(owner);
        }
    }
}
