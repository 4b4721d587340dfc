/*
 * Lays out a scrolling grid of views that are built from one template and then reused. Only enough
 * rows to cover the bounds, plus one spare buffer row, are ever created, and the
 * OnProvideViewDelegate fills each view for its data index. Callers set the template, parameters,
 * bounds and scroll control, then call setup, and must call resetContent before any second setup.
 * As the grid moves, changePosition passes rows between the buffer slot and the row dictionary and
 * gives them new ids. GridRow.setPositions then moves their items and asks the delegate for fresh
 * content.
 */
using System.Collections.Generic;
using UnityEngine;
using ni.ui;

namespace ni.game.based.ui
{
    public class GridLayout : BaseObject, IGridLayout, IWindowControl
    {
        private string GRID_ITEM = string.Empty;

        /// <summary>
        /// Rows keyed by row id, and each key equals that row's id. While recycling runs, the keys
        /// cover myTopIndex + 1 through myTopIndex + myRows.Count.
        /// </summary>
        private Dictionary<int, GridRow> myRows = new Dictionary<int, GridRow>();
        private List<IWindowControl> myItems = new List<IWindowControl>();

        /// <summary>
        /// Row id held by myBufferRow. At -1 the buffer sits one row above row 0, where all of its
        /// items are inactive.
        /// </summary>
        private int myTopIndex = -1;
        private uint myColumnCount = 1;
        private uint myRowCount = 1;

        private float myColumnGap;
        private float myRowGap;
        /// <summary>
        /// Total number of data items. setup adds to it, resetContent zeroes it, and GridRow reads
        /// it to decide which views are active.
        /// </summary>
        private uint myItemsCount;

        /// <summary>
        /// Null when every item fits in the visible rows. Otherwise it holds the row at myTopIndex,
        /// the first row to scroll out of view.
        /// </summary>
        private GridRow myBufferRow;
        /// <summary>
        /// Vertical pitch of one row: item height plus myRowGap, measured from the first item in
        /// setup.
        /// </summary>
        private float myItemHeight;

        private float myBoundsWidth;
        private float myBoundsHeight;

        private uint myVisibleColumns;
        private uint myVisibleRows;

        private OnProvideViewDelegate myOnProvideView;

        private IScroll myScrollControl;

        protected override void onCreated()
        {
            base.onCreated();

            registerForUpdates();
        }

        public uint getVisibleRows() {
            return myVisibleRows;
        }

        public uint getRowCount() {
            return myRowCount;
        }

        public void setBounds(float width, float height)
        {
            myBoundsWidth = width;
            myBoundsHeight = height;
        }

        /// <summary>
        /// Drops all rows and items and destroys every child, walking from the last child down.
        /// Recycling stops until setup builds a new buffer row.
        /// </summary>
        public void resetContent()
        {
            myRows = new Dictionary<int, GridRow>();
            myItems = new List<IWindowControl>();
            myBufferRow = null;
            myTopIndex = -1;

            myItemsCount = 0;

            for (int i = transform.childCount - 1; i >= 0; i--)
            {
                var child = transform.GetChild(i);

                destroy(child.gameObject);
            }
        }

