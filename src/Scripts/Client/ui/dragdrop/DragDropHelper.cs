/*
 * Turns mouse positions into drag offsets. The first drag call records the grab offset and raises
 * start, later calls report the offset to move by, and stopDrag ends the drag. Nothing happens
 * while Enabled is false.
 */
using ni.@async;
using UnityEngine;


namespace ni.ui.dragdrop
{
	public class DragDropHelper
	{
		public delegate void DragDelegate(Vector3 delta);

		private bool myDrag;
		private Vector3 mouseShift;

		public VoidDelegate myStartDragDelegate;
		public DragDelegate myDragDelegate;
		public VoidDelegate myStopDragDelegate;

		private bool myEnabled;

		public DragDropHelper()
		{
		}

		public bool Enabled
		{
			get {return myEnabled;}
			set {myEnabled = value;}
		}

		public void stopDrag()
		{
			// When disabled, the drag state stays as it was and the stop delegate does not run.
			if(!Enabled)
				return;

			myDrag = false;
			if(myStopDragDelegate != null)
				myStopDragDelegate();
		}

		/// <summary>
		/// Returns false on the first call and true after it. With startPosition (1,0,0) and a
		/// first world mouse at (3,0,0), mouseShift is (-2,0,0); at mouse (5,0,0) the reported x is
		/// 5 - 2 - 1 = 2.
		/// </summary>
		public bool drag(Vector3 startPosition, Vector3 delta, Vector3 mouse)
		{
			if(!myEnabled)
				return false;

			Vector3 mousePos = Core.mainCamera.ScreenToWorldPoint(mouse);

			if(!myDrag)
			{
				myDrag = true;
				mouseShift = startPosition - mousePos;
				if(myStartDragDelegate != null)
					myStartDragDelegate();
				return false;
			}

			if(myDragDelegate != null)
			{
				Vector3 pos = startPosition;
				Vector3 currentDelta = mousePos + mouseShift - pos;
				myDragDelegate(currentDelta);
			}

			return true;
		}

	}
}
