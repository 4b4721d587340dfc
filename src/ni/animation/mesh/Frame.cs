using UnityEngine;

namespace ni.animation.mesh
{
    /** One picture of a sequence: its place in the atlas and the quad it is drawn on */
    public class Frame
    {
        public Vector2 myPivot;
        public Vector2 mySize;
        public Vector2 myUV;
        public Vector2 myUVSize;
        public bool myRotated;

        // the quad of the frame, ready to be set to the animator's mesh
        public Vector3[] vertices = new Vector3[4];
        public Vector2[] uv = new Vector2[4];
    }
}
