/*
 * Runs the level HUD. On creation it pre-builds ten floating resource-count labels for each
 * resource variable, builds the status, tasks and craft panels and the border, and opens the craft
 * and info popups already hidden and parked. initialize() then lays the panels out against the
 * camera bounds, places the worker tooltip over the first worker base, and subscribes to resource
 * add and remove events so that labels float up from the event position. The gameplay listeners
 * and tweens are collected in lists created in onCreated, so onCreated must run before initialize.
 * On level unload those lists are torn down and any label still in flight goes back to its pool.
 */
using System.Collections.Generic;
using UnityEngine;
using ni;
using ni.utils.str;
using ni.ui;
using ni.events;
using ni.locale;
using ni.time;
using ni.tween;
using ni.tween.ease;
using ni.manuscript.expressions.functions;
using ni.game.based;
using ni.game.based.ui;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.game.logic.features;
using ni.@async;
using System.Collections.Generic;
using ni.utils.calc;
using ni.ui;
using ni.events;
using ni.camera;
using ni.screen;
using ni.locale;
using ni.tween;
using ni.utils.str;
using ni.time;
using ni.game.logic.workqueue;
using ni.utils.math;
using ni.utils.str;
using ni.manuscript.expressions.functions;
using ni.tween;
using ni.game.based;

namespace dracula.ui
{
	public class LevelMainUIWindow : UIWindowBase
	{
		/// <summary>
		/// Variable group queried in onCreated to find the resources whose labels are pooled up
		/// front.
		/// </summary>
		private static readonly Str strResource = Str.create("resource");
		/// <summary>
		/// Current HUD visibility; toggleShowUI flips it, and showUI combines it with
		/// myIsBorderEnabled for the border.
		/// </summary>
		private bool myShowUI = true;
		private LevelStatusPanel myLevelStatusPanel;
		private LevelTasksPanel myLevelTasksPanel;
		private LevelCraftPanel myLevelCraftPanel;
		private LevelCraftPopup myLevelCraftPopup;
		private LevelInfoPopup myLevelInfoPopup;
		private LevelBorder myLevelBorder;
		/// <summary>
		/// Set by setupLevelBorder from the camera width; the border is shown only when this and
		/// myShowUI are both true.
		/// </summary>
		private bool myIsBorderEnabled;
		private WorkerIconsTooltip myWorkerIconsTooltip;
		/// <summary>
		/// Filled by initialize and emptied on level unload, so each initialize for a new level
		/// starts from an empty list.
		/// </summary>
		private List<IListenerHolder> myGameplayListeners;
		/// <summary>
		/// Fade tweens started by the flying-label jobs, kept so unload can remove them before they
		/// finish.
		/// </summary>
		private List<ITween> myGameplayTweens;
		private BaseObject myFlyingResourcesHolder;
		/// <summary>
		/// Labels taken from a pool and not yet returned; unload walks this set to return labels
		/// whose tween never completed.
		/// </summary>
		private HashSet<FlyingResourceCountWindow> myBusyFlyingResources = new HashSet<FlyingResourceCountWindow>();

		private static readonly Str strLevelStatusPanelPath = Str.create("Data/Windows/LevelStatusPanel");
		private static readonly Str strLevelTasksPanelPath = Str.create("Data/Windows/LevelTasksPanel");
		private static readonly Str strLevelCraftPanelPath = Str.create("Data/Windows/LevelCraftPanel");
		private static readonly Str strLevelBorderPath = Str.create("Data/Windows/LevelBorder");

