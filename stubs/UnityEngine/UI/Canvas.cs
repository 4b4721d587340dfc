// Stand-in for Unity's Canvas, CanvasRenderer and CanvasGroup: they hold what is set on them; nothing is drawn.
using System;

namespace UnityEngine
{
    public enum RenderMode
    {
        ScreenSpaceOverlay = 0,
        ScreenSpaceCamera = 1,
        WorldSpace = 2
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        private RenderMode myRenderMode = RenderMode.ScreenSpaceOverlay;

        // As Unity sizes a screen-space canvas to the screen, setting a screen-space mode sizes its RectTransform to Screen's size.
        public RenderMode renderMode
        {
            get { return myRenderMode; }
            set
            {
                myRenderMode = value;
                if (value != RenderMode.WorldSpace)
                {
                    RectTransform rt = transform as RectTransform;
                    if (rt != null) rt.sizeDelta = new Vector2(Screen.width, Screen.height);
                }
            }
        }

        public Camera worldCamera { get; set; }
        public float planeDistance { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; }
        public int sortingLayerID { get; set; }
        public bool overrideSorting { get; set; }
        public bool pixelPerfect { get; set; }
        public float scaleFactor { get; set; }
        public float referencePixelsPerUnit { get; set; }
        public int targetDisplay { get; set; }

        public Canvas()
        {
            planeDistance = 100f;
            scaleFactor = 1f;
            referencePixelsPerUnit = 100f;
            sortingLayerName = "Default";
        }

        public bool isRootCanvas
        {
            get
            {
                Transform p = transform != null ? transform.parent : null;
                while (p != null)
                {
                    if (p.GetComponent<Canvas>() != null) return false;
                    p = p.parent;
                }
                return true;
            }
        }

        public Canvas rootCanvas
        {
            get
            {
                Canvas res = this;
                Transform p = transform != null ? transform.parent : null;
                while (p != null)
                {
                    Canvas c = p.GetComponent<Canvas>();
                    if (c != null) res = c;
                    p = p.parent;
                }
                return res;
            }
        }

        public static void ForceUpdateCanvases()
        {
        }
    }

    public sealed class CanvasRenderer : Component
    {
        private Color myColor = Color.white;
        private Material myMaterial;
        private Texture myTexture;

        public bool cull { get; set; }

        public bool hasPopInstruction { get; set; }

        public int materialCount { get; set; }

        public void SetColor(Color color) { myColor = color; }
        public Color GetColor() { return myColor; }

        public void SetAlpha(float alpha) { myColor.a = alpha; }
        public float GetAlpha() { return myColor.a; }

        public void SetMaterial(Material material, Texture texture) { myMaterial = material; myTexture = texture; }
        public void SetMaterial(Material material, int index) { myMaterial = material; }
        public Material GetMaterial() { return myMaterial; }
        public void SetTexture(Texture texture) { myTexture = texture; }

        public void SetMesh(Mesh mesh) { }

        public void Clear() { myMaterial = null; myTexture = null; }
    }

    public sealed class CanvasGroup : Behaviour
    {
        public CanvasGroup()
        {
            alpha = 1f;
            interactable = true;
            blocksRaycasts = true;
        }

        public float alpha { get; set; }
        public bool interactable { get; set; }
        public bool blocksRaycasts { get; set; }
        public bool ignoreParentGroups { get; set; }
    }
}
