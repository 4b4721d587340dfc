/*
 * Shows a list of items inside a window loaded from a serialized path. Starting at
 * myFirstVisibleItemIndex, items are laid out one after another along a single axis until the
 * display size is filled, and all other items are deactivated. The scroll bar and the up and down
 * buttons only move that first index and call setupContainer, which recomputes every position.
 * Deserialization reads the path, size and orientation and then runs onCreated, so the window can
 * be loaded from that path.
 */
using System.Collections.Generic;
using ni.game.based;
using UnityEngine;
using ni.@async;
using ni.events;
using ni.game.based.text;
using ni.serialization;
using ni.ui;
using ni.algo.collection;
using ni.game.based.ui;
using ni.utils.str;

namespace ni.leveleditor.meshanimator
{
    public class ScrollContainer : DisplayObject
    {
        Str myWindowPath = null;
        UIWindowBaseObject myWindowObject = null;
        /// <summary>
        /// Items in display order. Each item's size is stored in myItemSize under the item as key,
        /// and setupContainer looks it up there.
        /// </summary>
        List<BaseObject> myItems = new List<BaseObject>();
        HashMap<BaseObject, float> myItemSize = new HashMap<BaseObject, float>();
        NIScroll myScroll = null;
        int myFirstVisibleItemIndex = 0;

        NIButton myButtonUp = null;
        NIButton myButtonDown = null;

        BaseObject myContainer = null;
        SpriteObject myBack = null;

        /// <summary>
        /// Length of the visible area along the scroll axis, centred on the origin.
        /// </summary>
        float myDisplaySize = 0.0f;
        bool isHorizontal = false;

        #region Initialisation
        public ScrollContainer()
        {

        }

