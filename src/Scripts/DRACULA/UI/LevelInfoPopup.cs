/*
 * Shows an info popup above the level entity under the cursor, plus a label-only variant for the
 * click-to-continue prompt. The event handlers registered in onCreated decide when to show or hide
 * it. showPopup(Entity) queues a delayed job that calls updatePopupInfo. That method reads the
 * entity's descriptor features into up to three lines of resource icons and counts, sizes the
 * background, and places the popup inside the camera view. myLastEntity, the show, hide and update
 * jobs, the tweens and the colour updaters are shared by all paths. Every show or hide first calls
 * cancelJobs so only one pending job of each kind exists.
 */
using System;
using System.Collections.Generic;
using ni;
using ni.ee;
using ni.game;
using ni.game.based;
using ni.tween;
using ni.ui;
using ni.utils.str;
using ni.events;
using ni.game.based.text;
using ni.ee.components;
using ni.@async;
using UnityEngine;
using ni.camera;
using ni.utils.math;
using ni.game.logic;
using ni.game.logic.features;
using ni.utils.calc;
using ni.game.logic.actions;
using ni.tween.ease;
using ni.utils;

namespace dracula.ui
{
	/// <summary>
	/// Holds the child text, icon and container references found once in onCreated; every later
	/// refresh reuses and re-activates these same objects.
	/// </summary>
	public class LevelInfoPopup : UIWindowBase
	{
		/// <summary>
		/// Locale key passed to Core.locale.get; the result is appended after each production time
		/// in the production and upgrade lines.
		/// </summary>
		public static readonly Str str_timeWordLocale = Str.create("%seconds%");

		/// <summary>
		/// Selector key used both to add and to remove the hover selector, so enter and leave
		/// operate on the same entry.
		/// </summary>
		private static readonly Str str_ObjectSelectorHover = Str.create("ObjectSelectorHover");

		/// <summary>
		/// Line label width allowed before the back grows; in setBackSizeAndTextPosition the
		/// largest excess is added twice to the width and once to each line's X.
		/// </summary>
		private static float maxLineLabelWidth = 0.83f;

		/// <summary>
		/// Grid sizes: onCreated looks up LineContainer0..2 and, inside each, ResIcon0..5,
		/// ResMultText0..5 and ResCount0..5.
		/// </summary>
		private const int linesCount = 3;
		private const int maxResourcesInLineCount = 6;

		private NIContainer[] myLineContainers = new NIContainer[linesCount];
		private TextObjectTMP[] myLineLabels = new TextObjectTMP[linesCount];
		/// <summary>
		/// Indexed [line, slot]; a slot is one icon, its multiplier text and its count text.
		/// </summary>
		private MeshAnimatorObject[,] myResIcons = new MeshAnimatorObject[linesCount, maxResourcesInLineCount];
		private TextObjectTMP[,] myResMults = new TextObjectTMP[linesCount, maxResourcesInLineCount];
		private TextObjectTMP[,] myResCounts = new TextObjectTMP[linesCount, maxResourcesInLineCount];

		/// <summary>
		/// Entity currently shown or awaiting display; null means no target, and the queued show
		/// job returns early when it finds null.
		/// </summary>
		private Entity myLastEntity;

		private TextObjectTMP myInfoPopupLabel;
		private TextObjectTMP myDescriptionText;

		private Multiline myMultilineBack;

		/// <summary>
		/// Repeating jobs that recolour cost counts; they must be cancelled before a refill or
		/// hide, otherwise they keep restyling labels that may now show another resource.
		/// </summary>
		private List<FunctionJob> myResColorUpdaters;

		/// <summary>
		/// Scale captured at creation and restored before each scale tween, so a show interrupted
		/// mid-tween does not start the next one from a shrunken scale.
		/// </summary>
		private Vector3 myLocalScale;

		/// <summary>
		/// Tween 1 scales, tween 2 jumps, tween 3 pulses the label alpha and only exists after the
		/// label-only show.
		/// </summary>
		private ITween myShowTween1;
		private ITween myShowTween2;
		private ITween myShowTween3;

		/// <summary>
		/// The hide and update jobs live on Core.gameplayProcessor; the show job is on
		/// Core.jobProcessor or Core.gameplayProcessor depending on which showPopup overload queued
		/// it.
		/// </summary>
		private FunctionJob myHideLevelInfoPopupJob;
		private FunctionJob myShowLevelInfoPopupJob;
		private FunctionJob myUpdateInfoPopupJob;

		/// <summary>
		/// Gates only showPopup(Entity); the label overload ignores it.
		/// </summary>
		private bool myIsShowEnabled;
		/// <summary>
		/// True only after a LevelLoadedEvent outside editor mode and until the level unloads; the
		/// hover, removal and show/hide handlers do nothing while false.
		/// </summary>
		private bool myListenEvents;

		/// <summary>
		/// X for the first count in plain resource lines; production and upgrade lines move it to
		/// willProduceFirstCountPosition, so fillLine must move it back.
		/// </summary>
		private const float defaultFirstCountPosition = 1.19f;
		private const float willProduceFirstCountPosition = 2.0f;