        public void setup(uint count, OnProvideViewDelegate onProvideView)
        {
            myOnProvideView = onProvideView;

            // The count is added to, not replaced. A second call without resetContent would also
            // fail when adding key 0 to myRows again.
            myItemsCount += count;

            // The first item is built alone so that its size can set the row pitch and the visible
            // counts.
            var item = addItem();

            // Row count rounds up: 25 items in 4 columns give 25 / 4 = 6 rows plus 1 for the
            // remainder, so 7. This overwrites the rows value from setParameters.
            myRowCount = myItemsCount / myColumnCount;

            if (myItemsCount % myColumnCount != 0)
                myRowCount++;

            var firstRow = new GridRow(0, myColumnCount, myColumnGap, myRowGap, myOnProvideView, this);
            myRows.Add(0, firstRow);

            firstRow.addItem(item);

            myItemHeight = item.getWindowHeight() + myRowGap;

            // The gap after the last row is dropped: 7 rows of 50-high items with a gap of 10 give
            // 7 * 60 - 10 = 410.
            float height = myRowCount * myItemHeight;

            if (myRowCount > 0)
            {
                height -= myRowGap;
            }

            setWindowHeight(height);

            myVisibleColumns = (uint) (myBoundsWidth / (item.getWindowWidth() + myColumnGap));
            // One extra row covers the rows that are partly shown. Bounds of 200 with a pitch of
            // 60 give 3 + 1 = 4 rows.
            myVisibleRows = (uint) (myBoundsHeight / myItemHeight) + 1;

            for (uint i = 1; i < myVisibleRows; i++)
            {
                myRows.Add((int) i, new GridRow((int) i, myColumnCount, myColumnGap, myRowGap, myOnProvideView, this));
            }

            // Visible columns end up equal to the column count, whatever the bounds width.
            if (myVisibleColumns != myColumnCount)
            {
                myVisibleColumns = myColumnCount;
            }

            uint visibleCount = myVisibleColumns * myVisibleRows;

            // With 4 by 4 = 16 slots and 25 items, a buffer row is needed. With 10 items every
            // item fits and no recycling happens.
            if (visibleCount > myItemsCount)
            {
                visibleCount = myItemsCount;
            }
            else
            {
                myBufferRow = new GridRow(-1, myColumnCount, myColumnGap, myRowGap, myOnProvideView, this);
            }

            // Starts at 1 because item 0 is already in row 0. Item i goes to row i / columns, so
            // with 4 columns item 9 lands in row 2.
            for (int i = 1; i < visibleCount; i++)
            {
                item = addItem();
                uint rowIndex = (uint) i / myColumnCount;

                myRows[(int) rowIndex].addItem(item);
            }

            if (myBufferRow != null)
            {
                // The buffer always gets a full set of columns. With id -1, its items start one
                // row above the top and inactive.
                for (int i = 0; i < myColumnCount; i++)
                {
                    item = addItem();

                    myBufferRow.addItem(item);
                }

                myBufferRow.setPositions(true);
            }

            foreach (var rowKey in myRows.Keys)
            {
                var row = myRows[rowKey];

                row.setPositions(true);
            }

            // When every row fits, the wheel is turned off. Scrolling then stays enabled only if
            // the total height still exceeds the bounds.
            if (myScrollControl != null)
            {
                if (getRowCount() <= getVisibleRows())
                {
                    myScrollControl.setWheelEnabled(false);
                    myScrollControl.setEnabled(getWindowHeight() > myBoundsHeight);
                }
                else {
                    myScrollControl.setWheelEnabled(true);
                }
            }
        }

        /// <summary>
        /// setScrollControl must have been called first, since the call goes straight to the scroll
        /// control.
        /// </summary>
        public void setWheelEnabled(bool isWheelEnabled) {
            myScrollControl.setWheelEnabled(isWheelEnabled);
        }

        public bool getWheelEnabled() {
            return myScrollControl.getWheelEnabled();
        }

        /// <summary>
        /// Loads one view from the grid item template and moves its whole hierarchy to the
        /// SlideArea layer. It is then parented to the grid and kept in myItems.
        /// </summary>
        private BaseObject addItem()
        {
            var item = Core.windowManager.loadWindowControl<BaseObject>(getGridItemTemplate());

            myItems.Add(item);

            item.transform.setLayerDeep(LayerMask.NameToLayer("SlideArea"));

            addWindowChild(item);
            return item;
        }

        /// <summary>
        /// Returns the view now showing the given data index, checking the buffer row first.
        /// Returns null when that index is outside the built rows, and throws for indices outside
        /// the item count.
        /// </summary>
        public IWindowControl getVisibleItemView(int index)
        {
            if (index < 0 || index >= myItemsCount)
            {
                throw new System.ArgumentOutOfRangeException("index");
            }

            IWindowControl item = null;
            if (myBufferRow != null)
            {
                item = myBufferRow.getVisibleItemView(index);
            }

            if (item == null)
            {
                foreach (var row in myRows.Values)
                {
                    item = row.getVisibleItemView(index);

                    if (item != null)
                    {
                        break;
                    }
                }
            }

            return item;
        }

        public string getGridItemTemplate() {
            return GRID_ITEM;
        }

        public void setGridItemTemplate(string templatePath) {
            GRID_ITEM = templatePath;
        }

        /// <summary>
        /// Must run before setup, which reads the column count and both gaps.
        /// </summary>
        public void setParameters(uint columns, uint rows, float columnGap, float rowGap)
        {
            myColumnCount = columns;
            myRowCount = rows;
            myColumnGap = columnGap;
            myRowGap = rowGap;
        }

