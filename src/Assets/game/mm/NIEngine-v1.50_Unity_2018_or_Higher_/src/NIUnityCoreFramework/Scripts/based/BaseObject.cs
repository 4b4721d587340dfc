/*
 * Gives scene objects a common base that ties a Unity component to an entity-engine entity, turns
 * per-frame mouse and raycast state into routed window events, and saves and restores object trees
 * as JSON. The constructor creates an entity whose UpdaterComponent points back at this object;
 * registerForUpdates only toggles that component's flag, while fixed and gameplay updates go
 * through the job and gameplay processors. Each interaction is fired through WindowEvent.fireEvent
 * against myWindowEventsHandler, and its callback runs this object's virtual hook, then the
 * handler's hook and delegate when the handler is another object, then this object's own delegate.
 * The static fields MOUSE_ENTERED_OBJECT and myDraggedObject are shared by all instances and hold
 * the current hover owner and drag owner. Teardown, from OnDestroy or destroy(), goes through the
 * Destroyable, which removes the entity and then calls onDestroyEvent to undo the registrations.
 */
namespace ni.game.based
{
	using ni.algo.types;
	using ni.async;
	using ni.editors;
	using ni.ee;
	using ni.ee.components;
	using ni.events;
	using ni.game.based.text;
	using ni.serialization;
	using ni.ui;
	using ni.utils.math;
	using ni.utils.str;
	using System;
	using System.Collections.Generic;
	using UnityEngine;

	public class BaseObject : MonoBehaviour, ISerializable, IDestroyable, IWindowControl
	{
		public BaseObjectApplier APPLIER;

		/// <summary>
		/// Created in the constructor. Its isAlive() state gates _update, _fixedUpdate and
		/// _callDestroyer.
		/// </summary>
		private Destroyable             myDestroyer                    = null;
		/// <summary>
		/// Multicast: setActiveChangedListener adds with +=, so handlers accumulate. They are
		/// invoked only when setActive actually changes the flag.
		/// </summary>
		private VoidDelegate            myActiveChangedListener        = null;
		/// <summary>
		/// The hover and raycast delegates are combined by the add/remove methods below. The update
		/// and wheel delegates hold a single handler that each setter replaces.
		/// </summary>
		private VoidDelegate            myOnHoverEnterDelegate         = null;
		private VoidDelegate            myOnHoverLeaveDelegate         = null;
		private VoidDelegate            myOnRaycastEnterDelegate       = null;
		private VoidDelegate            myOnRaycastLeaveDelegate       = null;
		private VoidDelegate            myOnUpdateDelegate             = null;
		private VoidDelegateFloatParam  myOnMouseWheelDelegate         = null;
		/// <summary>
		/// True from the MOUSE_ENTER fire until the next _mouseLeave. Mouse-down, mouse-up and
		/// wheel handling all require it.
		/// </summary>
		private bool                    myMouseEntered                 = false;
		/// <summary>
		/// Button state seen on the previous processMouseInput call, compared against the current
		/// state to detect press and release edges.
		/// </summary>
		private bool                    myLBMousePressed               = false;
		private bool                    myRBMousePressed               = false;
		/// <summary>
		/// Set when a press began while this object was hovered and cleared on release. While
		/// either flag is set, _update tracks mouse movement for dragging.
		/// </summary>
		private bool                    myLBObjectPressed              = false;
		private bool                    myRBObjectPressed              = false;
		/// <summary>
		/// Null means _update skips hover, wheel and button handling for this object.
		/// </summary>
		private Collider                myHoverCollider                = null;
		private bool                    myUseAlphaWithCollider         = false;
		private bool                    myStopAnimationOnLoad          = false;
		/// <summary>
		/// Mouse point at the press or at the last drag step. The next frame's drag delta is
		/// measured from it.
		/// </summary>
		private Vector3                 myDragMousesPosition           = Vector3.zero;
		private bool                    myDragProcess                  = false;
		/// <summary>
		/// Target of every WindowEvent this object fires, and a second receiver of its hooks and
		/// delegates when it is not this object.
		/// </summary>
		private BaseObject              myWindowEventsHandler          = null;
		private VersionedEntity         myEntity                       = null;
		private UpdaterComponent        myUpdaterComponent             = null;
		/// <summary>
		/// Guard flags: the register/unregister methods touch the processors only when the flag
		/// changes, so repeated calls add or remove the object once.
		/// </summary>
		private bool                    myRegisterToFixedUpdater       = false;
		private bool                    myRegisterToGameplayUpdater    = false;
		private bool                    myRegistereToGameplayFixedUpdater = false;
		/// <summary>
		/// Single hover owner shared across all instances. It is claimed in _update and emptied in
		/// _mouseLeave.
		/// </summary>
		private static BaseObject       MOUSE_ENTERED_OBJECT           = null;
		/// <summary>
		/// Set inside the MOUSE_ENTER callback and reset inside the MOUSE_LEAVE callback. It is
		/// passed as the last argument when MOUSE_LEAVE is fired.
		/// </summary>
		private bool                    wasMouseEnteredEvent           = false;
		/// <summary>
		/// Raycast result from the previous _update, so RAYCAST_ENTER and RAYCAST_LEAVE fire only
		/// when the result changes.
		/// </summary>
		private bool                    myWasRaycastCollision          = false;
		/// <summary>
		/// Set through _setWindowLayer. onDestroyEvent uses it to take this window out of its
		/// layer.
		/// </summary>
		private WindowsLayer            myWindowsLayer                 = null;

		/// <summary>
		/// Listeners returned by listenEvents. onDestroyEvent unlistens each one.
		/// </summary>
		private List<IListenerHolder>   myEventCallbacks               = new List<IListenerHolder>();
		/// <summary>
		/// Last value passed to setActive, which can differ from the GameObject's real hierarchy
		/// state. _update compares the two to resync.
		/// </summary>
		private bool                    myIsActive                     = true;
		/// <summary>
		/// Filled by addWindowChild. Nothing in this class reads it back.
		/// </summary>
		private List<IWindowControl>    myWindowControls               = new List<IWindowControl>();
		private bool                    myEnableAtRuntime              = true;
		/// <summary>
		/// Created on first addToDispatcherPump. It holds extra objects that
		/// dispatchEventInChildren tries after the direct children.
		/// </summary>
		private List<BaseObject>        myObjectsForDispatchPump       = null;
		/// <summary>
		/// -1 marks an unset size. The getters report 0 for it, and serializeTransformData omits
		/// it.
		/// </summary>
		private float                   myWindowWidth                  = -1;
		private float                   myWindowHeight                 = -1;

		//===================================================================================
		protected BaseObject()
		{
			// Defaulting the handler to this makes every "myWindowEventsHandler != this" check
			// false, so each hook runs once until setWindowEventsHandler changes it.
			myWindowEventsHandler = this;
			// Entity setup runs in the constructor, so Core.entityEngine must exist whenever Unity
			// constructs this component.
			myEntity = (VersionedEntity)Core.entityEngine.createEntity();
			myUpdaterComponent = myEntity.addComponentAndReturn<UpdaterComponent>(Core.entityEngine.createComponent<UpdaterComponent>());
			// Back-reference so the updater component can reach this object.
			myUpdaterComponent.myBaseObject = this;
			Core.entityEngine.addEntity(myEntity);
			// The teardown removes the entity before calling the virtual onDestroyEvent, so
			// overrides run with the entity already out of the engine.
			myDestroyer = new Destroyable(delegate()
			{
				Core.entityEngine.removeEntity(myEntity);
				onDestroyEvent();
			});
		}

