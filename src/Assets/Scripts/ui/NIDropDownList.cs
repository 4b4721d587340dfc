/*
 * A dropdown control built from a window file loaded as a child; its parts are found by child
 * name, and optional parts are skipped when absent. A fixed pool of item buttons shows a sliding
 * window of the item list that starts at myFirstVisibleItemIndex. The scrollbar, the up and down
 * buttons and the mouse wheel move that window or the selection, and setupDropdownList redraws the
 * pool. Selection goes through setSelectedItemIndex, which updates the stored text and label,
 * followed by the optional select delegate. initialize must run before selection or wheel methods,
 * because they index the item list.
 */
namespace ni.game.based.ui {
    using ni;
    using UnityEngine;
    using ni.ui;
    using ni.io.file;
    using ni.utils.str;
    using System;
    using System.Collections.Generic;
    using ni.algo.collection;
    using ni.resources;
    using ni.@async;
    using ni.events;
    using ni.serialization;
    using System.Linq;
    using ni.algo.data;
    using ni.game.based.text;

    public class NIDropDownList : DisplayObject {
        [SerializeField]
        private Str myWindowPath;
        /// <summary>
        /// Text of the selected item; Empty until something is selected.
        /// </summary>
        private Str myText = Str.Empty;
        private UIWindowBaseObject myDropdownList;
        private TextObject myDropdownText;
        private NIScroll myDropdownScroll;
        /// <summary>
        /// Null until initialize is called; the List&lt;Str&gt; overload stores the caller's list
        /// itself.
        /// </summary>
        private List<Str> myAllItems;
        /// <summary>
        /// Pool of item buttons; its size is the number of consecutively named children found in
        /// onCreated.
        /// </summary>
        protected List<NIButton> myDropdownListButtons = new List<NIButton>();
        /// <summary>
        /// -1 means nothing is selected.
        /// </summary>
        private int mySelectedItemIndex = -1;
        /// <summary>
        /// Index in myAllItems of the item shown on pool button 0.
        /// </summary>
        private int myFirstVisibleItemIndex = 0;
        private NIButton myDropdownButtonUp;
        private NIButton myDropdownButtonDown;
        private NIButton myDropdownButton;
        private SpriteObject myDropdownBack1;
        /// <summary>
        /// True makes the list a popup that closes after a pick or an outside click; false keeps it
        /// open.
        /// </summary>
        private bool myIsHideList = true;
        private OnSelectItemDelegate mySelectItemDelegate;
        private OnSetupItemButtonDelegate mySetupItemButtonDelegate;
        /// <summary>
        /// Handle of the outside-click listener; null while read-only.
        /// </summary>
        private IListenerHolder myClickEventListener;

