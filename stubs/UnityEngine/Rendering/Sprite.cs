// Stand-in for Unity's Sprite and Font: sprites hold their rectangle and pivot and compute their bounds; nothing is drawn.
using System;

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Rect myRect;
        private Vector2 myPivot;
        private float myPixelsPerUnit;

        private Sprite(Rect rect, Vector2 pivotPixels, float pixelsPerUnit)
        {
            myRect = rect;
            myPivot = pivotPixels;
            myPixelsPerUnit = pixelsPerUnit;
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return Create(texture, rect, pivot, 100f, 0, SpriteMeshType.Tight, Vector4.zero);
        }

        // pivot is given 0..1 over the rectangle, as in Unity.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
        {
            // extrude, meshType and border are ignored, so no sprite mesh or border is kept,
            // whereas Unity uses them to build the sprite.
            if (texture == null) throw new ArgumentNullException("texture");
            if (rect.x < 0 || rect.y < 0 || rect.xMax > texture.width || rect.yMax > texture.height)
                throw new ArgumentException("Could not create sprite: the rectangle is outside the texture");
            if (pixelsPerUnit <= 0) throw new ArgumentException("Could not create sprite: pixelsPerUnit must be positive");
            Sprite s = new Sprite(rect, new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit);
            s.name = texture.name;
            return s;
        }

        public Rect rect { get { return myRect; } }

        public float pixelsPerUnit { get { return myPixelsPerUnit; } }

        // Local bounds in world units, centred as the pivot sets them.
        public Bounds bounds
        {
            get
            {
                Vector2 size = new Vector2(myRect.width / myPixelsPerUnit, myRect.height / myPixelsPerUnit);
                Vector2 center = new Vector2((myRect.width * 0.5f - myPivot.x) / myPixelsPerUnit, (myRect.height * 0.5f - myPivot.y) / myPixelsPerUnit);
                return new Bounds(new Vector3(center.x, center.y, 0f), new Vector3(size.x, size.y, 0.2f));
            }
        }
    }

    public enum SpriteMeshType
    {
        FullRect = 0,
        Tight = 1
    }

    public sealed class Font : Object
    {
        public Font()
        {
        }

        public Font(string name)
        {
            this.name = name;
        }
    }
}