		public VersionedEntity getEntity()
		{
			return myEntity;
		}

		//---------------------------------------------------------------------------
		public void setActiveChangedListener(VoidDelegate handler)
		{
			// Handlers stack on repeated calls, and this class offers no way to remove one.
			myActiveChangedListener += handler;
		}

		//---------------------------------------------------------------------------
		public void setWindowEventsHandler(BaseObject windowEventsHandler)
		{
			// After this call, events fired by this object target the given handler and also
			// invoke its hooks and delegates. The object's own hooks still run first.
			myWindowEventsHandler = windowEventsHandler;
		}

		//---------------------------------------------------------------------------
		public void registerHoverCollider(Collider collider, BaseObject listener = null)
		{
			// Any previous collider is unregistered first, so the object holds at most one
			// window-manager registration. A null collider just clears it.
			clearHoverCollider();
			myHoverCollider = collider;
			if (myHoverCollider != null)
			{
				if (listener == null)
				{
					// Without an explicit listener, the window manager is given this object.
					listener = this;
				}
				Core.windowManager.registerCollider(myHoverCollider, listener);
			}
		}

		//---------------------------------------------------------------------------
		public Collider getHoverCollider()
		{
			return myHoverCollider;
		}

		//---------------------------------------------------------------------------
		public void clearHoverCollider()
		{
			// Does nothing when no collider is registered.
			if (myHoverCollider != null)
			{
				Core.windowManager.unRegisterCollider(myHoverCollider);
				myHoverCollider = null;
			}
		}

		//---------------------------------------------------------------------------
		public bool useAlphaWithCollider
		{
			get
			{
				return myUseAlphaWithCollider;
			}
			set
			{
				myUseAlphaWithCollider = value;
			}
		}

		//---------------------------------------------------------------------------
		public bool enableAtRuntime
		{
			get
			{
				return myEnableAtRuntime;
			}
			set
			{
				myEnableAtRuntime = value;
			}
		}

		//---------------------------------------------------------------------------
		public bool stopAnimation
		{
            get
			{
                return myStopAnimationOnLoad;
            }
			set
			{
                myStopAnimationOnLoad = value;
            }
        }

		//---------------------------------------------------------------------------
		public bool isAlive()
		{
			// Becomes false once the destroyer has run, whether from OnDestroy or from destroy().
			return myDestroyer.isAlive();
		}

		//---------------------------------------------------------------------------
		protected virtual void onDestroyEvent()
		{
			// An override that does not call base skips all of this cleanup: updater flag, event
			// listeners, hover collider, processor registrations and window layer.
			unRegisterForUpdates();

			for(int i = 0, sz = myEventCallbacks.Count; i < sz; ++i)
			{
				myEventCallbacks[i].unlisten();
			}

			clearHoverCollider();
			unRegisterForFixedUpdates();
			unRegisterForGameplayUpdates();
			unRegisterForGameplayFixedUpdates();

			if (myWindowsLayer != null)
			{
				myWindowsLayer.removeWindow(this);
			}
		}

		//---------------------------------------------------------------------------
		public virtual void reset()
		{
			onResetEvent();
		}

		//---------------------------------------------------------------------------
		public virtual void onWindowOnTopEvent()
		{

		}

		//---------------------------------------------------------------------------
		protected virtual void onResetEvent()
		{

		}

		//---------------------------------------------------------------------------
		protected virtual void onFixedUpdateEvent()
		{

		}

		//---------------------------------------------------------------------------
		protected virtual void onUpdateEvent()
		{

		}

		//---------------------------------------------------------------------------
		private void _callDestroyer()
		{
			// The alive check lets destroy() and Unity's OnDestroy both call this. destroy() runs
			// the teardown first, and OnDestroy later finds it dead and does nothing.
			if (myDestroyer.isAlive())
			{
				myDestroyer.destroy();
			}
		}

		//---------------------------------------------------------------------------
		void OnDestroy()
		{
			_callDestroyer();
		}

		//---------------------------------------------------------------------------
		public void registerForUpdates()
		{
			// Only flips the UpdaterComponent flag. Unlike the other register methods, nothing is
			// added to a processor.
			myUpdaterComponent.myIsUpdate = true;
		}

		//---------------------------------------------------------------------------
		public void unRegisterForUpdates()
		{
			myUpdaterComponent.myIsUpdate = false;
		}

		//---------------------------------------------------------------------------
		public void registerForFixedUpdates()
		{
			// Repeated calls add the object to the fixed updater only once.
			if (!myRegisterToFixedUpdater)
			{
				Core.jobProcessor.addObjectToFixedUpdater(this);
				myRegisterToFixedUpdater = true;
			}
		}

		//---------------------------------------------------------------------------
		public void unRegisterForFixedUpdates()
		{
			if (myRegisterToFixedUpdater)
			{
				myRegisterToFixedUpdater = false;
				Core.jobProcessor.removeObjectToFixedUpdater(this);
			}
		}

		//---------------------------------------------------------------------------
		public void registerForGameplayUpdates()
		{
			if (!myRegisterToGameplayUpdater)
			{
				Core.gameplayProcessor.addObjectToUpdater(this);
				myRegisterToGameplayUpdater = true;
			}
		}

		//---------------------------------------------------------------------------
		public void unRegisterForGameplayUpdates()
		{
			if (myRegisterToGameplayUpdater)
			{
				myRegisterToGameplayUpdater = false;
				Core.gameplayProcessor.removeObjectToUpdater(this);
			}
		}

		//---------------------------------------------------------------------------
		public void registerForGameplayFixedUpdates()
		{
			if (!myRegistereToGameplayFixedUpdater)
			{
				Core.gameplayProcessor.addObjectToFixedUpdater(this);
				myRegistereToGameplayFixedUpdater = true;
			}
		}

		//---------------------------------------------------------------------------
		public void unRegisterForGameplayFixedUpdates()
		{
			if (myRegistereToGameplayFixedUpdater)
			{
				myRegistereToGameplayFixedUpdater = false;
				Core.gameplayProcessor.removeObjectToFixedUpdater(this);
			}
		}

		//---------------------------------------------------------------------------
		protected virtual void onSetActive(bool isActive)
		{

		}

		//---------------------------------------------------------------------------
		public void setActive(bool isActive)
		{
			// GameObject.SetActive runs even when the value is unchanged, but onSetActive and the
			// listener fire only on a change. For example, calling setActive(false) twice notifies
			// once.
			bool wasActive = myIsActive;
			myIsActive = isActive;
			gameObject.SetActive(myIsActive);
			if (wasActive != myIsActive)
			{
				onSetActive(myIsActive);
				if (myActiveChangedListener != null)
				{
					myActiveChangedListener();
				}
			}
		}

		//---------------------------------------------------------------------------
		public void removeOnRaycastEnterDelegate(VoidDelegate onRaycastEnterDelegate)
		{
			// These use C# delegate += and -=. Removing a handler that was never added leaves the
			// delegate unchanged.
			myOnRaycastEnterDelegate -= onRaycastEnterDelegate;
		}

