// Stand-in for the Unity engine (Unity can't be had here): simulated time, random numbers, math,
// vectors, colours, the console log and the attributes the scripts carry.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static int frameCount;

        /// <summary>Every frame is one fixed step of simulated time.</summary>
        public static float deltaTime
        {
            // Fixed here, equal to fixedDeltaTime; Unity reports the real length of the last
            // frame.
            get { return 0.02f; }
        }

        public static float fixedDeltaTime
        {
            get { return 0.02f; }
        }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        /// <summary>The max is exclusive; an empty range gives min.</summary>
        public static int Range(int min, int max)
        {
            return max > min ? generator.Next(min, max) : min;
        }

        public static float value
        {
            // NextDouble stays below 1, so this never gives 1, while Unity's value can be 1.
            get { return (float)generator.NextDouble(); }
        }
    }

    public static class Mathf
    {
        public static float Max(params float[] values)
        {
            // An empty array throws here, while Unity returns 0.
            float max = values[0];
            foreach (var v in values) max = Math.Max(max, v);
            return max;
        }

        public static int Min(int a, int b)
        {
            return Math.Min(a, b);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0f, 1f);
        }

        public static int FloorToInt(float f)
        {
            return (int)Math.Floor(f);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            if (Engine.LogEnabled) Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            if (Engine.LogEnabled) Console.WriteLine("ERROR: " + message);
        }

        internal static void LogException(Exception e)
        {
            LogError(e);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t));
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z = 0)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0, 0, 0); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    /// <summary>AddComponent adds the required component first.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type required;

        public RequireComponent(Type requiredComponent)
        {
            required = requiredComponent;
        }
    }
}
