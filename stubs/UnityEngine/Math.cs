// Stand-in for the Unity engine: vectors, colours and the maths the scripts use.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public Vector2 normalized { get { return ((Vector3)this).normalized; } }

        public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }

        // Length of the vector, used by Distance and normalized
        float magnitude { get { return MathF.Sqrt(x * x + y * y); } }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }

        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y); }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }

        public Vector3 normalized
        {
            get
            {
                float length = MathF.Sqrt(x * x + y * y + z * z);
                // A vector too short to have a direction normalises to zero
                return length > 1e-5f ? this * (1f / length) : zero;
            }
        }

        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

        /// <summary>
        /// Moves current towards target as a critically damped spring that settles in about
        /// smoothTime, carrying velocity between calls.
        /// </summary>
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
        {
            // smoothTime is used as given, so a zero divides by zero here; Unity first raises it
            // to at least 0.0001.
            float omega = 2f / smoothTime;
            float step = omega * Time.deltaTime;
            float decay = 1f / (1f + step + 0.48f * step * step + 0.235f * step * step * step);
            Vector3 change = current - target;
            Vector3 push = (currentVelocity + change * omega) * Time.deltaTime;
            currentVelocity = (currentVelocity - push * omega) * decay;
            Vector3 output = target + (change + push) * decay;
            // A step that would pass the target stops on it
            Vector3 before = target - current;
            Vector3 after = output - target;
            if (before.x * after.x + before.y * after.y + before.z * after.z > 0)
            {
                currentVelocity = zero;
                return target;
            }
            return output;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }

    /// <summary>
    /// Only the identity rotation is ever handed in; turning is done through Transform.localEulerAngles.
    /// </summary>
    public struct Quaternion
    {
        /// <summary>
        /// This stub's Quaternion has no components at all, whereas Unity's identity is (0, 0, 0,
        /// 1).
        /// </summary>
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }
        public static Color orange { get { return new Color(1, 0.5f, 0); } }
        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
        public static Color blue { get { return new Color(0, 0, 1); } }

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp(t, 0f, 1f);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        // A colour reads as its name where it is one of the named colours, else as r, g, b
        public override string ToString()
        {
            // Unity prints every colour as RGBA with four numbers, while this stub prints a name
            // or three numbers without alpha.
            string[] names = { "red", "yellow", "orange", "white", "green", "gray", "blue" };
            Color[] colors = { red, yellow, orange, white, green, gray, blue };
            int index = Array.IndexOf(colors, this);
            return index >= 0 ? names[index] : string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", r, g, b);
        }
    }

    public static class Mathf
    {
        public const float PI = MathF.PI;
        public const float Deg2Rad = MathF.PI / 180f;

        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static float Abs(float f) { return MathF.Abs(f); }
        // Zero counts as positive, as the engine's Sign does
        public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
        public static float Sin(float f) { return MathF.Sin(f); }
        public static float Cos(float f) { return MathF.Cos(f); }
        public static float Pow(float f, float p) { return MathF.Pow(f, p); }
        public static int RoundToInt(float f) { return (int)MathF.Round(f); }
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();

        // max is excluded, as in the engine's integer Range
        public static int Range(int min, int max) { return max > min ? generator.Next(min, max) : min; }

        public static Vector3 insideUnitSphere
        {
            get
            {
                // Rejection sampling: a point of the cube kept only when it lies in the sphere
                while (true)
                {
                    Vector3 point = new Vector3(Next(), Next(), Next());
                    if (point.x * point.x + point.y * point.y + point.z * point.z <= 1f) return point;
                }
            }
        }

        static float Next() { return (float)generator.NextDouble() * 2f - 1f; }
    }
}
