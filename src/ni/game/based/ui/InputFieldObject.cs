/*
 * Wraps a TextMeshPro input field in its own screen-space overlay canvas so it can sit among
 * DisplayObjects. onCreated builds the Canvas → InputField → Viewport → Text hierarchy from the
 * stored position, size and background alpha, so those fields must be set before it runs. Every
 * later accessor goes through the TMP_InputField that onCreated creates. Each update re-derives
 * the field's screen position from this object's world position and keeps Core.TEXT_INPUT_MODE set
 * while focused; ending an edit clears it. Serialization round-trips text, font style, alignment
 * and geometry, and setFontStyle styles the text from a named font style, copying the font
 * material once when outline, glow or underlay is applied.
 */
using System;
using ni.algo.data;
using ni.async;
using ni.fonts;
using ni.resources;
using ni.ui;
using ni.utils.str;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ni.game.based.ui
{
    public class InputFieldObject : DisplayObject
    {
        private TMP_InputField myTMPInputField;
        private GameObject myTextViewport;
        private TextMeshProUGUI myTextComponent;
        private TMP_FontAsset myFontAsset;
        /// <summary>
        /// Private copy of the text's font material, made by the first setOutline, setUnderlay or
        /// setGlow call and then reused by all three, so later effect settings go to this copy
        /// rather than to the material it was cloned from.
        /// </summary>
        private Material myOwnMaterial;
        private GameObject myCanvas;
        public TextAlignmentOptions myAlignment = TextAlignmentOptions.TopLeft;
        public DropDownList FontStyle = new DropDownList("FontStyleEnum");
        /// <summary>
        /// Name of the font style last resolved by setFontStyle; the style and font asset are
        /// looked up again only when a different name arrives.
        /// </summary>
        private string myOldFontStyle = string.Empty;
        /// <summary>
        /// Only stored and serialized here, written when above zero and read back with a default of
        /// 0.
        /// </summary>
        public int myFitToWidth;
        /// <summary>
        /// Background Image alpha, applied once in onCreated; serialized only when below 1, and 1
        /// is the default on load.
        /// </summary>
        private float myBackAlpha = 1f;
        private NIFontStyle myFontStyle;
        private float myWidth = 160;
        private float myHeight = 30;
        /// <summary>
        /// Local position applied in onCreated; serialize refreshes these and the size from the
        /// live transforms before writing them.
        /// </summary>
        private float myX;
        private float myY;
        private VoidDelegate myOnEndEditDelegate;
        private VoidDelegate myOnValueChangedDelegate;

        public InputFieldObject()
        {
        }

        protected override void onCreated()
        {
            // Registered first so onUpdateEvent repositions the field on every update.
            registerForUpdates();
            myCanvas = new GameObject("Canvas");
            myCanvas.transform.parent = transform;
            Canvas canvas = myCanvas.AddComponent<Canvas>();
            // Overlay mode draws the canvas in screen space on top of the scene, which is why
            // onUpdateEvent converts this object's world position into screen coordinates.
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;

            CanvasScaler canvasScaler = myCanvas.AddComponent<CanvasScaler>();
            GraphicRaycaster graphicRaycaster = myCanvas.AddComponent<GraphicRaycaster>();

            GameObject inputFieldObj = new GameObject("InputField", typeof(RectTransform));
            inputFieldObj.transform.SetParent(myCanvas.transform);
            myTMPInputField = inputFieldObj.AddComponent<TMP_InputField>();
            Image fieldImg = inputFieldObj.AddComponent<Image>();
            Color fieldColor = fieldImg.color;
            fieldColor.a = myBackAlpha;
            fieldImg.color = fieldColor;

            myTextViewport = new GameObject("Viewport", typeof(RectTransform));
            myTextViewport.gameObject.transform.SetParent(myTMPInputField.transform);
            // The RectMask2D clips text that runs past the field, which matters because
            // setFontStyle turns word wrapping off.
            myTextViewport.AddComponent<RectMask2D>();
            myTMPInputField.textViewport = myTextViewport.transform as RectTransform;

            GameObject textComponentObject = new GameObject("Text");
            textComponentObject.transform.SetParent(myTextViewport.transform);
            myTextComponent = textComponentObject.AddComponent<TextMeshProUGUI>();
            myTMPInputField.textComponent = myTextComponent;

            RectTransform canvasRectTransform = myCanvas.transform as RectTransform;
            transform.localPosition = new Vector3(myX, myY, 0);
            // Initial placement offsets the window coordinates by half the canvas size, with Y
            // negated; onUpdateEvent replaces this position on the next update.
            myTMPInputField.transform.position = new Vector2(getWindowX() + canvasRectTransform.sizeDelta.x/2, -getWindowY() + canvasRectTransform.sizeDelta.y/2);
            // Field, viewport and text all get the same size, by default 160 by 30 units.
            myTMPInputField.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(myWidth, myHeight);
            myTextViewport.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(myWidth, myHeight);
            myTextComponent.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(myWidth, myHeight);

            myTMPInputField.onEndEdit.AddListener((evt) =>
            {
                // Text-input mode is cleared before the user callback runs, so the callback
                // already sees it off.
                Core.TEXT_INPUT_MODE = false;
                if (myOnEndEditDelegate != null)
                    myOnEndEditDelegate();
            });
            myTMPInputField.onValueChanged.AddListener((evt) =>
            {
                if (myOnValueChangedDelegate != null)
                    myOnValueChangedDelegate();
            });

            // Focus is given by a job queued with a delay of 1000, the same argument NIButtonBase
            // fills with milliseconds; the null check skips it if the field is gone by then, and
            // the synthetic pointer click makes the field behave as if clicked.
            Core.jobProcessor.queueJob(1000, () =>
            {
                if (myTMPInputField != null)
                {
                    EventSystem.current.SetSelectedGameObject(myTMPInputField.gameObject);
                    myTMPInputField.OnPointerClick(new PointerEventData(EventSystem.current));
                }
            }, "SetFocus");
        }
        protected override void onUpdateEvent()
        {
            base.onUpdateEvent();
            var canvasRectTransform = myCanvas.transform as RectTransform;
            // referencePoint is the world position of the screen's top-right corner, scaled by 100
            // like the object position below.
            Vector3 referencePoint = Core.mainCamera.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height)) * 100;
            // Scaled world x times screen pixels per scaled world unit, halved, plus half the
            // canvas width. Example: Screen.width 1920 and a corner at world x 9.6 give
            // referencePoint.x 960, so an object at world x 1 lands at 100 * 2 / 2 = 100 plus half
            // the canvas width; y is handled the same way.
            myTMPInputField.transform.position = new Vector2((transform.position.x * 100) * (Screen.width/referencePoint.x) / 2 + canvasRectTransform.sizeDelta.x / 2, transform.position.y * 100 * (Screen.height/ referencePoint.y)/ 2 + canvasRectTransform.sizeDelta.y / 2);
            // The flag is only ever set to true here; it goes back to false in the onEndEdit
            // listener, not when focus is merely absent.
            if(myTMPInputField.isFocused)
                Core.TEXT_INPUT_MODE = myTMPInputField.isFocused;
        }

        /// <summary>
        /// Passes straight through to the TMP_InputField, so it works only after onCreated has run.
        /// </summary>
        public bool Interactable
        {
            get
            {
                return myTMPInputField.interactable;
            }
            set
            {
                myTMPInputField.interactable = value;
            }
        }

        public override void serialize(ni.serialization.JsonSerializer serializer)
        {
            base.serialize(serializer);
            serializer.add("text", myTMPInputField.text);
            serializer.add("fontStyle", FontStyle.value);
            serializer.add("alignment", myAlignment.ToString());
            RectTransform rectTransform = myTMPInputField.transform as RectTransform;
            // Position and size are read back from the live transforms first, so both the stored
            // fields and the output reflect changes made since creation.
            myX = transform.localPosition.x;
            myY = transform.localPosition.y;
            myWidth = rectTransform.sizeDelta.x;
            myHeight = rectTransform.sizeDelta.y;
            // Optional keys are written only when they differ from the defaults _unSerializeImpl
            // uses.
            if(myBackAlpha<1)
                serializer.add("backAlpha", myBackAlpha);
            serializer.add("myX", myX);
            serializer.add("myY", myY);
            serializer.add("myWidth", myWidth);
            serializer.add("myHeight", myHeight);
            if(myFitToWidth>0)
                serializer.add("fitToWidth", myFitToWidth);
        }

        protected override void _unSerializeImpl(ni.serialization.JsonSerializer serializer, bool callOnCreate)
        {
            // Base is told not to run onCreated because onCreated needs the geometry and alpha
            // read below; it runs once here afterwards.
            base._unSerializeImpl(serializer, false);
            FontStyle.value = serializer.getString("fontStyle", string.Empty);
            // The alignment string must name a TextAlignmentOptions member, as serialize writes
            // it; any other string makes Enum.Parse throw.
            myAlignment = (TextAlignmentOptions)System.Enum.Parse(typeof(TextAlignmentOptions), serializer.getStr("alignment").String);
            myFitToWidth = serializer.getInt("fitToWidth", 0);
            myX = serializer.getFloat("myX", 0);
            myY = serializer.getFloat("myY", 0);
            myBackAlpha = serializer.getFloat("backAlpha", 1);
            myWidth = serializer.getFloat("myWidth", 160);
            myHeight = serializer.getFloat("myHeight", 30);
            if (callOnCreate)
                onCreated();
            // Styling and text come last because they need the TMP_InputField that onCreated
            // builds.
            setFontStyle(FontStyle.value);
            setText(serializer.getString("text", string.Empty));
        }

        public void setText(string text)
        {
            myTMPInputField.text = text;
        }

        public string getText()
        {
            return myTMPInputField.text;
        }

        public void setCharacterLimit(int length0)
        {
            myTMPInputField.characterLimit = length0;
        }

        /// <summary>
        /// Checks the font currently assigned to the text component, which setFontStyle sets.
        /// </summary>
        public bool isCharExistsInFont(char c)
        {
            return myTMPInputField.textComponent.font.HasCharacter(c);
        }

        /// <summary>
        /// Loads a TMP font asset from Fonts/FontAssets/ through the common resource manager and
        /// returns null when no resource is found; for example "Title SDF" resolves
        /// "Fonts/FontAssets/Title SDF".
        /// </summary>
        public static TMP_FontAsset getFontAssetByName(Str fontName)
        {
            Resource<TMP_FontAsset> res = Core.resourceManager.getCommonResource<TMP_FontAsset>(Str.create("Fonts/FontAssets/" + fontName.String));
            if (res != null)
                return res.resObject as TMP_FontAsset;
            return null;
        }

        private void setFontStyle(string fontStyle)
        {
            FontStyle.value = fontStyle;
            // On a new name or an empty cache, the style is fetched and its font asset is named
            // after the style's font plus " SDF", so font "Title" gives "Title SDF"; otherwise the
            // cached asset is reapplied.
            if (fontStyle != myOldFontStyle || myFontStyle == null)
            {
                myOldFontStyle = fontStyle;
                myFontStyle = Core.fontStyles.getFontStyle(Str.create(fontStyle));
                myFontAsset = getFontAssetByName(Str.create(myFontStyle.myFont.name + " SDF"));
            }
            myTMPInputField.fontAsset = myFontAsset;
            myTMPInputField.textComponent.font = myFontAsset;
            myTMPInputField.textComponent.color = myFontStyle.myColor;
            myTMPInputField.pointSize = myFontStyle.mySize;
            transform.localScale = new Vector3(1, 1, 1);
            // Outline is applied only for a positive width; a zero width leaves whatever outline
            // the material already has.
            if (myFontStyle.myOutlineWidth > 0)
                setOutline(myFontStyle.myOutlineColor, myFontStyle.myOutlineWidth);
            if (myFontStyle.myGlowEnable)
                setGlow(myFontStyle.myGlowColor, myFontStyle.myGlowOffset, myFontStyle.myGlowInner, myFontStyle.myGlowOuter, myFontStyle.myGlowPower);
            else
                myTMPInputField.textComponent.fontSharedMaterial.DisableKeyword("GLOW_ON");
            if (myFontStyle.myUnderlayEnable)
                setUnderlay(myFontStyle.myUnderlayColor, myFontStyle.myUnderlayOffsetX, myFontStyle.myUnderlayOffsetY, myFontStyle.myUnderlayDilate, myFontStyle.myUnderlaySoftness);
            else
                myTMPInputField.textComponent.fontSharedMaterial.DisableKeyword("UNDERLAY_ON");
            myTMPInputField.textComponent.alignment = myAlignment;
            myTMPInputField.textComponent.fontStyle = myFontStyle.myFontStyle;
            // Auto sizing and wrapping are off, so the style's point size is used as is and text
            // stays on one line, clipped by the viewport.
            myTMPInputField.textComponent.enableAutoSizing = false;
            myTMPInputField.textComponent.autoSizeTextContainer = false;
            myTMPInputField.textComponent.enableWordWrapping = false;
        }

        public void setOnEndEditDelegate(VoidDelegate onEndEditDelegate)
        {
            this.myOnEndEditDelegate = onEndEditDelegate;
        }

        public void setOnValueChangedDelegate(VoidDelegate onValueChangedDelegate)
        {
            this.myOnValueChangedDelegate = onValueChangedDelegate;
        }

        public void setOutline(Color color, float width)
        {
            // The copy is made once; later calls only change properties on it.
            if (myOwnMaterial == null)
            {
                myOwnMaterial = new Material(myTMPInputField.textComponent.fontSharedMaterial);
                myTMPInputField.textComponent.fontSharedMaterial = myOwnMaterial;
            }
            myOwnMaterial.SetColor("_OutlineColor", color);
            myOwnMaterial.SetFloat("_OutlineWidth", width);
        }

        public void setUnderlay(Color color, float offsetX, float offsetY, float dilate, float softness)
        {
            if (myOwnMaterial == null)
            {
                myOwnMaterial = new Material(myTMPInputField.textComponent.fontSharedMaterial);
                myTMPInputField.textComponent.fontSharedMaterial = myOwnMaterial;
            }
            myOwnMaterial.EnableKeyword("UNDERLAY_ON");
            myOwnMaterial.SetColor("_UnderlayColor", color);
            myOwnMaterial.SetFloat("_UnderlayOffsetX", offsetX);
            myOwnMaterial.SetFloat("_UnderlayOffsetY", offsetY);
            myOwnMaterial.SetFloat("_UnderlayDilate", dilate);
            myOwnMaterial.SetFloat("_UnderlaySoftness", softness);
            // Recomputes the text mesh padding for the changed underlay settings.
            myTMPInputField.textComponent.UpdateMeshPadding();
        }

        public void setGlow(Color color, float offset, float inner, float outer, float power)
        {
            if (myOwnMaterial == null)
            {
                myOwnMaterial = new Material(myTMPInputField.textComponent.fontSharedMaterial);
                myTMPInputField.textComponent.fontSharedMaterial = myOwnMaterial;
            }
            myOwnMaterial.EnableKeyword("GLOW_ON");
            myOwnMaterial.SetColor("_GlowColor", color);
            myOwnMaterial.SetFloat("_GlowOffset", offset);
            myOwnMaterial.SetFloat("_GlowInner", inner);
            myOwnMaterial.SetFloat("_GlowOuter", outer);
            myOwnMaterial.SetFloat("_GlowPower", power);
            // Recomputes the text mesh padding for the changed glow settings.
            myTMPInputField.textComponent.UpdateMeshPadding();
        }
    }
}