		protected override void onCreated()
		{
			base.onCreated();

			// Children are found by name, so the prefab must contain these names.
			myInfoPopupLabel =  getChildByName<TextObjectTMP>("Label");
			myDescriptionText =  getChildByName<TextObjectTMP>("DescriptionText");
			myMultilineBack = getChildByName<Multiline>("MultilineBack");

			myResColorUpdaters = new List<FunctionJob>();

			myLocalScale = getGameObject().transform.localScale;

			for (int i = 0; i < linesCount; i++)
			{
				myLineContainers[i] = getChildByName<NIContainer>("LineContainer" + i);
				myLineLabels[i] = myLineContainers[i].getChildByName<TextObjectTMP>("Text0");

				for (int j = 0; j < maxResourcesInLineCount; j++)
				{
					myResIcons[i, j] = myLineContainers[i].getChildByName<MeshAnimatorObject>("ResIcon" + j);
					myResMults[i, j] = myLineContainers[i].getChildByName<TextObjectTMP>("ResMultText" + j);
					myResCounts[i, j] = myLineContainers[i].getChildByName<TextObjectTMP>("ResCount" + j);
				}
			}

			// Enables popups and listening only outside editor mode; cleanUp discards anything
			// left from the previous level.
			listenEvents<LevelLoadedEvent>(delegate(LevelLoadedEvent evt)
			{
				enablePopup(!Core.EDITOR_MODE);
				cleanUp();
				myListenEvents = !Core.EDITOR_MODE;
			});
			listenEvents<LevelUnLoadedEvent>(delegate(LevelUnLoadedEvent evt)
			{
				cleanUp();
				myListenEvents = false;
			});
			// Shows only during started gameplay for named entities that are not spots and not
			// under construction. The hover selector is added even when showPopup returns early
			// because popups are disabled.
			listenEvents<EntityHoverEnterEvent>(delegate(EntityHoverEnterEvent evt)
			{
				var levelObject = LevelObject.getLevelObject() as DraculaLevel;
				if (myListenEvents && levelObject != null && levelObject.isGameplayStarted() && evt.entity != null)
				{
					NameComponent nameComponent = evt.entity.getComponent<NameComponent>(NameComponent.index);
					if (nameComponent != null && nameComponent.GameObjectType != SystemStrings.str_spot && !EntityUtils.isUnderConstruction(evt.entity))
					{
						showPopup(evt.entity);
						processEnterHover(evt.entity);
					}
				}
			});
			// Hides only if the left entity is the one shown, and with a delay, so re-entering the
			// same entity within the timeout cancels the hide and just refreshes.
			listenEvents<EntityHoverLeaveEvent>(delegate(EntityHoverLeaveEvent evt)
			{
				var levelObject = LevelObject.getLevelObject() as DraculaLevel;
				if (myListenEvents && levelObject != null && levelObject.isGameplayStarted() && evt.entity != null)
				{
					if (myLastEntity == evt.entity)
					{
						hidePopup();
					}
					processLeaveHover(evt.entity);
				}
			});
			// A removed entity hides at once, because the delayed refresh would find it dead. The
			// selector is removed from the entity's owner.
			listenEvents<EntityRemovedEvent>(delegate(EntityRemovedEvent evt)
			{
				if (myListenEvents && DraculaBootManager.myWaitForFirstClick == false)
				{
					if (myLastEntity == evt.myEntity)
					{
						hidePopup(true);
					}
					processLeaveHover(evt.myEntity.getOwner());
				}
			});
			// Only hide notifications matter; a shown entity is left for the hover events to
			// handle.
			listenEvents<EntityShowHideEvent>(delegate(EntityShowHideEvent evt)
			{
				if (myListenEvents && !evt.myIsShow)
				{
					if (myLastEntity == evt.myEntity)
					{
						hidePopup(true);
					}
					processLeaveHover(evt.myEntity.getOwner());
				}
			});
			listenEvents<HideAllPopupsEvent>(delegate(HideAllPopupsEvent evt)
			{
				hidePopup(true);
			});
			listenEvents<SuppressLevelPopupsEvent>(delegate(SuppressLevelPopupsEvent evt)
			{
				enablePopup(!evt.isSuppressed);
			});
			// While waiting for the first click, the label-only popup sits at x 0 and at 0.1666 of
			// CameraUtils.getMinY(); clearing the wait hides it at once.
			listenEvents<WaitForFirstClickChangedEvent>(delegate(WaitForFirstClickChangedEvent evt)
			{
				if (!Core.EDITOR_MODE)
				{
					if (evt.waitForFirstClick == true)
					{
						showPopup(new Vector2(0.0f, CameraUtils.getMinY() * 0.1666f), "%CLICK_TO_CONTINUE%");
					}
					else
					{
						hidePopup(true);
					}
				}
			});

			// Cancels the jobs and tweens when the window is destroyed, so their callbacks do not
			// touch destroyed children.
			addDestroyHandler(delegate ()
			{
				cleanUp();
            });
		}

		/// <summary>
		/// Clears the target before the forced hide and then drops every job, tween and colour
		/// updater, leaving no callback that could re-show or refresh the popup.
		/// </summary>
		private void cleanUp()
		{
			myLastEntity = null;
			hidePopup(true);
			cancelJobs();
			destroyTweens();
			cancelResColorUpdaters();
		}

	    /// <summary>
	    /// Pairs with processLeaveHover through the same selector key.
	    /// </summary>
	    private void processEnterHover(VersionedEntity entity)
		{
			ObjectSelector.addObjectSelector(str_ObjectSelectorHover, entity);
		}

		private void processLeaveHover(VersionedEntity entity)
		{
			ObjectSelector.removeObjectSelector(str_ObjectSelectorHover, entity);
		}

		protected override void onShow()
		{
		}

		/// <summary>
		/// Colour updaters stop whenever the window hides, since their labels are no longer
		/// visible.
		/// </summary>
		protected override void onHide()
		{
			cancelResColorUpdaters();
		}

		public void enablePopup(bool isEnabled)
		{
			myIsShowEnabled = isEnabled;
		}

		/// <summary>
		/// A forced hide acts immediately. Otherwise hiding and clearing myLastEntity happen in a
		/// job after levelInfoPopupHideTimeout, and until then showPopup can cancel it and keep the
		/// entity.
		/// </summary>
		public void hidePopup(bool forcedHide = false)
		{
			cancelJobs();

			if (forcedHide == true)
			{
				hideNow();
				myLastEntity = null;
			}
			else
			{
				// Replaces any pending job, since cancelJobs above already cleared the old ones.
				myHideLevelInfoPopupJob =
					Core.gameplayProcessor.queueJob(DraculaSourcesConstants.levelInfoPopupHideTimeout, delegate ()
					{
						hideNow();
						myLastEntity = null;
					}, "HideLevelInfoPopupJob", false);
			}
		}

