/*
 * A Unity Scrollbar that implements IControlStd and builds its own parts in _init: a light grey
 * ImageStd background, a stretched "Sliding Area" child and, inside that, a stretched darker
 * "Handle" image. The handle is wired to the Scrollbar as its handleRect and targetGraphic. Each
 * layout setter passes the cached RectTransform to UIHelper.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ni.ui.std
{
  public class ScrollbarStd : Scrollbar, IControlStd
  {
    private RectTransform myRectTransform;

    public void _init()
    {
      setPivot(new Vector2(0, 1));

      gameObject.AddComponent<CanvasRenderer>();
      ImageStd background = gameObject.AddComponent<ImageStd>();
      background.color = new Color(0.9f, 0.9f, 0.9f, 1.0f);

      EmptyStd slidingArea = UIHelper.createEmpty("Sliding Area");
      addChild(slidingArea);
      slidingArea.setPivot(new Vector2(0.5f, 0.5f));
      slidingArea.setAlignment(AlignmentStd.StretchStretch);
      // The handle's offsets below are this area's offsets negated: (10,10) here against (-10,-10)
      // there.
      slidingArea.setRectTransformOffsets(new Vector2(10, 10), new Vector2(10, 10));

      ImageStd handle = UIHelper.createImage("Handle");
      slidingArea.addChild(handle);
      handle.setPivot(new Vector2(0.5f, 0.5f));
      handle.setAlignment(AlignmentStd.StretchStretch);
      handle.setRectTransformOffsets(new Vector2(-10, -10), new Vector2(-10, -10));
      handle.color = new Color(0.6f, 0.6f, 0.6f, 1.0f);

      // Scrollbar moves handleRect to follow its value and size, and tints targetGraphic on state
      // changes.
      handleRect = handle.getRectTransform();
      targetGraphic = handle;
      // A value of 0 puts the handle at the bottom and 1 at the top.
      direction = Direction.BottomToTop;
    }

    public RectTransform getRectTransform()
    {
      // Fetched on first use and cached for later calls.
      if (myRectTransform == null) myRectTransform = GetComponent<RectTransform>();
      return myRectTransform;
    }

    public void setRectTransform(Vector2 position, Vector2 size)
    {
      UIHelper.setRectTransform(getRectTransform(), position, size);
    }

    public void setRectTransformOffsets(Vector2 offsetMin, Vector2 offsetMax)
    {
      UIHelper.setRectTransformOffsets(getRectTransform(), offsetMin, offsetMax);
    }

    public void setAlignment(AlignmentStd alignment)
    {
      UIHelper.setAlignment(getRectTransform(), alignment);
    }

    public void setPivot(Vector2 pivot)
    {
      UIHelper.setPivot(getRectTransform(), pivot);
    }

    public void addChild(IControlStd control)
    {
      gameObject.AddChild(control.getGameObject());
    }

    public GameObject getGameObject()
    {
      return gameObject;
    }
  }
}