		//---------------------------------------------------------------------------
		public void addOnRaycastEnterDelegate(VoidDelegate onRaycastEnterDelegate)
		{
			myOnRaycastEnterDelegate += onRaycastEnterDelegate;
		}

		//---------------------------------------------------------------------------
		public void removeOnRaycastLeaveDelegate(VoidDelegate onRaycastLeaveDelegate)
		{
			myOnRaycastLeaveDelegate -= onRaycastLeaveDelegate;
		}

		//---------------------------------------------------------------------------
		public void addOnRaycastLeaveDelegate(VoidDelegate onRaycastLeaveDelegate)
		{
			myOnRaycastLeaveDelegate += onRaycastLeaveDelegate;
		}

		//---------------------------------------------------------------------------
		public void addOnHoverEnterDelegate(VoidDelegate onHoverEnterDelegate)
		{
			myOnHoverEnterDelegate += onHoverEnterDelegate;
		}

		//---------------------------------------------------------------------------
		public void removeOnHoverEnterDelegate(VoidDelegate onHoverEnterDelegate)
		{
			myOnHoverEnterDelegate -= onHoverEnterDelegate;
		}

		//---------------------------------------------------------------------------
		public void clearOnHoverEnterDelegate()
		{
			// Drops every handler added so far, whoever added it.
			myOnHoverEnterDelegate = null;
		}

		//---------------------------------------------------------------------------
		public void addOnHoverLeaveDelegate(VoidDelegate onHoverLeaveDelegate)
		{
			myOnHoverLeaveDelegate += onHoverLeaveDelegate;
		}

		//---------------------------------------------------------------------------
		public void removeOnHoverLeaveDelegate(VoidDelegate onHoverLeaveDelegate)
		{
			myOnHoverLeaveDelegate -= onHoverLeaveDelegate;
		}

		//---------------------------------------------------------------------------
		public void clearOnHoverLeaveDelegate()
		{
			myOnHoverLeaveDelegate = null;
		}

		//---------------------------------------------------------------------------
		public void setOnUpdateDelegate(VoidDelegate onUpdateDelegate)
		{
			// Replaces any previous delegate. Passing null turns it off.
			myOnUpdateDelegate = onUpdateDelegate;
		}

		//---------------------------------------------------------------------------
		public void setOnMouseWheelDelegate(VoidDelegateFloatParam onMouseWheelDelegate)
		{
			// Replaces any previous delegate. The wheel value reaches it only when nonzero.
			myOnMouseWheelDelegate = onMouseWheelDelegate;
		}

		//---------------------------------------------------------------------------
		protected virtual void onRaycastEnter()
		{

		}

		//---------------------------------------------------------------------------
		protected virtual void onRaycastLeave()
		{

		}

		//---------------------------------------------------------------------------
		protected virtual void onMouseUp(bool isRButton = false)
		{

		}

		//---------------------------------------------------------------------------
		protected virtual void onMouseDown(bool isRButton = false)
		{

		}

		//---------------------------------------------------------------------------
		protected virtual void onMouseWheel(float wheel)
		{

		}

		//---------------------------------------------------------------------------
		protected virtual void onHoverEnter()
		{

		}

		//---------------------------------------------------------------------------
		protected virtual void onHoverLeave()
		{

		}

		//---------------------------------------------------------------------------
		protected virtual void onDrag(Vector3 delta, Vector3 mouse)
		{

		}

		//---------------------------------------------------------------------------
		protected virtual void onStartDrag()
		{

		}

		//---------------------------------------------------------------------------
		protected virtual void onStopDrag()
		{

		}

		//---------------------------------------------------------------------------
		public bool isMouseHoveredDeeply()
		{
			// GetComponentsInChildren includes this object's own component, which changes nothing
			// since myMouseEntered was already checked. By default it also skips inactive
			// children.
			if (myMouseEntered)
			{
				return true;
			}
			var baseObjectsChild = GetComponentsInChildren<BaseObject>();
			foreach (var childBaseObject in baseObjectsChild)
			{
				if (childBaseObject.isMouseHovered())
				{
					return true;
				}
			}
			return false;
		}

		//---------------------------------------------------------------------------
		public bool isMouseHovered()
		{
			return myMouseEntered;
		}

		//---------------------------------------------------------------------------
		public static void _freeMOUSE_ENTERED_OBJECT()
		{
			// Forces the current hover owner, if any, through its leave sequence, which empties
			// the shared slot.
			if (MOUSE_ENTERED_OBJECT != null)
			{
				MOUSE_ENTERED_OBJECT._mouseLeave();
			}
		}

		//---------------------------------------------------------------------------
		private void _mouseLeave()
		{
			// The shared slot is emptied before the leave event fires. myMouseEntered is cleared
			// after the fire call whether or not the callback ran.
			MOUSE_ENTERED_OBJECT = null;
			WindowEvent.fireEvent(myWindowEventsHandler, WindowEventType.MOUSE_LEAVE, delegate()
			{
				wasMouseEnteredEvent = false;
				onHoverLeave();
				if (myWindowEventsHandler != this)
				{
					myWindowEventsHandler.onHoverLeave();
					if (myWindowEventsHandler.myOnHoverLeaveDelegate != null)
					{
						myWindowEventsHandler.myOnHoverLeaveDelegate();
					}
				}
				if (myOnHoverLeaveDelegate != null)
				{
					myOnHoverLeaveDelegate();
				}
			}, wasMouseEnteredEvent);
			myMouseEntered = false;
		}