		/// <summary>
		/// Label-only display with no lines or description. The back is sized for zero lines before
		/// positioning, because clampX reads the back's current width.
		/// </summary>
		public void showPopup(Vector2 position, string label)
		{
			myInfoPopupLabel.setText(label, string.Empty);
			myDescriptionText.setText(string.Empty, string.Empty);

			// disable all lines
			for (int i = 0; i < myLineContainers.Length; i++)
			{
				myLineContainers[i].setActive(false);
			}

			setBackSizeAndTextPosition(0, 0);

			transform.position = new Vector3(clampX(position.x), clampY(position.y), transform.position.z);
			// Queued on Core.jobProcessor, unlike the entity overload; cancelJobs cancels the show
			// job on both processors because of this.
			myShowLevelInfoPopupJob = Core.jobProcessor.queueJob(DraculaSourcesConstants.levelInfoPopupShowTimeout, delegate ()
			{
				hideNow();
				showNow();

				// create tweens
				createShowTweens(false);

				// create alpha-tween
				ITween[] tweenSequence = new ITween[2];
				// Two tweens drive the label alpha with the values 1.0 and 0.6 and are chained
				// with repeat enabled; destroyTweens stops the chain and resets alpha to 1.
				tweenSequence[0] = new Tween(1.0f, 1.0f, 0.6f, EaseExponential.easeIn, delegate (object value)
				{
					myInfoPopupLabel.setAlpha((float) value);
				});
				tweenSequence[1] = new Tween(1.0f, 0.6f, 1.0f, EaseExponential.easeOut, delegate (object value)
				{
					myInfoPopupLabel.setAlpha((float) value);
				});

				myShowTween3 = new TweenChain(tweenSequence).repeatable(true);
				TweenEngine.addTween(myShowTween3);
			}, "ShowLevelInfoPopupJob", false);
		}

		/// <summary>
		/// Does nothing while disabled. Otherwise it either refreshes the popup already showing
		/// this entity or schedules a fresh show after levelInfoPopupShowTimeout.
		/// </summary>
		public void showPopup(Entity entity)
		{
			if (!myIsShowEnabled)
			{
				return;
			}

			// Cancelling here also drops a pending delayed hide, so myLastEntity survives when the
			// pointer returns to the same entity.
			cancelJobs();

			if (myLastEntity != null && myLastEntity == entity && isActive())
			{
				// if hover lost and back to this entity in small interval after hidePopup request
				// or update info about resources (change) while showing this popup
				updatePopupInfo();
				return;
			}

			// Setting the target before queueing lets the job, and a later hover on the same
			// entity, see it.
			myLastEntity = entity;

			myShowLevelInfoPopupJob = Core.gameplayProcessor.queueJob(DraculaSourcesConstants.levelInfoPopupShowTimeout, delegate ()
			{
				// Hides first, so showNow and the new tweens restart from a clean state.
				hideNow();

				if (myLastEntity == null)
				{
					// request was canceled by hoverExit, for example
					return;
				}

				// Queued with the delay 1000 and its last flag true, unlike the one-shot show and
				// hide jobs, so resource counts are refreshed while the popup is up; cancelJobs
				// cancels it.
				myUpdateInfoPopupJob = Core.gameplayProcessor.queueJob(1000, delegate ()
				{
					updatePopupInfo();
				}, "UpdateInfoPopupJob", true);

				// Content is filled before showNow, so the first visible frame already has the
				// final size and position.
				updatePopupInfo();
				showNow();

				// create tweens
				createShowTweens();
			}, "ShowLevelInfoPopupJob", false);
		}

		/// <summary>
		/// Old tweens are destroyed and the stored scale is restored before new ones start.
		/// useGameplayTime is passed through to both tween factories.
		/// </summary>
		private void createShowTweens(bool useGameplayTime = true)
		{
			destroyTweens();

			GameObject gameObject = getGameObject();
			gameObject.transform.localScale = myLocalScale;
			myShowTween1 = TweenEffects.showPopupScaleTween(gameObject, useGameplayTime);
			TweenEngine.addTween(myShowTween1);

			myShowTween2 = TweenEffects.showPopupJumpTween(gameObject, useGameplayTime);
			TweenEngine.addTween(myShowTween2);
		}

		private void destroyTweens()
		{
			// The fields are not cleared, so destroy may be called again on the same tween by a
			// later cleanup.
			if (myShowTween1 != null)
			{
				myShowTween1.destroy();
			}
			if (myShowTween2 != null)
			{
				myShowTween2.destroy();
			}
			if (myShowTween3 != null)
			{
				myShowTween3.destroy();
				// The alpha pulse can stop mid-way, so the label is set back to fully opaque.
				myInfoPopupLabel.setAlpha(1);
			}
		}

		private void cancelResColorUpdaters()
		{
			// Each updater is cancelled on Core.gameplayProcessor, where fillLine queued it, and
			// the list is then emptied.
			for (int i = 0; i < myResColorUpdaters.Count; i++)
			{
				Core.gameplayProcessor.cancelJob(myResColorUpdaters[i]);
			}
			myResColorUpdaters.Clear();
		}

		private void cancelJobs()
		{
			if (myHideLevelInfoPopupJob != null)
			{
				Core.gameplayProcessor.cancelJob(myHideLevelInfoPopupJob);
				myHideLevelInfoPopupJob = null;
			}

			if (myShowLevelInfoPopupJob != null)
			{
				// The show job may come from either overload, and it is not recorded which
				// processor holds it, so both are asked to cancel it.
				Core.jobProcessor.cancelJob(myShowLevelInfoPopupJob);
				Core.gameplayProcessor.cancelJob(myShowLevelInfoPopupJob);
				myShowLevelInfoPopupJob = null;
			}

			if (myUpdateInfoPopupJob != null)
			{
				Core.gameplayProcessor.cancelJob(myUpdateInfoPopupJob);
				myUpdateInfoPopupJob = null;
			}
		}

