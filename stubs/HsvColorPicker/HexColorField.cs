// Stand-in for the third-party HsvColorPicker asset (namespace HsvColorPicker): the hex field of the picker. A hex typed in the field sets the picker's colour; the picker's colour is shown in the field as hex.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace HsvColorPicker
{
    [RequireComponent(typeof(InputField))]
    public class HexColorField : MonoBehaviour
    {
        public ColorPicker hsvpicker;
        public bool displayAlpha;

        private InputField myHexInputField;

        private void Awake()
        {
            myHexInputField = GetComponent<InputField>();
            myHexInputField.onEndEdit.AddListener(OnEndEdit);
            if (hsvpicker != null) hsvpicker.onValueChanged.AddListener(UpdateHex);
        }

        // As the asset: a valid hex (#RGB, #RGBA, #RRGGBB or #RRGGBBAA, '#' optional) becomes the picker's colour.
        public void OnEndEdit(string newHex)
        {
            Color32 color;
            if (HexToColor(newHex, out color))
            {
                if (hsvpicker != null) hsvpicker.CurrentColor = color;
                else UpdateHex(color);
            }
            else
            {
                Debug.Log("hex value is in the wrong format, valid formats are: #RGB, #RGBA, #RRGGBB and #RRGGBBAA (# is optional)");
            }
        }

        private void UpdateHex(Color newColor)
        {
            if (myHexInputField == null) myHexInputField = GetComponent<InputField>();
            if (myHexInputField != null) myHexInputField.text = ColorToHex(newColor);
        }

        private string ColorToHex(Color32 color)
        {
            return displayAlpha
                ? string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", color.r, color.g, color.b, color.a)
                : string.Format("#{0:X2}{1:X2}{2:X2}", color.r, color.g, color.b);
        }

        public static bool HexToColor(string hex, out Color32 color)
        {
            color = new Color32(0, 0, 0, 255);
            if (hex == null) return false;
            string h = hex.Trim();
            if (h.StartsWith("#")) h = h.Substring(1);
            foreach (char c in h)
            {
                if (!Uri.IsHexDigit(c)) return false;
            }
            if (h.Length == 3 || h.Length == 4)
            {
                byte r = Digit(h[0]);
                byte g = Digit(h[1]);
                byte b = Digit(h[2]);
                byte a = h.Length == 4 ? Digit(h[3]) : (byte)15;
                color = new Color32((byte)(r * 17), (byte)(g * 17), (byte)(b * 17), (byte)(a * 17));
                return true;
            }
            if (h.Length == 6 || h.Length == 8)
            {
                color = new Color32(
                    byte.Parse(h.Substring(0, 2), NumberStyles.HexNumber),
                    byte.Parse(h.Substring(2, 2), NumberStyles.HexNumber),
                    byte.Parse(h.Substring(4, 2), NumberStyles.HexNumber),
                    h.Length == 8 ? byte.Parse(h.Substring(6, 2), NumberStyles.HexNumber) : (byte)255);
                return true;
            }
            return false;
        }

        private static byte Digit(char c)
        {
            return byte.Parse(c.ToString(), NumberStyles.HexNumber);
        }
    }
}
