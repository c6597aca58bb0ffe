/*
 * Stand-in for Unity's value types and small helpers: Vector2, Vector3, Quaternion (kept as Euler angles), Color,
 * AnimationCurve (linear between its keys), Mathf and Random.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0);
        }
    }

    [Serializable]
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

        public static Vector3 zero
        {
            get { return new Vector3(0, 0, 0); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1, 1, 1); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator -(Vector3 a)
        {
            return new Vector3(-a.x, -a.y, -a.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator *(float d, Vector3 a)
        {
            return a * d;
        }

        public static Vector3 operator /(Vector3 a, float d)
        {
            return new Vector3(a.x / d, a.y / d, a.z / d);
        }

        public override string ToString()
        {
            return string.Format("({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
        }
    }

    public struct Quaternion
    {
        private Vector3 euler;

        public static Quaternion identity
        {
            get { return new Quaternion(); }
        }

        public Vector3 eulerAngles
        {
            get { return euler; }
            set { euler = value; }
        }

        public static Quaternion Euler(Vector3 euler)
        {
            Quaternion rotation = new Quaternion();
            rotation.euler = euler;
            return rotation;
        }
    }

    [Serializable]
    public struct Color
    {
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private List<Vector2> keys = new List<Vector2>();

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            AnimationCurve curve = new AnimationCurve();
            curve.keys.Add(new Vector2(timeStart, valueStart));
            curve.keys.Add(new Vector2(timeEnd, valueEnd));
            return curve;
        }

        /// <summary>
        /// Straight lines join the keys here, unlike Unity, which follows each key's tangents.
        /// </summary>
        public float Evaluate(float time)
        {
            if (keys.Count == 0)
            {
                return 0;
            }
            if (time <= keys[0].x)
            {
                return keys[0].y;
            }
            for (int i = 1; i < keys.Count; i++)
            {
                if (time <= keys[i].x)
                {
                    Vector2 a = keys[i - 1];
                    Vector2 b = keys[i];
                    return a.y + (b.y - a.y) * (time - a.x) / (b.x - a.x);
                }
            }
            return keys[keys.Count - 1].y;
        }
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }
    }

    public static class Random
    {
        private static readonly System.Random generator = new System.Random();

        /// <summary>
        /// The upper bound is excluded, as in Unity's integer Range.
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            // System.Random throws when minInclusive is greater than maxExclusive; Unity does not.
            return generator.Next(minInclusive, maxExclusive);
        }
    }
}
