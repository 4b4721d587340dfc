/*
 * Drives the in-level status bar: resource counts, a countdown time bar, the level number label
 * and the pause button. onCreated looks up the time bar and pause button and subscribes to events,
 * so it must run before initialize, which uses both. initialize builds one ResourceAmountUpdater
 * per resource variable and queues a job that refreshes the time bar. Each updater rewrites its
 * text and replays a per-resource icon tween that is cached in the panel's dictionary. The workers
 * label shares the globalWorkers suffix between the panel and its updater.
 */
using System.Collections.Generic;
using ni;
using ni.manuscript.expressions.functions;
using ni.tween;
using UnityEngine;
using ni.game.based;
using ni.ui;
using ni.utils.calc;
using ni.utils.math;
using ni.utils.str;
using ni.game.based.ui;
using ni.game.logic;
using ni.locale;
using ni.screen;
using ni.@async;
using ni.game.based.text;
using ni.game.gameresources.events;

namespace dracula.ui
{
	public class LevelStatusPanel : UIWindowBase
	{
		private static readonly Str strResource = Str.create("resource");
		private static readonly Str strLevelTime = Str.create("levelTime");
		private static readonly Str LEVEL_NUMBER = Str.create("%LEVEL_NUMBER%");

		/// <summary>
		/// Filled by initialize; globalWorkersListenerHolder searches it for the variable named
		/// "workers".
		/// </summary>
		private List<CalcVarBase> myVariables;

		/// <summary>
		/// Suffix such as "/12" appended to the workers count; it stays empty until
		/// globalWorkersListenerHolder runs.
		/// </summary>
		private string globalWorkers = string.Empty;
		private TextObjectTMP myWorkersTextObject;

		private List<ResourceAmountUpdater> myListeners = new List<ResourceAmountUpdater>();
		/// <summary>
		/// Keyed by resource name: each icon tween is created on the first change and rewound
		/// afterwards, so repeated changes restart one effect instead of adding new ones.
		/// </summary>
		private Dictionary<Str, ITween> myResourceTweens = new Dictionary<Str, ITween>();
		private NIProgressbarMesh myTimeProgressBar;
		private ITween myTimeProgressBarBlinkingTween;
		private DraculaLevel myLevel;
		private FunctionJob myTimeProgressbarUpdateJob;
		private NIButtonMesh myPauseButton;

		protected override void onCreated()
		{
			base.onCreated();

			myTimeProgressBar = getChildByName<NIProgressbarMesh>("TimeProgressBar");
			clearHoverCollider();

			// Cancelling the update job on "levelCompleted" leaves the bar at its last value.
			Core.eventRouter.registerListener<TriggerCompletedEvent>((TriggerCompletedEvent action) =>
			{
				if (action.TRIGGER_ACTION == "levelCompleted")
				{
					cancelTimeProgressbarUpdateJob();
				}
			}, false);

			myPauseButton = getChildByName<NIButtonMesh>("PauseButton");
			myPauseButton.addListener((NIButtonBaseMesh btn) =>
			{
				openPauseMenu();
			});

			// openPauseMenu disables the pause button, and it is re-enabled here on level load or
			// below when the pause window closes.
			listenEvents<LevelLoadedEvent>((LevelLoadedEvent evt) =>
			{				
				myPauseButton.setEnabled(true);
			});

			listenEvents<PauseWindowClosedEvent>((PauseWindowClosedEvent evt) => 
			{
				myPauseButton.setEnabled(true);
				LevelManager.InLevel = true;
			});
				
			listenEvents<LevelUnLoadedEvent>((LevelUnLoadedEvent evt) =>
			{
				if (myTimeProgressBarBlinkingTween != null)
				{
					TweenEngine.removeTween(myTimeProgressBarBlinkingTween);
				}
			});

			listenEvents<DarkenEvent>((DarkenEvent evt) =>
			{
				setLevelNumberText(evt.isDarken);
			});
		}

		public void openPauseMenu()
		{
			// The game pauses only when the tutorial variable is zero or less; otherwise the click
			// does nothing and the button stays enabled.
			int isTut = Core.logicManager.getVariableValue(SystemStrings.str_IsTutorialActive).asInt();
			if (isTut <= 0)
			{
				myPauseButton.setEnabled(false);
				LevelManager.InLevel = false;
				Core.eventRouter.fireEvent<ActionEvent>(new ActionEvent("PAUSE_GAME"));
			}
		}

		/// <summary>
		/// Example: with newValue 12 and workers at 5, the label reads "5/12".
		/// </summary>
		public void globalWorkersListenerHolder(CalcVarBase calcVar, System.IComparable oldValue, System.IComparable newValue)
		{
			globalWorkers = "/" + newValue;
			CalcVarBase workersVar = myVariables.Find(v => v.getName() == Str.create("workers"));
			myWorkersTextObject.setTextAsIs(workersVar.getValue() + globalWorkers);
		}

		public void cancelTimeProgressbarUpdateJob()
		{
			if (myTimeProgressbarUpdateJob != null)
			{
				Core.gameplayProcessor.cancelJob(myTimeProgressbarUpdateJob);
			}
		}