		/// <summary>
		/// Rebuilds the popup for myLastEntity: the cost line, the provides line, the production
		/// line and the portal-upgrade line, each added only if its feature data exists, in that
		/// order, up to three. It then sizes the back and places the popup above the entity.
		/// </summary>
		public void updatePopupInfo()
		{
			cancelResColorUpdaters();

			// disable all lines
			for (int i = 0; i < linesCount; i++)
			{
				// Every line starts disabled; only lines filled below are re-enabled, so stale
				// lines from another entity never remain.
				myLineContainers[i].setActive(false);
			}

			// A dead or rebuilding entity can still be the target when a repeating refresh fires,
			// so the popup hides instead.
			if (myLastEntity == null || !myLastEntity.isAlive() || EntityUtils.isUnderConstruction(myLastEntity))
			{
				// something wrong
				myInfoPopupLabel.setText(string.Empty, string.Empty);
				hideNow();

				return;
			}

			// Without a transform there is no anchor; the lines stay disabled and the position is
			// left unchanged.
			TransformDataComponent transformDataComponent = myLastEntity.getComponent<TransformDataComponent>(TransformDataComponent.index);
			if (transformDataComponent == null)
			{
				return;
			}

			// p.s. simplest variant
			// one line - cost or produces (work completed with change variable action)
			// one more line - autoproduction
			// one more line - itemProduction

			// first of all
			int maxResourceCount = 0;

			// add lines for correct back-sizing
			int currLineIndex = 0;

			// start from work completed (first - show cost)
			GameObjectDescriptorComponent descriptorComponent = myLastEntity.getComponent<GameObjectDescriptorComponent>(
				GameObjectDescriptorComponent.index);
			if (descriptorComponent != null)
			{
				// The queueForWork feature supplies the cost line, whose counts are colour-checked
				// against current variables, and the description text.
				FeatureBase queueForWorkFeature = descriptorComponent.myGameObjectDescriptor.getFeature(SystemStrings.str_queueForWork);
				if (queueForWorkFeature != null)
				{
					// first of all - check if it's normal building mustbe have cost
					List<CalcVarBase> costVarsList = descriptorComponent.myGameObjectDescriptor
						.getFeature(SystemStrings.str_queueForWork).getCost();
					if (costVarsList.Count > 0)
					{
						maxResourceCount = costVarsList.Count;

						myLineContainers[currLineIndex].setActive(true);
						fillLine(currLineIndex, "%RESOURCES_REQUIRED%", costVarsList, true);

						++currLineIndex;
					}

					// The description is set even when the cost list is empty, so a zero-line
					// popup can still show a description.
					myDescriptionText.setText(queueForWorkFeature.getDescription(), string.Empty);
				}

				FeatureBase returnedToBaseFeature = descriptorComponent.myGameObjectDescriptor.getFeature(SystemStrings.str_returnedToBase);
				if (returnedToBaseFeature != null)
				{
					// The returnedToBase changeVariables action lists what the entity gives back.
					// The cast result is used without a null check, so this action type must be a
					// ChangeVariablesAction.
					ActionBase changeVariablesActionBase =
						returnedToBaseFeature.getActionByType(SystemStrings.str_changeVariables);
					if (changeVariablesActionBase != null)
					{
						ChangeVariablesAction changeVariablesAction =
							changeVariablesActionBase as ChangeVariablesAction;

						List<CalcVarBase> varsList = changeVariablesAction.myVariables;
						if (varsList.Count > 0)
						{
							maxResourceCount = Math.Max(maxResourceCount, varsList.Count);

							myLineContainers[currLineIndex].setActive(true);
							fillLine(currLineIndex, "%RESOURCES_PROVIDES%", varsList);

							++currLineIndex;
						}
					}
				}

				// for buildings (production)
				if (descriptorComponent.myGameObjectDescriptor.getFeature(SystemStrings.str_itemProduction) != null ||
					descriptorComponent.myGameObjectDescriptor.getFeature(SystemStrings.str_autoproduction) != null)
				{
					// fillLineProductionInfo returns false when both production times are zero,
					// and then no line is used.
					if (fillLineProductionInfo(currLineIndex, descriptorComponent.myGameObjectDescriptor, "%RESOURCES_PROVIDES%"))
					{
						// A production line shows one icon with a long text, so the width of three
						// slots is reserved for it.
						maxResourceCount = Math.Max(maxResourceCount, 3);
						++currLineIndex;
					}
				}

				// for portal upgrades
				FeatureBase workCompletedFeature = descriptorComponent.myGameObjectDescriptor.getFeature(SystemStrings.str_workCompleted);
				if (workCompletedFeature != null)
				{
					ChangeMeshAnimator changeMeshAnimatorAction =
						workCompletedFeature.getActionByType(SystemStrings.str_changeMeshAnimator) as ChangeMeshAnimator;

					ActionBase bindAction =
						workCompletedFeature.getActionByType(SystemStrings.str_bind); //only for portal upgrades

					MeshAnimatorComponent meshAnimatorComponent =
						myLastEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);

					if (changeMeshAnimatorAction != null && bindAction != null && meshAnimatorComponent != null)
					{
						// The next-level descriptor name is the mesh animator name plus "#" plus
						// the sequence from changeMeshAnimator; for example A and B give "A#B".
						string nextLevelDescriptorName = meshAnimatorComponent.meshAnimator.getName().String + "#" +
						                                 changeMeshAnimatorAction.getSequence();

						GameObjectDescriptor nextLevelPortalGameObjectDescriptor =
							Core.gameObjectDescriptorManager.getGameObjectDescriptor(Str.create(nextLevelDescriptorName));

						if (nextLevelPortalGameObjectDescriptor != null &&
						    fillLineUpgradeInfo(currLineIndex, nextLevelPortalGameObjectDescriptor))
						{
							maxResourceCount = Math.Max(maxResourceCount, 3);
							++currLineIndex;
						}
					}
				}

				// The title is the descriptor's localized name; entities without a descriptor get
				// an empty title.
				myInfoPopupLabel.setText(descriptorComponent.myGameObjectDescriptor.getLocalizedName(), string.Empty);
			}
			else
			{
				myInfoPopupLabel.setText(string.Empty, string.Empty);
			}