        protected override void onCreated() {
            base.onCreated();

            // Loads the window from myWindowPath, so the path must be set before this runs.
            myDropdownList = Core.windowManager.createAsControl<UIWindowBaseObject>("dropdownList");
            myDropdownList.loadFromFile(myWindowPath);
            addChild(myDropdownList);

            myDropdownText = getChildByName<TextObject>("DropdownText");
            
            myDropdownScroll = getChildByName<NIScroll>("DropdownScroll");
            if (myDropdownScroll != null) {
                myDropdownScroll.setChangeScrollDelegate(() => {
                    // Percentage 1 maps to the top. With 10 items and 4 buttons, 1.0 gives 0, 0.5
                    // gives 3 and 0.0 gives 6. With fewer items than buttons the product is zero
                    // or negative and clamps to 0.
                    int index = (int) ((1.0f - myDropdownScroll.getPercentage()) * (myAllItems.Count - myDropdownListButtons.Count));
                    if (index >= myAllItems.Count) {
                        index = myAllItems.Count - 1;
                    }
                    if (index < 0) {
                        index = 0;
                    }

                    // Redraws only when the first visible index actually changes.
                    if (myFirstVisibleItemIndex != index) {
                        myFirstVisibleItemIndex = index;
                        setupDropdownList();
                    }
                });
            }

            myDropdownButton = getChildByName<NIButton>("DropdownButton");
            if (myDropdownButton != null) {
                myDropdownButton.addListener((NIButtonBase btn) => {
                    // In popup mode the button toggles the list; otherwise it always shows the
                    // list.
                    showList(!myIsHideList || !myDropdownBack1.isActiveDeeply());
                });
                myDropdownButton.setOnMouseWheelDelegate(onWheel);
            }
            // Collects DropdownListButton0, 1, ... until the first missing name, so a gap in the
            // numbering ends the pool.
            while(true) {
                NIButton button = getChildByName<NIButton>("DropdownListButton" + myDropdownListButtons.Count);
                if (button == null) {
                    break;
                }
                // The slot number is captured per button, and a click maps it to item
                // myFirstVisibleItemIndex + id at click time.
                int id = myDropdownListButtons.Count;
                button.addListener((NIButtonBase btn) => {
                    setSelectedItemIndex(myFirstVisibleItemIndex + id);
                    // A popup closes after a pick; an open list is redrawn so the disabled slot
                    // follows the new selection.
                    if (myIsHideList) {
                        showList(false);
                    } else {
                        setupDropdownList();
                    }
                    if (mySelectItemDelegate != null) {
                        mySelectItemDelegate();
                    }
                });
                // Wheel over an item moves the scrollbar by the raw wheel value, and the scroll
                // delegate then shifts the window.
                button.setOnMouseWheelDelegate((float mouseWheel) => {
                    myDropdownScroll.setPercentage(myDropdownScroll.getPercentage() + mouseWheel);
                });
                myDropdownListButtons.Add(button);
            }
            myDropdownButtonDown = getChildByName<NIButton>("DropdownButtonDown");
            if (myDropdownButtonDown != null) {
                myDropdownButtonDown.addListener((NIButtonBase btn) => {
                    // Stops when the last item reaches the last button: with 10 items and 4
                    // buttons the first index tops out at 6.
                    if (myFirstVisibleItemIndex < myAllItems.Count - myDropdownListButtons.Count) {
                        ++myFirstVisibleItemIndex;
                        setupDropdownList();
                    }
                });
            }
            myDropdownButtonUp = getChildByName<NIButton>("DropdownButtonUp");
            if (myDropdownButtonUp != null) {
                myDropdownButtonUp.addListener((NIButtonBase btn) => {
                    if (myFirstVisibleItemIndex > 0) {
                        --myFirstVisibleItemIndex;
                        setupDropdownList();
                    }
                });
            }

            myDropdownBack1 = getChildByName<SpriteObject>("DropdownBack1");
            if (myDropdownBack1 != null) {
                // Only when the scroll starts with the wheel enabled, wheel scrolling is turned
                // off and re-enabled only while a raycast is over the list background.
                if (myDropdownScroll != null && myDropdownScroll.getWheelEnabled()) {
                    myDropdownScroll.setWheelEnabled(false);
                    myDropdownBack1.addOnRaycastEnterDelegate(() => {
                        myDropdownScroll.setWheelEnabled(true);
                    });
                    myDropdownBack1.addOnRaycastLeaveDelegate(() => {
                        myDropdownScroll.setWheelEnabled(false);
                    });
                }
            }

            // Opens at creation only when not in popup mode.
            showList(!myIsHideList);

            // Closes an open popup when a click lands outside the background. Clicks on the toggle
            // button are left to its own listener.
            myClickEventListener = listenEvents<MouseClickEvent>((MouseClickEvent evt) => {
                if (!myIsHideList) {
                    return;
                }

                RaycastHit hit;
                if (Core.windowManager.hasCollision(myDropdownButton.getCollider(), out hit)) {
                    return;
                }

                // GetOrCreate adds a BoxCollider to the background if it has none.
                if (!Core.windowManager.hasCollision(myDropdownBack1.gameObject.GetOrCreate<BoxCollider>(), out hit)) {
                    showList(false);
                }
            });
        }

