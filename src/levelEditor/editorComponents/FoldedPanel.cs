/*
 * Collapsed form of an editor property panel. It shows a labelled, full-width unfold button that
 * clears the panel's "_Folded" flag in LevelEditorConfig and fires UnfoldPanelEvent. create loads
 * its layout, sets the label and stored name from the panel name, and stretches it to the given
 * width.
 */
using ni.utils.str;
using ni.game.based;
using ni.game.based.ui;
using ni.game.based.text;
using ni.animation.mesh;

namespace ni.leveleditor
{
    public class FoldedPanel : ni.ui.UIWindowBaseObject
    {
        static readonly Str strEditorFoldedPanel = Str.create("Data/windows/EditorFoldedComponentPanel");
        private NIButtonMesh myUnfoldingButton;
        private NIButtonMesh myUnfoldingButtonSmall;
        TextObjectTMP myLabel;
        string myPanelName;

        public FoldedPanel()
        {
        }

        public static FoldedPanel create(string name, float width)
        {
            FoldedPanel panel = Core.windowManager.createAsControl<FoldedPanel>(name + "_Folded");
            panel.loadFromFile(strEditorFoldedPanel);
            panel.setName(name);
            panel.setPanelWidth(width);
            return panel;
        }

        protected override void onCreated()
        {
            base.onCreated();
            myLabel = getChildByName<TextObjectTMP>("ComponentLabel");

            myUnfoldingButton = getChildByName<NIButtonMesh>("UnfoldingButton");
            myUnfoldingButtonSmall = getChildByName<NIButtonMesh>("UnfoldingButtonSmall");
            // The small button gets no hover collider; the listener is attached only to the large
            // button.
            myUnfoldingButtonSmall.clearHoverCollider();

            myUnfoldingButton.addListener((btn) => 
            {
                LevelEditorConfig.setBool(myPanelName + "_Folded", false, true);
                Core.eventRouter.fireEvent(new UnfoldPanelEvent(myPanelName));
            });
        }

        public float getPanelHeight()
        {
            return myUnfoldingButton.getSize().y;
        }

        public void setPanelWidth(float width)
        {
            // Scales the large button's x by width divided by its size; for example, width 300
            // over size 100 gives 3. The small button is placed at width/2 minus half its own
            // width, e.g. 150 - 10 = 140 for a button 20 wide.
            myUnfoldingButton.transform.localScale = myUnfoldingButton.transform.localScale.SetX(width / myUnfoldingButton.getSize().x);
            myUnfoldingButtonSmall.transform.localPosition = myUnfoldingButtonSmall.transform.localPosition.SetX(width / 2.0f - myUnfoldingButtonSmall.getSize().x / 2.0f);
        }

        public void setName(string name)
        {
            myLabel.setTextAsIs(name);
            myPanelName = name;
        }
    }
}
