/*
 * Holds the property panels currently shown for a selection and stacks them top to bottom. Each
 * added panel is placed at the running Y offset, which then drops by that panel's height.
 * clearProperties resets and hides every listed panel and empties the list, but it leaves the Y
 * offset unchanged.
 */
using ni.ee.components;
using ni.game.based;
using ni.game.spots;
using ni.utils.str;
using UnityEngine;

namespace ni.leveleditor
{
    public class EditorComponentsWindow : ni.ui.UIWindowBase
    {
        protected System.Collections.Generic.List<EditorPropertiesPanel> myPropertyList = new System.Collections.Generic.List<EditorPropertiesPanel>();
        protected float myCurrentComponentY;

        public EditorComponentsWindow()
        {
        }

        public virtual void setupComponents()
        {
            clearProperties();
        }

        public virtual void clearProperties()
        {
            foreach (var prop in myPropertyList)
            {
                prop.reset();
                prop.setActive(false);
            }
            myPropertyList.Clear();
        }

        public void addPanelToShowList(EditorPropertiesPanel panel)
        {
            // Each later panel sits 0.01 further along z; for example, the third panel sits at
            // -0.08.
            panel.transform.localPosition = new Vector3(0, myCurrentComponentY, -0.1f + myPropertyList.Count * 0.01f);
            myPropertyList.Add(panel);
            panel.setActive(true);
            myCurrentComponentY -= panel.getPanelHeight();
        }

        public virtual void setReadOnly(bool value = true)
        {
            foreach (var prop in myPropertyList)
            {
                prop.setReadOnly(value);
            }
        }
    }
}