		//---------------------------------------------------------------------------
		public void _update()
		{
			// Raycast state is checked before the alive and active checks below, so raycast enter
			// and leave events can fire on frames where the rest of the update returns early.
			RaycastHit outHit;
			bool isRaycastCollision = Core.windowManager.hasCollision(myHoverCollider, out outHit);
			// raycast
			if (myWasRaycastCollision != isRaycastCollision)
			{
				// Events fire only on change. For example, results true, true, false give one
				// ENTER on the first frame and one LEAVE on the third.
				myWasRaycastCollision = isRaycastCollision;
				if (isRaycastCollision)
				{
					WindowEvent.fireEvent(myWindowEventsHandler, WindowEventType.RAYCAST_ENTER, delegate()
					{
						onRaycastEnter();
						if (myWindowEventsHandler != this)
						{
							myWindowEventsHandler.onRaycastEnter();
							if (myWindowEventsHandler.myOnRaycastEnterDelegate != null)
							{
								myWindowEventsHandler.myOnRaycastEnterDelegate();
							}
						}
						if (myOnRaycastEnterDelegate != null)
						{
							myOnRaycastEnterDelegate();
						}
					});
				}
				else
				{
					WindowEvent.fireEvent(myWindowEventsHandler, WindowEventType.RAYCAST_LEAVE, delegate()
					{
						onRaycastLeave();
						if (myWindowEventsHandler != this)
						{
							myWindowEventsHandler.onRaycastLeave();
							if (myWindowEventsHandler.myOnRaycastLeaveDelegate != null)
							{
								myWindowEventsHandler.myOnRaycastLeaveDelegate();
							}
						}
						if (myOnRaycastLeaveDelegate != null)
						{
							myOnRaycastLeaveDelegate();
						}
					});
				}
			}
			// if object is destroyed
			if (!myDestroyer.isAlive())
			{
				return;
			}
			// active setting
			if (!myIsActive)
			{
				// If the object was flagged inactive but its GameObject is now active in the
				// hierarchy, setActive(true) resyncs the flag and notifies. No hover, input or
				// update hooks run on that frame.
				if (isActiveDeeply())
				{
					setActive(true);
				}
				return;
			}

			// Hover, wheel and button handling need a hover collider. Without one, only the update
			// hooks and drag tracking below run.
			if (myHoverCollider != null)
			{
				if (isRaycastCollision)
				{
					if (!myMouseEntered)
					{
						// Another object holds hover. It keeps hover only if its collider is still
						// hit, it is active in the hierarchy, and this object's hit point does not
						// have a smaller z.
						if (MOUSE_ENTERED_OBJECT != null)
						{
							RaycastHit outHitOthers;
							var othersColliderHit = Core.windowManager.hasCollision(MOUSE_ENTERED_OBJECT.myHoverCollider, out outHitOthers);
							if (othersColliderHit)
							{
								// Othervise screen when overlayed will be flicker
								if (outHit.point.z < outHitOthers.point.z)
								{
									// A smaller z wins for this object. For example, this hit at
									// z=1 and the holder's hit at z=5 makes the holder give up
									// hover.
									othersColliderHit = false;
								}
							}
							
							if (!othersColliderHit || !MOUSE_ENTERED_OBJECT.isActiveDeeply())
							{
								MOUSE_ENTERED_OBJECT._mouseLeave();
							}
							else
							{
								// Hover stays with the other object. This one still runs its
								// update hook and delegate, but skips input and drag handling this
								// frame.
								onUpdateEvent();
								if (myOnUpdateDelegate != null)
								{
									myOnUpdateDelegate();
								}
								return;
							}
						}

						// Claims the shared slot before firing MOUSE_ENTER. myMouseEntered is set
						// after the fire call.
						MOUSE_ENTERED_OBJECT = this;
						WindowEvent.fireEvent(myWindowEventsHandler, WindowEventType.MOUSE_ENTER, delegate()
						{
							wasMouseEnteredEvent = true;
							onHoverEnter();
							if (myWindowEventsHandler != this)
							{
								myWindowEventsHandler.onHoverEnter();
								if (myWindowEventsHandler.myOnHoverEnterDelegate != null)
								{
									myWindowEventsHandler.myOnHoverEnterDelegate();
								}
							}
							if (myOnHoverEnterDelegate != null)
							{
								myOnHoverEnterDelegate();
							}
						});
						myMouseEntered = true;
					}
					else // if mouse entered
					{
						// mouse wheel
						WindowEvent.fireEvent(myWindowEventsHandler, WindowEventType.MOUSE_WHEEL, delegate()
						{
							// MOUSE_WHEEL is fired on every hovered frame. The wheel is read
							// inside the callback, and a zero value reaches no hook or delegate.
							float wheel = Core.windowManager.getScrollWheelInput();
							if (wheel != 0)
							{
								onMouseWheel(wheel);
								if (myWindowEventsHandler != this)
								{
									myWindowEventsHandler.onMouseWheel(wheel);
									if (myWindowEventsHandler.myOnMouseWheelDelegate != null)
									{
										myWindowEventsHandler.myOnMouseWheelDelegate(wheel);
									}
								}
								if (myOnMouseWheelDelegate != null)
								{
									myOnMouseWheelDelegate(wheel);
								}
							}
						});
					}
				}
				else // if is not hovered
				{
					if (myMouseEntered)
					{
						_mouseLeave();
					}
				}
				// process mouse input
				processMouseInput();
				processMouseInput(true);
			}
			onUpdateEvent();
			if (myOnUpdateDelegate != null)
			{
				myOnUpdateDelegate();
			}

			// drag
			if (myLBObjectPressed || myRBObjectPressed)
			{
				// Tracks movement while a press that began on this object is held. The first
				// nonzero move starts a drag only if no object is dragging, and later moves fire
				// DRAG with the per-frame delta.
				var mouse = Core.windowManager.getMousePoint();
				// Example: pressed at (100,50,0) with the mouse now at (104,50,0) gives diff
				// (4,0,0). The stored point becomes (104,50,0), so the next delta is measured from
				// there.
				var diff = mouse - myDragMousesPosition;
				myDragMousesPosition = mouse;
				if (diff.sqrMagnitude != 0)
				{
					if (myDragProcess)
					{
						WindowEvent.fireEvent(myWindowEventsHandler, WindowEventType.DRAG, delegate()
						{
							onDrag(diff, mouse);
							if (myWindowEventsHandler != this)
							{
								myWindowEventsHandler.onDrag(diff, mouse);
							}
						});
					}
					else if (myDraggedObject == null)
					{
						// myDraggedObject is static, so only one object can be dragging at a time.
						// It stays set until that object's button release stops the drag in
						// processMouseInput.
						myDragProcess = true;
						myDraggedObject = this;
						WindowEvent.fireEvent(myWindowEventsHandler, WindowEventType.DRAG_START, delegate()
						{
							onStartDrag();
							if (myWindowEventsHandler != this)
							{
								myWindowEventsHandler.onStartDrag();
							}
						});
					}
				}
			}
		}

		//---------------------------------------------------------------------------
		private void processMouseInput(bool isRB = false)
		{
			// While the UI holds the mouse, nothing is updated, including the stored button state.
			// The first frame after unlocking therefore compares against the state from before the
			// lock.
			if (Core.windowManager.isMouseLockedByUI())
			{
				return;
			}

			// isRB selects which pair of fields is read. The locals are copies, so the branches
			// below write the fields directly.
			bool isPressed = isRB ? Core.windowManager.isRBPressed() : Core.windowManager.isLBPressed();
			bool lastMousePressed = isRB ? myRBMousePressed : myLBMousePressed;
			bool objectPressed = isRB ? myRBObjectPressed : myLBObjectPressed;
			if (lastMousePressed && !isPressed) // mouse up
			{
				// MOUSE_UP fires only if the press began on this object and the cursor is still
				// over it. The pressed flag is cleared either way.
				if (myMouseEntered && objectPressed)
				{
					WindowEvent.fireEvent(myWindowEventsHandler, WindowEventType.MOUSE_UP, delegate()
					{
						onMouseUp(isRB);
						if (myWindowEventsHandler != this)
						{
							myWindowEventsHandler.onMouseUp(isRB);
						}
					});
				}
				if (isRB)
				{
					myRBObjectPressed = false;
				}
				else
				{
					myLBObjectPressed = false;
				}
				// stop dragging
				if (myDragProcess)
				{
					// Releasing either button ends the drag, even if the other button is still
					// held.
					myDragProcess = false;
					myDraggedObject = null;
					WindowEvent.fireEvent(myWindowEventsHandler, WindowEventType.DRAG_STOP, delegate()
					{
						onStopDrag();
						if (myWindowEventsHandler != this)
						{
							myWindowEventsHandler.onStopDrag();
						}
					});
				}
			}
			else if (!lastMousePressed && isPressed && myMouseEntered && !objectPressed) // mouse down
			{
				// A press counts only on the frame the button goes down while hovering. Holding
				// the button and sliding onto the object does not trigger it.
				WindowEvent.fireEvent(myWindowEventsHandler, WindowEventType.MOUSE_DOWN, delegate()
				{
					onMouseDown(isRB);
					if (myWindowEventsHandler != this)
					{
						myWindowEventsHandler.onMouseDown(isRB);
					}
				});
				if (isRB)
				{
					myRBObjectPressed = true;
				}
				else
				{
					myLBObjectPressed = true;
				}
				// Records the drag origin, so the first drag delta is measured from the press
				// point.
				myDragMousesPosition = Core.windowManager.getMousePoint();
			}
			if (isRB)
			{
				// Stored last, so the next call sees this frame's state as the previous one.
				myRBMousePressed = isPressed;
			}
			else
			{
				myLBMousePressed = isPressed;
			}
		}

