// Stand-in for Unity's UnityEngine.Transform: the hierarchy, and local and world position, rotation and scale through the parent chain.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform myParent;
        internal readonly List<Transform> myChildren = new List<Transform>();
        private Vector3 myLocalPosition = Vector3.zero;
        private Quaternion myLocalRotation = Quaternion.identity;
        private Vector3 myLocalScale = Vector3.one;

        // ---- hierarchy ----

        public Transform parent
        {
            get { return myParent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.myParent != null) t = t.myParent;
                return t;
            }
        }

        public int childCount { get { return myChildren.Count; } }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= myChildren.Count) throw new UnityException("Transform child out of bounds");
            return myChildren[index];
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == myParent) return;
            for (Transform t = p; t != null; t = t.myParent)
                if (t == this) { Debug.LogError("Cannot make a transform a child of itself"); return; }

            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = myGameObject != null && myGameObject.activeInHierarchy;

            int oldScene = myGameObject != null ? myGameObject.sceneHandle : 0;
            if (myParent != null) myParent.myChildren.Remove(this);
            myParent = p;
            if (p != null) p.myChildren.Add(this);
            else if (myGameObject != null) myGameObject.mySceneHandle = oldScene;

            if (worldPositionStays)
            {
                rotation = worldRot;
                position = worldPos;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                myLocalScale = new Vector3(div(worldScale.x, ps.x), div(worldScale.y, ps.y), div(worldScale.z, ps.z));
            }

            bool isActive = myGameObject != null && myGameObject.activeInHierarchy;
            if (myGameObject != null && wasActive != isActive) StandInRuntime.onHierarchyActiveChanged(myGameObject, isActive);
        }

        private static float div(float a, float b) { return b == 0f ? 0f : a / b; }

        /// <summary>Finds a direct child by name, or a descendant by a path of names separated by '/'.</summary>
        public Transform Find(string n)
        {
            if (n == null) return null;
            string[] parts = n.Split('/');
            Transform current = this;
            foreach (string part in parts)
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform child in current.myChildren)
                    if (child.myGameObject != null && child.myGameObject.name == part) { next = child; break; }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        public IEnumerator GetEnumerator()
        {
            return myChildren.ToArray().GetEnumerator();
        }

        // ---- local values ----

        public Vector3 localPosition
        {
            get { return myLocalPosition; }
            set { myLocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return myLocalRotation; }
            set { myLocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return myLocalScale; }
            set { myLocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return myLocalRotation.eulerAngles; }
            set { myLocalRotation = Quaternion.Euler(value); }
        }

        // ---- world values ----

        public Vector3 position
        {
            get { return myParent != null ? myParent.TransformPoint(myLocalPosition) : myLocalPosition; }
            set
            {
                myLocalPosition = myParent != null ? myParent.InverseTransformPoint(value) : value;
            }
        }

        public Quaternion rotation
        {
            get { return myParent != null ? myParent.rotation * myLocalRotation : myLocalRotation; }
            set
            {
                myLocalRotation = myParent != null ? Quaternion.Inverse(myParent.rotation) * value : value;
            }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        /// <summary>
        /// This stub multiplies the local scales up the parent chain axis by axis and ignores
        /// rotation. Unity derives lossyScale from the world matrix, so under a rotated parent with
        /// non-uniform scale the two give different values.
        /// </summary>
        public Vector3 lossyScale
        {
            get
            {
                if (myParent == null) return myLocalScale;
                Vector3 ps = myParent.lossyScale;
                return new Vector3(ps.x * myLocalScale.x, ps.y * myLocalScale.y, ps.z * myLocalScale.z);
            }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
            set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(myLocalPosition, myLocalRotation, myLocalScale);
                return myParent != null ? myParent.localToWorldMatrix * local : local;
            }
        }

        // ---- conversions ----

        private static Vector3 scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

        private static Vector3 unscale(Vector3 a, Vector3 b) { return new Vector3(div(a.x, b.x), div(a.y, b.y), div(a.z, b.z)); }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = myLocalPosition + myLocalRotation * scale(myLocalScale, p);
            return myParent != null ? myParent.TransformPoint(inParent) : inParent;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = myParent != null ? myParent.InverseTransformPoint(p) : p;
            return unscale(Quaternion.Inverse(myLocalRotation) * (inParent - myLocalPosition), myLocalScale);
        }

        /// <summary>Copies the local values of another transform (used when a Transform is replaced by a RectTransform).</summary>
        internal void copyLocalFrom(Transform other)
        {
            myLocalPosition = other.myLocalPosition;
            myLocalRotation = other.myLocalRotation;
            myLocalScale = other.myLocalScale;
        }
    }
}
