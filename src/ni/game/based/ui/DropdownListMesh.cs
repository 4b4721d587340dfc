/*
 * Implements a mesh-based dropdown. A label and a show-list button sit on a plane, and when
 * listSize is positive a fixed pool of item buttons with scroll-up and scroll-down buttons is
 * built underneath. The item list comes from initialize. myFirstVisibleItemIndex is the offset of
 * the window into myAllItems, and setupDropdownList maps pooled slot i to item offset+i. Selection
 * changes from clicks, the mouse wheel or setSelectedItem all go through setSelectedItemIndex,
 * which stores the chosen Str and updates the label. onCreated must run, directly or from
 * _unSerializeImpl, before the other methods, because it creates every child object they touch.
 */
using System.Collections.Generic;
using ni.algo.collection;
using ni.async;
using ni.events;
using ni.game.based.text;
using ni.io.file;
using ni.serialization;
using ni.ui;
using ni.utils.material;
using ni.utils.mesh;
using ni.utils.str;
using UnityEngine;

namespace ni.game.based.ui {
	/// <summary>
	/// Dropdown list object.
	/// Allow to choose one elem from few options.
	/// </summary>
	public class DropDownListMesh : DisplayObject {
		/// <summary>
		/// Called for each visible slot on every refresh; the int is the slot index within the
		/// pool, not the item index in the list.
		/// </summary>
		public delegate void OnSetupListItemDelegate(int index, NIButtonMesh button);

		[SerializeField]
		private Str buttonShowList;
		private NIButtonMesh myButtonShowList;

		[SerializeField]
		private Str buttonList;

		[SerializeField]
		private Str buttonScrollUp;
		private NIButtonMesh myButtonScrollUp;

		[SerializeField]
		private Str buttonScrollDown;
		private NIButtonMesh myButtonScrollDown;

		/// <summary>
		/// Number of pooled item buttons; when zero, onCreated builds no list panel and no scroll
		/// buttons.
		/// </summary>
		[SerializeField]
		private int listSize = 0;

		[SerializeField]
		private float componentWidth;

		[SerializeField]
		private BaseObject myList;

		/// <summary>
		/// Entries at the same index in these two lists form one slot, and each list gets listSize
		/// entries in onCreated.
		/// </summary>
		protected List<NIButtonMesh> myDropdownListButtons = new List<NIButtonMesh>();
		protected List<TextObjectTMP> myListButtonTexts = new List<TextObjectTMP>();

		private List<Str> myAllItems = null;
		private Str myText = Str.Empty;
		/// <summary>
		/// Absolute index into myAllItems; it is not relative to the visible window.
		/// </summary>
		private int mySelectedItemIndex;
		/// <summary>
		/// Item shown in slot 0; with 10 items and 5 slots, offset 3 shows items 3 through 7.
		/// </summary>
		private int myFirstVisibleItemIndex;

		[SerializeField]
		private Str fontStyle;
		private TextObjectTMP myDropdownText;

		[SerializeField]
		private bool isHideList = true;

		private VoidDelegate mySelectItemDelegate;
		private OnSetupListItemDelegate mySetupItemButtonDelegate;
		private IListenerHolder myClickEventListener;


		public DropDownListMesh() {
		}

