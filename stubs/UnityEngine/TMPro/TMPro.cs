// Stand-in for TextMesh Pro (namespace TMPro): text components and the input field hold their values and fire their events as TMP does; nothing is drawn.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257,
        Top = 258,
        TopRight = 260,
        TopJustified = 264,
        TopFlush = 272,
        TopGeoAligned = 288,
        Left = 513,
        Center = 514,
        Right = 516,
        Justified = 520,
        Flush = 528,
        CenterGeoAligned = 544,
        BottomLeft = 1025,
        Bottom = 1026,
        BottomRight = 1028,
        BottomJustified = 1032,
        BottomFlush = 1040,
        BottomGeoAligned = 1056,
        BaselineLeft = 2049,
        Baseline = 2050,
        BaselineRight = 2052,
        BaselineJustified = 2056,
        BaselineFlush = 2064,
        BaselineGeoAligned = 2080,
        MidlineLeft = 4097,
        Midline = 4098,
        MidlineRight = 4100,
        MidlineJustified = 4104,
        MidlineFlush = 4112,
        MidlineGeoAligned = 4128,
        CaplineLeft = 8193,
        Capline = 8194,
        CaplineRight = 8196,
        CaplineJustified = 8200,
        CaplineFlush = 8208,
        CaplineGeoAligned = 8224,
        Converted = 65535
    }

    public class TMP_FontAsset : UnityEngine.Object
    {
        private Material myMaterial;

        public TMP_FontAsset()
        {
        }

        public Material material
        {
            get
            {
                if (myMaterial == null)
                {
                    myMaterial = new Material(Shader.Find("TextMeshPro/Distance Field"));
                    myMaterial.name = name + " Material";
                }
                return myMaterial;
            }
            set { myMaterial = value; }
        }

        // The font's glyphs aren't known in the stand-in: every character is taken as present.
        public bool HasCharacter(char character)
        {
            return true;
        }
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        private string myText = string.Empty;
        private TMP_FontAsset myFont;
        private Material mySharedMaterial;

        protected TMP_Text()
        {
            fontSize = 36f;
            alignment = TextAlignmentOptions.TopLeft;
            enableWordWrapping = true;
            richText = true;
        }

        public virtual string text
        {
            get { return myText; }
            set { myText = value ?? string.Empty; }
        }

        public TMP_FontAsset font
        {
            get { return myFont; }
            set
            {
                if (myFont == value) return;
                myFont = value;
                mySharedMaterial = null;
            }
        }

        // The font's material unless one was set.
        public virtual Material fontSharedMaterial
        {
            get
            {
                if (mySharedMaterial == null)
                {
                    mySharedMaterial = myFont != null ? myFont.material : new Material(Shader.Find("TextMeshPro/Distance Field"));
                }
                return mySharedMaterial;
            }
            set { mySharedMaterial = value; }
        }

        public float fontSize { get; set; }

        // TMP's own property is of its FontStyles flags; the game sets it from UnityEngine.FontStyle, so that's the type here.
        public FontStyle fontStyle { get; set; }

        public TextAlignmentOptions alignment { get; set; }
        public bool enableAutoSizing { get; set; }
        public bool autoSizeTextContainer { get; set; }
        public bool enableWordWrapping { get; set; }
        public bool richText { get; set; }

        // No glyphs are laid out: an average glyph is 0.55 em wide, a line 1.2 em high.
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
            get { return myText.Split('\n').Length * fontSize * 1.2f; }
        }

        public void UpdateMeshPadding()
        {
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TMP_InputField : Selectable, IPointerClickHandler
    {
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
        private TMP_Text myTextComponent;
        private TMP_FontAsset myFontAsset;
        private float myPointSize;
        private SubmitEvent myOnEndEdit = new SubmitEvent();
        private OnChangeEvent myOnValueChanged = new OnChangeEvent();

        public RectTransform textViewport { get; set; }
        public int characterLimit { get; set; }
        public LineType lineType { get; set; }
        public bool readOnly { get; set; }

        public TMP_Text textComponent
        {
            get { return myTextComponent; }
            set
            {
                myTextComponent = value;
                if (myTextComponent != null) myTextComponent.text = myText;
            }
        }

        // As TMP: setting the font asset (or point size) sets the text component's too.
        public TMP_FontAsset fontAsset
        {
            get { return myFontAsset; }
            set
            {
                myFontAsset = value;
                if (myTextComponent != null) myTextComponent.font = value;
            }
        }

        public float pointSize
        {
            get { return myPointSize; }
            set
            {
                myPointSize = Math.Max(0f, value);
                if (myTextComponent != null) myTextComponent.fontSize = myPointSize;
            }
        }

        public SubmitEvent onEndEdit { get { return myOnEndEdit; } set { myOnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return myOnValueChanged; } set { myOnValueChanged = value; } }

        public bool isFocused { get { return myFocused; } }

        public bool multiLine { get { return lineType != LineType.SingleLine; } }

        // As TMP: cut to characterLimit, shown in textComponent, onValueChanged fired when it changes.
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
            if (myTextComponent != null) myTextComponent.text = v;
            myOnValueChanged.Invoke(v);
        }

        public void ActivateInputField()
        {
            if (!IsActive() || !IsInteractable() || myFocused) return;
            // The focus is set at once here, whereas TMP activates the field on its next update.
            myFocused = true;
        }

        // Ends editing: onEndEdit gets the text.
        public void DeactivateInputField()
        {
            DeactivateInputField(false);
        }

        public void DeactivateInputField(bool clearSelection)
        {
            if (!myFocused) return;
            myFocused = false;
            myOnEndEdit.Invoke(myText);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData != null && eventData.button != PointerEventData.InputButton.Left) return;
            ActivateInputField();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!myFocused) return;
            DeactivateInputField();
        }

        public override void OnSelect(BaseEventData eventData)
        {
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
        }

        // As TMP: while the field has focus, the text typed this frame edits it; Return ends a single-line edit.
        protected virtual void LateUpdate()
        {
            string typed = Input.inputString;
            if (!myFocused || string.IsNullOrEmpty(typed)) return;
            int end = multiLine ? -1 : typed.IndexOfAny(new[] { '\n', '\r' });
            standInType(end < 0 ? typed : typed.Substring(0, end));
            if (end >= 0) OnSubmit(null);
        }

        // PUBLIC stand-in API: the player types text into the focused field (appended, as keystrokes would be; '\b' deletes one character).
        public void standInType(string typed)
        {
            if (!myFocused || readOnly || typed == null) return;
            string t = myText;
            foreach (char c in typed)
            {
                if (c == '\b') { if (t.Length > 0) t = t.Substring(0, t.Length - 1); }
                else t += c;
            }
            text = t;
        }
    }
}
