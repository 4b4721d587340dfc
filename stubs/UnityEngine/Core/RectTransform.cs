// Stand-in for Unity's UnityEngine.RectTransform: anchors, pivot, sizeDelta and the rect they give inside the parent's rect.
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }

        private Vector2 myAnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 myAnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 myPivot = new Vector2(0.5f, 0.5f);
        private Vector2 mySizeDelta = new Vector2(100f, 100f);

        private Rect parentRect
        {
            get
            {
                RectTransform p = myParent as RectTransform;
                return p != null ? p.rect : new Rect(0f, 0f, 0f, 0f);
            }
        }

        /// <summary>The point in the parent's local space the anchored position is measured from.</summary>
        private Vector2 anchorReference
        {
            get
            {
                Rect pr = parentRect;
                float ax = myAnchorMin.x + (myAnchorMax.x - myAnchorMin.x) * myPivot.x;
                float ay = myAnchorMin.y + (myAnchorMax.y - myAnchorMin.y) * myPivot.y;
                return new Vector2(pr.x + pr.width * ax, pr.y + pr.height * ay);
            }
        }

        public Vector2 anchoredPosition
        {
            get
            {
                Vector3 lp = localPosition;
                Vector2 r = anchorReference;
                return new Vector2(lp.x - r.x, lp.y - r.y);
            }
            set
            {
                Vector2 r = anchorReference;
                Vector3 lp = localPosition;
                localPosition = new Vector3(r.x + value.x, r.y + value.y, lp.z);
            }
        }

        private void keepAnchored(Action change)
        {
            Vector2 a = anchoredPosition;
            change();
            anchoredPosition = a;
        }

        public Vector2 anchorMin
        {
            get { return myAnchorMin; }
            set { keepAnchored(() => myAnchorMin = value); }
        }

        public Vector2 anchorMax
        {
            get { return myAnchorMax; }
            set { keepAnchored(() => myAnchorMax = value); }
        }

        public Vector2 pivot
        {
            get { return myPivot; }
            set { keepAnchored(() => myPivot = value); }
        }

        public Vector2 sizeDelta
        {
            get { return mySizeDelta; }
            // Children's stored localPosition is not updated when this size changes, so a child
            // whose anchor reference moves gets a new anchoredPosition; for example, if a parent
            // with pivot 0.5 grows from 100 to 200 wide, a child anchored at its right edge sees
            // its reference go from x 50 to 100, and an anchoredPosition.x of 0 reads -50, whereas
            // Unity keeps the child's anchoredPosition and moves the child.
            set { mySizeDelta = value; }
        }

        public Rect rect
        {
            get
            {
                Rect pr = parentRect;
                float w = pr.width * (myAnchorMax.x - myAnchorMin.x) + mySizeDelta.x;
                float h = pr.height * (myAnchorMax.y - myAnchorMin.y) + mySizeDelta.y;
                return new Rect(-myPivot.x * w, -myPivot.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get
            {
                Vector2 a = anchoredPosition;
                return new Vector2(a.x - mySizeDelta.x * myPivot.x, a.y - mySizeDelta.y * myPivot.y);
            }
            set
            {
                Vector2 old = offsetMin;
                Vector2 d = new Vector2(value.x - old.x, value.y - old.y);
                Vector2 a = anchoredPosition;
                mySizeDelta = new Vector2(mySizeDelta.x - d.x, mySizeDelta.y - d.y);
                anchoredPosition = new Vector2(a.x + d.x * (1f - myPivot.x), a.y + d.y * (1f - myPivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get
            {
                Vector2 a = anchoredPosition;
                return new Vector2(a.x + mySizeDelta.x * (1f - myPivot.x), a.y + mySizeDelta.y * (1f - myPivot.y));
            }
            set
            {
                Vector2 old = offsetMax;
                Vector2 d = new Vector2(value.x - old.x, value.y - old.y);
                Vector2 a = anchoredPosition;
                mySizeDelta = new Vector2(mySizeDelta.x + d.x, mySizeDelta.y + d.y);
                anchoredPosition = new Vector2(a.x + d.x * myPivot.x, a.y + d.y * myPivot.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Rect pr = parentRect;
            if (axis == Axis.Horizontal)
                mySizeDelta = new Vector2(size - pr.width * (myAnchorMax.x - myAnchorMin.x), mySizeDelta.y);
            else
                mySizeDelta = new Vector2(mySizeDelta.x, size - pr.height * (myAnchorMax.y - myAnchorMin.y));
        }

        internal void copyRectFrom(RectTransform other)
        {
            myAnchorMin = other.myAnchorMin;
            myAnchorMax = other.myAnchorMax;
            myPivot = other.myPivot;
            mySizeDelta = other.mySizeDelta;
        }
    }
}