		protected override void onCreated() {
			base.onCreated();

			myButtonShowList = createObject<NIButtonMesh>();
			myButtonShowList.name = "ButtonShowList";
			myButtonShowList.setMesh(buttonShowList);
			myButtonShowList.addListener((NIButtonBaseMesh btn) => {
				// In hide mode this toggles the list; otherwise it always reopens it, which also
				// resets the scroll offset to zero.
				showList(!isHideList || !myList.isActive());
			});
			myButtonShowList.setOnMouseWheelDelegate(onWheel);

			myDropdownText = createObject<TextObjectTMP>();
			myDropdownText.name = "DropdownText";
			myDropdownText.getRectTransform().SetWidth(1.0f);
			myDropdownText.Alignment = NITextAlignmentOptions.Left;
			myDropdownText.setFontStyle(fontStyle);
			setDropdownText("DropdownText");

			BaseObject mainBlock = createObject<BaseObject>();
			mainBlock.name = "MainBlock";
			// Receives half the component width and half the show button's height, matching the
			// half-size offsets used below to place children.
			mainBlock.createPlaneMesh(this.componentWidth / 2f, this.myButtonShowList.getSize().y / 2f);
			var renderer = mainBlock.GetComponent<MeshRenderer>();
			renderer.material.shader = MaterialUtils.shaderHSBA;

			addChild(mainBlock);
			// The label is inset 0.6 from the left edge, and the negative z offsets layer the
			// children in front of the plane.
			mainBlock.addChild(myDropdownText, new Vector3(0.6f - this.componentWidth / 2f, 0f, -0.01f));
			// Right-aligns the show button: its centre sits half its width inside the right edge.
			mainBlock.addChild(myButtonShowList, new Vector3((this.componentWidth - myButtonShowList.getSize().x) / 2, 0f, -0.02f));

			if (this.listSize > 0) {
				for(int i = 0; i < listSize; i++) {
					NIButtonMesh btnList = createObject<NIButtonMesh>();
					btnList.name = "ListButton" + i;
					btnList.setMesh(buttonList);
					// Stretches the button horizontally by componentWidth / button width; for
					// example, a width of 4 with a 2-wide button gives a scale of 2.
					btnList.transform.localScale = btnList.transform.localScale.SetX(componentWidth/btnList.getSize().x);
					// A per-iteration copy, so each closure keeps its own slot index instead of
					// the shared loop variable.
					int index = i;
					btnList.addListener((NIButtonBaseMesh btn) => {
						// The slot is turned into an item index using the offset at click time,
						// not the offset at creation.
						setSelectedItemIndex(myFirstVisibleItemIndex + index);
						if (isHideList) {
							showList(false);
						}
						else {
							// When the list stays open it is refreshed so that the newly selected
							// slot shows as disabled.
							setupDropdownList();
						}

						if (mySelectItemDelegate != null) {
							mySelectItemDelegate();
						}
					});
					myDropdownListButtons.Add(btnList);

					TextObjectTMP listText = createObject<TextObjectTMP>();
					listText.name = "ListText" + i;
					listText.getRectTransform().SetWidth(1.0f);
					listText.Alignment = NITextAlignmentOptions.Left;
					listText.setFontStyle(fontStyle);
					listText.setText("ListText" + i, string.Empty);
					myListButtonTexts.Add(listText);
				}

				myList = createObject<BaseObject>();
				myList.name = "List";
				// Half the panel height; for example, 5 slots with 0.4-high buttons give yy = 1.0
				// and a panel 2.0 tall.
				var yy = (this.listSize * myDropdownListButtons[0].getSize().y / 2f);
				myList.createPlaneMesh(this.componentWidth / 2f, yy);
				renderer = myList.GetComponent<MeshRenderer>();
				renderer.material.shader = MaterialUtils.shaderHSBA;

				// Centres the panel at -buttonHeight/2 - yy, so its top edge meets the bottom of
				// the show button.
				addChild(myList, new Vector3(0f, -myButtonShowList.getSize().y / 2f - yy, -0.01f));

				for(int i = 0; i < listSize; i++) {
					var listBtn = myDropdownListButtons[i];
					var txt = myListButtonTexts[i];

					// Centre of slot i: start at the top edge yy, go down i rows and then half a
					// row; with yy = 1 and 0.4 rows, slot 0 sits at 0.8 and slot 4 at -0.8.
					var yPos = yy - i * listBtn.getSize().y - listBtn.getSize().y / 2f;
					myList.addChild(listBtn, new Vector3(0f, yPos, -0.01f));
					myList.addChild(txt, new Vector3(0.6f - this.componentWidth / 2f, yPos, -0.02f));
				}

				myButtonScrollDown = createObject<NIButtonMesh>();
				myButtonScrollDown.name = "ButtonScrollDown";
				myButtonScrollDown.setMesh(buttonScrollDown);
				myButtonScrollDown.addListener((NIButtonBaseMesh btn) => {
					// The offset stops at Count minus the slot count; with 10 items and 5 slots it
					// goes no further than 5, which shows items 5 through 9.
					if (myFirstVisibleItemIndex < myAllItems.Count - myDropdownListButtons.Count) {
						this.myFirstVisibleItemIndex++;
						setupDropdownList();
					}
				});
				// Placed on the right edge over the bottom row, while the scroll-up button goes on
				// the top row.
				myList.addChild(myButtonScrollDown, new Vector3((this.componentWidth - this.myButtonScrollDown.getSize().x) / 2, -yy + this.myButtonScrollDown.getSize().y/2, -0.02f));

				myButtonScrollUp = createObject<NIButtonMesh>();
				myButtonScrollUp.name = "ButtonScrollUp";
				myButtonScrollUp.setMesh(buttonScrollUp);
				myButtonScrollUp.addListener((NIButtonBaseMesh btn) => {
					if (myFirstVisibleItemIndex > 0) {
						this.myFirstVisibleItemIndex--;
						setupDropdownList();
					}
				});
				myList.addChild(myButtonScrollUp, new Vector3((this.componentWidth - this.myButtonScrollDown.getSize().x) / 2, yy - this.myButtonScrollDown.getSize().y/2, -0.02f));
			}

			// Starts open only when isHideList is false.
			showList(!isHideList);

			// Outside-click closing applies only in hide mode.
			myClickEventListener = listenEvents((MouseClickEvent evt) => {
				if (!isHideList) return;
				if (Core.windowManager.hasCollision(myButtonShowList.getCollider(), out RaycastHit hitInfo)) { // данная функция нужна для того, что список закрывался при нажатии на кнопку открытия
					return;
				}

				// GetOrCreate gives the list a BoxCollider for hit testing, and a click that
				// misses it closes the list.
				if (!Core.windowManager.hasCollision(myList.gameObject.GetOrCreate<BoxCollider>(), out hitInfo)) {
					showList(false);
				}
			});
        }

