// Stand-in for the game engine's math types (UnityEngine): Vector3, Quaternion, Mathf, Random and
// Color, only the members that the scripts in src/ call. Angles are in degrees; System.Numerics
// does the arithmetic.
using N = System.Numerics;

namespace UnityEngine {
    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 left => new Vector3(-1, 0, 0);
        /// <summary>
        /// Any index other than 0 or 1 reads or writes z in this stub, unlike Unity, which throws
        /// IndexOutOfRangeException.
        /// </summary>
        public float this[int i] {
            get => i == 0 ? x : i == 1 ? y : z;
            set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
        }
        public float magnitude => (float)System.Math.Sqrt(x * x + y * y + z * z);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        internal N.Vector3 N => new N.Vector3(x, y, z);
        internal static Vector3 From(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion {
        internal N.Quaternion q;
        const float Rad = (float)(System.Math.PI / 180);
        public static Quaternion identity => new Quaternion { q = N.Quaternion.Identity };
        // Applied z, then x, then y.
        public static Quaternion Euler(Vector3 e) => new Quaternion { q = N.Quaternion.CreateFromYawPitchRoll(e.y * Rad, e.x * Rad, e.z * Rad) };
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { q = a.q * b.q };
        public static Vector3 operator *(Quaternion a, Vector3 v) => Vector3.From(N.Vector3.Transform(v.N, a.q));
        internal Quaternion inverse => new Quaternion { q = N.Quaternion.Inverse(q) };

        public Vector3 eulerAngles { get {
            Vector3 f = this * new Vector3(0, 0, 1), r = this * new Vector3(1, 0, 0), u = this * new Vector3(0, 1, 0);
            float x = (float)System.Math.Asin(System.Math.Clamp(-f.y, -1, 1)), y = (float)System.Math.Atan2(f.x, f.z), z = (float)System.Math.Atan2(r.y, u.y);
            return new Vector3(Wrap(x / Rad), Wrap(y / Rad), Wrap(z / Rad));
        } }
        static float Wrap(float a) { a %= 360; return a < 0 ? a + 360 : System.Math.Abs(a); }
    }

    public static class Mathf {
        public static int Abs(int v) => System.Math.Abs(v);
        public static float Abs(float v) => System.Math.Abs(v);
        public static float Floor(float v) => (float)System.Math.Floor(v);
        public static float Sign(float v) => v >= 0 ? 1 : -1;
    }

    public static class Random {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) => random.Next(min, max);
    }

    /// <summary>
    /// Unity's Color also carries an alpha channel, a; this stub has only r, g and b.
    /// </summary>
    public struct Color {
        public float r, g, b;
        public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; }
        public override string ToString() => $"({r:F2}, {g:F2}, {b:F2})";
    }
}