        /// <summary>
        /// Recycles rows after the grid moves, and does nothing without a buffer row. The scroll
        /// offset is the negated window Y; the top row is the row that offset falls in, or -1 at or
        /// above the start.
        /// </summary>
        public void changePosition() {
            if (myBufferRow != null) {
                float y = -getWindowY();
                int topRow = -1;

                if (y > 0) {
                    topRow = (int) (y / myItemHeight);
                }

                // A difference of -1 means one row down, 1 means one row up, and anything else is
                // a jump.
                int differenceRow = myTopIndex - topRow;

                if (differenceRow == 0) {
                    return;
                }

                // One row down: the old buffer moves below the last row, and the row now at the
                // top becomes the buffer. With 4 rows, myTopIndex -1, y = 30 and pitch 60, topRow
                // is 0. The old buffer becomes row 4 (items 16 to 19 with 4 columns).
                if (differenceRow == -1) {
                    var tmpRow = myBufferRow;

                    int index = myTopIndex + myRows.Count + 1;

                    myBufferRow = myRows[topRow];
                    myRows.Remove(topRow);
                    myRows.Add(index, tmpRow);

                    tmpRow.setId(index);
                } else if (differenceRow == 1) {
                    var tmpRow = myBufferRow;

                    int index = myTopIndex - 1;

                    myBufferRow = myRows[myTopIndex + myRows.Count];

                    myBufferRow.setId(index);

                    myRows.Remove(myTopIndex + myRows.Count);
                    myRows.Add(myTopIndex, tmpRow);
                } else {
                    var newDict = new Dictionary<int, GridRow>();
                    myTopIndex = topRow;
                    int i = topRow + 1;

                    foreach (var value in myRows.Values) {
                        newDict.Add(i, value);
                        value.setId(i);

                        i++;
                    }

                    myBufferRow.setId(myTopIndex);

                    myRows = newDict;
                }

                myTopIndex = topRow;
            }
        }

        protected override void onApplyModifications()
        {
            base.onApplyModifications();
        }

        protected override void onUpdateEvent()
        {
        }

        public void setScrollControl(IScroll scrollControl) {
            myScrollControl = scrollControl;
        }

        /// <summary>
        /// One row of views. Its id sets both its Y position and the data indices it shows: id *
        /// columns + column.
        /// </summary>
        public class GridRow
        {
            private List<IWindowControl> myItems = new List<IWindowControl>();
            private int myRowId;

            private uint myColumnCount;
            private float myColumnGap;
            private float myRowGap;

            private OnProvideViewDelegate myOnProvideView;

            private GridLayout myGridLayout;

            public GridRow(int rowId, uint columnCount, float columnGap, float rowGap,
                OnProvideViewDelegate onProvideView, GridLayout gridLayout)
            {
                myGridLayout = gridLayout;
                myOnProvideView = onProvideView;
                myRowId = rowId;
                myColumnCount = columnCount;
                myColumnGap = columnGap;
                myRowGap = rowGap;
            }

            /// <summary>
            /// Always repositions the items, but only asks for new content when the id actually
            /// changed.
            /// </summary>
            public void setId(int rowId) {
                int oldId = myRowId;

                myRowId = rowId;
                setPositions(oldId != rowId);
            }

            public IWindowControl getVisibleItemView(int index)
            {
                for (uint i = 0; i < myColumnCount && i < myItems.Count; i++)
                {
                    // Row 3 with 4 columns covers indices 12 to 15.
                    int realIndex = (int) (myRowId * myColumnCount + i);
                    if (index == realIndex)
                    {
                        return myItems[(int) i];
                    }
                }
                return null;
            }

            public void addItem(IWindowControl item)
            {
                myItems.Add(item);
            }

            /// <summary>
            /// Places each item by column and row id. With callUpdateDelegates set, views whose
            /// data index falls outside 0 to the item count are hidden and the rest are filled by
            /// the delegate. Row 6 of a 4-column grid with 25 items shows only index 24.
            /// </summary>
            public void setPositions(bool callUpdateDelegates) {
                for (uint i = 0; i < myColumnCount && i < myItems.Count; i++)
                {
                    var item = myItems[(int) i];

                    item.setWindowX(i * (item.getWindowWidth() + myColumnGap));
                    // Row id -1 gives a negative Y, one pitch above row 0.
                    item.setWindowY(myRowId * (item.getWindowHeight() + myRowGap));

                    if (callUpdateDelegates) {
                        var realIndex = (int) (myRowId * myColumnCount + i);

                        if (realIndex > -1 && realIndex < myGridLayout.myItemsCount)
                        {
                            myOnProvideView(realIndex, item);

                            item.getBaseObject().setActive(true);
                        }
                        else
                        {
                            item.getBaseObject().setActive(false);
                        }
                    }
                }
            }
        }
    }
}
