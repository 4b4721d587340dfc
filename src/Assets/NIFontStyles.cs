/*
 * Loads named text styles from JSON. FontStyles maps style names to NIFontStyle objects and starts
 * with a default "System" entry, and its unSerialize adds one style per item of the "fontStyles"
 * array. Each NIFontStyle reads its font, size, style, colors and outline, glow, underlay and face
 * settings from its item. Fonts are resolved through getFontByName, which falls back to Unity's
 * built-in Arial. A lookup by an unknown name returns the "System" style instead of null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ni.resources;
using ni.serialization;
using ni.utils.str;
using UnityEngine;

namespace ni.fonts {
    // This is a font style class.
    public class NIFontStyle : ISerializable {
        // General --------
        public Str myName = Str.create("System");
        
        public FontStyle myFontStyle = FontStyle.Normal;

        /// <summary>
        /// This initializer runs for every new instance. Because the name is "Arial", it skips the
        /// resource manager and loads the built-in font, so a style has a usable font even before
        /// unSerialize.
        /// </summary>
        public Font myFont = getFontByName(Str.create("Arial"));
        public int mySize = 24;
        public Color myColor = Color.white;

        // Outline -------
        public float myOutlineWidth = 0;
        public Color myOutlineColor = Color.white;
        public float myOutlineSoftness = 0;        

        // Glow -------
        public bool myGlowEnable = false;
        public Color myGlowColor = Color.white;
        public float myGlowOffset = 0;
        public float myGlowInner = 0;
        public float myGlowOuter = 0;
        public float myGlowPower = 0;

        // Underlay ------
        public bool myUnderlayEnable = false;
        public Color myUnderlayColor = Color.white;
        public float myUnderlayOffsetX = 0;
        public float myUnderlayOffsetY = 0;
        public float myUnderlayDilate = 0;
        public float myUnderlaySoftness = 0;

        // Face meterial ------
        public float myFaceDilate = 0;
        public float myFaceSoftness = 0;

        public NIFontStyle() {}

        public void serialize(JsonSerializer serializer) {}
        public void unSerialize(JsonSerializer serializer) {
            // A missing name becomes an empty-string key in FontStyles.
            myName = Str.create(serializer.getString("name", string.Empty));
            Str fontFromConfig = Str.create(serializer.getString("font", string.Empty));
            myFont = getFontByName(fontFromConfig);
            // A missing fontSize gives 0, not the field's initial 24.
            mySize = serializer.getInt("fontSize", 0);
            myFontStyle = SerializerHelper.fontStyleFromString(serializer.getString("fontStyle", string.Empty));
            // The main color falls back to an empty string. The outline, glow and underlay colors
            // fall back to "#FFFFFF" instead.
            myColor = ni.utils.str.StringUtils.fromHex(serializer.getString("color", string.Empty));
            myOutlineColor = ni.utils.str.StringUtils.fromHex(serializer.getString("outlineColor", "#FFFFFF"));
            myOutlineWidth = serializer.getFloat("outlineWidth", 0);
            myOutlineSoftness = serializer.getFloat("outlineSoftness", 0);
            myGlowEnable = serializer.getBool("glowEnable", false);
            myGlowColor = ni.utils.str.StringUtils.fromHex(serializer.getString("glowColor", "#FFFFFF"));
            myGlowOffset = serializer.getFloat("glowOffset", 0);
            myGlowInner = serializer.getFloat("glowInner", 0);
            myGlowOuter = serializer.getFloat("glowOuter", 0);
            myGlowPower = serializer.getFloat("glowPower", 0);
            myUnderlayEnable = serializer.getBool("underlayEnable", false);
            myUnderlayColor = ni.utils.str.StringUtils.fromHex(serializer.getString("underlayColor", "#FFFFFF"));
            myUnderlayOffsetX = serializer.getFloat("underlayOffsetX", 0);
            myUnderlayOffsetY = serializer.getFloat("underlayOffsetY", 0);
            myUnderlayDilate = serializer.getFloat("underlayDilate", 0);
            myUnderlaySoftness = serializer.getFloat("underlaySoftness", 0);
            myFaceDilate = serializer.getFloat("faceDilate", 0);
            myFaceSoftness = serializer.getFloat("faceSoftness", 0);
        }

        // Try to find font object by its name.
        // If cannot do this, return std Unity font.
        static public Font getFontByName(Str fontName) {
            // Any name other than "Arial" is looked up as a common resource under "Fonts/" plus
            // the name. If it is not found, control falls through to the built-in font.
            if(fontName.String != "Arial") {
                Resource<Font> fontAsset = Core.resourceManager.getCommonResource<Font>(Str.create("Fonts/" + fontName.String));
                if(fontAsset != null) {
                    return fontAsset.resObject;
                }
            }

            // Unity's built-in Arial is returned both for "Arial" and for any name the resource
            // manager could not find.
            return (Font)Resources.GetBuiltinResource(typeof(Font), "Arial.ttf");
        }
    }

    // This is a font styles loader
    public class FontStyles : ISerializable {        
        Dictionary<Str, NIFontStyle> myFontStyles = new Dictionary<Str, NIFontStyle>();

        /// <summary>
        /// Pre-adding "System" gives getFontStyle a fallback that is always present.
        /// </summary>
        public FontStyles() {
            // Default font.
            myFontStyles.Add(
                Str.create("System"),
                new NIFontStyle()
            );
        }

        /// <summary>
        /// Names come out in the dictionary's enumeration order, including "System".
        /// </summary>
        public string[] getFontStyleNames() {
            Str[] keys = new Str[myFontStyles.Count];
            myFontStyles.Keys.CopyTo(keys, 0);
            string[] ret = new string[myFontStyles.Count];
            for(int i = 0; i < keys.Length; i++) {
                ret[i] = keys[i].String;
            }
            return ret;
        }

        public NIFontStyle getFontStyle(Str styleName) {
            NIFontStyle ret = null;
            myFontStyles.TryGetValue(styleName, out ret);
            if(ret == null) {
                // An unknown name falls back to the "System" entry added in the constructor.
                return myFontStyles[Str.create("System")];
            }
            return ret;
        }

        public void serialize(JsonSerializer serializer) {
        }

        public void unSerialize(JsonSerializer serializer) {
            JsonSerializer.Array fontStyleArray = serializer.getArray("fontStyles");
            if(fontStyleArray != null) {
                for (int i = 0; i < fontStyleArray.size(); i++) {
                    JsonSerializer styleSerializer = fontStyleArray.getItem(i);
                    NIFontStyle fontStyle = new NIFontStyle();
                    fontStyle.unSerialize(styleSerializer);
                    // Dictionary.Add throws ArgumentException on a duplicate key. A repeated name,
                    // or an item named "System", stops the loop and leaves the later items
                    // unloaded.
                    myFontStyles.Add(fontStyle.myName, fontStyle);
                }
            }
        }
    }
}