		//---------------------------------------------------------------------------
		public void _fixedUpdate()
		{
			// Uses the hierarchy state rather than myIsActive, and is skipped once the object is
			// destroyed.
			if (isActiveDeeply() && myDestroyer.isAlive())
			{
				onFixedUpdateEvent();
			}
		}

		//---------------------------------------------------------------------------
		public void setZ(float z)
		{
			transform.SetLocalZ(z);
		}

		//---------------------------------------------------------------------------
		static private BaseObject	myDraggedObject = null;

		//---------------------------------------------------------------------------
		public bool isActive()
		{
			return myIsActive;
		}

		//---------------------------------------------------------------------------
		public bool isActiveDeeply()
		{
			// activeInHierarchy is false when any ancestor is inactive, even if this object's own
			// flag is set.
			return gameObject != null && gameObject.activeInHierarchy;
		}

		//---------------------------------------------------------------------------
		public IListenerHolder listenEvents<TEvent>(EventCallback<TEvent> evt, bool weak = false) where TEvent : AbstractEvent
		{
			// With no event router, nothing is registered and null is returned. Otherwise the
			// listener is kept so onDestroyEvent can unlisten it.
			var eventRouter = Core.eventRouter;
			if (eventRouter != null)
			{
				var listener = eventRouter.registerListener<TEvent>(evt, weak);
				myEventCallbacks.Add(listener);
				return listener;
			}

			return null;
		}

		//---------------------------------------------------------------------------
		static public TBaseObject createObject<TBaseObject>(Type type = null, bool callOnCreate = true) where TBaseObject : BaseObject
		{
			// The placeholder name is replaced by the component type's name. The type argument
			// must be TBaseObject or a subclass, because the AddComponent result is cast to it.
			var gameObject = new GameObject("BaseObject");
			if (type == null)
			{
				type = typeof(TBaseObject);
			}
			gameObject.name = type.Name;
			var baseObject = (TBaseObject)gameObject.AddComponent(type);
			// unSerializeChildren passes false here, so onCreated runs later from
			// _unSerializeImpl, after the child's data is loaded.
			if (callOnCreate)
			{
				baseObject.onCreated();
			}
			return baseObject;
		}

		//---------------------------------------------------------------------------
		public TUnityComponent addComponent<TUnityComponent>() where TUnityComponent : Component
		{
			return gameObject.AddComponent<TUnityComponent>();
		}

		//---------------------------------------------------------------------------
		public void explicitOnCreated()
		{
			// Public entry to onCreated for objects created with callOnCreate set to false.
			onCreated();
		}

		//---------------------------------------------------------------------------
		protected virtual void onCreated()
		{

		}

		//---------------------------------------------------------------------------
		public void setParent(Transform aTransform)
		{
			// SetParent's default keeps the world position. addChild then overwrites
			// localPosition.
			gameObject.transform.SetParent(aTransform);
		}

		//---------------------------------------------------------------------------
		public void setParent(GameObject aGameObject)
		{
			setParent(aGameObject.transform);
		}

		//---------------------------------------------------------------------------
		public void setParent(BaseObject baseObject)
		{
			setParent(baseObject.gameObject);
		}

		//---------------------------------------------------------------------------
		protected virtual void onAddWindowChild(IWindowControl child)
		{

		}

		//---------------------------------------------------------------------------
		public virtual void addWindowChild(IWindowControl child)
		{
			// The child is recorded and the hook runs before reparenting. The child lands at local
			// position zero because addChild's position defaults to Vector3.zero.
			myWindowControls.Add(child);
			onAddWindowChild(child);
			addChild(child.getGameObject());
		}

		//---------------------------------------------------------------------------
		public void addChild(BaseObject baseObject, Vector3 position = default(Vector3))
		{
			baseObject.setParent(this);
			baseObject.transform.localPosition = position;
		}

		//---------------------------------------------------------------------------
		public void addChild(GameObject gameObject, Vector3 position = default(Vector3))
		{
			gameObject.transform.SetParent(transform);
			gameObject.transform.localPosition = position;
		}

		//---------------------------------------------------------------------------
		virtual public void serialize(JsonSerializer serializer)
		{
			// isActive and layer are written only when they differ from the defaults that
			// _unSerializeImpl assumes, true and 0. The class name is written so loaders can
			// recreate the right type.
			serializer.add("name", base.name);
			serializer.add("tag", tag);

			if (!myIsActive)
			{
				serializer.add("isActive", myIsActive);
			}
			if (gameObject.layer != 0)
			{
				serializer.add("layer", gameObject.layer);
			}
			// Type.ToString gives the namespace-qualified name, which unSerializeChildren and
			// unSerializeFeatures pass to Type.GetType.
			serializer.add("class", GetType().ToString());
			serializeChildren(serializer);
			serializeFeatures(serializer);
		}

		//---------------------------------------------------------------------------
		virtual protected void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
		{
			// A missing name becomes the empty string.
			base.name = serializer.getString("name", string.Empty);
			var tagOfObject = serializer.getString("tag", string.Empty);
			// An empty or missing tag leaves the current tag unchanged. Missing layer and isActive
			// fall back to 0 and true.
			if (!string.IsNullOrEmpty(tagOfObject))
			{
				this.tag = tagOfObject;
			}
			gameObject.layer = serializer.getInt("layer", 0);
			// setActive also fires onSetActive and the listener when the restored value differs
			// from the current one.
			setActive(serializer.getBool("isActive", true));
			unSerializeChildren(serializer);
			unSerializeFeatures(serializer);
			if (callOnCreate)
			{
				onCreated();
			}
		}

		//---------------------------------------------------------------------------
		virtual public void unSerialize(JsonSerializer serializer)
		{
			_unSerializeImpl(serializer, true);
		}