		/// <summary>
		/// Needs the controls from onCreated. The layout runs before the panels' own initialize,
		/// and the listeners registered here go into myGameplayListeners so the unload handler can
		/// drop them.
		/// </summary>
		public void initialize()
		{
			setLevelStatusPanelPosition();
			setLevelTasksPanelPosition();
			setLevelCraftPanelPosition();
			setupLevelBorder();

			if (myLevelTasksPanel != null)
			{
				myLevelTasksPanel.initialize();
			}
			if (myLevelStatusPanel != null)
			{
				myLevelStatusPanel.initialize();
			}

			// Fetched lazily once and then reused for every later level.
			if (myWorkerIconsTooltip == null)
				myWorkerIconsTooltip = WorkerIconsTooltip.getWorkerIconsTooltip();

			List<WorkerBaseFeature> workerBases = UnitWorkQueue.getWorkerBases(SystemStrings.str_worker);
			// Only the first worker base gets the tooltip. It sits 0.58 above that base, with z
			// set 90 below the grid layer's z, and its count follows later amount events.
			if (workerBases != null && workerBases.Count > 0)
			{
				Vector3 feuturePos = workerBases[0].myWorkerBaseEntity.getComponent<ni.ee.components.TransformComponent>(ni.ee.components.TransformComponent.index).myTransform.position;
				LevelObject level = LevelObject.getLevelObject();
				myWorkerIconsTooltip.transform.position = new Vector3(feuturePos.x, feuturePos.y + 0.58f, level.getGridLayer().transform.position.z - 90f);
				myWorkerIconsTooltip.setWorkersAmount(UnitWorkQueue.getWorkersAtBaseCount(SystemStrings.str_worker));
				myWorkerIconsTooltip.setActive(true);
				myGameplayListeners.Add(Core.eventRouter.registerListener<WorkersAmountAtBaseChangedEvent>((WorkersAmountAtBaseChangedEvent evt) =>
				{
					// The event fires for every role, so other roles' counts must not overwrite
					// the worker figure.
					if (evt.ROLE == SystemStrings.str_worker)
					{
						myWorkerIconsTooltip.setWorkersAmount(evt.AMOUNT);
					}
				}, false));
			}
			else
			{
				myWorkerIconsTooltip.setActive(false);
			}

			// Added resources show with a "+" prefix and removed ones with "-", both at the
			// event's position.
			myGameplayListeners.Add(Core.eventRouter.registerListener<ResourcesAddedEvent>((ResourcesAddedEvent evt) =>
			{
				createFlyingResources(evt.RESOURCES, evt.POSITION, "+");
			}, false));

			myGameplayListeners.Add(Core.eventRouter.registerListener<ResourcesRemovedEvent>((ResourcesRemovedEvent evt) =>
			{
				createFlyingResources(evt.RESOURCES, evt.POSITION, "-");
			}, false));
		}

		/// <summary>
		/// Each resource takes a pooled label, hidden until its job fires. Jobs are staggered by
		/// 300 times the index, so the third resource starts at 600. The z also subtracts the
		/// label's zIndex to layer labels that overlap. When the job fires it shows the label at
		/// full alpha and chains a 0.8 move one unit up with a tween whose value is written to
		/// alpha. Tween completion hands the label back to its pool.
		/// </summary>
		private void createFlyingResources(List<CalcVarBase> resources, Vector3 targetPosition, string textPrefix)
		{
			LevelObject level = LevelObject.getLevelObject();
			for (int i = 0; i < resources.Count; i++)
			{
				CalcVarBase resource = resources[i];
				FlyingResourceCountWindow tooltip = getFlyingResourceWindow(resource);
				// The text is the prefix joined to the value formatted by formatAsInt.
				tooltip.setResourceCount(textPrefix + StringUtils.formatAsInt(resource.getValue()));
				tooltip.transform.position = new Vector3(targetPosition.x, targetPosition.y, level.getGridLayer().transform.position.z - 90f - tooltip.zIndex);
				tooltip.setActive(false);
				Core.gameplayProcessor.queueJob(300 * i, new JobDelegate(() =>
				{
					tooltip.setActive(true);
					tooltip.setAlpha(1f);
					ITween effect1 = new TweenChain(new Tween[]{
						TweenEffects.moveEffect(tooltip.getGameObject(), tooltip.transform.position.SetY(targetPosition.y + 1f), true, 0.8f),
						new Tween(0.25f, 1f, 0f, EaseLinear.easeNone, (object value) =>
						{
							float alpha = (float) value;
							tooltip.setAlpha(alpha);
						}, false)}, true);
					effect1.setTweenCompletedDelegate(delegate
					{
						freeFlyingResourceWindow(resource.getName(), tooltip);
					});
					myGameplayTweens.Add(effect1);
					TweenEngine.addTween(effect1);
				}), "FlyingResourceCountJob", false);
			}

		}

		/// <summary>
		/// If the lookup yields null, a new stack is stored under that name. Callers therefore
		/// always get a stack, shared by every label of that resource.
		/// </summary>
		private Stack<FlyingResourceCountWindow> getFlyingResourcePool(Str resName)
		{
			Stack<FlyingResourceCountWindow> pool = FlyingResourceCountWindow.flyingResPool[resName];
			if (pool == null)
			{
				pool = new Stack<FlyingResourceCountWindow>();
				FlyingResourceCountWindow.flyingResPool[resName] = pool;
			}
			return pool;
		}

		/// <summary>
		/// New labels start inactive with count "0", the icon from the game data model, and the
		/// parked holder as parent.
		/// </summary>
		private FlyingResourceCountWindow createFlyingResourceWindow(CalcVarBase resource)
		{
			FlyingResourceCountWindow tooltip = BaseObject.createObject<FlyingResourceCountWindow>(null, true);
			tooltip.setResourceName(resource.getName());
			tooltip.setResourceIcon(Core.getBootManager().getGameDataModel().getResource(resource.getName()).getIcon());
			tooltip.setResourceCount("0");
			tooltip.setActive(false);
			myFlyingResourcesHolder.addChild(tooltip, default(Vector3));
			return tooltip;
		}