		/// <summary>
		/// Each resource variable is matched to a child text object with the same name and an icon
		/// child named with the suffix "Icon".
		/// </summary>
		public void initialize()
		{
			myTimeProgressBar.myMeshAnimator.setHSBA(new Vector4(0f, 0f, 0f, 1f));

			myVariables = Core.logicManager.getVariables(strResource);
			for (int i = 0; i < myVariables.Count; i++)
			{
				myListeners.Add(new ResourceAmountUpdater(this, myVariables[i],
					getChildByName<TextObjectTMP>(myVariables[i].getName().String),
					getChildByName<MeshAnimatorObject>(myVariables[i].getName().String + "Icon")));
			}

			myLevel = LevelObject.getLevelObject() as DraculaLevel;
			if (myTimeProgressBar != null && myLevel != null)
			{
				myTimeProgressBar.setMinValue(0f);
				// The bar's max is levelMaxTime × 1.1538461, so a max time of 130 gives about 150;
				// the bar then starts full.
				myTimeProgressBar.setMaxValue(myLevel.getLevelMaxTime() * 1.1538461f);
				myTimeProgressBar.setValue(myTimeProgressBar.getMaxValue(), true);
			}

			// Any job from an earlier initialize is cancelled first, so only one update job runs.
			cancelTimeProgressbarUpdateJob();
			if (Core.isCurrentGameModeWithTime())
			{
				myTimeProgressbarUpdateJob = Core.gameplayProcessor.queueJob(250, () =>
				{
					if (myLevel != null && myTimeProgressBar != null)
					{
						// The remaining value is max minus the level time variable, e.g. 150 − 40
						// = 110.
						float value = myTimeProgressBar.getMaxValue() - Core.logicManager.getVariable(strLevelTime).getValue().asFloat();
						// With max 150, the threshold is about 10. Once remaining drops to that,
						// the job cancels itself and starts the blinking alpha tween, but it still
						// sets the bar value this last time.
						if (value <= 0.066666f * myTimeProgressBar.getMaxValue())
						{
							cancelTimeProgressbarUpdateJob();
							if (myTimeProgressBarBlinkingTween == null)
							{
								// The tween is created once and reused through rewind, including
								// after a level unload removes it from the engine.
								myTimeProgressBarBlinkingTween = new TweenChain(TweenEffects.alphaEffect(myTimeProgressBar.myMeshAnimator, false, 1f, 0f, 1f, null), false).repeatable(true);
							}
							myTimeProgressBarBlinkingTween.rewind();
							TweenEngine.addTween(myTimeProgressBarBlinkingTween);
						}
						myTimeProgressBar.setValue(value, false);
					}
				}, "TimeProgressbarUpdateJob", true);
			}

			setLevelNumberText();
		}

		/// <summary>
		/// The flag picks one of two colour tags placed before the level name, and the result fills
		/// the localized LEVEL_NUMBER template. DarkenEvent passes its isDarken flag in here.
		/// </summary>
		public void setLevelNumberText(bool isGrayscaled = false)
		{
			if (myLevel != null)
			{
				if (isGrayscaled)
					setTextAsIs("LevelNumberText", string.Format(Core.locale.get(LEVEL_NUMBER), '<' + "color" + '=' + '#' + 'C' + 'F' + 'C' + 'F' + 'C' + 'F' + '>' + myLevel.getLevelName()));
				else
					setTextAsIs("LevelNumberText", string.Format(Core.locale.get(LEVEL_NUMBER), '<' + "color" + '=' + '#' + 'C' + '1' + 'E' + '0' + '5' + '6' + '>' + myLevel.getLevelName()));
			}
		}

		/// <summary>
		/// Keeps one text object and icon in step with a single resource variable.
		/// </summary>
		private class ResourceAmountUpdater
		{
			private TextObjectTMP myTextObject;
			private MeshAnimatorObject myIcon;
			private LevelStatusPanel myPanel;
			private Str varName;

			public ResourceAmountUpdater(LevelStatusPanel panel, CalcVarBase calcVar, TextObjectTMP textObject, MeshAnimatorObject resIcon)
			{
				this.varName = calcVar.getName();
				this.myPanel = panel;
				this.myTextObject = textObject;
				this.myIcon = resIcon;
				
				// When digit grouping is on, the integer value is formatted with the locale's
				// grouping symbol.
				var calcValue = !SystemConstants.UseDigitGrouping ? 
					calcVar.getValue().ToString() : 
					StringUtils.formatNumber(calcVar.getValue().asInt(), Core.locale.get(DraculaStrings.str_digitGroupingSymbolKey));
				
				calcVar.addValueListener(new CalcVarBase.SetValueListener(varListenerHolder));
				// The workers updater hands its text object to the panel, so
				// globalWorkersListenerHolder can redraw the count with the suffix.
				if (this.varName == Str.create("workers"))
				{
					myPanel.myWorkersTextObject = myTextObject;
					myTextObject.setTextAsIs(calcValue + myPanel.globalWorkers);
				}
				else
				{
					myTextObject.setTextAsIs(calcValue);
				}
			}

			public void varListenerHolder(CalcVarBase calcVar, System.IComparable oldValue, System.IComparable newValue)
			{
				if (myTextObject != null)
				{
					var calcValue = !SystemConstants.UseDigitGrouping ? 
						newValue.ToString() : 
						StringUtils.formatNumber(newValue.asInt(), Core.locale.get(DraculaStrings.str_digitGroupingSymbolKey));
					
					myTextObject.setTextAsIs(this.varName == Str.create("workers") ? calcValue + myPanel.globalWorkers : calcValue);
				}
				if (myIcon != null)
				{
					ITween effect;
					// The icon tween is created lazily on the first change of this resource.
					if (!myPanel.myResourceTweens.ContainsKey(varName))
					{
						GameObject canvasGameObject = myIcon.getGameObject();
						effect = TweenEffects.resourceProducedEffect(canvasGameObject, false);
						myPanel.myResourceTweens.Add(varName, effect);
					}
					else
					{
						myPanel.myResourceTweens.TryGetValue(varName, out effect);
					}
					effect.rewind();
					TweenEngine.addTween(effect);
				}
			}
		}
	}
}