			// Sizing must come before positioning, because both the height offset and clampX read
			// the back's new dimensions.
			setBackSizeAndTextPosition(maxResourceCount, currLineIndex);

			Vector3 position = transformDataComponent.positionAsVector3();

			MeshAnimatorComponent meshAnimator = myLastEntity.getComponent<MeshAnimatorComponent>(MeshAnimatorComponent.index);
			if (meshAnimator != null)
			{
				// Y is the entity's y plus the back height, the top of the mesh bounds and
				// levelInfoPopupOffsetY, so the popup sits above the model; clampY then caps it at
				// the top of the view.
				float navInfoPopupOffsetY = position.y + myMultilineBack.getWindowHeight() +
				                            meshAnimator.meshAnimator.getAABB().max.y + DraculaSourcesConstants.levelInfoPopupOffsetY;

				transform.position =
					new Vector3(clampX(position.x), clampY(navInfoPopupOffsetY), transform.position.z);
			}
			else
			{
				float navInfoPopupOffsetY = position.y + myMultilineBack.getWindowHeight() +
				                            DraculaSourcesConstants.levelInfoPopupOffsetY;

				transform.position =
					new Vector3(clampX(position.x), clampY(navInfoPopupOffsetY), transform.position.z);
			}
		}

		/// <summary>
		/// Reads the item production time, divided by 1000 (so 15000 becomes 15), then finds the
		/// first createObject action spawning at spawn_item. It resolves the spawned descriptor by
		/// role name, sequence (idle0 when empty) and object name, and adds that descriptor's
		/// returnedToBase variables to resourcesList.
		/// </summary>
		private static bool tryAddItemProductionValue(GameObjectDescriptor gameObjectDescriptor, List<CalcVarBase> resourcesList, out float productionTime)
		{
			FeatureBase itemProductionFeature = gameObjectDescriptor.getFeature(SystemStrings.str_itemProduction);
			if (itemProductionFeature != null)
			{
				productionTime = itemProductionFeature.getTime() / 1000.0f;

				List<ActionBase> actions = itemProductionFeature.getActionsByType(SystemStrings.str_createObject);
				for (int j = 0; j < actions.Count; j++)
				{
					// The cast result is used without a null check, so every createObject action
					// must be a CreateObjectAction.
					CreateObjectAction createObjectAction = actions[j] as CreateObjectAction;
					if (createObjectAction.getDot() == SystemStrings.str_spawn_item)
					{
						Str name = Core.gameObjectDescriptorManager.getDescriptor(createObjectAction.getRole()).getName();
						Str sequence = createObjectAction.getSequence();
						if (Str.isNullOrEmpty(sequence))
						{
							sequence = SystemStrings.str_idle0;
						}

						GameObjectDescriptor gameObjectDescriptor2 = Core.gameObjectDescriptorManager.getGameObjectDescriptor(name, sequence, createObjectAction.getObjName());

						if (gameObjectDescriptor2 != null)
						{
							FeatureBase returnedToBaseFeature = gameObjectDescriptor2.getFeature(SystemStrings.str_returnedToBase);
							if (returnedToBaseFeature != null)
							{
								ActionBase changeVariablesActionBase =
									returnedToBaseFeature.getActionByType(SystemStrings.str_changeVariables);
								if (changeVariablesActionBase != null)
								{
									ChangeVariablesAction changeVariablesAction =
										changeVariablesActionBase as ChangeVariablesAction;

									List<CalcVarBase> varsList = changeVariablesAction.myVariables;
									if (varsList.Count > 0)
									{
										resourcesList.AddRange(varsList);
										return true;
									}
								}
							}
						}

						// Only the first spawn_item action is examined, whether or not it produced
						// values.
						break;
					}
				}
			}

			// On every failure the time is reset to 0, even if the feature had a time; callers use
			// a zero time to mean nothing was added.
			productionTime = 0;
			return false;
		}

		/// <summary>
		/// Adds all variables of the autoproduction changeVariables action and reports success even
		/// when that list is empty. The time is divided by 1000 as in item production.
		/// </summary>
		private static bool tryAddAutoProductionValue(GameObjectDescriptor gameObjectDescriptor, List<CalcVarBase> resourcesList, out float productionTime)
		{
			FeatureBase autoProductionFeature = gameObjectDescriptor.getFeature(SystemStrings.str_autoproduction);
			if (autoProductionFeature != null)
			{
				productionTime = autoProductionFeature.getTime() / 1000.0f;

				ChangeVariablesAction changeVariablesAction = autoProductionFeature.getActionByType(SystemStrings.str_changeVariables) as ChangeVariablesAction;

				if (changeVariablesAction != null)
				{
					resourcesList.AddRange(changeVariablesAction.myVariables);
					return true;
				}
			}

			productionTime = 0;
			return false;
		}

		/// <summary>
		/// Keeps the popup centre far enough from both camera edges for half the back width to fit.
		/// For example, with the right edge at 10 and a width of 4, x is capped at 8.
		/// </summary>
		private float clampX(float x)
		{
			float lastWindowWidth = myMultilineBack.getWindowWidth();
			float newX = Mathf.Min(x, CameraUtils.getRightTopPoint().x - lastWindowWidth / 2);
			newX = Mathf.Max(newX, CameraUtils.getLeftTopPoint().x + lastWindowWidth / 2);

			return newX;
		}