		//---------------------------------------------------------------------------
		protected void serializeTransformData(JsonSerializer serializer)
		{
			// x and y are rounded to two digits and z is not. unSerializeTransformData reads them
			// back with the matching getFloatRounded2 and getFloat.
			serializer.add("transform.position.x", transform.localPosition.x.roundXdigits(2));
			serializer.add("transform.position.y", transform.localPosition.y.roundXdigits(2));
			serializer.add("transform.position.z", transform.localPosition.z);

			// The localRotation keys hold transform.eulerAngles, the world-space angles, and
			// unSerializeTransformData writes them back to eulerAngles.
			serializer.add("transform.localRotation.x", transform.eulerAngles.x);
			serializer.add("transform.localRotation.y", transform.eulerAngles.y);
			serializer.add("transform.localRotation.z", transform.eulerAngles.z);

			serializer.add("transform.localScale.x", transform.localScale.x);
			serializer.add("transform.localScale.y", transform.localScale.y);
			serializer.add("transform.localScale.z", transform.localScale.z);

			// Sizes still at the -1 marker are omitted, so loading restores -1 through the
			// getFloat default.
			if (myWindowWidth != -1)
			{
				serializer.add("myWindowWidth", myWindowWidth);
			}
			if (myWindowHeight != -1)
			{
				serializer.add("myWindowHeight", myWindowHeight);
			}
		}

		//---------------------------------------------------------------------------
		protected void unSerializeTransformData(JsonSerializer serializer)
		{
			// Missing keys give position 0, scale 1 and rotation 0.
			transform.localPosition = new Vector3(
				serializer.getFloatRounded2("transform.position.x", 0f),
				serializer.getFloatRounded2("transform.position.y", 0f),
				serializer.getFloat("transform.position.z", 0f)
			);
			transform.localScale = new Vector3(
				serializer.getFloat("transform.localScale.x", 1f),
				serializer.getFloat("transform.localScale.y", 1f),
				serializer.getFloat("transform.localScale.z", 1f)
			);
			transform.eulerAngles = new Vector3(
				serializer.getFloat("transform.localRotation.x", 0f),
				serializer.getFloat("transform.localRotation.y", 0f),
				serializer.getFloat("transform.localRotation.z", 0f)
			);

			// The sizes are stored directly, without the repositioning that setWindowWidth and
			// setWindowHeight perform.
			myWindowWidth = serializer.getFloat("myWindowWidth", -1);
			myWindowHeight = serializer.getFloat("myWindowHeight", -1);
		}

		//---------------------------------------------------------------------------
		private void serializeChildren(JsonSerializer serializer)
		{
			// GetComponentsInChildren returns this object's own component and every active
			// descendant, so the loop drops this object and keeps only objects whose parent is
			// this transform. Deeper levels are written by each child's own serialize. The array
			// is added whenever anything was found, so it can end up empty.
			serializer.add("name", base.name);
			serializer.add("tag", tag);
			var displayObjectsInChouldren = GetComponentsInChildren<DisplayObject>();
			if (displayObjectsInChouldren.Length > 0)
			{
				var jsonArray = serializer.addArray("children");
				for (int i = 0; i < displayObjectsInChouldren.Length; ++i)
				{
					var lDisplayObject = displayObjectsInChouldren[i];
					if (lDisplayObject.gameObject.GetInstanceID() != gameObject.GetInstanceID())
					{
						if (gameObject.transform == lDisplayObject.gameObject.transform.parent)
						{
							lDisplayObject.serialize(jsonArray.addItem());
						}
					}
				}
			}
		}

		//---------------------------------------------------------------------------
		protected void serializeFeatures(JsonSerializer serializer)
		{
			// The search covers descendants, but the instance-ID check keeps only FeatureObject
			// components on this GameObject itself.
			serializer.add("name", base.name);
			serializer.add("tag", tag);
			var featureObjectInChouldren = GetComponentsInChildren<FeatureObject>();
			if (featureObjectInChouldren.Length > 0)
			{
				var jsonArray = serializer.addArray("features");
				for (int i = 0; i < featureObjectInChouldren.Length; ++i)
				{
					var lDisplayObject = featureObjectInChouldren[i];
					if (lDisplayObject.gameObject.GetInstanceID() == gameObject.GetInstanceID())
					{
						lDisplayObject.serialize(jsonArray.addItem());
					}
				}
			}
		}

		//---------------------------------------------------------------------------
		private void unSerializeChildren(JsonSerializer serializer)
		{
			// Each child is recreated from its class name with onCreated deferred and parented at
			// local origin, then unSerialize loads its data. Because parenting comes first, any
			// transform data the child restores is relative to this object.
			var jsonArray = serializer.getArray("children");
			if (jsonArray != null)
			{
				for (int i = 0; i < jsonArray.size(); ++i)
				{
					var item = jsonArray.getItem(i);
					var className = item.getString("class", string.Empty);
					var baseObject = createObject<BaseObject>(Type.GetType(className), false);
					addChild(baseObject);
					baseObject.unSerialize(item);
				}
			}
		}

		//---------------------------------------------------------------------------
		protected void unSerializeFeatures(JsonSerializer serializer)
		{
			// Features become extra components on this same GameObject, and the stored class must
			// be a BaseObject type for the cast. With the base unSerialize, onCreated runs once
			// inside unSerialize and again on the following line.
			var jsonArray = serializer.getArray("features");
			if (jsonArray != null)
			{
				for (int i = 0; i < jsonArray.size(); ++i)
				{
					var item = jsonArray.getItem(i);
					var className = item.getString("class", string.Empty);
					var baseObjectType = Type.GetType(className);
					var baseObject = (BaseObject)gameObject.AddComponent(baseObjectType);
					baseObject.unSerialize(item);
					baseObject.onCreated();
				}
			}
		}

		//---------------------------------------------------------------------------
		public void addDestroyHandler(HookHandler destroyHandler, Str key = null)
		{
			// The handler is stored in the destroyer. The optional key lets getHandlerAndRemove
			// retrieve and detach it later.
			myDestroyer.addHandler(destroyHandler, key);
		}

		//---------------------------------------------------------------------------
		public void removeDestroyHandler(HookHandler destroyHandler)
		{
			myDestroyer.removeHandler(destroyHandler);
		}

		//---------------------------------------------------------------------------
		public HookHandler getHandlerAndRemove(Str key)
		{
			return myDestroyer.getHandlerAndRemove(key);
		}

		//---------------------------------------------------------------------------
		public void destroy()
		{
			// Teardown exceptions are reported to the error manager and not rethrown, so the
			// GameObject is still destroyed.
			try
			{
				_callDestroyer();
			}
			catch (Exception e)
			{
				Core.errorManager.registerException(e, string.Empty);
			}

			// Object.Destroy takes effect at the end of the frame. Until then the object still
			// exists, but isAlive() is already false.
			destroy(gameObject);
		}

		//---------------------------------------------------------------------------
		static public void destroy(UnityEngine.Object obj, float timeDelayInSeconds = 0f)
		{
			// A positive delay postpones destruction by that many seconds.
			UnityEngine.Object.Destroy(obj, timeDelayInSeconds);
		}

		//---------------------------------------------------------------------------
		public UIWindowBaseObject getParentWindow()
		{
			// The walk does not stop at the first match, because each window found overwrites the
			// previous one. The outermost UIWindowBaseObject ancestor is returned: window A
			// containing window B containing this gives A. This object's own transform is not
			// checked.
			UIWindowBaseObject parentWindow = null;
			Transform tr = transform.parent;
			while (tr != null)
			{
				var tempParentWindow = tr.GetComponent<UIWindowBaseObject>();
				if (tempParentWindow != null)
				{
					parentWindow = tempParentWindow;
				}
				tr = tr.parent;
			}
			return parentWindow;
		}

