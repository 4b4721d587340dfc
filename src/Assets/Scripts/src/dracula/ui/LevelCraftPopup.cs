/*
 * Shows a popup listing the craft recipes of one type, one recipe per numbered slot of child
 * objects found by name on creation. A ShowCraftPopupEvent fills the slots and shows the popup at
 * the event's y, unless it repeats the recipe type already shown, in which case it hides the
 * popup. Any left click while the popup is visible queues a hide job 300 later, and only one such
 * job is pending at a time. Showing pauses game time. Hiding resumes it unless a tutorial is
 * active, hides the tooltip that all instances share, and fires HideCraftPopupEvent.
 */
using System.Collections.Generic;
using ni.@async;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.logic;
using ni.game.logic.craft;
using ni.screen;
using ni.ui;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;
namespace dracula.ui
{
	public class LevelCraftPopup : UIWindowBase
	{
		private static readonly Str strDataWindows_BonusButtonInfoPopup = Str.create("Data/Windows/BonusButtonInfoPopup");

		/// <summary>
		/// Message keys for the tooltip of a disabled craft button: the first when the level does
		/// not need the recipe, the second when the recipe cannot be completed.
		/// </summary>
		private static readonly Str strTextCraftNotNeeded = Str.create("%craft_popup_not_needed%");

		private static readonly Str strTextCraftNeedResources = Str.create("%craft_popup_need_resources%");

		/// <summary>
		/// The slot lists below are parallel and indexed by slot number; onCreated adds to all
		/// eight together, so they always have the same length.
		/// </summary>
		private List<TextObjectTMP> myTextLabels;

		private List<MeshAnimatorObject> myCraftItemIcons;

		private List<MeshAnimatorObject> myCostItemIcons0;

		private List<TextObjectTMP> myCostValues0;

		private List<MeshAnimatorObject> myCostItemIcons1;

		private List<MeshAnimatorObject> myCraftBlock;

		private List<TextObjectTMP> myCostValues1;

		private List<CompleteCraftButton> myCompleteCraftButtons;

		/// <summary>
		/// Pending delayed-hide job, null when none is queued.
		/// </summary>
		private FunctionJob myCloseJob = null;

		/// <summary>
		/// Normal cost font styles, read from slot 0 so they can be restored after the red shortage
		/// style was applied.
		/// </summary>
		private string myResFontStyle0;

		private string myResFontStyle1;

		private string myNotEnoughResourceFontStyle = "BipsNormalRed26_UnderlayDarkRed";

		/// <summary>
		/// Recipe type currently shown, or null after _hide; it lets a repeated show request act as
		/// a toggle.
		/// </summary>
		private Str myLastCraftRecipeType = null;

		/// <summary>
		/// Static, so the first instance opens the tooltip window and every later instance reuses
		/// it.
		/// </summary>
		private static BonusButtonInfoPopup myCraftButtonTooltip = null;

		public LevelCraftPopup()
		{
		}