		/// <summary>
		/// Pools grow on demand. With an empty stack a fresh label is built, and either way the
		/// label is marked busy until freed.
		/// </summary>
		private FlyingResourceCountWindow getFlyingResourceWindow(CalcVarBase resource)
		{
			Stack<FlyingResourceCountWindow> pool = getFlyingResourcePool(resource.getName());
			FlyingResourceCountWindow tooltip;
			if (pool.Count == 0)
			{
				tooltip = createFlyingResourceWindow(resource);
			}
			else
			{
				tooltip = pool.Pop();
			}
			myBusyFlyingResources.Add(tooltip);
			return tooltip;
		}

		/// <summary>
		/// Deactivates the label before pushing it, so a pooled label is never visible.
		/// </summary>
		private void freeFlyingResourceWindow(Str resourceName, FlyingResourceCountWindow window)
		{
			Stack<FlyingResourceCountWindow> pool = getFlyingResourcePool(resourceName);
			window.setActive(false);
			pool.Push(window);
			myBusyFlyingResources.Remove(window);
		}

		/// <summary>
		/// Builds everything once per window: the label pools, the child panels, the popups and the
		/// level-lifetime listeners.
		/// </summary>
		protected override void onCreated()
		{
			base.onCreated();

			myFlyingResourcesHolder = BaseObject.createObject<BaseObject>(null, true);
			myFlyingResourcesHolder.name = "FlyingResourcesHolder";
			Core.park(myFlyingResourcesHolder.transform);

			List<CalcVarBase> resources = Core.logicManager.getVariables(strResource);
			for (int i = 0; i < resources.Count; i++)
			{
				CalcVarBase resource = resources[i];
				Stack<FlyingResourceCountWindow> pool = getFlyingResourcePool(resource.getName());
				// Ten labels per resource are pre-built; getFlyingResourceWindow creates more when
				// a burst exceeds that.
				for (int j = 0; j < 10; j++)
				{
					FlyingResourceCountWindow tooltip = createFlyingResourceWindow(resource);
					pool.Push(tooltip);
				}
			}

			myLevelStatusPanel = Core.windowManager.createAsControl<LevelStatusPanel>("LevelStatusPanel");
			myLevelStatusPanel.loadFromFile(strLevelStatusPanelPath);
			addChild(myLevelStatusPanel);

			myLevelTasksPanel = Core.windowManager.createAsControl<LevelTasksPanel>("LevelTasksPanel");
			myLevelTasksPanel.loadFromFile(strLevelTasksPanelPath);
			addChild(myLevelTasksPanel);

			myLevelCraftPanel = Core.windowManager.createAsControl<LevelCraftPanel>("LevelCraftPanel");
			myLevelCraftPanel.loadFromFile(strLevelCraftPanelPath);
			addChild(myLevelCraftPanel);

			myLevelBorder = Core.windowManager.createAsControl<LevelBorder>("LevelBorder");
			myLevelBorder.loadFromFile(strLevelBorderPath);
			addChild(myLevelBorder);

			// Both popups are opened and then hidden and parked at once, so later calls only need
			// to show them.
			myLevelCraftPopup = Core.windowManager.openWindow<LevelCraftPopup>(Str.create("Data/Windows/LevelCraftPopup"), WindowType.Popup);
			myLevelCraftPopup.hideNow();
			Core.park(myLevelCraftPopup.transform);

			myLevelInfoPopup = Core.windowManager.openWindow<LevelInfoPopup>(Str.create("Data/Windows/LevelInfoPopup"), WindowType.Tooltip);
			myLevelInfoPopup.hideNow();
			Core.park(myLevelInfoPopup.transform);

			// Every pause change forwards the suppress flag, but popups are hidden only on
			// pausing.
			listenEvents<GameplayPauseEvent>((GameplayPauseEvent evt) =>
			{
				Core.eventRouter.fireEvent<ni.ui.SuppressLevelPopupsEvent>(new ni.ui.SuppressLevelPopupsEvent(evt.myPaused));
				if (evt.myPaused)
				{
					Core.eventRouter.fireEvent<ni.ui.HideAllPopupsEvent>(new ni.ui.HideAllPopupsEvent());
				}
			});

			// These lists must exist before initialize adds to them.
			myGameplayListeners = new List<IListenerHolder>();
			myGameplayTweens = new List<ITween>();
			listenEvents<LevelUnLoadedEvent>((LevelUnLoadedEvent evt) =>
			{
				// freeFlyingResourceWindow removes from myBusyFlyingResources, so looping over the
				// set directly while freeing would break its enumerator; a copy is taken first.
				List<FlyingResourceCountWindow> listenersCopy = new List<FlyingResourceCountWindow>();
				using (IEnumerator<FlyingResourceCountWindow> it = myBusyFlyingResources.GetEnumerator())
				{
					while (it.MoveNext())
					{
						listenersCopy.Add(it.Current);
					}
				}
				for (int i = 0; i < listenersCopy.Count; i++)
				{
					FlyingResourceCountWindow res = listenersCopy[i];
					freeFlyingResourceWindow(res.getResourceName(), res);
				}
				myBusyFlyingResources.Clear();

				// Null entries are skipped when unlistening.
				for (int i = 0; i < myGameplayListeners.Count; i++)
				{
					if (myGameplayListeners[i] != null)
					{
						myGameplayListeners[i].unlisten();
					}
				}
				myGameplayListeners.Clear();
				for (int i = 0; i < myGameplayTweens.Count; i++)
				{
					if (myGameplayTweens[i] != null)
					{
						TweenEngine.removeTween(myGameplayTweens[i]);
					}
				}
				myGameplayTweens.Clear();
				WorkerIconsTooltip.getWorkerIconsTooltip().hideNow();
			});

			// Pre-grows the progress-bar pool by ten under that name.
			ProgressBarControl.growPool(10, "UnitWorkProgressBarControl");
		}

