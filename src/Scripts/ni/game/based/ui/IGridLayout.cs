/*
 * Declares the contract for a grid of item views. The caller sets bounds, column and row counts,
 * gaps and an item template path, then calls setup with an item count and a callback that fills
 * each view.
 */
using ni.ui;

namespace ni.game.based.ui
{
    /// <summary>
    /// Receives an item's index together with the view that should display that item.
    /// </summary>
    public delegate void OnProvideViewDelegate(int idx, IWindowControl view);

    public interface IGridLayout : ni.ui.IWindowControl
    {
        void setBounds(float width, float height);
        uint getRowCount();
        uint getVisibleRows();
        void resetContent();
        void setup(uint count, OnProvideViewDelegate onProvideView);
        void setParameters(uint columns, uint rows, float columnGap, float rowGap);

        void setWheelEnabled(bool wheelEnabled);

        bool getWheelEnabled();

        string getGridItemTemplate();
        IWindowControl getVisibleItemView(int index);

        void setGridItemTemplate(string templatePath);

        void setScrollControl(IScroll scrollControl);
    }
}
