// Stand-in for the Unity engine (UnityEngine): maths, time, logging, saved preferences, screen,
// application, resources and the inspector attributes, as far as the game's scripts call them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 up => new Vector2(0, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            var step = target - current;
            float dist = step.magnitude;
            return dist <= maxDistanceDelta || dist == 0 ? target : current + step * (maxDistanceDelta / dist);
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z = 0) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3();
        public static Vector3 right => new Vector3(1, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static float Distance(Vector3 a, Vector3 b)
        {
            var d = a - b;
            return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }
    }

    /// <summary>Kept as Euler angles: nothing here composes rotations.</summary>
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion identity => new Quaternion();
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
        public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        /// <summary>
        /// Math.Clamp throws when min exceeds max, whereas Unity's Mathf.Clamp does not throw
        /// there.
        /// </summary>
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
        public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>The maximum is excluded.</summary>
        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
        /// <summary>
        /// NextDouble stays below 1, so max is never returned, though Unity's float Range can
        /// return it.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float frame)
        {
            deltaTime = frame * timeScale;
            time += deltaTime;
            unscaledTime += frame;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = 0;
            timeScale = 1;
        }
    }

    public static class Debug
    {
        /// <summary>A release build, as the game is shipped.</summary>
        public static bool isDebugBuild => false;
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    /// <summary>Kept in a JSON file, written on every change so that the next launch sees it.</summary>
    public static class PlayerPrefs
    {
        static string path;
        static Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>Set by the host before the scene loads.</summary>
        public static string FilePath
        {
            get => path;
            set
            {
                path = value;
                values = File.Exists(path) && new FileInfo(path).Length > 0 ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
            }
        }

        public static bool HasKey(string key) => values.ContainsKey(key);
        /// <summary>
        /// A value stored with SetString is parsed here and throws if it is not an integer; Unity
        /// keeps ints and strings apart and returns defaultValue.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) ? int.Parse(v) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => SetString(key, value.ToString());

        public static void SetString(string key, string value)
        {
            values[key] = value;
            // Without a FilePath nothing reaches disk, so values last only for this process.
            if (path != null) File.WriteAllText(path, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static Resolution currentResolution = new Resolution { width = 1920, height = 1080 };
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;

        /// <summary>
        /// Applies at once and ignores fullscreen, while Unity switches when the frame ends.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen)
        {
            width = w;
            height = h;
        }
    }

    public static class Application
    {
        public static int targetFrameRate;
        /// <summary>Quits at the end of the frame, after OnApplicationQuit.</summary>
        public static void Quit() => PlayerLoop.quitting = true;
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Sprite : Object { }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    /// <summary>Loads the files under Resources/ beside the program: text files as TextAsset, PNG files as blank sprites.</summary>
    public static class Resources
    {
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object =>
            Directory.GetFiles(Path.Combine(Root, Path.GetDirectoryName(path)), Path.GetFileName(path) + ".*").Select(Asset<T>).FirstOrDefault();

        /// <summary>
        /// A missing folder throws here, where Unity returns an empty array; Load likewise throws
        /// where Unity returns null.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object =>
            Directory.GetFiles(Path.Combine(Root, path)).OrderBy(f => f).Select(Asset<T>).Where(a => a != null).ToArray();

        static T Asset<T>(string file) where T : Object
        {
            // Any file, whatever its extension, becomes a blank Sprite when a Sprite is asked for.
            Object asset = typeof(T) == typeof(Sprite) ? new Sprite() : new TextAsset { text = File.ReadAllText(file) };
            asset.name = Path.GetFileNameWithoutExtension(file);
            return asset as T;
        }

        /// <summary>
        /// Does nothing and returns nothing, whereas Unity's call returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForSecondsRealtime
    {
        public readonly float seconds;
        public WaitForSecondsRealtime(float seconds) { this.seconds = seconds; }
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
}