        /// <summary>
        /// Read-only removes the outside-click listener and hides the toggle button. Turning it
        /// back off creates a listener only if none exists.
        /// </summary>
        public void setReadOnly(bool value = true) {
            if (value) {
                if (myClickEventListener != null) {
                    myClickEventListener.unlisten();
                    myClickEventListener = null;
                }

                myDropdownButton.setActive(false);
            } else {
                if (myClickEventListener == null) {
                    myClickEventListener = listenEvents<MouseClickEvent>((MouseClickEvent evt) => {
                        if (!myIsHideList) {
                            return;
                        }

                        RaycastHit hit;
                        if (Core.windowManager.hasCollision(myDropdownButton.getCollider(), out hit)) {
                            return;
                        }

                        if (!Core.windowManager.hasCollision(myDropdownBack1.gameObject.GetOrCreate<BoxCollider>(), out hit)) {
                            showList(false);
                        }
                    });
                }

                myDropdownButton.setActive(true);
            }
        }

        private void onWheel(float mouseWheel) {
            // A negative wheel value selects the next item and a positive one the previous,
            // stopping at the ends. From -1, wheel down selects item 0 and wheel up does nothing.
            if (mouseWheel < 0.0f && mySelectedItemIndex < myAllItems.Count - 1) {
                setSelectedItemIndex(mySelectedItemIndex + 1);

                // Redraws the pool only while the list is visible.
                if (myDropdownBack1 != null && myDropdownBack1.isActiveDeeply()) {
                    setupDropdownList();
                }

                if (mySelectItemDelegate != null) {
                    mySelectItemDelegate();
                }
            } else if (mouseWheel > 0.0f && mySelectedItemIndex > 0) {
                setSelectedItemIndex(mySelectedItemIndex - 1);

                if (myDropdownBack1 != null && myDropdownBack1.isActiveDeeply()) {
                    setupDropdownList();
                }

                if (mySelectItemDelegate != null) {
                    mySelectItemDelegate();
                }
            }
        }

        public void setDropdownText(String text) {
            myDropdownText.setTextAsIs(text);
        }

        public void setupWindowPath(Str windowPath) {
            myWindowPath = windowPath;
            // Re-runs creation so the window loads from the new path.
            onCreated();
        }

        public Str getSelectedItem() {
            return myText;
        }

        public void setSelectedItem(Str item) {
            // An item not in the list gives -1 and leaves the selection unchanged.
            int index = myAllItems.IndexOf(item);
            if (index > -1) {
                setSelectedItemIndex(index);
            }
        }

        public int getSelectedItemIndex() {
            return mySelectedItemIndex;
        }

        /// <summary>
        /// The index must be valid for myAllItems; it is not range-checked here.
        /// </summary>
        public void setSelectedItemIndex(int index) {
            mySelectedItemIndex = index;
            myText = myAllItems[mySelectedItemIndex];
            myDropdownText.setTextAsIs(myText.String);
        }

        /// <summary>
        /// Index is a pool slot, offset by the first visible item.
        /// </summary>
        public Str getItem(int index) {
            return myAllItems[myFirstVisibleItemIndex + index];
        }

        /// <summary>
        /// The array and string overloads convert to List&lt;Str&gt; and pass it to the
        /// List&lt;Str&gt; overload.
        /// </summary>
        public void initialize(AutoArray<Str> allItems) {
            initialize(allItems.loadToList(new List<Str>()));
        }

        public void initialize(List<String> allItems) {
            List<Str> allItems2 = new List<Str>();
            for (int i = 0; i < allItems.Count; ++i) {
                allItems2.Add(Str.create(allItems[i]));
            }
            initialize(allItems2);
        }

