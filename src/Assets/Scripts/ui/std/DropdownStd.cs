/*
 * Builds a Unity Dropdown entirely in code. _init creates the caption label, the arrow and a
 * hidden template, then hands the template and the item label to the Dropdown. The template is a
 * scroll rect with a masked viewport, content holding one item toggle (with background, checkmark
 * and label) and a scrollbar. _init must run before setCaptionText, because label is assigned only
 * there. The other methods implement IControlStd by passing layout work to UIHelper on a cached
 * RectTransform.
 */
using ni.fonts;
using ni.utils.str;
using UnityEngine;
using UnityEngine.UI;

namespace ni.ui.std
{
  public class DropdownStd : Dropdown, IControlStd
  {
    public TextStd label;
    private static readonly Str str_arrow = Str.create("Textures/ui/std/DropdownArrow");
    private static readonly Str str_check = Str.create("Textures/ui/std/CheckMark");
    private RectTransform myRectTransform;

    #region Public methods
    public void _init()
    {
      setPivot(new Vector2(0, 1));

      label = UIHelper.createText("Label");
      gameObject.AddChild(label.gameObject);
      label.setAlignment(AlignmentStd.StretchStretch);
      label.setRectTransformOffsets(new Vector2(10, 6), new Vector2(25, 7));
      label.color = new Color(0.25f, 0.25f, 0.25f, 1.0f);
      label.font = NIFontStyle.getFontByName(Str.create("Arial"));
      // Dropdown writes the selected option's text into captionText, so captionText points at the
      // label's Text component.
      base.captionText = label.gameObject.GetComponent<Text>();

      // The ImageStd added to the root is assigned to image and then replaced by the arrow below.
      // The arrow ends up as the Selectable's image, while the root component stays on the object.
      base.image = gameObject.AddComponent<ImageStd>();
      ImageStd imageArrow = UIHelper.createImage("Arrow");
      gameObject.AddChild(imageArrow.gameObject);
      imageArrow.setPivot(new Vector2(0.5f, 0.5f));
      imageArrow.setAlignment(AlignmentStd.MiddleRight);
      imageArrow.setRectTransform(new Vector2(-15, 0), new Vector2(20, 20));
      imageArrow.sprite = Core.resourceManager.getCommonResource<Sprite>(str_arrow).resObject;

      base.image = imageArrow;

      ScrollRectStd template = UIHelper.createScrollRect("Template");
      template.scrollSensitivity = 15;
      gameObject.AddChild(template.gameObject);
      template.setPivot(new Vector2(0.5f, 1));
      template.setAlignment(AlignmentStd.BottomStretch);
      template.setRectTransform(new Vector2(0, 2), new Vector2(0, 150));
      // The template stays inactive; Dropdown builds the open list from a copy of it.
      template.gameObject.SetActive(false);
      template.horizontal = false;
      template.movementType = ScrollRect.MovementType.Clamped;
      // With AutoHideAndExpandViewport, the scrollbar hides and the viewport widens when all items
      // fit.
      template.verticalScrollbarVisibility = ScrollRect.ScrollbarVisibility.AutoHideAndExpandViewport;

      ImageStd templateViewPort = UIHelper.createImage("Viewport");
      template.addChild(templateViewPort);
      templateViewPort.setAlignment(AlignmentStd.StretchStretch);
      templateViewPort.setRectTransformOffsets(new Vector2(0, 0), new Vector2(18, 0));
      // The Mask clips the items to the viewport, whose height comes from the template's 150-unit
      // size.
      templateViewPort.gameObject.AddComponent<Mask>();
      template.viewport = templateViewPort.getRectTransform();
      template.verticalScrollbarSpacing = -3;

      EmptyStd templateEmptyContent = UIHelper.createEmpty("Content");
      templateViewPort.addChild(templateEmptyContent);
      templateEmptyContent.setPivot(new Vector2(0.5f, 1));
      templateEmptyContent.setAlignment(AlignmentStd.TopStretch);
      templateEmptyContent.setRectTransform(new Vector2(0, 0), new Vector2(0, 28));
      template.content = templateEmptyContent.getRectTransform();

      ToggleStd templateItem = UIHelper.createToggle("Item");
      templateEmptyContent.addChild(templateItem);
      templateItem.setPivot(new Vector2(0.5f, 0.5f));
      templateItem.setAlignment(AlignmentStd.MiddleStretch);
      templateItem.setRectTransform(new Vector2(0, 0), new Vector2(0, 20));

      ImageStd templateItemBackground = UIHelper.createImage("Item Background");
      templateItem.addChild(templateItemBackground);
      templateItemBackground.setPivot(new Vector2(0.5f, 0.5f));
      templateItemBackground.setAlignment(AlignmentStd.StretchStretch);
      templateItemBackground.setRectTransformOffsets(new Vector2(0, 0), new Vector2(0, 0));
      templateItem.targetGraphic = templateItemBackground;
      // Dropdown sets isOn on each copied item to mark the current value, so this setting affects
      // only the template itself.
      templateItem.isOn = true;

      ImageStd templeteItemCheckmark = UIHelper.createImage("Item Checkmark");
      templateItem.addChild(templeteItemCheckmark);
      templeteItemCheckmark.setPivot(new Vector2(0.5f, 0.5f));
      templeteItemCheckmark.setAlignment(AlignmentStd.MiddleLeft);
      templeteItemCheckmark.setRectTransform(new Vector2(10, 0), new Vector2(20, 20));
      templeteItemCheckmark.sprite = Core.resourceManager.getResource<Sprite>(str_check).resObject;

      // The checkmark is the toggle's graphic, so it shows only on the item whose isOn is true.
      templateItem.graphic = templeteItemCheckmark;

      TextStd templateItemLabel = UIHelper.createText("Item Label");
      templateItemLabel.color = new Color(0.25f, 0.25f, 0.25f, 1.0f);
      templateItemLabel.font = NIFontStyle.getFontByName(Str.create("Arial"));
      // Placeholder text; in each copy Dropdown replaces it through itemText with that option's
      // text.
      templateItemLabel.text = "Option A";
      templateItem.addChild(templateItemLabel);
      templateItemLabel.setPivot(new Vector2(0.5f, 0.5f));
      templateItemLabel.setAlignment(AlignmentStd.StretchStretch);
      templateItemLabel.setRectTransformOffsets(new Vector2(20, 1), new Vector2(10, 2));

      ScrollbarStd templateScrollbar = UIHelper.createScrollbar("Scrollbar");
      template.addChild(templateScrollbar);
      templateScrollbar.setPivot(new Vector2(1, 1));
      templateScrollbar.setAlignment(AlignmentStd.StretchRight);
      templateScrollbar.setRectTransform(new Vector2(0, 0), new Vector2(20, 0));
      // The scrollbar starts inactive, and the auto-hide setting turns it on when the content
      // overflows.
      templateScrollbar.gameObject.SetActive(false);
      template.verticalScrollbar = templateScrollbar;

      base.template = template.getRectTransform();
      // itemText lets Dropdown fill the label of each copied item.
      base.itemText = templateItemLabel;
    }

    public void setCaptionText(string captionText)
    {
      label.text = captionText;
    }

    public RectTransform getRectTransform()
    {
      // Cached on the first call; every layout method below goes through it.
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
    #endregion
  }
}
