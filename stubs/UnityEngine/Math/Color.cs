// Stand-in for Unity's Color: only the members this game and the other stand-ins call, with Unity's arithmetic.
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Color : IEquatable<Color>
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = 1F;
        }

        public static Color white { get { return new Color(1F, 1F, 1F, 1F); } }
        public static Color black { get { return new Color(0F, 0F, 0F, 1F); } }
        public static Color clear { get { return new Color(0F, 0F, 0F, 0F); } }

        public float grayscale { get { return 0.299F * r + 0.587F * g + 0.114F * b; } }

        public static Color operator -(Color a, Color b) { return new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a); }

        public static bool operator ==(Color lhs, Color rhs)
        {
            return (Vector4)lhs == (Vector4)rhs;
        }

        public static bool operator !=(Color lhs, Color rhs)
        {
            return !(lhs == rhs);
        }

        public static implicit operator Vector4(Color c)
        {
            return new Vector4(c.r, c.g, c.b, c.a);
        }

        public static void RGBToHSV(Color rgbColor, out float H, out float S, out float V)
        {
            float max = Math.Max(rgbColor.r, Math.Max(rgbColor.g, rgbColor.b));
            float min = Math.Min(rgbColor.r, Math.Min(rgbColor.g, rgbColor.b));
            float delta = max - min;
            V = max;
            S = max > 0F ? delta / max : 0F;
            if (delta <= 0F)
            {
                H = 0F;
                return;
            }
            float h;
            if (max == rgbColor.r)
            {
                h = (rgbColor.g - rgbColor.b) / delta;
            }
            else if (max == rgbColor.g)
            {
                h = 2F + (rgbColor.b - rgbColor.r) / delta;
            }
            else
            {
                h = 4F + (rgbColor.r - rgbColor.g) / delta;
            }
            h /= 6F;
            if (h < 0F)
            {
                h += 1F;
            }
            H = h;
        }

        public static Color HSVToRGB(float H, float S, float V)
        {
            return HSVToRGB(H, S, V, true);
        }

        public static Color HSVToRGB(float H, float S, float V, bool hdr)
        {
            Color retval = white;
            if (S == 0F)
            {
                retval.r = V;
                retval.g = V;
                retval.b = V;
                return retval;
            }
            if (V == 0F)
            {
                retval.r = 0F;
                retval.g = 0F;
                retval.b = 0F;
                return retval;
            }
            float tS = S;
            float tV = V;
            float h = H * 6.0F;
            int temp = (int)Math.Floor(h);
            float t = h - temp;
            float var1 = tV * (1F - tS);
            float var2 = tV * (1F - tS * t);
            float var3 = tV * (1F - tS * (1F - t));
            switch (temp)
            {
                case 0: retval.r = tV; retval.g = var3; retval.b = var1; break;
                case 1: retval.r = var2; retval.g = tV; retval.b = var1; break;
                case 2: retval.r = var1; retval.g = tV; retval.b = var3; break;
                case 3: retval.r = var1; retval.g = var2; retval.b = tV; break;
                case 4: retval.r = var3; retval.g = var1; retval.b = tV; break;
                case 5: retval.r = tV; retval.g = var1; retval.b = var2; break;
                case 6: retval.r = tV; retval.g = var3; retval.b = var1; break;
                case -1: retval.r = tV; retval.g = var1; retval.b = var2; break;
            }
            if (!hdr)
            {
                retval.r = Mathf.Clamp01(retval.r);
                retval.g = Mathf.Clamp01(retval.g);
                retval.b = Mathf.Clamp01(retval.b);
            }
            return retval;
        }

        public override bool Equals(object other)
        {
            if (!(other is Color))
            {
                return false;
            }
            return Equals((Color)other);
        }

        public bool Equals(Color other)
        {
            return r.Equals(other.r) && g.Equals(other.g) && b.Equals(other.b) && a.Equals(other.a);
        }

        public override int GetHashCode()
        {
            return ((Vector4)this).GetHashCode();
        }

        public override string ToString()
        {
            return ToString("F3");
        }

        public string ToString(string format)
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            return "RGBA(" + r.ToString(format, c) + ", " + g.ToString(format, c) + ", " + b.ToString(format, c) + ", " + a.ToString(format, c) + ")";
        }
    }
}
