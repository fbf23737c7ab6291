// Stand-in for Unity's math types, in Unity's conventions: degrees, Y up, Z forward, Euler angles
// applied z, then x, then y.
using System;

namespace UnityEngine {
    /// <summary>
    /// Cross, Quaternion.Inverse, Quaternion.Euler and eulerAngles are internal in this stub, where
    /// Unity makes them public, so game scripts cannot call them; Euler takes only a Vector3,
    /// unlike Unity, which also takes three floats.
    /// </summary>
    public struct Vector3 {
        public float x, y, z;

        public Vector3 (float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 up { get { return new Vector3 (0, 1, 0); } }

        public float magnitude { get { return (float)Math.Sqrt (x * x + y * y + z * z); } }

        public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }

        public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }

        public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }

        public static Vector3 Lerp (Vector3 a, Vector3 b, float t) {
            return a + (b - a) * Mathf.Clamp01 (t);
        }

        public static float Distance (Vector3 a, Vector3 b) {
            return (a - b).magnitude;
        }

        public static Vector3 Normalize (Vector3 value) {
            float m = value.magnitude;
            return m > 1e-5f ? value * (1f / m) : new Vector3 ();
        }

        internal static Vector3 Cross (Vector3 a, Vector3 b) {
            return new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        }

        public override string ToString () {
            return string.Format ("({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    public struct Quaternion {
        public float x, y, z, w;

        public Quaternion (float x, float y, float z, float w) {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }

        public static Quaternion operator * (Quaternion a, Quaternion b) {
            return new Quaternion (a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                                   a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                                   a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                                   a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator * (Quaternion q, Vector3 v) {
            Vector3 u = new Vector3 (q.x, q.y, q.z);
            Vector3 t = Vector3.Cross (u, v) * 2f;
            return v + t * q.w + Vector3.Cross (u, t);
        }

        internal static Quaternion Inverse (Quaternion q) {
            return new Quaternion (-q.x, -q.y, -q.z, q.w);
        }

        internal static Quaternion Euler (Vector3 e) {
            return Axis (0, 1, 0, e.y) * Axis (1, 0, 0, e.x) * Axis (0, 0, 1, e.z);
        }

        static Quaternion Axis (float ax, float ay, float az, float degrees) {
            double half = degrees * Math.PI / 360;
            float s = (float)Math.Sin (half);
            return new Quaternion (ax * s, ay * s, az * s, (float)Math.Cos (half));
        }

        internal Vector3 eulerAngles {
            get {
                double sinX = Math.Max (-1, Math.Min (1, 2 * (w * x - y * z)));
                return new Vector3 (Degrees (Math.Asin (sinX)),
                                    Degrees (Math.Atan2 (2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
                                    Degrees (Math.Atan2 (2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
            }
        }

        static float Degrees (double radians) {
            float d = (float)(radians * 180 / Math.PI);
            return d < 0 ? d + 360 : d;
        }

        /// <summary>
        /// Z along forward, Y as near to upwards as forward allows.
        /// </summary>
        public static Quaternion LookRotation (Vector3 forward, Vector3 upwards) {
            Vector3 f = Vector3.Normalize (forward);
            if (f.magnitude == 0) {
                return identity;
            }
            Vector3 r = Vector3.Normalize (Vector3.Cross (upwards, f));
            Vector3 u = Vector3.Cross (f, r);
            float trace = r.x + u.y + f.z;
            if (trace > 0) {
                float s = (float)Math.Sqrt (trace + 1) * 2;
                return new Quaternion ((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
            }
            if (r.x > u.y && r.x > f.z) {
                float s = (float)Math.Sqrt (1 + r.x - u.y - f.z) * 2;
                return new Quaternion (s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
            }
            if (u.y > f.z) {
                float s = (float)Math.Sqrt (1 + u.y - r.x - f.z) * 2;
                return new Quaternion ((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
            }
            float sz = (float)Math.Sqrt (1 + f.z - r.x - u.y) * 2;
            return new Quaternion ((f.x + r.z) / sz, (f.y + u.z) / sz, sz / 4, (r.y - u.x) / sz);
        }

        public static Quaternion Slerp (Quaternion a, Quaternion b, float t) {
            t = Mathf.Clamp01 (t);
            float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            if (dot < 0) {
                b = new Quaternion (-b.x, -b.y, -b.z, -b.w);
                dot = -dot;
            }
            double wa = 1 - t, wb = t;
            if (dot < 0.9995f) {
                double angle = Math.Acos (dot);
                wa = Math.Sin ((1 - t) * angle) / Math.Sin (angle);
                wb = Math.Sin (t * angle) / Math.Sin (angle);
            }
            Quaternion q = new Quaternion ((float)(wa * a.x + wb * b.x), (float)(wa * a.y + wb * b.y), (float)(wa * a.z + wb * b.z), (float)(wa * a.w + wb * b.w));
            float n = (float)Math.Sqrt (q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion (q.x / n, q.y / n, q.z / n, q.w / n);
        }
    }

    public static class Mathf {
        public static float PingPong (float t, float length) {
            return length - Math.Abs (Repeat (t, length * 2) - length);
        }

        /// <summary>
        /// Lerps along the shorter way round, in degrees.
        /// </summary>
        public static float LerpAngle (float a, float b, float t) {
            float delta = Repeat (b - a, 360);
            if (delta > 180) {
                delta -= 360;
            }
            return a + delta * Clamp01 (t);
        }

        static float Repeat (float t, float length) {
            return t - (float)Math.Floor (t / length) * length;
        }

        internal static float Clamp01 (float t) {
            return t < 0 ? 0 : t > 1 ? 1 : t;
        }
    }

    public struct Color {
        public float r, g, b, a;

        public Color (float r, float g, float b, float a) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public override string ToString () {
            return string.Format ("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }
}
