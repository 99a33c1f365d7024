// Stand-in for the Unity engine: vectors, colours, rotation, Mathf and Random.
// Written from the game's calls, not from Unity's source.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y)
        {
            this.x = x;
            this.y = y;
            z = 0;
        }
        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get => new Vector3(0, 0, 0); }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }
        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
        /// <summary>
        /// Equal when nearer than 1e-5.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b)
        {
            var d = a - b;
            return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f;
        }
        public static bool operator !=(Vector3 a, Vector3 b)
        {
            return !(a == b);
        }
        public override bool Equals(object other)
        {
            return other is Vector3 v && this == v;
        }
        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z);
        }

        /// <summary>
        /// t is clamped to 0..1.
        /// </summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
        }
        public void Normalize()
        {
            float length = MathF.Sqrt(x * x + y * y + z * z);
            if (length > 1e-5f)
                this = new Vector3(x / length, y / length, z / length);
            else
                this = zero;
        }
    }

    [Serializable]
    public struct Vector2Int
    {
        public int x;
        public int y;

        public Vector2Int(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2Int zero { get => new Vector2Int(0, 0); }
        public static Vector2Int up { get => new Vector2Int(0, 1); }
        public static Vector2Int down { get => new Vector2Int(0, -1); }
        public static Vector2Int right { get => new Vector2Int(1, 0); }
        public static Vector2Int left { get => new Vector2Int(-1, 0); }

        public void Set(int x, int y)
        {
            this.x = x;
            this.y = y;
        }
        public static Vector2Int operator +(Vector2Int a, Vector2Int b)
        {
            return new Vector2Int(a.x + b.x, a.y + b.y);
        }
    }

    public struct Quaternion
    {
        /// <summary>
        /// Here identity is the default value of a struct with no components, unlike Unity's, whose
        /// w is 1.
        /// </summary>
        public static Quaternion identity { get => new Quaternion(); }
    }

    [Serializable]
    public struct Color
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

        /// <summary>
        /// t is clamped to 0..1.
        /// </summary>
        public static Color Lerp(Color from, Color to, float t)
        {
            return new Color(Mathf.Lerp(from.r, to.r, t), Mathf.Lerp(from.g, to.g, t), Mathf.Lerp(from.b, to.b, t), Mathf.Lerp(from.a, to.a, t));
        }
    }

    public static class Mathf
    {
        public static int Abs(int value)
        {
            return Math.Abs(value);
        }
        public static float Abs(float value)
        {
            return Math.Abs(value);
        }
        /// <summary>
        /// Below min gives min, else above max gives max.
        /// </summary>
        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
                return min;
            if (value > max)
                return max;
            return value;
        }
        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp(t, 0, 1);
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        /// <summary>
        /// The max is left out; equal bounds give the min, reversed bounds are swapped.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive > maxExclusive)
                (minInclusive, maxExclusive) = (maxExclusive, minInclusive);
            if (minInclusive == maxExclusive)
                return minInclusive;
            return random.Next(minInclusive, maxExclusive);
        }
        /// <summary>
        /// Both bounds are taken in.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * random.Next(0, (1 << 24) + 1) / (1 << 24);
        }
    }
}
