// Stand-in for Unity's uGUI (UnityEngine.UI): components hold their values and fire their UnityEvents as Unity does
// (a value set from code fires onValueChanged when it changes; a click, see EventSystem.standInClick, fires Button.onClick); nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private Color myColor = Color.white;
        private Material myMaterial;
        private static Material ourDefaultMaterial;

        public static Material defaultGraphicMaterial
        {
            get
            {
                if (ourDefaultMaterial == null)
                {
                    ourDefaultMaterial = new Material(Shader.Find("UI/Default"));
                    ourDefaultMaterial.name = "Default UI Material";
                }
                return ourDefaultMaterial;
            }
        }

        public virtual Color color
        {
            get { return myColor; }
            set { myColor = value; }
        }

        public virtual Material material
        {
            get { return myMaterial != null ? myMaterial : defaultMaterial; }
            set { myMaterial = value; }
        }

        public virtual Material defaultMaterial { get { return defaultGraphicMaterial; } }

        public virtual Material materialForRendering { get { return material; } }

        public virtual Texture mainTexture { get { return null; } }

        public virtual bool raycastTarget { get; set; }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                CanvasRenderer cr = GetComponent<CanvasRenderer>();
                return cr != null ? cr : gameObject.AddComponent<CanvasRenderer>();
            }
        }

        public Canvas canvas
        {
            get
            {
                Transform t = transform;
                while (t != null)
                {
                    Canvas c = t.GetComponent<Canvas>();
                    if (c != null) return c;
                    t = t.parent;
                }
                return null;
            }
        }

        protected Graphic()
        {
            raycastTarget = true;
        }

        public virtual void SetAllDirty() { }
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetNativeSize() { }
        public virtual void Rebuild(CanvasUpdate update) { }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            color = useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, color.a);
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            Color c = color;
            c.a = alpha;
            color = c;
        }
    }

    public enum CanvasUpdate
    {
        Prelayout = 0,
        Layout = 1,
        PostLayout = 2,
        PreRender = 3,
        LatePreRender = 4,
        MaxUpdateValue = 5
    }

    public abstract class MaskableGraphic : Graphic
    {
        protected MaskableGraphic()
        {
            maskable = true;
        }

        public bool maskable { get; set; }

        public virtual void RecalculateClipping() { }
        public virtual void RecalculateMasking() { }
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3
        }

        public enum FillMethod
        {
            Horizontal = 0,
            Vertical = 1,
            Radial90 = 2,
            Radial180 = 3,
            Radial360 = 4
        }

        private float myFillAmount = 1f;

        public Sprite sprite { get; set; }

        public Sprite overrideSprite { get { return myOverride != null ? myOverride : sprite; } set { myOverride = value; } }
        private Sprite myOverride;

        public Type type { get; set; }

        public bool preserveAspect { get; set; }

        public bool fillCenter { get; set; }

        public FillMethod fillMethod { get; set; }

        public float fillAmount
        {
            get { return myFillAmount; }
            set { myFillAmount = Mathf.Clamp01(value); }
        }

        public bool fillClockwise { get; set; }

        public int fillOrigin { get; set; }

        public float alphaHitTestMinimumThreshold { get; set; }

        public override Texture mainTexture
        {
            get { Sprite s = overrideSprite; return s != null ? s.texture : null; }
        }

        public Image()
        {
            fillCenter = true;
            fillClockwise = true;
        }

        // As Unity: the RectTransform takes the sprite's pixel size.
        public override void SetNativeSize()
        {
            Sprite s = overrideSprite;
            RectTransform rt = rectTransform;
            if (s != null && rt != null) rt.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        private Rect myUvRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture { get; set; }

        public Rect uvRect
        {
            get { return myUvRect; }
            set { myUvRect = value; }
        }

        public override Texture mainTexture { get { return texture; } }

        public override void SetNativeSize()
        {
            RectTransform rt = rectTransform;
            if (texture != null && rt != null) rt.sizeDelta = new Vector2(texture.width * myUvRect.width, texture.height * myUvRect.height);
        }
    }

    public enum HorizontalWrapMode
    {
        Wrap = 0,
        Overflow = 1
    }

    public enum VerticalWrapMode
    {
        Truncate = 0,
        Overflow = 1
    }

    public class Text : MaskableGraphic
    {
        private string myText = string.Empty;

        public Text()
        {
            fontSize = 14;
            lineSpacing = 1f;
            supportRichText = true;
            alignment = TextAnchor.UpperLeft;
            fontStyle = FontStyle.Normal;
            resizeTextMinSize = 10;
            resizeTextMaxSize = 40;
        }

        public virtual string text
        {
            get { return myText; }
            set { myText = value ?? string.Empty; }
        }

        public Font font { get; set; }
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool alignByGeometry { get; set; }
        public float lineSpacing { get; set; }
        public bool supportRichText { get; set; }
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMinSize { get; set; }
        public int resizeTextMaxSize { get; set; }
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }

        public override Texture mainTexture { get { return null; } }

        // No glyphs are laid out: an average glyph is 0.55 em wide, a line 1.15 em high.
        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string l in myText.Split('\n')) longest = Math.Max(longest, l.Length);
                return longest * fontSize * 0.55f;
            }
        }

        public virtual float preferredHeight
        {
            get { return myText.Split('\n').Length * fontSize * 1.15f * lineSpacing; }
        }
    }

    public struct Navigation
    {
        public enum Mode
        {
            None = 0,
            Horizontal = 1,
            Vertical = 2,
            Automatic = 3,
            Explicit = 4
        }

        public Mode mode { get; set; }

        public static Navigation defaultNavigation
        {
            get { Navigation n = new Navigation(); n.mode = Mode.Automatic; return n; }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition
        {
            None = 0,
            ColorTint = 1,
            SpriteSwap = 2,
            Animation = 3
        }

        private bool myInteractable = true;

        public bool interactable
        {
            get { return myInteractable; }
            set { myInteractable = value; }
        }

        public Graphic targetGraphic { get; set; }

        public Transition transition { get; set; }

        public Navigation navigation { get; set; }

        // As Unity: the target graphic, seen as an Image.
        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }

        public Selectable()
        {
            transition = Transition.ColorTint;
            navigation = Navigation.defaultNavigation;
        }

        public virtual bool IsInteractable()
        {
            return myInteractable;
        }

        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent myOnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return myOnClick; }
            set { myOnClick = value; }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            Press();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Press();
        }

        private void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            myOnClick.Invoke();
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        private readonly List<Toggle> myToggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        internal void Register(Toggle t) { if (!myToggles.Contains(t)) myToggles.Add(t); }
        internal void Unregister(Toggle t) { myToggles.Remove(t); }

        // As Unity: turning one toggle on turns the others of the group off.
        internal void NotifyToggleOn(Toggle on)
        {
            foreach (Toggle t in myToggles.ToArray())
                if (t != on) t.isOn = false;
        }

        public bool AnyTogglesOn()
        {
            foreach (Toggle t in myToggles) if (t.isOn) return true;
            return false;
        }

        public void SetAllTogglesOff()
        {
            foreach (Toggle t in myToggles.ToArray()) t.isOn = false;
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public enum ToggleTransition
        {
            None = 0,
            Fade = 1
        }

        public class ToggleEvent : UnityEvent<bool> { }

        private bool myIsOn;
        private ToggleGroup myGroup;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public Graphic graphic { get; set; }

        public ToggleTransition toggleTransition { get; set; }

        public ToggleGroup group
        {
            get { return myGroup; }
            set
            {
                if (myGroup != null) myGroup.Unregister(this);
                myGroup = value;
                if (myGroup != null)
                {
                    myGroup.Register(this);
                    if (myIsOn) myGroup.NotifyToggleOn(this);
                }
            }
        }

        public bool isOn
        {
            get { return myIsOn; }
            set { Set(value, true); }
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            Set(value, false);
        }

        // As Unity: in a group that doesn't allow switching off, the last toggle on stays on; turning one on turns the rest off.
        private void Set(bool value, bool notify)
        {
            if (myIsOn == value) return;
            myIsOn = value;
            if (myGroup != null && (myIsOn || (!myGroup.AnyTogglesOn() && !myGroup.allowSwitchOff)))
            {
                bool wanted = value;
                myIsOn = true;
                myGroup.NotifyToggleOn(this);
                if (!wanted) return;
            }
            if (graphic != null) graphic.CrossFadeAlpha(myIsOn ? 1f : 0f, 0f, true);
            if (notify) onValueChanged.Invoke(myIsOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }
    }

    public class Scrollbar : Selectable
    {
        public enum Direction
        {
            LeftToRight = 0,
            RightToLeft = 1,
            BottomToTop = 2,
            TopToBottom = 3
        }

        public class ScrollEvent : UnityEvent<float> { }

        private float myValue;
        private float mySize = 0.2f;
        private ScrollEvent myOnValueChanged = new ScrollEvent();

        public RectTransform handleRect { get; set; }

        public Direction direction { get; set; }

        public int numberOfSteps { get; set; }

        public float size
        {
            get { return mySize; }
            set { mySize = Mathf.Clamp01(value); }
        }

        public float value
        {
            get
            {
                float v = myValue;
                if (numberOfSteps > 1) v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
                return v;
            }
            set { Set(value, true); }
        }

        public ScrollEvent onValueChanged
        {
            get { return myOnValueChanged; }
            set { myOnValueChanged = value; }
        }

        public void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        private void Set(float input, bool notify)
        {
            float old = value;
            myValue = Mathf.Clamp01(input);
            if (notify && old != value) myOnValueChanged.Invoke(value);
        }
    }

    public class Slider : Selectable
    {
        public enum Direction
        {
            LeftToRight = 0,
            RightToLeft = 1,
            BottomToTop = 2,
            TopToBottom = 3
        }

        public class SliderEvent : UnityEvent<float> { }

        private float myMin;
        private float myMax = 1f;
        private float myValue;
        private bool myWholeNumbers;
        private SliderEvent myOnValueChanged = new SliderEvent();

        public RectTransform fillRect { get; set; }
        public RectTransform handleRect { get; set; }
        public Direction direction { get; set; }

        public float minValue
        {
            get { return myMin; }
            set { myMin = value; Set(myValue, true); }
        }

        public float maxValue
        {
            get { return myMax; }
            set { myMax = value; Set(myValue, true); }
        }

        public bool wholeNumbers
        {
            get { return myWholeNumbers; }
            set { myWholeNumbers = value; Set(myValue, true); }
        }

        public float value
        {
            get { return myWholeNumbers ? Mathf.Round(myValue) : myValue; }
            set { Set(value, true); }
        }

        public float normalizedValue
        {
            get { return Mathf.Approximately(myMin, myMax) ? 0f : Mathf.InverseLerp(myMin, myMax, value); }
            set { this.value = Mathf.Lerp(myMin, myMax, value); }
        }

        public SliderEvent onValueChanged
        {
            get { return myOnValueChanged; }
            set { myOnValueChanged = value; }
        }

        public void SetValueWithoutNotify(float input)
        {
            Set(input, false);
        }

        private void Set(float input, bool notify)
        {
            float v = Mathf.Clamp(input, Math.Min(myMin, myMax), Math.Max(myMin, myMax));
            if (myWholeNumbers) v = Mathf.Round(v);
            if (v == myValue) return;
            myValue = v;
            if (notify) myOnValueChanged.Invoke(v);
        }
    }

    public class ScrollRect : UIBehaviour
    {
        public enum MovementType
        {
            Unrestricted = 0,
            Elastic = 1,
            Clamped = 2
        }

        public enum ScrollbarVisibility
        {
            Permanent = 0,
            AutoHide = 1,
            AutoHideAndExpandViewport = 2
        }

        public class ScrollRectEvent : UnityEvent<Vector2> { }

        private Vector2 myNormalized = new Vector2(0f, 1f);
        private ScrollRectEvent myOnValueChanged = new ScrollRectEvent();

        public ScrollRect()
        {
            horizontal = true;
            vertical = true;
            movementType = MovementType.Elastic;
            elasticity = 0.1f;
            inertia = true;
            decelerationRate = 0.135f;
            scrollSensitivity = 1f;
        }

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; }
        public bool vertical { get; set; }
        public MovementType movementType { get; set; }
        public float elasticity { get; set; }
        public bool inertia { get; set; }
        public float decelerationRate { get; set; }
        public float scrollSensitivity { get; set; }
        public Scrollbar horizontalScrollbar { get; set; }
        public Scrollbar verticalScrollbar { get; set; }
        public ScrollbarVisibility horizontalScrollbarVisibility { get; set; }
        public ScrollbarVisibility verticalScrollbarVisibility { get; set; }
        public float horizontalScrollbarSpacing { get; set; }
        public float verticalScrollbarSpacing { get; set; }
        public Vector2 velocity { get; set; }

        public ScrollRectEvent onValueChanged
        {
            get { return myOnValueChanged; }
            set { myOnValueChanged = value; }
        }

        public Vector2 normalizedPosition
        {
            get { return myNormalized; }
            set
            {
                Vector2 v = new Vector2(Mathf.Clamp01(value.x), Mathf.Clamp01(value.y));
                if (v == myNormalized) return;
                myNormalized = v;
                if (horizontalScrollbar != null) horizontalScrollbar.SetValueWithoutNotify(v.x);
                if (verticalScrollbar != null) verticalScrollbar.SetValueWithoutNotify(v.y);
                myOnValueChanged.Invoke(v);
            }
        }

        public float horizontalNormalizedPosition
        {
            get { return myNormalized.x; }
            set { normalizedPosition = new Vector2(value, myNormalized.y); }
        }

        public float verticalNormalizedPosition
        {
            get { return myNormalized.y; }
            set { normalizedPosition = new Vector2(myNormalized.x, value); }
        }

        public void StopMovement()
        {
            velocity = Vector2.zero;
        }

        public virtual void OnScroll(PointerEventData data) { }
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }

    public class Dropdown : Selectable, IPointerClickHandler
    {
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
            public OptionData(Sprite image) { this.image = image; }
            public OptionData(string text, Sprite image) { this.text = text; this.image = image; }

            public string text { get; set; }
            public Sprite image { get; set; }
        }

        public class OptionDataList
        {
            public OptionDataList() { options = new List<OptionData>(); }
            public List<OptionData> options { get; set; }
        }

        public class DropdownEvent : UnityEvent<int> { }

        private List<OptionData> myOptions = new List<OptionData>();
        private int myValue;
        private bool myExpanded;
        private DropdownEvent myOnValueChanged = new DropdownEvent();

        public RectTransform template { get; set; }
        public Text captionText { get; set; }
        public Image captionImage { get; set; }
        public Text itemText { get; set; }
        public Image itemImage { get; set; }

        public List<OptionData> options
        {
            get { return myOptions; }
            set { myOptions = value ?? new List<OptionData>(); RefreshShownValue(); }
        }

        public DropdownEvent onValueChanged
        {
            get { return myOnValueChanged; }
            set { myOnValueChanged = value; }
        }

        // As Unity: clamped to the options, shows the chosen option's text in captionText, fires onValueChanged on a change.
        public int value
        {
            get { return myValue; }
            set { Set(value, true); }
        }

        public void SetValueWithoutNotify(int input)
        {
            Set(input, false);
        }

        private void Set(int input, bool notify)
        {
            int v = myOptions.Count == 0 ? 0 : Mathf.Clamp(input, 0, myOptions.Count - 1);
            if (v == myValue) { RefreshShownValue(); return; }
            myValue = v;
            RefreshShownValue();
            if (notify) myOnValueChanged.Invoke(myValue);
        }

        public bool IsExpanded { get { return myExpanded; } }

        public void RefreshShownValue()
        {
            OptionData data = myOptions.Count > 0 && myValue >= 0 && myValue < myOptions.Count ? myOptions[myValue] : null;
            if (captionText != null) captionText.text = data != null && data.text != null ? data.text : string.Empty;
            if (captionImage != null)
            {
                captionImage.sprite = data != null ? data.image : null;
                captionImage.enabled = captionImage.sprite != null;
            }
        }

        public void AddOptions(List<OptionData> options)
        {
            myOptions.AddRange(options);
            RefreshShownValue();
        }

        public void AddOptions(List<string> options)
        {
            foreach (string s in options) myOptions.Add(new OptionData(s));
            RefreshShownValue();
        }

        public void AddOptions(List<Sprite> options)
        {
            foreach (Sprite s in options) myOptions.Add(new OptionData(s));
            RefreshShownValue();
        }

        public void ClearOptions()
        {
            myOptions.Clear();
            myValue = 0;
            RefreshShownValue();
        }

        public void Show()
        {
            if (IsActive() && IsInteractable()) myExpanded = true;
        }

        public void Hide()
        {
            myExpanded = false;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Show();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            Show();
        }
    }

    public class InputField : Selectable, IPointerClickHandler
    {
        public enum ContentType
        {
            Standard = 0,
            Autocorrected = 1,
            IntegerNumber = 2,
            DecimalNumber = 3,
            Alphanumeric = 4,
            Name = 5,
            EmailAddress = 6,
            Password = 7,
            Pin = 8,
            Custom = 9
        }

        public enum LineType
        {
            SingleLine = 0,
            MultiLineSubmit = 1,
            MultiLineNewline = 2
        }

        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }

        private string myText = string.Empty;
        private bool myFocused;
        private SubmitEvent myOnEndEdit = new SubmitEvent();
        private OnChangeEvent myOnValueChanged = new OnChangeEvent();

        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public int characterLimit { get; set; }
        public ContentType contentType { get; set; }
        public LineType lineType { get; set; }
        public bool readOnly { get; set; }
        public char asteriskChar { get; set; }
        public int caretPosition { get; set; }

        public SubmitEvent onEndEdit
        {
            get { return myOnEndEdit; }
            set { myOnEndEdit = value; }
        }

        public OnChangeEvent onValueChanged
        {
            get { return myOnValueChanged; }
            set { myOnValueChanged = value; }
        }

        public bool isFocused { get { return myFocused; } }

        public bool multiLine { get { return lineType != LineType.SingleLine; } }

        // As Unity: cut to characterLimit, shown in textComponent, onValueChanged fired when it changes.
        public string text
        {
            get { return myText; }
            set { Set(value, true); }
        }

        public void SetTextWithoutNotify(string input)
        {
            Set(input, false);
        }

        private void Set(string input, bool notify)
        {
            string v = input ?? string.Empty;
            if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
            if (v == myText) return;
            myText = v;
            if (textComponent != null) textComponent.text = v;
            if (notify) myOnValueChanged.Invoke(v);
        }

        public void ActivateInputField()
        {
            if (IsActive() && IsInteractable()) myFocused = true;
        }

        // Ends editing: onEndEdit gets the text.
        public void DeactivateInputField()
        {
            if (!myFocused) return;
            myFocused = false;
            myOnEndEdit.Invoke(myText);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            ActivateInputField();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
        }
    }

    public class Mask : UIBehaviour
    {
        public Mask()
        {
            showMaskGraphic = true;
        }

        public bool showMaskGraphic { get; set; }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public virtual bool MaskEnabled() { return IsActive(); }
    }

    public class RectMask2D : UIBehaviour
    {
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize = 0,
            ScaleWithScreenSize = 1,
            ConstantPhysicalSize = 2
        }

        public enum ScreenMatchMode
        {
            MatchWidthOrHeight = 0,
            Expand = 1,
            Shrink = 2
        }

        public CanvasScaler()
        {
            scaleFactor = 1f;
            referenceResolution = new Vector2(800f, 600f);
            referencePixelsPerUnit = 100f;
        }

        public ScaleMode uiScaleMode { get; set; }
        public float scaleFactor { get; set; }
        public Vector2 referenceResolution { get; set; }
        public ScreenMatchMode screenMatchMode { get; set; }
        public float matchWidthOrHeight { get; set; }
        public float referencePixelsPerUnit { get; set; }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects
        {
            None = 0,
            TwoD = 1,
            ThreeD = 2,
            All = 3
        }

        public bool ignoreReversedGraphics { get; set; }

        public BlockingObjects blockingObjects { get; set; }
    }

    public class LayoutElement : UIBehaviour
    {
        public LayoutElement()
        {
            minWidth = -1f;
            minHeight = -1f;
            preferredWidth = -1f;
            preferredHeight = -1f;
            flexibleWidth = -1f;
            flexibleHeight = -1f;
        }

        public bool ignoreLayout { get; set; }
        public float minWidth { get; set; }
        public float minHeight { get; set; }
        public float preferredWidth { get; set; }
        public float preferredHeight { get; set; }
        public float flexibleWidth { get; set; }
        public float flexibleHeight { get; set; }
        public int layoutPriority { get; set; }
    }
}
