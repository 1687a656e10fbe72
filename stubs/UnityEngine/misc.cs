// Stand-in for the Unity engine's small services: Time, Debug, Application, PlayerPrefs, Screen, Input, Resources, assets, Camera, Animator, CanvasGroup and inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Reads the summed frame deltas, so it stays fixed within a frame; Unity's
        /// realtimeSinceStartup follows the wall clock.
        /// </summary>
        public static float realtimeSinceStartup
        {
            get { return (float)PlayerLoop.clock; }
        }

        public static float deltaTime { get; internal set; }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Write(message == null ? "Null" : message.ToString(), LogType.Log);
        }

        internal static void Write(string message, LogType type)
        {
            Console.Error.WriteLine(message);
            Application.Raise(message, type);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void Raise(string condition, LogType type)
        {
            LogCallback handler = logMessageReceived;
            // The stack trace is always empty here; Unity passes the captured one.
            if (handler != null) handler(condition, "", type);
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory only and lost when the process ends; Unity saves PlayerPrefs to disk.
        /// </summary>
        static readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        public static string GetString(string key)
        {
            return strings.TryGetValue(key, out string value) ? value : "";
        }

        public static void SetString(string key, string value)
        {
            strings[key] = value;
        }

        public static void DeleteAll()
        {
            strings.Clear();
        }
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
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

    public static class Input
    {
        // Set by the host before the frame that should see them.
        public static Touch[] touches = new Touch[0];

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        // Host only: makes `prefab` (and whatever is later put under it) an asset that Load returns.
        public static void Register(string path, GameObject prefab)
        {
            prefab.isAsset = true;
            prefabs[path] = prefab;
        }

        public static Object Load(string path)
        {
            if (prefabs.TryGetValue(path, out GameObject prefab) && !prefab.destroyed) return prefab;
            string directory = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string fileName = Path.GetFileName(path);
            if (!Directory.Exists(directory)) return null;
            foreach (string file in Directory.GetFiles(directory))
            {
                if (Path.GetFileNameWithoutExtension(file) == fileName || Path.GetFileName(file) == fileName)
                    return new TextAsset(fileName, File.ReadAllText(file));
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }
    }

    public class TextAsset : Object
    {
        readonly string content;

        internal TextAsset(string name, string text)
        {
            this.name = name;
            content = text;
        }

        public string text
        {
            get { return content; }
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class Camera : Behaviour
    {
        static readonly List<Camera> awoken = new List<Camera>();

        /// <summary>
        /// Gives the most recently awakened live camera, ignoring tags and enabled state; Unity
        /// returns the first enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                awoken.RemoveAll(c => c.destroyed);
                return awoken.Count == 0 ? null : awoken[awoken.Count - 1];
            }
        }

        internal override void OnEngineAwake()
        {
            awoken.Add(this);
        }

        // A screen-space GUI: a world point is its own screen point.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }
    }

    public class Animator : Behaviour
    {
        public string state;

        public void Play(string stateName)
        {
            state = stateName;
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
