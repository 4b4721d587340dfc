// Stand-in for Unity's Canvas and CanvasRenderer: they hold what is set on them; nothing is drawn.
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
                // Sized once, when set; Unity keeps a screen-space canvas screen-sized.
                if (value != RenderMode.WorldSpace)
                {
                    RectTransform rt = transform as RectTransform;
                    if (rt != null) rt.sizeDelta = new Vector2(Screen.width, Screen.height);
                }
            }
        }

        public Camera worldCamera { get; set; }
    }

    public sealed class CanvasRenderer : Component
    {
    }
}