		protected override void onCreated()
		{
			base.onCreated();
			myTextLabels = new List<TextObjectTMP>();
			myCraftItemIcons = new List<MeshAnimatorObject>();
			myCostItemIcons0 = new List<MeshAnimatorObject>();
			myCostValues0 = new List<TextObjectTMP>();
			myCostItemIcons1 = new List<MeshAnimatorObject>();
			myCraftBlock = new List<MeshAnimatorObject>();
			myCostValues1 = new List<TextObjectTMP>();
			myCompleteCraftButtons = new List<CompleteCraftButton>();
			// Probes slot i and stops at the first index missing any of its eight children; with
			// slots 0 to 2 complete and slot 3 lacking one child, three slots are used.
			for (int i = 0; true; i++)
			{
				MeshAnimatorObject childByName = getChildByName<MeshAnimatorObject>("CraftBlock" + i);
				TextObjectTMP childByName2 = getChildByName<TextObjectTMP>("TextLabel" + i);
				MeshAnimatorObject childByName3 = getChildByName<MeshAnimatorObject>("CraftItemIcon" + i);
				MeshAnimatorObject childByName4 = getChildByName<MeshAnimatorObject>("CostItemIcon" + i + "0");
				MeshAnimatorObject childByName5 = getChildByName<MeshAnimatorObject>("CostItemIcon" + i + "1");
				TextObjectTMP childByName6 = getChildByName<TextObjectTMP>("CostValue" + i + "0");
				TextObjectTMP childByName7 = getChildByName<TextObjectTMP>("CostValue" + i + "1");
				CompleteCraftButton childByName8 = getChildByName<CompleteCraftButton>("CompleteCraftButton" + i);
				if (childByName2 != null && childByName3 != null && childByName4 != null && childByName5 != null && childByName6 != null && childByName7 != null && childByName8 != null && childByName != null)
				{
					myCraftBlock.Add(childByName);
					myTextLabels.Add(childByName2);
					myCraftItemIcons.Add(childByName3);
					myCostItemIcons0.Add(childByName4);
					myCostItemIcons1.Add(childByName5);
					myCostValues0.Add(childByName6);
					myCostValues1.Add(childByName7);
					myCompleteCraftButtons.Add(childByName8);
					continue;
				}
				break;
			}
			// With zero slots, index 0 would throw, so the base styles are read only when a slot
			// exists.
			if (myCostValues0.Count > 0)
			{
				myResFontStyle0 = myCostValues0[0].getFontStyle().String;
				myResFontStyle1 = myCostValues1[0].getFontStyle().String;
			}
			listenEvents<ShowCraftPopupEvent>(delegate(ShowCraftPopupEvent evt)
			{
				// This is an identity check, so only the same Str object as the last shown type
				// hides the popup.
				if (myLastCraftRecipeType != null && ReferenceEquals(myLastCraftRecipeType, evt.craftRecipeType))
				{
					_hide();
				}
				else
				{
					// Cancels a hide queued by an earlier click so it cannot close the popup that
					// is about to be shown.
					cancelHideLevelCraftPopupJob();
					initialize(evt.craftRecipeType);
					base.transform.position = base.transform.position.SetY(evt.y);
					// If the popup is already visible, it is hidden and then shown again, so
					// switching between recipe types goes through a full show.
					if (isActiveDeeply())
					{
						hideNow();
					}
					showNow();
					ni.tween.ITween tween = ni.tween.TweenEffects.zoomEffect(getGameObject(), false);
					// Rewinding before the tween is added makes the zoom play from its start each
					// time.
					tween.rewind();
					ni.tween.TweenEngine.addTween(tween);
					myLastCraftRecipeType = evt.craftRecipeType;
				}
			}
			);
			listenEvents<MouseClickEvent>(delegate(MouseClickEvent evt)
			{
				if (evt.isLeftButtonClick && myCloseJob == null && isActiveDeeply())
				{
					myCloseJob = ni.Core.jobProcessor.queueJob(300, delegate
					{
						_hide();
					}, "HideLevelCraftPopupJob");
				}
			});
			setPosition();
			// Only the first instance opens and offsets the tooltip; the destroy handler below
			// hides it, because the tooltip outlives this window.
			if (myCraftButtonTooltip == null)
			{
				myCraftButtonTooltip = ni.Core.windowManager.openWindow<BonusButtonInfoPopup>(strDataWindows_BonusButtonInfoPopup, WindowType.Tooltip);
				myCraftButtonTooltip.offsetX = -3f;
				myCraftButtonTooltip.offsetY = -0.6f;
				ni.Core.park(myCraftButtonTooltip.transform);
			}
			myCraftButtonTooltip.hidePopup(true);
			addDestroyHandler(delegate
			{
				myCraftButtonTooltip.hidePopup(true);
			});
		}

		/// <summary>
		/// Clearing the last type means the next show request opens the popup for any type.
		/// </summary>
		private void _hide()
		{
			cancelHideLevelCraftPopupJob();
			myLastCraftRecipeType = null;
			for (int i = 0; i < myCompleteCraftButtons.Count; i++)
			{
				myCompleteCraftButtons[i].stopBlinking();
			}
			hideNow();
		}

