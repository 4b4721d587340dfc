/*
 * A TextObject drawn with a TextMeshPro component that is created on first use. A named font style
 * from Core.fontStyles sets the font asset, colour, size and material effects. Text goes through
 * Core.locale unless it is shown as is, and an optional placeholder is then replaced by a value.
 * Every text change resets the size to the style size before any fit-to-width shrink, so an
 * earlier shrink never sticks. Serialization stores the text, style name, alignment and
 * fitToWidth, and reading them back ends in onCreated so the style is applied.
 */
using System;
using ni.fonts;
using ni.game.based.ui;
using ni.serialization;
using ni.utils.str;
using TMPro;
using UnityEngine;

//! Текстовый объект на TextMesh Pro

namespace ni.game.based.text
{
	public class TextObjectTMP : TextObject
	{
		//! Размеры стилей шрифтов заданы в пикселях, в единице мира их 100
		private const float PIXELS_PER_UNIT = 100f;

		/// <summary>
		/// This is the style used when no style name is given or an empty one is set.
		/// </summary>
		private static readonly Str str_System = Str.create("System");

		private TextMeshPro myTextMesh;
		private Str myFontStyleName = str_System;
		private NIFontStyle myFontStyle;
		/// <summary>
		/// This is a per-object copy of the font material, made only when an effect needs one.
		/// setFontStyle resets it, so each new style starts from a fresh copy of its font's
		/// material.
		/// </summary>
		private Material myOwnMaterial;
		private NITextAlignmentOptions myAlignment = NITextAlignmentOptions.Center;
		//! Текст показывается как есть, без локализации
		private bool myIsTextAsIs;

		public TextObjectTMP()
		{
		}

		//! Выравнивание строки в прямоугольнике объекта
		public NITextAlignmentOptions Alignment
		{
			get
			{
				return myAlignment;
			}
			// Pushed to the mesh at once; getBounds also uses the stored value.
			set
			{
				myAlignment = value;
				getTextMesh().alignment = toTMPAlignment(value);
			}
		}

		public RectTransform getRectTransform()
		{
			// Makes sure the TextMeshPro component exists before the cast. The result is null if
			// the transform is not a RectTransform.
			getTextMesh();
			return transform as RectTransform;
		}

		protected override void onCreated()
		{
			TextMeshPro textMesh = getTextMesh();
			textMesh.enableWordWrapping = false;
			textMesh.enableAutoSizing = false;
			textMesh.richText = true;
			textMesh.alignment = toTMPAlignment(myAlignment);
			// Runs last, because it ends in updateText, which shows the text at the style size.
			setFontStyle(myFontStyleName);
		}

		public override void serialize(JsonSerializer serializer)
		{
			base.serialize(serializer);
			serializer.add("text", myText);
			serializer.add("fontStyle", myFontStyleName);
			serializer.add("alignment", myAlignment.ToString());
			if (myFitToWidth > 0)
			{
				serializer.add("fitToWidth", myFitToWidth);
			}
		}

		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate)
		{
			// Passes false so that onCreated runs only once, below, after all fields are read.
			base._unSerializeImpl(serializer, false);
			myText = serializer.getString("text", string.Empty);
			myOldText = string.Empty;
			myOldValue = string.Empty;
			myIsTextAsIs = false;
			myFontStyleName = Str.create(serializer.getString("fontStyle", str_System.String));
			string alignment = serializer.getString("alignment", string.Empty);
			// Enum.Parse throws an ArgumentException for a name that is not Left, Center or Right.
			myAlignment = string.IsNullOrEmpty(alignment)
				? NITextAlignmentOptions.Center
				: (NITextAlignmentOptions)Enum.Parse(typeof(NITextAlignmentOptions), alignment);
			myFitToWidth = serializer.getInt("fitToWidth", 0);
			if (callOnCreate)
			{
				onCreated();
			}
		}

		//! Локализовать text; если задан value, то text - подстановка в тексте объекта, которую заменить на value
		public override void setText(string text, string value = null)
		{
			// Example: myText is a key that localizes to "Level #N". setText("#N", "5") keeps
			// myText and shows "Level 5". A later setText without a value drops the replacement.
			if (string.IsNullOrEmpty(value))
			{
				myText = text ?? string.Empty;
				myOldText = string.Empty;
				myOldValue = string.Empty;
			}
			else
			{
				myOldText = text ?? string.Empty;
				myOldValue = value;
			}
			myIsTextAsIs = false;
			updateText();
		}

