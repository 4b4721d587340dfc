/*
 * Stands in for a MeshAnimator owner in the scene and turns pointer input into click callbacks.
 * Hit tests are passed to the owner, and destroying this holder also destroys the owner. A click
 * fires only when both the press and the release land on this object's hover collider or on a
 * subordinate's. A drag that the helper reports as handled cancels a pending left click.
 */
namespace ni.animation.mesh
{
	using ni.ui.dragdrop;

	using UnityEngine;
	using System.Collections.Generic;

    using ni.events;
    using ni.game.based;

	using ni.@async;
    using ni.editors;

    public class BaseObjectHolder : BaseObject
	{
		public VoidDelegate myLBClickDelegate;
		public VoidDelegate myRBClickDelegate;

		private MeshAnimator myOwner;

		public DragDropHelper DDHelper = new DragDropHelper();
		public BaseObjectHolderApplier myBaseObjectHolderApplier;

        private List<BaseObjectHolder> mySubordinates;

        private bool myLBWasDown;
        private bool myRBWasDown;

        protected override void onCreated ()
		{
			// myOwner is used without a null check, so setOwner must run before this holder is
			// destroyed.
			addDestroyHandler(new HookHandler(() => myOwner.destroy()), null);
		}

		public void addSubordinate(BaseObjectHolder subordinate)
		{
			if (mySubordinates == null)
			{
				mySubordinates = new List<BaseObjectHolder>();
			}
			mySubordinates.Add(subordinate);
		}

		public void setOwner(MeshAnimator meshAnimator)
		{
			myOwner = meshAnimator;
			if (myBaseObjectHolderApplier == null)
			{
				myBaseObjectHolderApplier = new BaseObjectHolderApplier();
			}
			myBaseObjectHolderApplier.setObject(meshAnimator);
		}

		public MeshAnimator getOwner()
		{
			return myOwner;
		}

		protected override void onStopDrag()
		{
			if (DDHelper.Enabled)
			{
				DDHelper.stopDrag();
			}
		}

		protected override void onDrag(Vector3 delta, Vector3 mouse)
		{
			if (DDHelper.Enabled)
			{
				if (DDHelper.drag(transform.position, delta, mouse))
				{
					// Clearing the left press here means the coming release will not fire the left
					// click delegate.
					myLBWasDown = false;
				}
			}
		}

		private bool testCollider()
		{
			// Matches the topmost collision against this holder first, then checks each
			// subordinate recursively. Any match counts as a hit on this holder.
			if (Core.windowManager.getTopCollision().collider == getHoverCollider())
			{
				return true;
			}

			if (mySubordinates != null)
			{
				for (int i = 0; i < mySubordinates.Count; i++)
				{
					if (mySubordinates[i].testCollider())
					{
						return true;
					}
				}
			}
			return false;
		}


		protected override void onMouseDown(bool isRButton = false)
		{
			if(!testCollider())
            {
                return;
            }

            if (isRButton)
            {
                myRBWasDown = true;
            }
            else
            {
                myLBWasDown = true;
            }
        }

		/// <summary>
		/// Keeps the inherited alpha test reachable, because the override below replaces it.
		/// </summary>
		public bool baseTestAlphaForHit(RaycastHit hit)
		{
			return base.testAlphaForHit(hit);
		}

		public override bool testAlphaForHit(RaycastHit hit)
		{
			return myOwner.testAlphaForHit(hit);
		}

		protected override void onMouseUp(bool isRButton = false)
		{
			bool tWasDown;

			// Each flag is reset before the collider test, so a release off the object still drops
			// the pending press.
			if (isRButton)
			{
				tWasDown = myRBWasDown;
				myRBWasDown = false;
			}
			else
			{
				tWasDown = myLBWasDown;
				myLBWasDown = false;
			}

			if(!testCollider())
            {
                return;
            }

            if (tWasDown)
            {
                if (isRButton)
                {
					if (myRBClickDelegate != null)
					{
						myRBClickDelegate();
					}
				}
                else
                {
					if (myLBClickDelegate != null)
					{
						myLBClickDelegate();
					}
				}
            }
            
        }
    }
}