		/// <summary>
		/// Caps only the top; there is no lower bound on y.
		/// </summary>
		private float clampY(float y)
		{
			return Mathf.Min(y, CameraUtils.getRightTopPoint().y);
		}

		/// <summary>
		/// Fills up to six slots from resources and hides the remaining slots; resources past the
		/// sixth are not shown. A slot with any missing child ends the loop, leaving later slots as
		/// they were.
		/// </summary>
		private void fillLine(int lineIndex, string lineLabel, List<CalcVarBase> resources, bool checkIsEnoughResources = false)
		{
			NIContainer container = myLineContainers[lineIndex];
			container.setActive(true);

			myLineLabels[lineIndex].setText(lineLabel, string.Empty);

			for (int i = 0; i < maxResourcesInLineCount; i++)
			{
				MeshAnimatorObject resIcon = myResIcons[lineIndex, i];
				TextObjectTMP resMult = myResMults[lineIndex, i];
				TextObjectTMP resCount = myResCounts[lineIndex, i];

				if (resIcon == null || resMult == null || resCount == null)
				{
					break;
				}

				if (i < resources.Count)
				{
					// set mesh from resource
					Str meshName = Core.getBootManager().getGameDataModel().getResource(resources[i].getName()).getIcon();
					if (meshName == null)
					{
						meshName = resources[i].getName(); // use default!
					}
					resIcon.setMesh(meshName);

					Bounds bounds = resIcon.myMeshAnimator.recalculateBounds();
					Vector3 size = resIcon.getSize();
					// ss is the smaller of the two ratios; a size of (1.3, 0.65) gives min(0.5,
					// 1.0) = 0.5, so the icon fits within 0.65 on both axes.
					float ss = Math.Min(0.65f / size.x, 0.65f / size.y);

					resIcon.transform.localScale = new Vector3(ss, ss, 1.0f);
					// Shifting by the scaled bounds centre puts the mesh's visual centre on the
					// slot origin.
					resIcon.transform.localPosition = new Vector3(-bounds.center.x * ss, -bounds.center.y * ss, 0.0f);
					resIcon.setActive(true);

					resCount.setTextAsIs(resources[i].getValue().ToString());

					// Cost counts are coloured now and re-coloured by an 800-delay job. resCount,
					// resName and resValue are declared inside the loop, so each job captures its
					// own slot.
					if (checkIsEnoughResources)
					{
						Str resName = resources[i].getName();
						float resValue = resources[i].getValue().asFloat();

						setResourceTextColor(resCount, resName, resValue);

						myResColorUpdaters.Add(Core.gameplayProcessor.queueJob(800, delegate
						{
							setResourceTextColor(resCount, resName, resValue);
						}, "UpdateResColorJob", true));
					}
					else
					{
						// Non-cost lines use a fixed white style, replacing any red or green left
						// from earlier use of this label.
						resCount.setFontStyle(Str.create("BipsNormalWhite22_UnderlayBlue"));
					}

					// Only slot 0 is repositioned because the production and upgrade lines move
					// just that count to 2.0 on the shared containers.
					if (i == 0)
					{
						// we need to fix first-position
						resCount.gameObject.transform.localPosition =
							resCount.gameObject.transform.localPosition.SetX(defaultFirstCountPosition);
					}

					resCount.setActive(true);
					resMult.setActive(true);
				}
				else
				{
					resIcon.setActive(false);
					resCount.setActive(false);
					resMult.setActive(false);
				}
			}
		}

		/// <summary>
		/// Uses slot 0 only. It takes the icon from autoproduction when that time is positive,
		/// otherwise from item production. The text is "value (time word)" per production, joined
		/// with " + " when both exist, for example "5 (10 seconds) + 2 (30 seconds)".
		/// </summary>
		private bool fillLineProductionInfo(int lineIndex, GameObjectDescriptor gameObjectDescriptor, string lineLabel)
		{
			List<CalcVarBase> autoProductionResources = new List<CalcVarBase>();
			float autoProductionTime = 0;
			tryAddAutoProductionValue(gameObjectDescriptor, autoProductionResources, out autoProductionTime);

			List<CalcVarBase> itemProductionResources = new List<CalcVarBase>();
			float itemProductionTime = 0;
			tryAddItemProductionValue(gameObjectDescriptor, itemProductionResources, out itemProductionTime);

			// Both times are zero when neither feature exists, when the helpers failed, or when a
			// feature's time is 0.
			if (autoProductionTime == 0 && itemProductionTime == 0)
			{
				return false;
			}

			NIContainer container = myLineContainers[lineIndex];
			container.setActive(true);

			myLineLabels[lineIndex].setText(lineLabel, string.Empty);

			// first resource in package only
			MeshAnimatorObject resIcon = myResIcons[lineIndex, 0];
			TextObjectTMP resMult = myResMults[lineIndex, 0];
			TextObjectTMP resCount = myResCounts[lineIndex, 0];

			Str meshName;
			if (autoProductionTime > 0)
			{
				meshName = Core.getBootManager().getGameDataModel().getResource(autoProductionResources[0].getName()).getIcon();
				if (meshName == null)
				{
					meshName = autoProductionResources[0].getName(); // use default!
				}
			}
			else
			{
				meshName = Core.getBootManager().getGameDataModel().getResource(itemProductionResources[0].getName()).getIcon();
				if (meshName == null)
				{
					meshName = itemProductionResources[0].getName(); // use default!
				}
			}
			resIcon.setMesh(meshName);

			Bounds bounds = resIcon.myMeshAnimator.recalculateBounds();
			Vector3 size = resIcon.getSize();
			float ss = Math.Min(0.65f / size.x, 0.65f / size.y);

			resIcon.transform.localScale = new Vector3(ss, ss, 1.0f);
			resIcon.transform.localPosition = new Vector3(-bounds.center.x * ss, -bounds.center.y * ss, 0.0f);
			resIcon.setActive(true);

			// fix values
			// p.s. we support only one resource type for TIME-PRODUCTIONs
			string timeWordLocalized = Core.locale.get(str_timeWordLocale);
			if (autoProductionTime > 0 && itemProductionTime > 0)
			{
				resCount.setTextAsIs(autoProductionResources[0].getValue().ToString() +
				                     " (" + autoProductionTime + " " + timeWordLocalized + ") + " +
				                     itemProductionResources[0].getValue() + " (" + itemProductionTime + " " + timeWordLocalized + ")");
			}
			else if (autoProductionTime > 0)
			{
				resCount.setTextAsIs(autoProductionResources[0].getValue().ToString() +
				                     " (" + autoProductionTime + " " + timeWordLocalized + ")");
			}
			else
			{
				resCount.setTextAsIs(itemProductionResources[0].getValue() +
				                     " (" + itemProductionTime + " " + timeWordLocalized + ")");
			}

			// we need to fix first-position
			resCount.gameObject.transform.localPosition =
				resCount.gameObject.transform.localPosition.SetX(willProduceFirstCountPosition);

			// Production text uses a larger style than the 22-size cost styles, matching the wider
			// first-count position set above.
			resCount.setFontStyle(Str.create("BrushtypeSemiboldNormalWhite25_UnderlayBlue"));

			resCount.setActive(true);
			resMult.setActive(true);

			// deactivate all other packages
			for (int i = 1; i < maxResourcesInLineCount; i++)
			{
				MeshAnimatorObject resIcon2 = myResIcons[lineIndex, i];
				TextObjectTMP resMult2 = myResMults[lineIndex, i];
				TextObjectTMP resCount2 = myResCounts[lineIndex, i];

				if (resIcon2 == null || resMult2 == null || resCount2 == null)
				{
					break;
				}

				resIcon2.setActive(false);
				resCount2.setActive(false);
				resMult2.setActive(false);
			}

			return true;
		}