		public override void setTextAsIs(string text)
		{
			myText = text ?? string.Empty;
			myOldText = string.Empty;
			myOldValue = string.Empty;
			myIsTextAsIs = true;
			updateText();
		}

		public override string getText()
		{
			return getTextMesh().text;
		}

		private void updateText()
		{
			string shownText = myText;
			if (!myIsTextAsIs && Core.locale != null)
			{
				// The localized string replaces the key only for display; myText keeps the key.
				shownText = Core.locale.get(myText);
			}
			if (!string.IsNullOrEmpty(myOldText))
			{
				shownText = shownText.Replace(myOldText, myOldValue);
			}
			TextMeshPro textMesh = getTextMesh();
			textMesh.text = shownText;
			if (myFontStyle != null)
			{
				// Reset to the style size first, so fitToWidth measures from the full size.
				textMesh.fontSize = myFontStyle.mySize;
			}
			if (myFitToWidth > 0)
			{
				fitToWidth(myFitToWidth);
			}
		}

		//! wantedWidth в пикселях: уменьшить шрифт стиля, пока текст не уместится
		public override void fitToWidth(float wantedWidth)
		{
			TextMeshPro textMesh = getTextMesh();
			float styleSize = myFontStyle != null ? myFontStyle.mySize : textMesh.fontSize;
			// Measures at the style size, then scales the size by the ratio. Example: size 36,
			// preferredWidth 300 and wantedWidth 200 give 36 × 200 / 300 = 24. Text that already
			// fits, or a wantedWidth of 0, keeps the style size.
			textMesh.fontSize = styleSize;
			float width = textMesh.preferredWidth;
			if (wantedWidth > 0 && width > wantedWidth)
			{
				textMesh.fontSize = styleSize * wantedWidth / width;
			}
		}

		public override float getTextWidth()
		{
			// Converts to world units. Example: a preferred width of 250 gives 2.5.
			return getTextMesh().preferredWidth / PIXELS_PER_UNIT;
		}

		public override float getTextHeight()
		{
			return getTextMesh().preferredHeight / PIXELS_PER_UNIT;
		}

		//! Прямоугольник текста в мире, с учётом выравнивания в прямоугольнике объекта
		public override Bounds getBounds()
		{
			Rect rect = getRectTransform().rect;
			float width = getTextWidth();
			float height = getTextHeight();
			float x;
			// x is the centre of the text inside the rect in local space. Example: a rect from -3
			// to 3 with a text width of 2 gives -2 for Left, 2 for Right and 0 for Center.
			switch (myAlignment)
			{
				case NITextAlignmentOptions.Left:
					x = rect.xMin + width / 2f;
					break;
				case NITextAlignmentOptions.Right:
					x = rect.xMax - width / 2f;
					break;
				default:
					x = rect.center.x;
					break;
			}
			Vector3 center = transform.TransformPoint(new Vector3(x, rect.center.y, 0f));
			Vector3 scale = transform.lossyScale;
			// The world scale is applied to the size. Abs keeps the extents positive on a flipped
			// object.
			return new Bounds(center, new Vector3(Mathf.Abs(width * scale.x), Mathf.Abs(height * scale.y), 0f));
		}

		public override void setTextColor(Color color)
		{
			getTextMesh().color = color;
		}

		public override Color getTextColor()
		{
			return getTextMesh().color;
		}

		public override void setAlpha(float value)
		{
			TextMeshPro textMesh = getTextMesh();
			Color color = textMesh.color;
			// Only alpha changes; red, green and blue keep their current values.
			color.a = value;
			textMesh.color = color;
		}

		protected override Material getMaterial()
		{
			return getTextMesh().fontSharedMaterial;
		}

		protected override void setMaterial(Material material)
		{
			getTextMesh().fontSharedMaterial = material;
		}

		public override Str getFontStyle()
		{
			return myFontStyleName;
		}

