/*
 * Static factory for uGUI controls, plus helpers that write anchors, pivot, offsets and sizes onto
 * a RectTransform. getOrCreateCanvas caches a single root screen-overlay canvas. It reuses an
 * existing parentless object named "Canvas"; otherwise it builds one, and also builds an
 * EventSystem if none is current. Every create method except createEmpty makes a GameObject with a
 * RectTransform, adds the control component and calls its _init before returning it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ni.ui.std
{
  //! Создание стандартных (uGUI) контролов и раскладка их RectTransform
  public static class UIHelper
  {
    private const string CANVAS_NAME = "Canvas";

    private static GameObject myCanvas;

    //! Общий экранный канвас для стандартных контролов (создаётся при первом обращении)
    public static GameObject getOrCreateCanvas()
    {
      // Unity's overloaded == treats a destroyed canvas as null, so a canvas destroyed after
      // caching is searched for again.
      if (myCanvas != null) return myCanvas;

      // FindObjectsOfType returns only active objects, so an inactive "Canvas" is not reused.
      Canvas[] canvases = Object.FindObjectsOfType<Canvas>();
      foreach (Canvas existing in canvases)
      {
        // The parent check skips nested canvases that happen to share the name.
        if (existing.gameObject.name == CANVAS_NAME && existing.transform.parent == null)
        {
          myCanvas = existing.gameObject;
          return myCanvas;
        }
      }

      myCanvas = new GameObject(CANVAS_NAME, typeof(RectTransform));
      Canvas canvas = myCanvas.AddComponent<Canvas>();
      canvas.renderMode = RenderMode.ScreenSpaceOverlay;
      myCanvas.AddComponent<CanvasScaler>();
      myCanvas.AddComponent<GraphicRaycaster>();

      // uGUI controls get no pointer or keyboard events without an EventSystem, so one is created
      // only when none is current.
      if (EventSystem.current == null)
      {
        GameObject eventSystem = new GameObject("EventSystem");
        eventSystem.AddComponent<EventSystem>();
        eventSystem.AddComponent<StandaloneInputModule>();
      }
      return myCanvas;
    }

    public static EmptyStd createEmpty(string name)
    {
      EmptyStd empty = new EmptyStd();
      empty._init(name);
      return empty;
    }

    public static ImageStd createImage(string name)
    {
      GameObject gameObject = new GameObject(name, typeof(RectTransform));
      gameObject.AddComponent<CanvasRenderer>();
      ImageStd image = gameObject.AddComponent<ImageStd>();
      image._init();
      return image;
    }

    public static TextStd createText(string name)
    {
      GameObject gameObject = new GameObject(name, typeof(RectTransform));
      TextStd text = gameObject.AddComponent<TextStd>();
      text._init();
      return text;
    }

    public static ToggleStd createToggle(string name)
    {
      GameObject gameObject = new GameObject(name, typeof(RectTransform));
      ToggleStd toggle = gameObject.AddComponent<ToggleStd>();
      toggle._init();
      return toggle;
    }

    public static ScrollbarStd createScrollbar(string name)
    {
      GameObject gameObject = new GameObject(name, typeof(RectTransform));
      ScrollbarStd scrollbar = gameObject.AddComponent<ScrollbarStd>();
      scrollbar._init();
      return scrollbar;
    }

    public static ScrollRectStd createScrollRect(string name)
    {
      GameObject gameObject = new GameObject(name, typeof(RectTransform));
      ScrollRectStd scrollRect = gameObject.AddComponent<ScrollRectStd>();
      scrollRect._init();
      return scrollRect;
    }

    //! Положение относительно якорей и размер (для растянутых осей - добавка к размеру родителя)
    public static void setRectTransform(RectTransform rectTransform, Vector2 position, Vector2 size)
    {
      rectTransform.anchoredPosition = position;
      // On an axis with equal anchors, size is the real size. On a stretched axis it is added to
      // the span between the anchors: anchors 0..1 and size.x = -20 make the rect 20 narrower than
      // that span.
      rectTransform.sizeDelta = size;
    }

    //! Отступы от краёв якорей: offsetMin - слева и снизу, offsetMax - справа и сверху
    public static void setRectTransformOffsets(RectTransform rectTransform, Vector2 offsetMin, Vector2 offsetMax)
    {
      rectTransform.offsetMin = offsetMin;
      // offsetMax is negated so that both arguments are inward distances: offsetMax (10, 5) puts
      // the right edge 10 left of, and the top edge 5 below, the anchor edges.
      rectTransform.offsetMax = new Vector2(-offsetMax.x, -offsetMax.y);
    }

    public static void setAlignment(RectTransform rectTransform, AlignmentStd alignment)
    {
      float minX, maxX, minY, maxY;
      // The first switch chooses horizontal anchors from the column of the alignment. Values that
      // name no column, such as TopStretch, fall to default and span 0..1.
      switch (alignment)
      {
        case AlignmentStd.TopLeft:
        case AlignmentStd.MiddleLeft:
        case AlignmentStd.BottomLeft:
        case AlignmentStd.StretchLeft:
          minX = 0; maxX = 0;
          break;
        case AlignmentStd.TopCenter:
        case AlignmentStd.MiddleCenter:
        case AlignmentStd.BottomCenter:
        case AlignmentStd.StretchCenter:
          minX = 0.5f; maxX = 0.5f;
          break;
        case AlignmentStd.TopRight:
        case AlignmentStd.MiddleRight:
        case AlignmentStd.BottomRight:
        case AlignmentStd.StretchRight:
          minX = 1; maxX = 1;
          break;
        default:
          minX = 0; maxX = 1;
          break;
      }
      // The second switch chooses vertical anchors the same way from the row. TopStretch ends up
      // with x 0..1 and y 1..1, while StretchLeft gets x 0..0 and y 0..1.
      switch (alignment)
      {
        case AlignmentStd.TopLeft:
        case AlignmentStd.TopCenter:
        case AlignmentStd.TopRight:
        case AlignmentStd.TopStretch:
          minY = 1; maxY = 1;
          break;
        case AlignmentStd.MiddleLeft:
        case AlignmentStd.MiddleCenter:
        case AlignmentStd.MiddleRight:
        case AlignmentStd.MiddleStretch:
          minY = 0.5f; maxY = 0.5f;
          break;
        case AlignmentStd.BottomLeft:
        case AlignmentStd.BottomCenter:
        case AlignmentStd.BottomRight:
        case AlignmentStd.BottomStretch:
          minY = 0; maxY = 0;
          break;
        default:
          minY = 0; maxY = 1;
          break;
      }
      rectTransform.anchorMin = new Vector2(minX, minY);
      rectTransform.anchorMax = new Vector2(maxX, maxY);
    }

    public static void setPivot(RectTransform rectTransform, Vector2 pivot)
    {
      rectTransform.pivot = pivot;
    }
  }
}
