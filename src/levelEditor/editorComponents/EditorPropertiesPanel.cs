/*
 * Gives editor property panels fold handling that works together with FoldedPanel. The folded
 * state lives in LevelEditorConfig under the panel name plus "_Folded". The fold button here sets
 * it and fires FoldPanelEvent, FoldedPanel's unfold button clears it and fires UnfoldPanelEvent,
 * and checkIsFolded shows either myPanel or the folded panel to match. Subclasses set
 * myComponentPanelName and create myPanel before calling onCreated here.
 */
using ni.ui;
using ni.utils;
using ni.utils.str;
using ni.game.based;
using ni.game.based.ui;
using ni.animation;
using ni.ee.components;

namespace ni.leveleditor
{
    /**
     * Base class for Editor Properties Panels
     * It contains basic setup and folding logic for component panels.
     */ 
    public class EditorPropertiesPanel : DisplayObject
    {
        protected ni.ui.UIWindowBaseObject myPanel;
        protected FoldedPanel myFoldedPanel;
        protected string myComponentPanelName = string.Empty;
        protected bool myIsFoldable = true;

        public EditorPropertiesPanel()
        {
        }

        protected override void onCreated()
        {
            // A panel is foldable only if it has a FoldingButton child; otherwise myFoldedPanel
            // stays null.
            NIButton foldBtn = getChildByName<NIButton>("FoldingButton");
            if (foldBtn != null)
            {
                foldBtn.addListener((btn) => 
                {
                    LevelEditorConfig.setBool(myComponentPanelName + "_Folded", true, true);
                    Core.eventRouter.fireEvent(new FoldPanelEvent(myComponentPanelName));
                });
            }
            else
            {
                // if no button - panel is not foldable
                myIsFoldable = false;
            }

            if (myIsFoldable)
            {
                myFoldedPanel = FoldedPanel.create(myComponentPanelName, getPanelWidth());
                addChild(myFoldedPanel);
            }
        }

        public float getPanelWidth()
        {
            return myPanel.getWindowSize().x;
        }

        public float getPanelHeight()
        {
            // The folded height comes from the folded panel's button, otherwise the full window
            // height is used. The stacking window subtracts this value to place the next panel.
            bool isFolded = LevelEditorConfig.getBool(myComponentPanelName + "_Folded");
            return isFolded ? myFoldedPanel.getPanelHeight() : myPanel.getWindowSize().y;
        }

        protected bool checkIsFolded()
        {
            // Returns the stored flag even for panels that cannot fold, but only foldable panels
            // switch which part is visible.
            bool isFolded = LevelEditorConfig.getBool(myComponentPanelName + "_Folded");
            if (myIsFoldable)
            {
                myFoldedPanel.setActive(isFolded);
                myPanel.setActive(!isFolded);
            }
            return isFolded;
        }

        public virtual void setReadOnly(bool value)
        {
        }

        public virtual void apply()
        {
        }
    }

    public class FoldPanelEvent : ni.events.AbstractEvent
    {
        public string name;
        public FoldPanelEvent(string name)
        { this.name = name; }
    }

    public class UnfoldPanelEvent : ni.events.AbstractEvent
    {
        public string name;

        public UnfoldPanelEvent(string name)
        {
            this.name = name;
        }
    }
}
