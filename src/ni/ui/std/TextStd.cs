/*
 * A Unity UI Text that implements IControlStd, so it can be positioned, aligned and nested like
 * the other standard controls. _init adds a CanvasRenderer and sets a top-left pivot. Each layout
 * setter passes the cached RectTransform to UIHelper, and addChild attaches another control's
 * GameObject under this one.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ni.ui.std
{
  public class TextStd : Text, IControlStd
  {
    private RectTransform myRectTransform;

    public void _init()
    {
      gameObject.AddComponent<CanvasRenderer>();

      setPivot(new Vector2(0, 1));
    }

    public RectTransform getRectTransform()
    {
      // Looked up once and then reused from the cache.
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