        /// <summary>
        /// Passing true removes the outside-click listener and hides the show button so the list
        /// cannot be opened; passing false registers the listener again, but only if none exists,
        /// so repeated calls never stack listeners.
        /// </summary>
        public void setReadOnly(bool value = true) {
			if (value) {
				if (myClickEventListener != null) {
					myClickEventListener.unlisten();
					myClickEventListener = null;
				}
				myButtonShowList.setActive(false);
			}
			else {
				if(myClickEventListener == null) {
					myClickEventListener = listenEvents((MouseClickEvent evt) => {
						if (!isHideList) return;
						if (Core.windowManager.hasCollision(myButtonShowList.getCollider(), out RaycastHit hitInfo)) { // данная функция нужна для того, что список закрывался при нажатии на кнопку открытия
							return;
						}

						if (!Core.windowManager.hasCollision(myList.gameObject.GetOrCreate<BoxCollider>(), out hitInfo)) {
							showList(false);
						}
					});
				}
				myButtonShowList.setActive(true);
			}
		}

		/// <summary>
		/// A negative wheel value moves toward later items and a positive one toward earlier items.
		/// When DropDownListMeshSelectOnScroll is set, the selection moves, the select delegate
		/// fires and the window follows the selection; otherwise only an open list scrolls.
		/// </summary>
		private void onWheel(float mouseWheel) {
			if (mouseWheel < 0) {
				if (this.mySelectedItemIndex < this.myAllItems.Count - 1) {
					if (SystemConstants.DropDownListMeshSelectOnScroll == true) {
						this.setSelectedItemIndex(this.mySelectedItemIndex + 1);

						if(myList != null && myList.isActiveDeeply()) {
							// The window moves only when the selection steps one past the last
							// visible slot; with offset 2 and 5 slots, a selection reaching 7
							// raises the offset to 3.
							if (this.myFirstVisibleItemIndex < this.myAllItems.Count - this.myDropdownListButtons.Count &&
								this.mySelectedItemIndex == this.myFirstVisibleItemIndex + this.myDropdownListButtons.Count) {

								this.myFirstVisibleItemIndex++;
							}
							setupDropdownList();
						}

						if(mySelectItemDelegate != null) {
							mySelectItemDelegate();
						}
					}
					else if(myList != null && myList.isActiveDeeply()) {
						if (this.myFirstVisibleItemIndex < this.myAllItems.Count - this.myDropdownListButtons.Count) {
							this.myFirstVisibleItemIndex++;
						}
						setupDropdownList();
					}
				}
			}
			else if (mouseWheel > 0) {
				if(this.mySelectedItemIndex > 0) {
					if (SystemConstants.DropDownListMeshSelectOnScroll == true) {
						this.setSelectedItemIndex(this.mySelectedItemIndex - 1);

						if(myList != null && myList.isActiveDeeply()) {
							// This mirrors the downward case: the selection landing one slot above
							// the window lowers the offset by one.
							if (this.myFirstVisibleItemIndex > 0 && this.mySelectedItemIndex + 1 == this.myFirstVisibleItemIndex) {
								this.myFirstVisibleItemIndex--;
							}
							setupDropdownList();
						}

						if (mySelectItemDelegate != null) {
							mySelectItemDelegate();
						}
					}
					else if (myList != null && myList.isActiveDeeply()) {
						if (this.myFirstVisibleItemIndex > 0) {
							this.myFirstVisibleItemIndex--;
						}
						setupDropdownList();
					}
				}
			}
		}