		public void cancelHideLevelCraftPopupJob()
		{
			if (myCloseJob != null)
			{
				ni.Core.jobProcessor.cancelJob(myCloseJob);
				myCloseJob = null;
			}
		}

		protected override void onShow()
		{
			ni.time.TimeManager.setPause(true);
		}

		protected override void onHide()
		{
			// While the tutorial flag is positive, the pause is left in place.
			if (TypeConvert.asInt(ni.Core.logicManager.getVariableValue(SystemStrings.str_IsTutorialActive)) <= 0)
			{
				ni.time.TimeManager.setPause(false);
			}
			for (int i = 0; i < myCompleteCraftButtons.Count; i++)
			{
				// initialize adds hover delegates through addPopupToCraftButton on every show, and
				// clearing them here stops them from piling up.
				myCompleteCraftButtons[i].clearOnHoverEnterDelegate();
				myCompleteCraftButtons[i].clearOnHoverLeaveDelegate();
			}
			myCraftButtonTooltip.hidePopup(true);
			ni.Core.eventRouter.fireEvent(new HideCraftPopupEvent());
		}

		protected override void onChangeScreenSize(ChangeScreenSizeEvent evt)
		{
			base.onChangeScreenSize(evt);
			setPosition();
		}

		public void setPosition()
		{
			// The x position is taken from the right edge of the 21:9 camera area, minus half the
			// window width, minus a margin of 1.2; with a max X of 10 and a width of 4 this gives
			// 6.8. The fixed y of 2 is replaced by the event's y when the popup is shown.
			base.transform.position = new UnityEngine.Vector3(ni.camera.CameraUtils.getMaxX21x9() - getWindowSize().x / 2f - 1.2f, 2f, base.transform.position.z);
		}

