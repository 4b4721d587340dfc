/*
 * A slider-style scroll control. A child NIButtonMesh, looked up by BUTTON_NAME, serves as the
 * thumb and moves along one axis of this object, while myPercent holds its place on the track as a
 * fraction from 0 to 1. The fraction can change in three ways: setPercentage (which the mouse
 * wheel also uses) places the thumb in local space, and a drag maps the mouse into world space and
 * clamps it to the track. Both paths fire the change delegate, and ending a drag fires the
 * completed delegate. A ControlBinder created in onCreated binds the button each update and before
 * setPercentage, and passes this object to the button's setWindowEventsHandler. The button name,
 * axis, extents and wheel flag are serialized.
 */
using System;
using ni.serialization;
using ni.attrs.button;
using UnityEngine;
using ni.async;

namespace ni.game.based.ui {
	[ExecuteInEditMode]
	public class NIScrollMesh : DisplayObject, IScroll {
		
		/// <summary>
		/// Name of the child NIButtonMesh that acts as the thumb; both the binder and
		/// showControlButton look it up by this name.
		/// </summary>
		public string BUTTON_NAME = string.Empty;
		public Boolean SCROLL_HORIZONTAL = true;
		/// <summary>
		/// Track extent from this object's position toward the left when horizontal, or upward when
		/// vertical; BOTTOM_OR_RIGHT is the extent in the opposite direction. With both at 1.0 the
		/// track is 2 units long.
		/// </summary>
		public float TOP_OR_LEFT = 1.0f;
		public float BOTTOM_OR_RIGHT = 1.0f;
		
		/// <summary>
		/// The wheel flag gates only onMouseWheel, and myIsEnabled gates only dragging, so
		/// setPercentage still works while the control is disabled.
		/// </summary>
		private Boolean myIsWheelEnabled = true;
		private Boolean myIsEnabled = true;
		private Boolean myIsDragged = false;
		
		private ControlBinder myBinder;
		
		private VoidDelegate myChangeScrollDelegate = null;
		private VoidDelegate myChangeCompletedScrollDelegate = null;
		
		/// <summary>
		/// Thumb position as a fraction of the track, where 0 is the left end (horizontal) or the
		/// bottom end (vertical).
		/// </summary>
		private float myPercent = 0;
		
		public NIScrollMesh() {
		}
		
		/// <summary>
		/// In the editor, draws a 1-unit, half-transparent red tick across each end of the track,
		/// in world space at z 0.
		/// </summary>
		private void OnDrawGizmosSelected() {
			Gizmos.color = new Color(1.0f, 0f, 0f, 0.5f);
			if(SCROLL_HORIZONTAL) {
				Gizmos.DrawLine(
					new Vector3(
						this.transform.position.x - TOP_OR_LEFT,
						this.transform.position.y + 0.5f,
						0
					),
					new Vector3(
						this.transform.position.x - TOP_OR_LEFT,
						this.transform.position.y - 0.5f,
						0
					)
				);
				Gizmos.DrawLine(
					new Vector3(
						this.transform.position.x + BOTTOM_OR_RIGHT,
						this.transform.position.y + 0.5f,
						0
					),
					new Vector3(
						this.transform.position.x + BOTTOM_OR_RIGHT,
						this.transform.position.y - 0.5f,
						0
					)
				);
			} else {
				Gizmos.DrawLine(
					new Vector3(
						this.transform.position.x - 0.5f,
						this.transform.position.y + TOP_OR_LEFT,
						0
					),
					new Vector3(
						this.transform.position.x + 0.5f,
						this.transform.position.y + TOP_OR_LEFT,
						0
					)
				);
				Gizmos.DrawLine(
					new Vector3(
						this.transform.position.x - 0.5f,
						this.transform.position.y - BOTTOM_OR_RIGHT,
						0
					),
					new Vector3(
						this.transform.position.x + 0.5f,
						this.transform.position.y - BOTTOM_OR_RIGHT,
						0
					)
				);
			}
		}
		