        public void initialize(String[] allItems) {
            List<Str> allItems2 = new List<Str>();
            for (int i = 0; i < allItems.Length; ++i) {
                allItems2.Add(Str.create(allItems[i]));
            }
            initialize(allItems2);
        }

        public void initialize(Str[] allItems) {
            initialize(new List<Str>(allItems));
        }

        /// <summary>
        /// Resets scrolling and selection, redraws, and clears the label.
        /// </summary>
        public void initialize(List<Str> allItems) {
            myAllItems = allItems;
            myFirstVisibleItemIndex = 0;
            mySelectedItemIndex = -1;
            setupDropdownList();
            myText = Str.Empty;
            myDropdownText.setTextAsIs(myText.String);
        }

        public void setOnSelectItemDelegate(OnSelectItemDelegate selectItemDelegate) {
            mySelectItemDelegate = selectItemDelegate;
        }

        /// <summary>
        /// Without a background nothing happens. Showing always resets to the top and redraws, but
        /// activates and registers the background only while this control is active in the
        /// hierarchy.
        /// </summary>
        public void showList(bool isVisible) {
            if (myDropdownBack1 != null) {
                if (isVisible) {
                    if (isActiveDeeply()) {
                        myDropdownBack1.setActive(true);
                        myDropdownBack1.registerHoverCollider(myDropdownBack1.gameObject.GetOrCreate<BoxCollider>());
                        myDropdownBack1.registerForUpdates();
                    }
                    myFirstVisibleItemIndex = 0;
                    setupDropdownList();
                } else {
                    myDropdownBack1.setActive(false);
                    myDropdownBack1.clearHoverCollider();
                    myDropdownBack1.unRegisterForUpdates();
                }
            }
        }

        /// <summary>
        /// Only the window path and popup mode are saved; items and selection are not.
        /// </summary>
        public override void serialize(JsonSerializer serializer) {
            base.serialize(serializer);

            serializer.add("windowPath", myWindowPath.String);
            serializer.add("hideList", myIsHideList);
        }

        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate = false) {
            // The base is told not to create, so onCreated runs at most once, here, after the
            // window path has been restored. hideList defaults to true.
            base._unSerializeImpl(serializer, false);

            myWindowPath = serializer.getStr("windowPath");
            myIsHideList = serializer.getBool("hideList", true);

            if (callOnCreate) {
                onCreated();
            }
        }
        
        public void setOnSetupItemButtonDelegate(OnSetupItemButtonDelegate setupItemButtonDelegate) {
            mySetupItemButtonDelegate = setupItemButtonDelegate;
        }

        /// <summary>
        /// Does nothing before initialize. The slot showing the selected item is disabled: with
        /// selected 5 and first 3, slot 2 is disabled. Slots past the end of the list are hidden,
        /// and the others get their text in DropdownListText plus the slot number, followed by the
        /// setup delegate.
        /// </summary>
        private void setupDropdownList() {
            if (myAllItems == null) {
                return;
            }

            for (int i = 0; i < myDropdownListButtons.Count; ++i) {
                if (i == mySelectedItemIndex - myFirstVisibleItemIndex) {
                    myDropdownListButtons[i].setEnabled(false);
                } else {
                    myDropdownListButtons[i].setEnabled(true);
                }

                if (myFirstVisibleItemIndex + i >= myAllItems.Count) {
                    myDropdownListButtons[i].setActive(false);
                } else {
                    myDropdownListButtons[i].setTextAsIs("DropdownListText" + i, getItem(i).String);
                    myDropdownListButtons[i].setActive(true);
                    if (mySetupItemButtonDelegate != null) {
                        mySetupItemButtonDelegate(i, myDropdownListButtons[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Called after a selection made from the list or the wheel.
        /// </summary>
        public delegate void OnSelectItemDelegate();
        /// <summary>
        /// Receives the pool slot and its button after the slot's text is set.
        /// </summary>
        public delegate void OnSetupItemButtonDelegate(int index, NIButton button);
    }
}