		public void setDropdownText(string text) {
			myDropdownText.setTextAsIs(text);
			// The position is reset to the same left inset that onCreated uses.
			myDropdownText.transform.localPosition = new Vector3(0.6f - this.componentWidth / 2f, 0f, -0.01f);
		}

		public Str getSelectedItem() {
			return myText;
		}

		/// <summary>
		/// IndexOf matches on Str equality, and an item not in the list leaves everything
		/// unchanged.
		/// </summary>
		public void setSelectedItem(Str item) {
			int index = myAllItems.IndexOf(item);
			if (index > -1) {
				setSelectedItemIndex(index);

				// Puts the item in the top slot when a full page still fits below it; otherwise it
				// clamps to the last full page. For example, 10 items, 5 slots and index 8 give
				// offset 5, and fewer items than slots give 0.
				if(index < myAllItems.Count - myDropdownListButtons.Count) {
					myFirstVisibleItemIndex = index;
				}
				else {
					myFirstVisibleItemIndex = myAllItems.Count - myDropdownListButtons.Count;
					if (myFirstVisibleItemIndex < 0) {
						myFirstVisibleItemIndex = 0;
					}
				}

				setupDropdownList();
			}
		}

		public int getSelectedItemIndex() {
			return mySelectedItemIndex;
		}

		/// <summary>
		/// Index must be within myAllItems, or the list indexer throws; this neither refreshes the
		/// list nor fires the select delegate.
		/// </summary>
		public void setSelectedItemIndex(int index) {
			mySelectedItemIndex = index;
			myText = myAllItems[mySelectedItemIndex];
			setDropdownText(myText.String);
		}

		public Str getItem(int index) {
			return myAllItems[index];
		}

		public List<Str> getAllItems() {
			// Returns the stored list itself, which is the caller's list passed to initialize.
			return myAllItems;
		}

		public void initialize(List<string> allItems) {
			var items = new List<Str>();
			for(int i = 0; i < allItems.Count; i++) {
				items.Add(Str.create(allItems[i]));
			}
			initialize(items);
		}

		public void initialize(string[] allItems) {
			var items = new List<Str>();
			for(int i = 0; i < allItems.Length; i++) {
				items.Add(Str.create(allItems[i]));
			}
			initialize(items);
		}

		public void initialize(AutoArray<Str> allItems) {
			initialize(allItems.loadToList(new List<Str>()));
		}

		public void initialize(Str[] allItems) {
			initialize(new List<Str>(allItems));
		}

		public void initialize(List<Str> allItems) {
			// The list is kept by reference, so later changes the caller makes to it show up in
			// this dropdown.
			myAllItems = allItems;
			myFirstVisibleItemIndex = 0;
			mySelectedItemIndex = 0;
			setupDropdownList();

			// With an empty list, myText keeps its previous value, which is Str.Empty on first
			// use.
			if (myAllItems.Count > 0) {
				myText = getItem(mySelectedItemIndex);
			}
			setDropdownText(myText.String);
		}

		public void setOnSelectItemDelegate(VoidDelegate selectItemDelegate) {
			mySelectItemDelegate = selectItemDelegate;
		}

