// Stand-in for UnityEngine's Quaternion (no engine here): plain rotation maths, Unity's Z-X-Y Euler order.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        // Rotation of the given degrees about z first, then x, then y (Unity's order).
        public static Quaternion Euler(float x, float y, float z)
        {
            return AboutAxis(0f, 1f, 0f, y) * AboutAxis(1f, 0f, 0f, x) * AboutAxis(0f, 0f, 1f, z);
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        // Degrees in [0, 360) that Euler turns back into this rotation.
        public Vector3 eulerAngles
        {
            get
            {
                float m00 = 1f - 2f * (y * y + z * z);
                float m02 = 2f * (x * z + w * y);
                float m10 = 2f * (x * y + w * z);
                float m11 = 1f - 2f * (x * x + z * z);
                float m12 = 2f * (y * z - w * x);
                float m20 = 2f * (x * z - w * y);
                float m22 = 1f - 2f * (x * x + y * y);

                float ex = Mathf.Asin(Mathf.Clamp(-m12, -1f, 1f));
                float ey;
                float ez;
                if (Mathf.Abs(m12) < 0.99999f)
                {
                    ey = Mathf.Atan2(m02, m22);
                    ez = Mathf.Atan2(m10, m11);
                }
                else
                {
                    ey = Mathf.Atan2(-m20, m00);
                    ez = 0f;
                }
                return new Vector3(Wrap360(ex * Mathf.Rad2Deg), Wrap360(ey * Mathf.Rad2Deg), Wrap360(ez * Mathf.Rad2Deg));
            }
        }

        public static float Dot(Quaternion a, Quaternion b)
        {
            return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        }

        public static float Angle(Quaternion a, Quaternion b)
        {
            float dot = Mathf.Min(Mathf.Abs(Dot(a, b)), 1f);
            return dot > 1f - 1E-06f ? 0f : Mathf.Acos(dot) * 2f * Mathf.Rad2Deg;
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            // Takes the shorter way round: q and -q are the same rotation.
            float sign = Dot(a, b) < 0f ? -1f : 1f;
            Quaternion r = new Quaternion(
                a.x + (sign * b.x - a.x) * t,
                a.y + (sign * b.y - a.y) * t,
                a.z + (sign * b.z - a.z) * t,
                a.w + (sign * b.w - a.w) * t);
            float length = (float)Math.Sqrt(Dot(r, r));
            return length > 0f ? new Quaternion(r.x / length, r.y / length, r.z / length, r.w / length) : identity;
        }

        public static Quaternion Inverse(Quaternion rotation)
        {
            float lengthSq = Dot(rotation, rotation);
            if (lengthSq == 0f)
            {
                return rotation;
            }
            return new Quaternion(-rotation.x / lengthSq, -rotation.y / lengthSq, -rotation.z / lengthSq, rotation.w / lengthSq);
        }

        // Applies rhs first, then lhs.
        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        // Rotates the point.
        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            float x = rotation.x;
            float y = rotation.y;
            float z = rotation.z;
            float w = rotation.w;
            return new Vector3(
                (1f - 2f * (y * y + z * z)) * point.x + 2f * (x * y - w * z) * point.y + 2f * (x * z + w * y) * point.z,
                2f * (x * y + w * z) * point.x + (1f - 2f * (x * x + z * z)) * point.y + 2f * (y * z - w * x) * point.z,
                2f * (x * z - w * y) * point.x + 2f * (y * z + w * x) * point.y + (1f - 2f * (x * x + y * y)) * point.z);
        }

        private static Quaternion AboutAxis(float ax, float ay, float az, float degrees)
        {
            float half = degrees * Mathf.Deg2Rad * 0.5f;
            float s = Mathf.Sin(half);
            return new Quaternion(ax * s, ay * s, az * s, Mathf.Cos(half));
        }

        private static float Wrap360(float degrees)
        {
            degrees %= 360f;
            return degrees < 0f ? degrees + 360f : degrees;
        }
    }
}