		/// <summary>
		/// Recipes fill slots in order, but only those available at the current level. num is the
		/// next free slot and is kept apart from i, so skipped recipes leave no gaps: with A
		/// available, B unavailable and C available, A goes in slot 0 and C in slot 1.
		/// </summary>
		public void initialize(Str craftRecipeType)
		{
			List<CraftRecipe> craftRecipesByType = ni.Core.gameObjectDescriptorManager.getCraftRecipesByType(craftRecipeType);
			DraculaLevel levelObject = LevelObject.getLevelObject() as DraculaLevel;
			// With no recipes, slot 0 is hidden and the method returns early.
			if (craftRecipesByType == null || craftRecipesByType.Count == 0)
			{
				myCraftBlock[0].setActive(false);
				return;
			}
			int num = 0;
			for (int i = 0; i < craftRecipesByType.Count; i++)
			{
				// Because num never exceeds i, checking i keeps num in range; recipes beyond the
				// slot count are skipped.
				if (i >= myCraftBlock.Count)
				{
					continue;
				}
				CraftRecipe recipe = craftRecipesByType[i];
				if (!recipe.isAvailable(levelObject.getLevelNum()))
				{
					continue;
				}
				myCraftBlock[num].setActive(true);
				// The recipe name, wrapped in percent signs, is used as a text key.
				myTextLabels[num].setText("%" + recipe.getName() + "%", string.Empty);
				// Only the first product is shown, and only the first two cost entries, in columns
				// 0 and 1.
				CalcVarBase calcVarBase = recipe.getCraftProduct()[0];
				myCraftItemIcons[num].setMesh(calcVarBase.getName());
				List<CalcVarBase> craftCost = recipe.getCraftCost();
				Str str = craftCost[0].getName();
				myCostItemIcons0[num].setMesh(ni.Core.getBootManager().getGameDataModel().getResource(str).getIcon());
				// The cost turns red when the player's current value is below the cost; having 40
				// against a cost of 50 gives red.
				if (TypeConvert.asFloat(ni.Core.logicManager.getVariable(str).getValue()) < TypeConvert.asFloat(craftCost[0].getValue()))
				{
					myCostValues0[num].setFontStyle(Str.create(myNotEnoughResourceFontStyle));
				}
				else
				{
					myCostValues0[num].setFontStyle(Str.create(myResFontStyle0));
				}
				// When digit grouping is on, the amount is formatted with the locale's grouping
				// symbol; otherwise the raw value is printed.
				myCostValues0[num].setTextAsIs(SystemConstants.UseDigitGrouping ? StringUtils.formatNumber(TypeConvert.asInt(craftCost[0].getValue()), ni.Core.locale.get(DraculaStrings.str_digitGroupingSymbolKey)) : craftCost[0].getValue().ToString());
				Str str2 = craftCost[1].getName();
				myCostItemIcons1[num].setMesh(ni.Core.getBootManager().getGameDataModel().getResource(str2).getIcon());
				if (TypeConvert.asFloat(ni.Core.logicManager.getVariable(str2).getValue()) < TypeConvert.asFloat(craftCost[1].getValue()))
				{
					myCostValues1[num].setFontStyle(Str.create(myNotEnoughResourceFontStyle));
				}
				else
				{
					myCostValues1[num].setFontStyle(Str.create(myResFontStyle1));
				}
				myCostValues1[num].setTextAsIs(SystemConstants.UseDigitGrouping ? StringUtils.formatNumber(TypeConvert.asInt(craftCost[1].getValue()), ni.Core.locale.get(DraculaStrings.str_digitGroupingSymbolKey)) : craftCost[1].getValue().ToString());
				// Slots are reused across recipes and shows, so click listeners added earlier are
				// removed first.
				myCompleteCraftButtons[num].removeAllListeners();
				// The checks run in priority order: a recipe the level doesn't need, then one that
				// can't be completed, then an enabled button. Only the disabled cases get a
				// tooltip message.
				if (!levelObject.isRecipeNeeded(recipe))
				{
					myCompleteCraftButtons[num].setEnabled(false);
					addPopupToCraftButton(num, strTextCraftNotNeeded);
				}
				else if (!recipe.canBeCompletedCraft())
				{
					myCompleteCraftButtons[num].setEnabled(false);
					addPopupToCraftButton(num, strTextCraftNeedResources);
				}
				else
				{
					myCompleteCraftButtons[num].setEnabled(true);
					// A click completes the craft, disables every button until the next
					// initialize, and lowers the level's requirement for that recipe.
					myCompleteCraftButtons[num].addListener(delegate
					{
						recipe.completeCraft();
						lockAllCompleteCraftButtons();
						levelObject.reduceRecipeRequirement(recipe);
					});
					// startBlinking only runs on an enabled button, so this must come after
					// setEnabled(true).
					if (levelObject.isTimeToUseCraftRecipe(recipe))
					{
						myCompleteCraftButtons[num].startBlinking();
					}
					else
					{
						myCompleteCraftButtons[num].stopBlinking();
					}
				}
				num++;
			}
			// Slots left over after the last available recipe are hidden.
			for (; num < myCraftBlock.Count; num++)
			{
				myCraftBlock[num].setActive(false);
			}
		}

		private void lockAllCompleteCraftButtons()
		{
			for (int i = 0; i < myCompleteCraftButtons.Count; i++)
			{
				myCompleteCraftButtons[i].setEnabled(false);
			}
		}

		private void addPopupToCraftButton(int index, Str message)
		{
			// The index and message are captured, so the tooltip shows this slot's text at this
			// button's position.
			myCompleteCraftButtons[index].addOnHoverEnterDelegate(delegate
			{
				myCraftButtonTooltip.setTexts(message.String);
				myCraftButtonTooltip.showPopup(myCompleteCraftButtons[index].transform.position);
			});
			myCompleteCraftButtons[index].addOnHoverLeaveDelegate(delegate
			{
				myCraftButtonTooltip.hidePopup(false);
			});
		}
	}
}