        protected override void onCreated()
        {
            base.onCreated();

            myWindowObject = Core.windowManager.createAsControl<UIWindowBaseObject>("container");
            myWindowObject.loadFromFile(myWindowPath);
            addChild(myWindowObject);

            myScroll = getChildByName<NIScroll>("Scroll");
            if (myScroll != null)
            {
                myScroll.setChangeScrollDelegate(() =>
                {
                    // Maps the scroll fraction to an item index and clamps it to the list. With 10
                    // items, 0.37 gives 3 and 1.0 gives 10, which is clamped to 9. With no items
                    // the index becomes -1 and is then raised to 0.
                    var itemIndex = (int)(myScroll.getPercentage() * myItems.Count);
                    if (itemIndex >= myItems.Count)
                    {
                        itemIndex = myItems.Count - 1;
                    }
                    if (itemIndex < 0)
                    {
                        itemIndex = 0;
                    }
                    // Layout is redone only when the first visible index really changes.
                    if (myFirstVisibleItemIndex != itemIndex)
                    {
                        myFirstVisibleItemIndex = itemIndex;
                        setupContainer();
                    }
                });
                myScroll.setPercentage(0);
            }

            myButtonDown = getChildByName<NIButton>("ButtonDown");
            if (myButtonDown != null)
            {
                myButtonDown.addListener((btn) =>
                {
                    if (myFirstVisibleItemIndex < myItems.Count - 1)
                    {
                        myFirstVisibleItemIndex++;
                        setupContainer();
                    }
                });
            }

            myButtonUp = getChildByName<NIButton>("ButtonUp");
            if (myButtonUp != null)
            {
                myButtonUp.addListener((btn) => 
                {
                    if (myFirstVisibleItemIndex > 0)
                    {
                        myFirstVisibleItemIndex--;
                        setupContainer();
                    }
                });
            }

            myContainer = getChildByName<BaseObject>("Container");
            myBack = getChildByName<SpriteObject>("SpriteBack");

            // The wheel is turned off and then enabled only while the pointer is over the
            // background sprite. This happens only if the wheel was enabled to begin with.
            if (myBack != null && myScroll != null && myScroll.getWheelEnabled())
            {
                myScroll.setWheelEnabled(false);
                myBack.addOnRaycastEnterDelegate(() =>
                {
                    myScroll.setWheelEnabled(true);
                });
                myBack.addOnRaycastLeaveDelegate(() =>
                {
                    myScroll.setWheelEnabled(false);
                });
            }

            showList();
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The item starts inactive, and setupContainer then decides whether it is shown.
        /// myContainer is set in onCreated, so items can only be added after creation.
        /// </summary>
        public void addItem(ni.game.based.BaseObject item, float itemSize)
        {
            item.setActive(false);
            myItems.Add(item);
            myItemSize.Add(item, itemSize);
            myContainer.addChild(item);
            setupContainer();
        }

        public void removeItem(ni.game.based.BaseObject item)
        {
            item.setActive(false);
            myItems.Remove(item);
            myItemSize.Remove(item);
            setupContainer();
        }

        /// <summary>
        /// The item is inserted at targetIndex itself, pushing the item already there and all later
        /// items one place back.
        /// </summary>
        public void insertAfter(int targetIndex, ni.game.based.BaseObject item, float itemSize)
        {
            item.setActive(false);
            myItems.Insert(targetIndex, item);
            myItemSize.Add(item, itemSize);
            myContainer.addChild(item);
            setupContainer();
        }

        public int getItemIndex(ni.game.based.BaseObject item)
        {
            return myItems.IndexOf(item);
        }

        /// <summary>
        /// Resets the view to the first item. The container is activated and registered for updates
        /// only when this object is active through its whole hierarchy.
        /// </summary>
        public void showList()
        {
            if (myContainer != null)
            {
                if (isActiveDeeply())
                {
                    myContainer.setActive(true);
                    myContainer.registerForUpdates();
                }
                myFirstVisibleItemIndex = 0;
                setupContainer();
            }
        }

        #endregion

        #region Serialization

        public override void serialize(JsonSerializer serializer)
        {
            base.serialize(serializer);

            serializer.add("windowPath", myWindowPath.String);
            serializer.add("displaySize", myDisplaySize);
            serializer.add("isHorizontal", isHorizontal);
        }

        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
        {
            // The base is called with false so that onCreated runs once, below, after myWindowPath
            // is read, because onCreated loads the window from that path.
            base._unSerializeImpl(serializer, false);

            myWindowPath = serializer.getStr("windowPath");
            myDisplaySize = serializer.getFloat("displaySize");
            isHorizontal = serializer.getBool("isHorizontal");

            if (callOnCreate)
                onCreated();
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Horizontal layout starts at the left edge (-size/2) and moves right. Vertical layout
        /// starts at the top edge (+size/2) and moves down.
        /// </summary>
        float getStartPosition()
        {
            if (isHorizontal)
            {
                return myDisplaySize / -2.0f;
            }
            else
            {
                return myDisplaySize / 2.0f;
            }
        }

        /// <summary>
        /// Deactivates every item, then activates and places items from the first visible index,
        /// each centred within its own length. The loop stops only after position passes the far
        /// edge. For example, with a vertical size 4 and items of size 1, the centres are 1.5, 0.5,
        /// -0.5 and -1.5. Position then reaches -2, which is not below -2, so a fifth item is
        /// placed at -2.5 before the break.
        /// </summary>
        void setupContainer()
        {
            if (myItems == null)
            {
                return;
            }

            var position = getStartPosition();

            for (var i = 0; i < myItems.Count; i++)
            {
                myItems[i].setActive(false);
            }

            for (var i = myFirstVisibleItemIndex; i < myItems.Count; i++)
            {
                var size = myItemSize[myItems[i]];
                myItems[i].setActive(true);

                if (isHorizontal)
                {
                    myItems[i].getBaseObject().transform.localPosition = new Vector3(position + size / 2.0f, 0.0f, - 0.01f);
                    position += size;

                    if (position > myDisplaySize / 2.0f)
                    {
                        break;
                    }
                }
                else
                {
                    myItems[i].getBaseObject().transform.localPosition = new Vector3(0.0f, position - size / 2.0f, - 0.01f);
                    position -= size;

                    if (position < myDisplaySize / -2.0f)
                    {
                        break;
                    }
                }
            }
        }

        #endregion

        #region Pablic methods

        /// <summary>
        /// Deactivates all items and empties the lists. It does not call setupContainer, so layout
        /// next runs on the following add or scroll.
        /// </summary>
        public void clear()
        {
            for (var i = 0; i < myItems.Count; i++)
            {
                myItems[i].setActive(false);
            }
            myItems.Clear();
            myItemSize.Clear();
            myFirstVisibleItemIndex = 0;
        }

        #endregion
    }
}
