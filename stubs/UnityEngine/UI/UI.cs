// Stand-in for Unity's uGUI (UnityEngine.UI): components hold their values and fire their UnityEvents as Unity does
// (a value set from code fires onValueChanged when it changes; a click, see EventSystem.standInClick, fires Button.onClick); nothing is drawn.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Imitates Unity's uGUI components as value holders, with no drawing or layout; Button, Toggle
    /// and InputField fire their UnityEvents from pointer and selection callbacks, and Dropdown and
    /// the mask types do nothing.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private Color myColor = Color.white;

        public virtual Color color
        {
            get { return myColor; }
            set { myColor = value; }
        }

        public virtual bool raycastTarget { get; set; }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        protected Graphic()
        {
            raycastTarget = true;
        }

        public virtual void SetNativeSize() { }

        /// <summary>
        /// Sets the alpha of color at once and ignores duration and ignoreTimeScale, unlike Unity,
        /// which fades the CanvasRenderer's alpha over duration and leaves color unchanged; so in
        /// this stub a Toggle change sets graphic.color.a to 1 or 0.
        /// </summary>
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            Color c = color;
            c.a = alpha;
            color = c;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }

        public Sprite overrideSprite { get { return myOverride != null ? myOverride : sprite; } set { myOverride = value; } }
        private Sprite myOverride;

        // As Unity: the RectTransform takes the sprite's pixel size.
        public override void SetNativeSize()
        {
            Sprite s = overrideSprite;
            RectTransform rt = rectTransform;
            if (s != null && rt != null) rt.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
    }

    public class Text : MaskableGraphic
    {
        private string myText = string.Empty;

        public virtual string text
        {
            get { return myText; }
            set { myText = value ?? string.Empty; }
        }

        public Font font { get; set; }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler
    {
        private bool myInteractable = true;

        public bool interactable
        {
            get { return myInteractable; }
            set { myInteractable = value; }
        }

        public Graphic targetGraphic { get; set; }

        // As Unity: the target graphic, seen as an Image.
        public Image image
        {
            get { return targetGraphic as Image; }
            set { targetGraphic = value; }
        }

        public virtual bool IsInteractable()
        {
            return myInteractable;
        }

        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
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

        private void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            myOnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        private bool myIsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public Graphic graphic { get; set; }

        public bool isOn
        {
            get { return myIsOn; }
            set { Set(value); }
        }

        private void Set(bool value)
        {
            if (myIsOn == value) return;
            myIsOn = value;
            if (graphic != null) graphic.CrossFadeAlpha(myIsOn ? 1f : 0f, 0f, true);
            onValueChanged.Invoke(myIsOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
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

        public RectTransform handleRect { get; set; }

        public Direction direction { get; set; }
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

        public ScrollRect()
        {
            horizontal = true;
            movementType = MovementType.Elastic;
            scrollSensitivity = 1f;
        }

        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; }
        public MovementType movementType { get; set; }
        public float scrollSensitivity { get; set; }
        public Scrollbar verticalScrollbar { get; set; }
        public ScrollbarVisibility verticalScrollbarVisibility { get; set; }
        public float verticalScrollbarSpacing { get; set; }
    }

    public class Dropdown : Selectable, IPointerClickHandler
    {
        public RectTransform template { get; set; }
        public Text captionText { get; set; }
        public Text itemText { get; set; }

        /// <summary>
        /// Empty in this stub, unlike Unity, whose Show builds and opens the option list from
        /// template, so a click here opens nothing.
        /// </summary>
        public void Show()
        {
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            Show();
        }
    }

    public class InputField : Selectable, IPointerClickHandler
    {
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }

        private string myText = string.Empty;
        private bool myFocused;
        private SubmitEvent myOnEndEdit = new SubmitEvent();
        private OnChangeEvent myOnValueChanged = new OnChangeEvent();

        public Text textComponent { get; set; }
        public int characterLimit { get; set; }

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

        // As Unity: cut to characterLimit, shown in textComponent, onValueChanged fired when it changes.
        public string text
        {
            get { return myText; }
            set { Set(value); }
        }

        private void Set(string input)
        {
            string v = input ?? string.Empty;
            if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
            if (v == myText) return;
            myText = v;
            if (textComponent != null) textComponent.text = v;
            myOnValueChanged.Invoke(v);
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

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
        }
    }

    /// <summary>
    /// Clips nothing in this stub, unlike Unity's Mask, which limits its children's drawing to its
    /// graphic's shape.
    /// </summary>
    public class Mask : UIBehaviour
    {
    }

    public class RectMask2D : UIBehaviour
    {
    }

    public class CanvasScaler : UIBehaviour
    {
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
    }
}
