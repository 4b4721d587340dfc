/*
 * Represents one row of a scroll tree for a layer part: a main checkbox, up and down buttons and a
 * text label. onCreated looks these children up by name, and the getters hand the controls to the
 * owning code so it can attach its own handlers. isMainChecked reads and writes the checkbox
 * state, and setReadOnly turns all three controls on or off together.
 */
using System;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.utils.str;
using UnityEngine;

namespace ni.leveleditor.meshanimator
{
    public class LayerPartItem : ScrollTreeItem
    {
        private NICheckbox myMainCheckbox;
        private NIButton myButtonUp;
        private NIButton myButtonDown;
        private TextObjectTMP myItemTextObject;
        /// <summary>
        /// Kept apart from the label so getItemText returns the same Str passed to setItemText, not
        /// text read back from the label.
        /// </summary>
        private Str myItemTextStr;

        public bool isMainChecked
        {
            get
            {
                return myMainCheckbox.isChecked();
            }
            set
            {
                myMainCheckbox.setChecked(value);
            }
        }

        protected override void onCreated()
        {
            // The prefab must have children named "Item", "ButtonUp", "ButtonDown" and "ItemText";
            // the other members rely on these fields.
            myMainCheckbox = getChildByName<NICheckbox>("Item");
            myButtonUp = getChildByName<NIButton>("ButtonUp");
            myButtonDown = getChildByName<NIButton>("ButtonDown");
            myItemTextObject = getChildByName<TextObjectTMP>("ItemText");
        }

        public NICheckbox getMainCheckbox()
        {
            return myMainCheckbox;
        }

        public NIButton getButtonUp()
        {
            return myButtonUp;
        }

        public NIButton getButtonDown() {
            return myButtonDown;
        }

        public void setItemText(Str text)
        {
            myItemTextStr = text;
            myItemTextObject.setText(myItemTextStr.String);
        }

        public Str getItemText()
        {
            return myItemTextStr;
        }

        public void setReadOnly(bool value)
        {
            // true disables the checkbox and both buttons, false enables them; the text label is
            // not affected.
            myMainCheckbox.setEnabled(!value);
            myButtonDown.setEnabled(!value);
            myButtonUp.setEnabled(!value);
        }
    }
}