		//---------------------------------------------------------------------------
		public string getFullnameAsWindowControl()
		{
			// Gives "Window/Name" using the outermost window, or just the object's name when there
			// is none.
			var tempParentWindow = getParentWindow();
			if (tempParentWindow == null)
			{
				return gameObject.name;
			}
			return tempParentWindow.gameObject.name + "/" + gameObject.name;
		}

		//---------------------------------------------------------------------------
		static public Transform findChildByNameDeep(Transform transform, string childName)
		{
			// Splits the path on '/' and resolves each segment with FindChildDeep from the
			// previous match. With a null root, GameObject.Find locates the first segment, which
			// only matches active objects. Example: (null, "Root/Panel/Label") finds Root, then
			// Panel under it, then Label under Panel. The loop stops as soon as a step yields
			// null.
			var firstLevels = childName.Split(new char[] { '/' });
			var lastTransfrom = transform;
			var startFirstLevelIndex = 0;
			if (lastTransfrom == null)
			{
				var gameObject = UnityEngine.GameObject.Find(firstLevels[0]);
				if (gameObject == null)
				{
					return null;
				}
				lastTransfrom = gameObject.transform;
				startFirstLevelIndex = 1;
			}
			for (var i = startFirstLevelIndex; i < firstLevels.Length && lastTransfrom != null; ++i)
			{
				var firstLevel = firstLevels[i];
				lastTransfrom = lastTransfrom.FindChildDeep(firstLevel);
			}

			return lastTransfrom;
		}

		//---------------------------------------------------------------------------
		public Transform getChildByName(string childName)
		{
			return findChildByNameDeep(transform, childName);
		}

		//---------------------------------------------------------------------------
		public TControl getChildByName<TControl>(string childName) where TControl : class
		{
			var child = findChildByNameDeep(transform, childName);
			if (child != null)
			{
				// The class constraint lets TControl be an interface that GetComponent can match.
				return child.GetComponent<TControl>();
			}
			return (TControl)null;
		}

		//---------------------------------------------------------------------------
		public void setText(string childName, string text, string value = "")
		{
			// Does nothing when the child or its TextObject is missing. text and value are passed
			// through unchanged.
			var child = findChildByNameDeep(transform, childName);
			if (child != null)
			{
				var textObject = child.GetComponent<TextObject>();
				if (textObject != null)
				{
					textObject.setText(text, value);
				}
			}
		}

		//---------------------------------------------------------------------------
		public void setTextAsIs(string childName, string text)
		{
			var child = findChildByNameDeep(transform, childName);
			if (child != null)
			{
				var textObject = child.GetComponent<TextObject>();
				if (textObject != null)
				{
					// Same lookup as setText, but the text goes through setTextAsIs with no extra
					// value.
					textObject.setTextAsIs(text);
				}
			}
		}

		//---------------------------------------------------------------------------
		public void _setWindowLayer(WindowsLayer windowsLayer)
		{
			// Recorded so onDestroyEvent can remove this window from the layer.
			myWindowsLayer = windowsLayer;
		}

		//---------------------------------------------------------------------------
		public void addToDispatcherPump(BaseObject baseObject)
		{
			if(myObjectsForDispatchPump == null)
			{
				myObjectsForDispatchPump = new List<BaseObject>();
			}
			myObjectsForDispatchPump.Add(baseObject);
		}

		//---------------------------------------------------------------------------
		public void removeFromDispatcherPump(BaseObject baseObject)
		{
			if(myObjectsForDispatchPump == null)
			{
				return;
			}
			// Does nothing if no object was ever added.
			myObjectsForDispatchPump.Remove(baseObject);
		}

		//---------------------------------------------------------------------------
		virtual public bool dispatchEventInChildren(WindowEvent _event)
		{
			// Search is depth-first over direct children in GetComponentsInChildren order. Each
			// child tries dispatchEvent, then recurses into its own children, and the first
			// success ends the search. Pump objects are tried afterwards the same way, even if
			// they are outside this hierarchy.
			var baseObjectsChild = GetComponentsInChildren<BaseObject>();
			foreach (var childBaseObject in baseObjectsChild)
			{
				if (childBaseObject.gameObject.GetInstanceID() != gameObject.GetInstanceID())
				{
					// Only direct children are tried here. Deeper ones are reached through the
					// recursive call.
					if (childBaseObject.transform.parent.gameObject.GetInstanceID() == gameObject.GetInstanceID())
					{
						if (childBaseObject.dispatchEvent(_event))
						{
							return true;
						}
						else if (childBaseObject.dispatchEventInChildren(_event))
						{
							return true;
						}
					}
				}
			}
			
			if(myObjectsForDispatchPump != null)
			{
				for(int i = 0, sz = myObjectsForDispatchPump.Count; i < sz; ++i)
				{
					var baseObject = myObjectsForDispatchPump[i];
					if (baseObject.dispatchEvent(_event))
					{
						return true;
					}
					else if (baseObject.dispatchEventInChildren(_event))
					{
						return true;
					}
				}
			}
			return false;
		}

		//---------------------------------------------------------------------------
		virtual public bool dispatchEvent(WindowEvent _event)
		{
			// The event is claimed when its Target is this object or this object's handler. Any
			// object sharing a handler can therefore dispatch events fired by another object with
			// that handler.
			var baseObject = _event.Target as BaseObject;
			if (baseObject == myWindowEventsHandler || baseObject == this)
			{
				_event.dispatch();
				return true;
			}
			return false;
		}

		//---------------------------------------------------------------------------
		virtual protected void onApplyModifications()
		{
			
		}

		//---------------------------------------------------------------------------
		public void applyModifications()
		{
			onApplyModifications();
		}

		//---------------------------------------------------------------------------
		public GameObject getGameObject()
		{
			return gameObject;
		}

		//---------------------------------------------------------------------------
		public BaseObject getBaseObject()
		{
			return this;
		}

		//---------------------------------------------------------------------------
		virtual public float getWindowX()
		{
			// Converts the center-based localPosition into a left-edge coordinate measured from
			// the parent's left edge. Without an IWindowControl parent, the offset is 0. Example:
			// parent width 200, own width 50, localPosition.x 25 gives 100 + (25 - 25) = 100.
			var parentBaseObject = this.gameObject.transform.parent;
			var parentBaseObjectOffset = 0f;
			if (parentBaseObject != null)
			{
				var windowControl = parentBaseObject.GetComponent<IWindowControl>();
				if (windowControl != null)
				{
					parentBaseObjectOffset = windowControl.getWindowWidth() / 2f;
				}
			}
			return parentBaseObjectOffset + (transform.localPosition.x - getWindowWidth() / 2f);
		}

		//---------------------------------------------------------------------------
		virtual public float getWindowY()
		{
			// Converts to a downward top-edge coordinate measured from the parent's top edge.
			// Example: parent height 100, own height 20, localPosition.y 30 gives 50 - (30 + 10) =
			// 10.
			var parentBaseObject = this.gameObject.transform.parent;
			var parentBaseObjectOffset = 0f;
			if (parentBaseObject != null)
			{
				var windowControl = parentBaseObject.GetComponent<IWindowControl>();
				if (windowControl != null)
				{
					parentBaseObjectOffset = windowControl.getWindowHeight() / 2f;
				}
			}
			return parentBaseObjectOffset - (transform.localPosition.y + getWindowHeight() / 2f);
		}
		
