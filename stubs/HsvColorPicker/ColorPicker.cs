// Stand-in for the third-party HsvColorPicker asset (namespace HsvColorPicker): the picker keeps its colour as hue, saturation, value and alpha and tells its listeners when it changes; nothing is drawn.
using UnityEngine;
using UnityEngine.Events;

namespace HsvColorPicker
{
    public class ColorChangedEvent : UnityEvent<Color> { }

    public class ColorPicker : MonoBehaviour
    {
        private float myH;
        private float myS;
        private float myV;
        private float myA = 1f;

        public ColorChangedEvent onValueChanged = new ColorChangedEvent();

        // The colour made of its hue, saturation, value and alpha; setting it keeps its HSV and fires onValueChanged when it changes.
        public Color CurrentColor
        {
            get
            {
                Color color = Color.HSVToRGB(myH, myS, myV);
                color.a = myA;
                return color;
            }
            set
            {
                Color old = CurrentColor;
                Color.RGBToHSV(value, out myH, out myS, out myV);
                myA = value.a;
                Color now = CurrentColor;
                if (now != old) onValueChanged.Invoke(now);
            }
        }
    }
}