		/// <summary>
		/// Portal-upgrade line for the next-level descriptor; it requires both autoproduction and
		/// item production, and the item lookup is skipped when autoproduction fails.
		/// </summary>
		private bool fillLineUpgradeInfo(int lineIndex, GameObjectDescriptor gameObjectDescriptor)
		{
			List<CalcVarBase> autoProductionResources = new List<CalcVarBase>();
			float autoProductionTime = 0;

			float itemProductionTime = 0;

			// Both helpers append to the same list, so index 0 is autoproduction's first variable,
			// and index 1 is item production's first only when autoproduction added exactly one.
			if (!tryAddAutoProductionValue(gameObjectDescriptor, autoProductionResources, out autoProductionTime) ||
			    !tryAddItemProductionValue(gameObjectDescriptor, autoProductionResources, out itemProductionTime))
			{
				return false;
			}

			NIContainer container = myLineContainers[lineIndex];
			container.setActive(true);

			// Unlike fillLineProductionInfo, the label is fixed to %WILL_PRODUCE% and the icon
			// always comes from autoproduction.
			myLineLabels[lineIndex].setText("%WILL_PRODUCE%", string.Empty);

			// first resource in package
			MeshAnimatorObject resIcon = myResIcons[lineIndex, 0];
			TextObjectTMP resMult = myResMults[lineIndex, 0];
			TextObjectTMP resCount = myResCounts[lineIndex, 0];

			Str meshName = Core.getBootManager().getGameDataModel().getResource(autoProductionResources[0].getName()).getIcon();
			if (meshName == null)
			{
				meshName = autoProductionResources[0].getName(); // use default!
			}

			resIcon.setMesh(meshName);

			Bounds bounds = resIcon.myMeshAnimator.recalculateBounds();
			Vector3 size = resIcon.getSize();
			float ss = Math.Min(0.65f / size.x, 0.65f / size.y);

			resIcon.transform.localScale = new Vector3(ss, ss, 1.0f);
			resIcon.transform.localPosition = new Vector3(-bounds.center.x * ss, -bounds.center.y * ss, 0.0f);
			resIcon.setActive(true);

			// fix values
			// p.s. we support only one resource type for TIME-PRODUCTIONs
			string timeWordLocalized = Core.locale.get(str_timeWordLocale);

			string str1 = autoProductionResources[0].getValue().ToString() + " (" + autoProductionTime + " " + timeWordLocalized + ")";
			string str2 = autoProductionResources[1].getValue().ToString() + " (" + itemProductionTime + " " + timeWordLocalized + ")";

			// we need to fix first-position
			resCount.gameObject.transform.localPosition =
				resCount.gameObject.transform.localPosition.SetX(willProduceFirstCountPosition);
			resCount.setTextAsIs(str1 + " + " + str2);
			resCount.setFontStyle(Str.create("BrushtypeSemiboldNormalWhite25_UnderlayBlue"));

			resCount.setActive(true);
			resMult.setActive(true);

			// deactivate all other packages
			for (int i = 1; i < maxResourcesInLineCount; i++)
			{
				MeshAnimatorObject resIcon2 = myResIcons[lineIndex, i];
				TextObjectTMP resMult2 = myResMults[lineIndex, i];
				TextObjectTMP resCount2 = myResCounts[lineIndex, i];

				if (resIcon2 == null || resMult2 == null || resCount2 == null)
				{
					break;
				}

				resIcon2.setActive(false);
				resCount2.setActive(false);
				resMult2.setActive(false);
			}

			return true;
		}

