using UnityEngine;

namespace ni
{
    // The level editor shows a mesh animator's HSBA as whole numbers (hue in degrees, saturation, lightness and alpha in percents);
    // the mesh animator's shader takes hue in turns, saturation and lightness in -1..1, alpha in 0..1.
    public static class LevelEditorUtils
    {
        private const float HUE_DEGREES = 360f;
        private const float PERCENTS = 100f;

        public static float editorHueToUnityHue(this int hue)
        {
            return hue / HUE_DEGREES;
        }

        public static float editorSaturationToUnitySaturation(this int saturation)
        {
            return saturation / PERCENTS;
        }

        public static float editorLightnessToUnityLightness(this int lightness)
        {
            return lightness / PERCENTS;
        }

        public static float editorAlphaToUnityAlpha(this int alpha)
        {
            return alpha / PERCENTS;
        }

        public static int unityHueToEditorHue(this float hue)
        {
            return Mathf.RoundToInt(hue * HUE_DEGREES);
        }

        public static int unitySaturationToEditorSaturation(this float saturation)
        {
            return Mathf.RoundToInt(saturation * PERCENTS);
        }

        public static int unityLightnessToEditorLightness(this float lightness)
        {
            return Mathf.RoundToInt(lightness * PERCENTS);
        }

        public static int unityAlphaToEditorAlpha(this float alpha)
        {
            return Mathf.RoundToInt(alpha * PERCENTS);
        }
    }
}
