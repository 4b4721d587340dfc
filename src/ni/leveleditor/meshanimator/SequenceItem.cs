/*
 * A tree row with three checkboxes and a text label, all looked up by name when the item is
 * created. The properties and getters pass straight through to those checkboxes, so they must be
 * used only after onCreated has run.
 */
using UnityEngine;
using UnityEngine.UI;
using ni.utils.str;
using ni.ui;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;

namespace ni.leveleditor.meshanimator
{
    public class SequenceItem: ScrollTreeItem
    {
        #region Variables
        NICheckbox myMainCheckbox = null;
        NICheckbox mySelectCheckbox = null;
        NICheckbox myDropdownCheckbox = null;
        TextObjectTMP myItemTextObject = null;
        Str myItemTextStr = null;
        #endregion variables

        #region Initialisation 

        /// <summary>
        /// Replaces the base onCreated, so the only setup an item gets is these name lookups.
        /// </summary>
        protected override void onCreated()
        {
            myMainCheckbox = getChildByName<NICheckbox>("Item");
            mySelectCheckbox = getChildByName<NICheckbox>("SelectCheckbox");
            myDropdownCheckbox = getChildByName<NICheckbox>("DropdownCheck");
            myItemTextObject = getChildByName<TextObjectTMP>("ItemText");
        }

        #endregion

        #region Methods

        public bool isMainChecked { get { return myMainCheckbox.isChecked(); } set { myMainCheckbox.setChecked(value); } }
        public bool isSelectChecked { get { return mySelectCheckbox.isChecked(); } set { mySelectCheckbox.setChecked(value); } }
        public bool isDropChecked { get { return myDropdownCheckbox.isChecked(); } set { myDropdownCheckbox.setChecked(value); } }
        public NICheckbox getMainCheckbox() { return myMainCheckbox; }
        public NICheckbox getSelectCheckbox() { return mySelectCheckbox; }
        public NICheckbox getDropdownCheckbox() { return myDropdownCheckbox; }

        /// <summary>
        /// Keeps the Str so that getItemText returns the same object, and shows its String in the
        /// label.
        /// </summary>
        public void setItemText(Str text)
        {
            myItemTextStr = text;
            myItemTextObject.setText(myItemTextStr.String);
        }

        public Str getItemText() { return myItemTextStr; }

        #endregion
    }
}