		/// <summary>
		/// The width is the largest of the title width minus 1.08, 0.81 per extra slot plus 0.55 (3
		/// slots give 2.17) and the description width minus 1.08. The overflow of the line labels
		/// is then added twice. The height is chosen per line count, taller when there is a
		/// description.
		/// </summary>
		private void setBackSizeAndTextPosition(int maxResourcesCount, int linesCount)
		{
			float windowWidth = Mathf.Max(0, myInfoPopupLabel.getTextWidth() - 1.08f);
			if (maxResourcesCount > 0)
			{
				// maxResourcesCount of zero skips this term, so the label-only popup is sized by
				// its title alone.
				windowWidth = Mathf.Max(windowWidth, 0.81f * (maxResourcesCount - 1) + 0.55f);
			}
			if (myDescriptionText.getText().isValidString())
			{
				windowWidth = Mathf.Max(windowWidth, myDescriptionText.getTextWidth() - 1.08f);
			}

			float extraPart = 0.0f;
			// The linesCount parameter hides the class constant of the same name, so only the
			// lines shown are measured.
			for (int i = 0; i < linesCount; i++)
			{
				log.info("! " + myLineLabels[i].getText() + " textWidth " + myLineLabels[i].getTextWidth());
				extraPart = Mathf.Max(extraPart, myLineLabels[i].getTextWidth() - maxLineLabelWidth);
			}
			// The lines are shifted right by extraPart at the end, so the back grows by it on both
			// sides.
			windowWidth += extraPart * 2;

			// Part index 2 of the multiline back is the one resized in both width and height.
			myMultilineBack.setPartWidth(2, windowWidth);

			// Only the counts 0 to 3 have layouts; any other value leaves heights and Y positions
			// unchanged.
			switch (linesCount)
			{
				case 0:
				{
					float windowHeight = 0.2f;

					myMultilineBack.setPartHeight(2, windowHeight);

					myMultilineBack.applyModifications();
					// With no lines, a description pushes the title up to a fixed Y; otherwise the
					// title is centred on the back's height.
					if (myDescriptionText.getText().isValidString())
					{
						myInfoPopupLabel.transform.localPosition = myInfoPopupLabel.transform.localPosition.SetY(-0.47f);
						myDescriptionText.transform.localPosition = myDescriptionText.transform.localPosition.SetY(-0.82f);
					}
					else
					{
						myInfoPopupLabel.transform.localPosition =
							myInfoPopupLabel.transform.localPosition.SetY(-myMultilineBack.getWindowHeight() / 2);
					}
					break;
				}
				case 1:
				{
					float windowHeight = 0.24f;

					// Each line count has two heights: the larger one leaves room below the lines
					// for the description.
					if (myDescriptionText.getText().isValidString())
					{
						windowHeight = 0.6f;
					}

					myMultilineBack.setPartHeight(2, windowHeight);

					myMultilineBack.applyModifications();

					myInfoPopupLabel.transform.localPosition = myInfoPopupLabel.transform.localPosition.SetY(-0.47f);

					myLineContainers[0].transform.localPosition =
						myLineContainers[0].transform.localPosition.SetY(-1.09f);

					myDescriptionText.transform.localPosition = myDescriptionText.transform.localPosition.SetY(-1.23f);
					break;
				}
				case 2:
				{
					float windowHeight = 0.5f;

					if (myDescriptionText.getText().isValidString())
					{
						windowHeight = 1.1f;
					}

					myMultilineBack.setPartHeight(2, windowHeight);

					myMultilineBack.applyModifications();

					myInfoPopupLabel.transform.localPosition = myInfoPopupLabel.transform.localPosition.SetY(-0.47f);

					myLineContainers[0].transform.localPosition =
						myLineContainers[0].transform.localPosition.SetY(-1.07f);

					myLineContainers[1].transform.localPosition =
						myLineContainers[1].transform.localPosition.SetY(-1.47f);

					myDescriptionText.transform.localPosition = myDescriptionText.transform.localPosition.SetY(-1.65f);
					break;
				}
				case 3:
				{
					float windowHeight = 0.85f;

					if (myDescriptionText.getText().isValidString())
					{
						windowHeight = 1.65f;
					}

					myMultilineBack.setPartHeight(2, windowHeight);

					myMultilineBack.applyModifications();

					myInfoPopupLabel.transform.localPosition = myInfoPopupLabel.transform.localPosition.SetY(-0.47f);

					myLineContainers[0].transform.localPosition =
						myLineContainers[0].transform.localPosition.SetY(-1.07f);

					myLineContainers[1].transform.localPosition =
						myLineContainers[1].transform.localPosition.SetY(-1.47f);

					myLineContainers[2].transform.localPosition =
						myLineContainers[2].transform.localPosition.SetY(-1.87f);

					myDescriptionText.transform.localPosition = myDescriptionText.transform.localPosition.SetY(-2.07f);
					break;
				}
			}

			// Lines start at 0.76 plus the label overflow, so long line labels push the resource
			// slots right instead of overlapping them.
			for (int i = 0; i < linesCount; i++)
			{
				myLineContainers[i].transform.localPosition =
					myLineContainers[i].transform.localPosition.SetX(0.76f + extraPart);
			}

			// The title and description are placed at half the back width and the back at minus
			// half its width; all three read the size set by applyModifications above.
			myInfoPopupLabel.transform.localPosition =
				myInfoPopupLabel.transform.localPosition.SetX(myMultilineBack.getWindowWidth() / 2);

			myDescriptionText.transform.localPosition =
				myDescriptionText.transform.localPosition.SetX(myMultilineBack.getWindowWidth() / 2);

			myMultilineBack.transform.localPosition =
				myMultilineBack.transform.localPosition.SetX(-myMultilineBack.getWindowWidth() / 2);
		}

		/// <summary>
		/// Red when the current variable value is below the required value, otherwise green, so
		/// equality counts as enough; for example, having 4 when 5 are required shows red.
		/// </summary>
		private void setResourceTextColor(TextObjectTMP valueText, Str resName, float resValue)
		{
			if (valueText != null)
			{
				if (Core.logicManager.getVariable(resName).getValue().asFloat() < resValue)
				{
					valueText.setFontStyle(Str.create("BipsNormalRed22_UnderlayDarkRed"));
				}
				else
				{
					valueText.setFontStyle(Str.create("BipsNormalGreen22_UnderlayDarkGreen"));
				}
			}
		}
	}
}
