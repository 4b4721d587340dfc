/*
 * Extends IWindowControl with a grid that takes columns, rows and gaps and an item template path,
 * and a setup that takes an item count and an OnProvideViewDelegate receiving an index and its
 * view.
 */
using ni.ui;

namespace ni.game.based.ui {

    public delegate void OnProvideViewDelegate(int index, IWindowControl control);

    public interface IGridLayout : IWindowControl {
        void setParameters(
                uint columns,
                uint rows,
                float columnGap,
                float rowGap);

        string getGridItemTemplate();

        void setGridItemTemplate(
                string templatePath);

        void setup(
                uint count,
                OnProvideViewDelegate onProvideView);

        IWindowControl getVisibleItemView(int index);
    }

}