		override protected void onCreated() {
			base.onCreated();
			// Registering for updates makes onUpdateEvent run, which is where the binder binds the
			// control each frame.
			registerForUpdates();
			
			// initialize control binder
			myBinder = new ControlBinder(
				this,
				delegate(BaseObject parent) {
					return parent.getChildByName<NIButtonMesh>(this.BUTTON_NAME);
				},
				delegate(BaseObject ctrl) {
					ctrl.setWindowEventsHandler(this);
				}
			);
		}
		
		
		/// <summary>
		/// Looks the button up by name directly rather than through the binder, and does nothing
		/// when no child with that name exists.
		/// </summary>
		public void showControlButton(Boolean isEnabled) {
			NIButtonMesh buttonScroll = this.getChildByName<NIButtonMesh>(this.BUTTON_NAME);
			if (buttonScroll != null) {
				buttonScroll.setActive(isEnabled);
			}
		}
		
		public void setWheelEnabled(Boolean isEnabled) {
			this.myIsWheelEnabled = isEnabled;
		}
		
		public Boolean getWheelEnabled() {
			return this.myIsWheelEnabled;
		}
		
		public float getPercentage() {
			return myPercent;
		}
		
		/// <summary>
		/// Gives the full track length, which is TOP_OR_LEFT + BOTTOM_OR_RIGHT on either axis.
		/// </summary>
		private float getScrollDistance() {
			if(SCROLL_HORIZONTAL) {
				var min = -TOP_OR_LEFT;
				var max =  BOTTOM_OR_RIGHT;
				return max - min;
			} else {
				var max =  TOP_OR_LEFT;
				var min = -BOTTOM_OR_RIGHT;
				return max - min;
			}
		}
		
		/// <summary>
		/// Clamps the input to [0,1] and places the thumb in local space. Example: with TOP_OR_LEFT
		/// 1, BOTTOM_OR_RIGHT 3 and 0.25 horizontal, the track runs from -1 to 3, so posX = -1 + 4
		/// * 0.25 = 0. With the same values vertical, the track runs from -3 to 1, so posY = -3 + 4
		/// * 0.25 = -2. The change delegate fires on every call, even when the value does not
		/// change.
		/// </summary>
		public void setPercentage(float percentage) {
			if(percentage < 0) {
				percentage = 0;
			} else if(percentage > 1) {
				percentage = 1;
			}
			
			this.myPercent = percentage;
			
			// Binding here lets setPercentage reach the button before the first update has run.
			this.myBinder.bindControls();
			
			NIButtonMesh buttonSlider = this.myBinder.getControl() as NIButtonMesh;
			
			Vector3 localPosition = buttonSlider.transform.localPosition;
			if(SCROLL_HORIZONTAL) {
				var min = -TOP_OR_LEFT;
				var max =  BOTTOM_OR_RIGHT;
				var posX = min + ((max - min) * this.myPercent);
				buttonSlider.transform.localPosition = new Vector3(
					posX,
					localPosition.y,
					localPosition.z
				);
				
				if(myChangeScrollDelegate != null) {
					myChangeScrollDelegate();
				}
			} else {
				var max =  TOP_OR_LEFT;
				var min = -BOTTOM_OR_RIGHT;
				var posY = min + ((max - min) * this.myPercent);
				
				buttonSlider.transform.localPosition = new Vector3(
					localPosition.x,
					posY,
					localPosition.z
				);
				
				if(myChangeScrollDelegate != null) {
					myChangeScrollDelegate();
				}
			}
		}
		
		public void setChangeScrollDelegate(VoidDelegate changeScrollDelegate) {
			myChangeScrollDelegate = changeScrollDelegate;
		}
		
		public void setChangeCompletedScrollDelegate(VoidDelegate changeCompletedScrollDelegate) {
			myChangeCompletedScrollDelegate = changeCompletedScrollDelegate;
		}
		
