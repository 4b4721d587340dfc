/*
 * Tracks a left-button drag on empty screen space, draws it as a translucent rectangle with a
 * border, and on release fires a selection event carrying the dragged area as viewport bounds.
 */
using ni.camera;
using ni.events;
using ni.utils.draw;
using UnityEngine;

namespace ni.ui
{
	public class RubberBand : MonoBehaviour
	{
		private bool isSelecting;
		private Vector3 mousePosition1;
		
		private void Update()
		{
			if (Core.windowManager.isMouseLockedByUI())
				return;

			if (isSelecting)
			{
				
				if (Input.GetMouseButtonUp(0))
				{
					isSelecting = false;

					Bounds bounds = CameraUtils.getViewportBounds(Core.mainCamera, mousePosition1, Input.mousePosition);
					
					Core.eventRouter.fireEvent(new RubberBandSelectionEvent(bounds));
				}
			}
			else
			{
				// A drag only starts when the pointer is over no collider, so clicks on objects
				// are not taken as selections.
				if(!Core.windowManager.isHoveredCollidersEmpty())
					return;
				
				if (Input.GetMouseButtonDown(0))
				{
					isSelecting = true;
					mousePosition1 = Input.mousePosition;
				}
			}
		}
		
		void OnGUI()
		{
			if (isSelecting)
			{
				Rect rect = DrawUtils.getScreenRect(mousePosition1, Input.mousePosition);
				DrawUtils.drawScreenRect(rect, new Color(0.8f, 0.8f, 0.95f, 0.25f));
				DrawUtils.drawScreenRectBorder(rect, 2f, new Color(0.8f, 0.8f, 0.95f));
			}
		}
	}
}
