// Stand-in for Unity's Color (UnityEngine): RGBA float color with Unity's operators and HSV conversions.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Color : IEquatable<Color>
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1f; }

        /// <summary>
        /// Only these four named colors exist here; Unity's Color also offers green, blue, yellow,
        /// cyan, magenta, gray and others.
        /// </summary>
        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f, 1f);
        public static Color red => new Color(1f, 0f, 0f, 1f);
        public static Color clear => new Color(0f, 0f, 0f, 0f);

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static Color operator +(Color a, Color b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
        public static Color operator -(Color a, Color b) => new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a);
        public static Color operator *(Color a, Color b) => new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a);
        public static Color operator *(Color a, float f) => new Color(a.r * f, a.g * f, a.b * f, a.a * f);
        public static Color operator *(float f, Color a) => new Color(a.r * f, a.g * f, a.b * f, a.a * f);
        public static Color operator /(Color a, float f) => new Color(a.r / f, a.g / f, a.b / f, a.a / f);
        public static bool operator ==(Color x, Color y) => (Vector4)x == (Vector4)y;
        public static bool operator !=(Color x, Color y) => !(x == y);

        public static implicit operator Vector4(Color c) => new Vector4(c.r, c.g, c.b, c.a);
        public static implicit operator Color(Vector4 v) => new Color(v.x, v.y, v.z, v.w);

        /// <summary>Hue, saturation and value (each 0..1) to an opaque color; values above 1 are kept (HDR).</summary>
        public static Color HSVToRGB(float H, float S, float V) => HSVToRGB(H, S, V, true);

        public static Color HSVToRGB(float H, float S, float V, bool hdr)
        {
            Color c = white;
            if (S == 0f) { c.r = V; c.g = V; c.b = V; return c; }
            if (V == 0f) { c.r = 0f; c.g = 0f; c.b = 0f; return c; }
            c.r = 0f; c.g = 0f; c.b = 0f;
            float h6 = H * 6f;
            int sector = (int)Math.Floor(h6);
            float t = h6 - sector;
            float p = V * (1f - S), q = V * (1f - S * t), u = V * (1f - S * (1f - t));
            switch (sector)
            {
                case 0: c.r = V; c.g = u; c.b = p; break;
                case 1: c.r = q; c.g = V; c.b = p; break;
                case 2: c.r = p; c.g = V; c.b = u; break;
                case 3: c.r = p; c.g = q; c.b = V; break;
                case 4: c.r = u; c.g = p; c.b = V; break;
                case 5: c.r = V; c.g = p; c.b = q; break;
                case 6: c.r = V; c.g = u; c.b = p; break;
                case -1: c.r = V; c.g = p; c.b = q; break;
            }
            if (!hdr) { c.r = Mathf.Clamp01(c.r); c.g = Mathf.Clamp01(c.g); c.b = Mathf.Clamp01(c.b); }
            return c;
        }

        public static void RGBToHSV(Color rgb, out float H, out float S, out float V)
        {
            if (rgb.b > rgb.g && rgb.b > rgb.r) ToHSV(4f, rgb.b, rgb.r, rgb.g, out H, out S, out V);
            else if (rgb.g > rgb.r) ToHSV(2f, rgb.g, rgb.b, rgb.r, out H, out S, out V);
            else ToHSV(0f, rgb.r, rgb.g, rgb.b, out H, out S, out V);
        }

        static void ToHSV(float offset, float dominant, float one, float two, out float H, out float S, out float V)
        {
            V = dominant;
            if (V == 0f) { S = 0f; H = 0f; return; }
            float diff = V - (one > two ? two : one);
            if (diff != 0f) { S = diff / V; H = offset + (one - two) / diff; }
            else { S = 0f; H = offset + (one - two); }
            H /= 6f;
            if (H < 0f) H += 1f;
        }

        public bool Equals(Color o) => r == o.r && g == o.g && b == o.b && a == o.a;
        public override bool Equals(object other) => other is Color c && Equals(c);
        public override int GetHashCode() => ((Vector4)this).GetHashCode();
        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }
}