		/// <summary>
		/// Works in world space: the mouse screen position goes through the main camera and is
		/// clamped to this object's position minus and plus the extents. Example: object at x = 5
		/// with both extents 1 gives min 4 and max 6; mouse at 4.5 gives percent 0.25, and mouse at
		/// 6.5 is clamped to 6, giving percent 1.
		/// </summary>
		override protected void onDrag(Vector3 delta, Vector3 mouse) {
			if(!myIsEnabled) {
				return;
			}
			
			var ctrl = this.myBinder.getControl() as NIButtonMesh;
			
			var worldMouse = Core.mainCamera.ScreenToWorldPoint(mouse);
			var localPositionMouse = worldMouse;
			
			var position = ctrl.transform.position;
			if(SCROLL_HORIZONTAL) {
				var myTransformPosX = base.transform.position.x;
				var min = myTransformPosX - TOP_OR_LEFT;
				var max = myTransformPosX + BOTTOM_OR_RIGHT;
				var posX = localPositionMouse.x;
				if(posX < min) {
					posX = min;
				} else if(posX > max) {
					posX = max;
				}
				
				// When the clamped position equals the thumb's current one, nothing moves and no
				// delegate fires, so holding the mouse past an end does not notify repeatedly.
				if(posX != position.x) {
					myPercent = (posX-min)/(max-min);
					ctrl.transform.position = new Vector3(posX, position.y, position.z);
					if(myChangeScrollDelegate != null) {
						myChangeScrollDelegate();
					}
				}
			} else {
				var myTransformPosY = base.transform.position.y;
				var max = myTransformPosY + TOP_OR_LEFT;
				var min = myTransformPosY - BOTTOM_OR_RIGHT;
				
				var posY = localPositionMouse.y;
				if(posY > max) {
					posY = max;
				} else if(posY < min) {
					posY = min;
				}
				
				if(posY != position.y) {
					myPercent = (posY-min)/(max-min);
					ctrl.transform.position = new Vector3(position.x, posY, position.z);
					if(myChangeScrollDelegate != null) {
						myChangeScrollDelegate();
					}
				}
			}
		}
		
		public Boolean isDragged() {
			return myIsDragged;
		}
		
		/// <summary>
		/// Only an enabled control marks itself as dragged. Stopping a drag always clears the flag
		/// and fires the completed delegate.
		/// </summary>
		override protected void onStartDrag() {
			if(myIsEnabled) {
				myIsDragged = true;
			}
		}
		
		override protected void onStopDrag() {
			myIsDragged = false;
			
			if(myChangeCompletedScrollDelegate != null) {
				myChangeCompletedScrollDelegate();
			}
		}
		
		/// <summary>
		/// Adds the wheel value straight to the fraction, so a value of 0.1 moves the thumb a tenth
		/// of the track, with setPercentage clamping the result. Wheel moves never fire the
		/// completed delegate.
		/// </summary>
		override protected void onMouseWheel(float wheel) {
			if(myIsWheelEnabled) {
				if(wheel != 0) {
					setPercentage(getPercentage() + wheel);
				}
			}
		}
		
		override protected void onUpdateEvent() {
			// Binds the control every frame, ahead of the base update handling.
			myBinder.bindControls();
			
			base.onUpdateEvent();
		}
		
		override public void serialize(JsonSerializer serializer) {
			base.serialize(serializer);
			serializeTransformData(serializer);
			// STD
			serializer.add("scrollButton", this.BUTTON_NAME);
			serializer.add("scrollHorizontal", this.SCROLL_HORIZONTAL);
			serializer.add("scrollTopLeft", this.TOP_OR_LEFT);
			serializer.add("scrollBottomRight", this.BOTTOM_OR_RIGHT);
			serializer.add("wheelEnabled", this.myIsWheelEnabled);
		}
		
		/// <summary>
		/// The base call gets false so onCreated runs at most once, after BUTTON_NAME and the other
		/// fields are read, which means the binder uses the loaded name. Any missing key takes the
		/// default shown in its getter.
		/// </summary>
		override protected void _unSerializeImpl(JsonSerializer serializer, Boolean callOnCreate) {
			base._unSerializeImpl(serializer, false);
			unSerializeTransformData(serializer);
			// STD
			this.BUTTON_NAME = serializer.getString("scrollButton", null);
			this.SCROLL_HORIZONTAL = serializer.getBool("scrollHorizontal", true);
			this.TOP_OR_LEFT = serializer.getFloat("scrollTopLeft", 1.0f);
			this.BOTTOM_OR_RIGHT = serializer.getFloat("scrollBottomRight", 1.0f);
			this.myIsWheelEnabled = serializer.getBool("wheelEnabled", false);;
			
			this.apply();
			if(callOnCreate) {
				onCreated();
			}
		}
		
		public void setEnabled(Boolean isEnabled) {
			this.myIsEnabled = isEnabled;
		}
		
		[Button]
		public void apply() {
			
		}
		
		/// <summary>
		/// This control has no material of its own: the material and alpha overrides do nothing,
		/// and getMaterial returns null.
		/// </summary>
		override protected void setMaterial(Material material) {
			
		}
		
		override protected Material getMaterial() {
			return null;
		}
		
		override protected void setMaterialSettings(MaterialSettings settings) {
			
		}
		
		override public void setAlpha(float value) {
			
		}
	}
}
