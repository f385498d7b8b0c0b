// Stand-in for Unity's value types and static services (vectors, colours, time, input, screen,
// application). It is not Unity: only the members the game's scripts use, with plain arithmetic.
using System;
using System.Collections.Generic;
using System.IO;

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
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y)
            : this(x, y, 0f)
        {
        }

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static Vector3 down
        {
            get { return new Vector3(0f, -1f, 0f); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public override string ToString()
        {
            return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    /// <summary>
    /// Holds just Euler angles, in degrees from 0 to 360.
    /// </summary>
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
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { euler = new Vector3(Wrap(x), Wrap(y), Wrap(z)) };
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        private static float Wrap(float angle)
        {
            angle %= 360f;
            return angle < 0f ? angle + 360f : angle;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b)
            : this(r, g, b, 1f)
        {
        }

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red { get { return new Color(1f, 0f, 0f); } }
        public static Color green { get { return new Color(0f, 1f, 0f); } }
        public static Color yellow { get { return new Color(1f, 0.92f, 0.016f); } }
        public static Color black { get { return new Color(0f, 0f, 0f); } }

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color32(Color c)
        {
            return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        }

        private static byte ToByte(float value)
        {
            return (byte)Math.Round(Math.Max(0f, Math.Min(1f, value)) * 255f);
        }

        public override string ToString()
        {
            return string.Format("({0}, {1}, {2}, {3})", r, g, b, a);
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static float Min(float a, float b)
        {
            return Math.Min(a, b);
        }
    }

    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        /// <summary>
        /// max is excluded.
        /// </summary>
        public static int Range(int min, int max)
        {
            return min < max ? random.Next(min, max) : min;
        }

        public static float Range(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    public static class Time
    {
        /// <summary>
        /// A plain field set by Engine.Frame, whereas Unity's deltaTime is a read-only property.
        /// </summary>
        public static float deltaTime;
    }

    public enum KeyCode
    {
        None,
        Escape
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>
    /// Input seen during one frame; the host queues it for the next frame with QueueKey and
    /// QueueTap (stand-in members).
    /// </summary>
    public static class Input
    {
        private static readonly List<KeyCode> keys = new List<KeyCode>();
        private static readonly List<KeyCode> queuedKeys = new List<KeyCode>();
        private static readonly List<Touch> touches = new List<Touch>();
        private static readonly List<Touch> queuedTouches = new List<Touch>();

        public static int touchCount
        {
            get { return touches.Count; }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static void QueueKey(KeyCode key)
        {
            queuedKeys.Add(key);
        }

        /// <summary>
        /// A touch that begins in the middle of the screen.
        /// </summary>
        public static void QueueTap()
        {
            queuedTouches.Add(new Touch { phase = TouchPhase.Began, position = new Vector2(Screen.width / 2f, Screen.height / 2f) });
        }

        internal static void BeginFrame()
        {
            keys.AddRange(queuedKeys);
            touches.AddRange(queuedTouches);
            queuedKeys.Clear();
            queuedTouches.Clear();
        }

        internal static void EndFrame()
        {
            keys.Clear();
            touches.Clear();
        }

        internal static void Clear()
        {
            EndFrame();
            queuedKeys.Clear();
            queuedTouches.Clear();
        }
    }

    public static class Screen
    {
        public static int width
        {
            // The screen size is fixed at 640 by 960 here, where Unity reports the real window or
            // display size.
            get { return 640; }
        }

        public static int height
        {
            get { return 960; }
        }
    }

    public static class Application
    {
        /// <summary>
        /// Stand-in member: set by Quit, read by the host.
        /// </summary>
        public static bool quitRequested;

        /// <summary>
        /// The folder named by RUNNER_SAVE_DIR, else "save" under the working directory.
        /// </summary>
        public static string persistentDataPath
        {
            // Unity gives a per-application folder chosen by the platform instead.
            get { return Environment.GetEnvironmentVariable("RUNNER_SAVE_DIR") ?? Path.Combine(Directory.GetCurrentDirectory(), "save"); }
        }

        public static void Quit()
        {
            // Play goes on after Quit until the host reads the flag, whereas Unity's Quit closes
            // the player, though it is ignored in the Editor.
            quitRequested = true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped, whereas Unity keeps it in the attribute's header field for
        /// the Inspector.
        /// </summary>
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspectorAttribute : Attribute
    {
    }
}