		public override void setFontStyle(Str fontStyle)
		{
			myFontStyleName = Str.isNullOrEmpty(fontStyle) ? str_System : fontStyle;
			myFontStyle = Core.fontStyles.getFontStyle(myFontStyleName);
			myOwnMaterial = null;

			TextMeshPro textMesh = getTextMesh();
			// The font asset is looked up as the font name plus " SDF". If nothing is found, the
			// current font stays.
			if (myFontStyle.myFont != null)
			{
				TMP_FontAsset fontAsset = InputFieldObject.getFontAssetByName(Str.create(myFontStyle.myFont.name + " SDF"));
				if (fontAsset != null)
				{
					textMesh.font = fontAsset;
				}
			}
			if (textMesh.font != null)
			{
				// Restarts from the font's own material, so effects of the previous style do not
				// carry over.
				textMesh.fontSharedMaterial = textMesh.font.material;
			}
			textMesh.color = myFontStyle.myColor;
			textMesh.fontStyle = myFontStyle.myFontStyle;
			textMesh.fontSize = myFontStyle.mySize;
			if (myFontStyle.myOutlineWidth > 0)
			{
				setOutline(myFontStyle.myOutlineColor, myFontStyle.myOutlineWidth);
			}
			if (myFontStyle.myGlowEnable)
			{
				setGlow(myFontStyle.myGlowColor, myFontStyle.myGlowOffset, myFontStyle.myGlowInner, myFontStyle.myGlowOuter, myFontStyle.myGlowPower);
			}
			else
			{
				textMesh.fontSharedMaterial.DisableKeyword("GLOW_ON");
			}
			if (myFontStyle.myUnderlayEnable)
			{
				setUnderlay(myFontStyle.myUnderlayColor, myFontStyle.myUnderlayOffsetX, myFontStyle.myUnderlayOffsetY, myFontStyle.myUnderlayDilate, myFontStyle.myUnderlaySoftness);
			}
			else
			{
				textMesh.fontSharedMaterial.DisableKeyword("UNDERLAY_ON");
			}
			// Any non-zero face dilate or softness needs the per-object material.
			if (myFontStyle.myFaceDilate != 0 || myFontStyle.myFaceSoftness != 0)
			{
				Material material = getOwnMaterial();
				material.SetFloat("_FaceDilate", myFontStyle.myFaceDilate);
				// у TMP мягкость лица задаёт свойство _OutlineSoftness
				material.SetFloat("_OutlineSoftness", myFontStyle.myFaceSoftness);
			}
			updateText();
		}

		private TextMeshPro getTextMesh()
		{
			if (myTextMesh == null)
			{
				// Cached after the first call; later calls reuse the field.
				myTextMesh = gameObject.GetOrCreate<TextMeshPro>();
			}
			return myTextMesh;
		}

		//! Свой материал объекта, чтобы настройки стиля не меняли материал шрифта у других текстов
		private Material getOwnMaterial()
		{
			if (myOwnMaterial == null)
			{
				TextMeshPro textMesh = getTextMesh();
				// The copy is taken from whatever material is current and assigned back, so all
				// later effect changes go only to this object.
				myOwnMaterial = new Material(textMesh.fontSharedMaterial);
				textMesh.fontSharedMaterial = myOwnMaterial;
			}
			return myOwnMaterial;
		}

		private void setOutline(Color color, float width)
		{
			Material material = getOwnMaterial();
			material.SetColor("_OutlineColor", color);
			material.SetFloat("_OutlineWidth", width);
			// UpdateMeshPadding recalculates the mesh padding for the new material values, so the
			// wider outline is not clipped.
			getTextMesh().UpdateMeshPadding();
		}

		private void setUnderlay(Color color, float offsetX, float offsetY, float dilate, float softness)
		{
			Material material = getOwnMaterial();
			material.EnableKeyword("UNDERLAY_ON");
			material.SetColor("_UnderlayColor", color);
			material.SetFloat("_UnderlayOffsetX", offsetX);
			material.SetFloat("_UnderlayOffsetY", offsetY);
			material.SetFloat("_UnderlayDilate", dilate);
			material.SetFloat("_UnderlaySoftness", softness);
			getTextMesh().UpdateMeshPadding();
		}

		private void setGlow(Color color, float offset, float inner, float outer, float power)
		{
			Material material = getOwnMaterial();
			material.EnableKeyword("GLOW_ON");
			material.SetColor("_GlowColor", color);
			material.SetFloat("_GlowOffset", offset);
			material.SetFloat("_GlowInner", inner);
			material.SetFloat("_GlowOuter", outer);
			material.SetFloat("_GlowPower", power);
			getTextMesh().UpdateMeshPadding();
		}

		private static TextAlignmentOptions toTMPAlignment(NITextAlignmentOptions alignment)
		{
			switch (alignment)
			{
				case NITextAlignmentOptions.Left:
					return TextAlignmentOptions.Left;
				case NITextAlignmentOptions.Right:
					return TextAlignmentOptions.Right;
				default:
					// Any value other than Left or Right maps to Center.
					return TextAlignmentOptions.Center;
			}
		}
	}
}