		public void toggleShowUI()
		{
			showUI(!myShowUI);
		}

		/// <summary>
		/// Showing registers this window as HUD. Hiding also hides the info popup and removes the
		/// window from the manager.
		/// </summary>
		public void showUI(bool isShow)
		{
			myShowUI = isShow;
			if (isShow)
			{
				Core.windowManager.addWindow(this, WindowType.HUD);
			}
			else
			{
				myLevelInfoPopup.hidePopup(true);
				Core.windowManager.removeWindow(this);
			}

			if (myLevelBorder != null)
			{
				myLevelBorder.setActive(myShowUI && myIsBorderEnabled);
			}

			setActive(isShow);
		}

		/// <summary>
		/// Pins the panel to the top edge, using max Y minus half the panel height, truncated to
		/// two digits. With max Y 5 and height 1.5 it lands at 4.25.
		/// </summary>
		private void setLevelStatusPanelPosition()
		{
			if (myLevelStatusPanel != null)
			{
				Vector3 position = myLevelStatusPanel.gameObject.transform.localPosition;
				myLevelStatusPanel.gameObject.transform.localPosition = new Vector3(0, (NIMathUtils.truncate2digits(CameraUtils.getMaxY() - myLevelStatusPanel.getWindowSize().y / 2)), position.z);
			}
		}

		/// <summary>
		/// Pins the panel to the bottom edge with min Y plus half the height. With min Y -5 and
		/// height 2 it lands at -4.
		/// </summary>
		private void setLevelTasksPanelPosition()
		{
			if (myLevelTasksPanel != null)
			{
				Vector3 position = myLevelTasksPanel.gameObject.transform.localPosition;
				myLevelTasksPanel.gameObject.transform.localPosition = new Vector3(0, (NIMathUtils.truncate2digits(CameraUtils.getMinY() + myLevelTasksPanel.getWindowSize().y / 2)), position.z);
			}
		}

		/// <summary>
		/// Places the panel at the camera's getMaxX21x9 value on x and centres it on y.
		/// </summary>
		private void setLevelCraftPanelPosition()
		{
			if (myLevelCraftPanel != null)
			{
				Vector3 position = myLevelCraftPanel.gameObject.transform.localPosition;
				myLevelCraftPanel.gameObject.transform.localPosition = new Vector3(CameraUtils.getMaxX21x9(), 0, position.z);
			}
		}

		private void setupLevelBorder()
		{
			if (myLevelBorder != null)
			{
				// The border is enabled when the right-top x times ten, truncated to an int,
				// exceeds 72. For example 7.4 gives 74 and turns it on, while 7.25 gives 72 and
				// leaves it off.
				myIsBorderEnabled = (int)(CameraUtils.getRightTopPoint().x * 10) > 72;
				if (myIsBorderEnabled)
				{
					myLevelBorder.fitToWidth();
					myLevelBorder.setActive(true);
				}
				else
				{
					myLevelBorder.setActive(false);
				}
			}
		}

		/// <summary>
		/// After a resize the layout steps from initialize are repeated, but the panels' own
		/// initialize calls and the listeners are not.
		/// </summary>
		protected override void onChangeScreenSize(ChangeScreenSizeEvent evt)
		{
			base.onChangeScreenSize(evt);

			setLevelStatusPanelPosition();
			setLevelTasksPanelPosition();
			setLevelCraftPanelPosition();
			setupLevelBorder();
		}
	}
}
