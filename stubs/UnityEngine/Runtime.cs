// Plain stand-in for the Unity engine, written for this game's scripts: time, saved preferences,
// the log, cameras and sprites.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>0.02 inside FixedUpdate, else the frame's time times timeScale.</summary>
        public static float deltaTime { get; internal set; }

        public static float timeScale = 1f;
    }

    /// <summary>Ints and floats kept in memory, loaded at first use from a plain text file of
    /// "key=value" lines (floats end in f) and written back by Save.</summary>
    public static class PlayerPrefs
    {
        static string path = "playerprefs.txt";
        static Dictionary<string, object> values;

        /// <summary>Not a Unity API: points the stand-in at another file, read at next use.</summary>
        public static void UseFile(string file)
        {
            path = file;
            values = null;
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    foreach (string line in File.Exists(path) ? File.ReadAllLines(path) : new string[0])
                    {
                        int equals = line.LastIndexOf('=');
                        string value = line.Substring(equals + 1);
                        values[line.Substring(0, equals)] = value.EndsWith("f")
                            ? float.Parse(value.TrimEnd('f'), CultureInfo.InvariantCulture)
                            : (object)int.Parse(value, CultureInfo.InvariantCulture);
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0f) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> pair in Values)
                lines.Add(pair.Key + "=" + (pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) + "f" : pair.Value));
            File.WriteAllLines(path, lines);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        // There is no renderer, so nothing is drawn.
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }
    }

    public class Camera : Behaviour
    {
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Image : MonoBehaviour
    {
    }
}