		//---------------------------------------------------------------------------
		virtual public void setWindowX(float x)
		{
			// Inverse of getWindowX. Example: x 100, own width 50, parent width 200 gives
			// localPosition.x 100 + 25 - 100 = 25.
			var parentBaseObject = this.gameObject.transform.parent;
			var parentBaseObjectOffset = 0f;
			if (parentBaseObject != null)
			{
				var windowControl = parentBaseObject.gameObject.GetComponent<IWindowControl>();
				if (windowControl != null)
				{
					parentBaseObjectOffset = windowControl.getWindowWidth() / 2f;
				}
			}
			transform.localPosition = new Vector3(x + getWindowWidth() / 2f - parentBaseObjectOffset, 
				transform.localPosition.y, transform.localPosition.z);
		}
		
		//---------------------------------------------------------------------------
		virtual public void setWindowY(float y)
		{
			// Inverse of getWindowY. Example: y 10, own height 20, parent height 100 gives
			// localPosition.y -10 - 10 + 50 = 30.
			var parentBaseObject = this.gameObject.transform.parent;
			var parentBaseObjectOffset = 0f;
			if (parentBaseObject != null)
			{
				var windowControl = parentBaseObject.gameObject.GetComponent<IWindowControl>();
				if (windowControl != null)
				{
					parentBaseObjectOffset = windowControl.getWindowHeight() / 2f;
				}
			}
			transform.localPosition = new Vector3(transform.localPosition.x,
				-y - getWindowHeight() / 2f + parentBaseObjectOffset, transform.localPosition.z);
		}
		
		//---------------------------------------------------------------------------
		virtual public void setWindowWidth(float width)
		{
			// Once a width is set, resizing keeps the left edge fixed and shifts direct children
			// back by the same amount. Example: 100 to 140 gives delta -20, so the center moves
			// +20 (left edge c-50 stays c-50) and each child moves -20. The first call only stores
			// the width.
			if (myWindowWidth != -1)
			{
				var delta = (myWindowWidth - width) / 2f;
				transform.localPosition = new Vector3(transform.localPosition.x - delta, 
					transform.localPosition.y, transform.localPosition.z);
				for (int i = transform.childCount - 1; i >= 0; --i)
				{
					var child = transform.GetChild(i);
					child.localPosition = new Vector3(child.localPosition.x + delta, 
						child.localPosition.y, child.localPosition.z);
				}
			}
			myWindowWidth = width;
		}
		
		//---------------------------------------------------------------------------
		virtual public void setWindowHeight(float height)
		{
			// Keeps the top edge fixed in the same way. Example: 100 to 60 gives delta 20, so the
			// center moves +20 (top edge c+50 stays c+50) and each direct child moves -20.
			if (myWindowHeight != -1)
			{
				var delta = (myWindowHeight - height) / 2f;
				transform.localPosition = new Vector3(transform.localPosition.x, 
					transform.localPosition.y + delta, transform.localPosition.z);
				for (int i = transform.childCount - 1; i >= 0; --i)
				{
					var child = transform.GetChild(i);
					child.localPosition = new Vector3(child.localPosition.x, 
						child.localPosition.y - delta, child.localPosition.z);
				}
			}
			myWindowHeight = height;
		}

		//---------------------------------------------------------------------------
		virtual public bool canBeSetOnLayer(int layer)
		{
			// These hooks default to true and let subclasses veto layer changes in setLayerDeep.
			return true;
		}

		//---------------------------------------------------------------------------
		virtual public bool childCanBeSetOnLayer(GameObject child, int layer)
		{
			return true;
		}

		//---------------------------------------------------------------------------
		virtual public bool canBeSetOnLayerForChildren(int layer)
		{
			return true;
		}

		//---------------------------------------------------------------------------
		static public void setLayerDeep(Transform trObject, int layer)
		{
			// The given object always gets the layer. Children are visited only if this object has
			// no BaseObject or allows it. Each child can be vetoed by childCanBeSetOnLayer, and a
			// child with its own BaseObject must also pass canBeSetOnLayer. A vetoed child keeps
			// its layer, and so does its whole subtree.
			trObject.gameObject.layer = layer;
			var trObjectBaseObject = trObject.gameObject.GetComponent<BaseObject>();
			if (trObjectBaseObject == null || trObjectBaseObject.canBeSetOnLayerForChildren(layer))
			{
				for (int i = 0; i < trObject.transform.childCount; ++i)
				{
					var lTransform = trObject.transform.GetChild(i);
					if (trObjectBaseObject != null)
					{
						if (!trObjectBaseObject.childCanBeSetOnLayer(lTransform.gameObject, layer))
						{
							continue;
						}
					}
					var lBaseObject = lTransform.GetComponent<BaseObject>();
					if (lBaseObject == null)
					{
						setLayerDeep(lTransform, layer);
					}
					else
					{
						if (lBaseObject.canBeSetOnLayer(layer))
						{
							setLayerDeep(lTransform, layer);
						}
					}
				}
			}
		}

		//---------------------------------------------------------------------------
		virtual public bool testAlphaForHit(RaycastHit hit)
		{
			// Tests against the Renderer on the transform that was hit.
			return testAlphaForHit(hit, hit.transform.GetComponent<Renderer>());
		}
		
		//---------------------------------------------------------------------------
		static public bool testAlphaForHit(RaycastHit hit, Renderer rend)
		{
			if (rend != null)
			{
				Texture2D tex = rend.material.mainTexture as Texture2D;
				if (tex != null)
				{
					// Texture coordinates are scaled to pixel indices. For example, textureCoord
					// (0.5, 0.25) on a 256x128 texture reads pixel (128, 32). Only a fully
					// transparent pixel counts as a miss.
					Vector2 pixelUV = hit.textureCoord;
					pixelUV.x *= tex.width;
					pixelUV.y *= tex.height;
					// GetPixel throws UnityException on textures that are not readable, and that
					// case is treated as a hit.
					try
					{
						if (tex.GetPixel((int)pixelUV.x, (int)pixelUV.y).a == 0)
						{
							return false;
						}
					}
					catch (UnityException)
					{

					}
				}
			}
			return true;
		}

		//---------------------------------------------------------------------------
		protected void _forceSetWindowWidth(float width)
		{
			// Sets the size without the repositioning that setWindowWidth performs.
			myWindowWidth = width;
		}

		//---------------------------------------------------------------------------
		protected void _forceSetWindowHeight(float height)
		{
			// Sets the size without the repositioning that setWindowHeight performs.
			myWindowHeight = height;		
		}

		//---------------------------------------------------------------------------
		virtual public float getWindowWidth()
		{
			// An unset width reads as 0, so getWindowX and setWindowX then treat the object as a
			// point at its localPosition.
			if (myWindowWidth == -1)
			{
				return 0; // wrong result for scaled objects
			}
			return myWindowWidth;
		}

		//---------------------------------------------------------------------------
		virtual public float getWindowHeight()
		{
			if (myWindowHeight == -1)
			{
				return 0; // wrong result for scaled objects
			}
			return myWindowHeight;
		}
	}	
}