		/// <summary>
		/// Opening activates the panel only when this object is active in the hierarchy, but it
		/// always resets the window to the top; closing also drops the hover collider and update
		/// registration.
		/// </summary>
		public void showList(bool isVisible) {
			if(myList != null) {
				if (isVisible) {
					if (isActiveDeeply()) {
						myList.setActive(true);
						myList.registerHoverCollider(myList.gameObject.GetOrCreate<BoxCollider>());
						myList.registerForUpdates();
					}
					this.myFirstVisibleItemIndex = 0;
					setupDropdownList();
				}
				else {
					myList.setActive(false);
					myList.clearHoverCollider();
					myList.unRegisterForUpdates();
				}
			}
		}

		/// <summary>
		/// The keys "buttonForList" and "hideList" differ from the field names and must match the
		/// ones _unSerializeImpl reads.
		/// </summary>
		public override void serialize(JsonSerializer serializer) {
			base.serialize(serializer);

			serializer.add("buttonShowList", this.buttonShowList);
			serializer.add("buttonScrollUp", this.buttonScrollUp);
			serializer.add("buttonScrollDown", this.buttonScrollDown);
			serializer.add("fontStyle", this.fontStyle);
			serializer.add("buttonForList", this.buttonList);
			serializer.add("componentWidth", this.componentWidth);
			serializer.add("listSize", this.listSize);
			serializer.add("hideList", this.isHideList);
        }

        protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate) {
            // Base is called with false so that onCreated runs once, here, after this class's
            // fields are loaded; missing keys default to width 0.1, 5 slots and hide mode.
            base._unSerializeImpl(serializer, false);

            this.buttonShowList = serializer.getStr("buttonShowList");
            this.buttonScrollUp = serializer.getStr("buttonScrollUp");
            this.buttonScrollDown = serializer.getStr("buttonScrollDown");
            this.fontStyle = serializer.getStr("fontStyle");
			this.buttonList = serializer.getStr("buttonForList");
			this.componentWidth = serializer.getFloat("componentWidth", 0.1f);
			this.listSize = serializer.getInt("listSize", 5);
			this.isHideList = serializer.getBool("hideList", true);

            if (callOnCreate) {
                onCreated();
            }
        }

        // Архитектура list object_and_input не устраивает, для кастомного dropdown_list
        // нужно иметь возможность применить кастомные данные для каждой кнопки с items.
        // Даже выбор здесь может быть кастомным.
        public void setOnSetupItemButtonDelegate(OnSetupListItemDelegate setupListItemDelegate) {
			mySetupItemButtonDelegate = setupListItemDelegate;
		}

		/// <summary>
		/// Does nothing before initialize has supplied items.
		/// </summary>
		private void setupDropdownList() {
			if(this.myAllItems == null) {
				return;
			}

			for (int i = 0; i < this.myDropdownListButtons.Count; i++) {
				this.myDropdownListButtons[i].setOnMouseWheelDelegate(onWheel);
				// The slot holding the selected item is disabled; when the selection lies outside
				// the window, no slot matches and all slots stay enabled.
				if (i == this.mySelectedItemIndex - this.myFirstVisibleItemIndex) {
					this.myDropdownListButtons[i].setEnabled(false);
				}
				else {
					this.myDropdownListButtons[i].setEnabled(true);
				}

				// Slots past the end of the list are hidden; with 3 items and 5 slots, slots 3 and
				// 4 disappear.
				if (this.myFirstVisibleItemIndex + i >= myAllItems.Count) {
					this.myDropdownListButtons[i].setActive(false);
					this.myListButtonTexts[i].setActive(false);
				}
				else {
					this.myDropdownListButtons[i].setActive(true);
					this.myListButtonTexts[i].setTextAsIs(getItem(this.myFirstVisibleItemIndex + i).String);
					this.myListButtonTexts[i].setActive(true);
					// The text keeps the left inset and takes its y from its slot's button.
					this.myListButtonTexts[i].transform.localPosition = new Vector3(0.6f - this.componentWidth / 2f, this.myDropdownListButtons[i].transform.localPosition.y, -0.02f);


					if (mySetupItemButtonDelegate != null) {
						mySetupItemButtonDelegate(i, this.myDropdownListButtons[i]);
					}
				}
            }
        }
    }
}
