// Stand-in for the Unity engine: Time, Input, KeyCode, Debug, GUI, LayerMask, JsonUtility, Application, PlayerPrefs, Resources, TextAsset, AsyncOperation.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Time, input, logging, GUI and the other static services, backed by Runner's frame count and
    /// key list or by files and dictionaries; no real device is read.
    /// </summary>
    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime
        {
            // Fixed at 1/30 s, whereas Unity measures each frame.
            get { return 1f / 30f; }
        }
    }

    public enum KeyCode
    {
        None,
        Backspace,
        Tab,
        Return,
        Escape,
        Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow
    }

    // Fed by Runner.PressKey and Runner.HoldKey.
    public static class Input
    {
        public static bool GetKey(KeyCode key)
        {
            foreach (var k in Runner.keys)
            {
                if (k.key == key && k.first <= Runner.FrameCount && Runner.FrameCount <= k.last)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            foreach (var k in Runner.keys)
            {
                if (k.key == key && k.first == Runner.FrameCount)
                {
                    return true;
                }
            }
            return false;
        }

        public static bool GetKeyUp(KeyCode key)
        {
            foreach (var k in Runner.keys)
            {
                // True on the last held frame, while GetKey is still true; Unity reports the
                // release on the frame after, when GetKey is false.
                if (k.key == key && k.last == Runner.FrameCount)
                {
                    return true;
                }
            }
            return false;
        }

        public static float GetAxis(string axisName)
        {
            // Unity smooths keyboard axes and throws for an axis name it does not know; here any
            // name but Horizontal reads the vertical keys, and the result jumps straight to -1, 0
            // or 1.
            bool horizontal = axisName == "Horizontal";
            float plus = GetKey(horizontal ? KeyCode.RightArrow : KeyCode.UpArrow) || GetKey(horizontal ? KeyCode.D : KeyCode.W) ? 1f : 0f;
            float minus = GetKey(horizontal ? KeyCode.LeftArrow : KeyCode.DownArrow) || GetKey(horizontal ? KeyCode.A : KeyCode.S) ? 1f : 0f;
            return plus - minus;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }

    public static class GUI
    {
        public static void Box(Rect position, string text)
        {
            Runner.guiBoxes.Add((position, text));
        }
    }

    public struct LayerMask
    {
        private static readonly Dictionary<string, int> layers = new Dictionary<string, int>();

        // Numbers are given in first-use order.
        public static int NameToLayer(string layerName)
        {
            int layer;
            if (!layers.TryGetValue(layerName, out layer))
            {
                // Unity returns -1 for an unknown layer name; this stub never does.
                layer = layers.Count;
                layers[layerName] = layer;
            }
            return layer;
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("TORVAVIA_DATA");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".torvavia");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // Takes effect at the end of the current frame.
        public static void LoadLevel(string name)
        {
            Runner.ScheduleLoad(name);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            return Runner.ScheduleLoad(name);
        }
    }

    // Kept in playerprefs.json in Application.persistentDataPath, read and written on each access.
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, int> Ints = new Dictionary<string, int>();
        }

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
        }

        private static Store Read()
        {
            string path = FilePath;
            return File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path), new JsonSerializerOptions { IncludeFields = true }) : new Store();
        }

        private static void Write(Store store)
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(store, new JsonSerializerOptions { IncludeFields = true }));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            return Read().Ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Store store = Read();
            store.Ints[key] = value;
            Write(store);
        }

        public static bool HasKey(string key)
        {
            return Read().Ints.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Write(new Store());
        }
    }

    public class TextAsset : Object
    {
        private readonly string content;

        public TextAsset(string text)
        {
            content = text;
        }

        public string text
        {
            get { return content; }
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        public static void Register(string path, Object asset)
        {
            registered[path] = asset;
        }

        // Registered assets first, else a TextAsset from Resources/<path>.json or .txt beside the assembly.
        public static Object Load(string path)
        {
            Object asset;
            if (registered.TryGetValue(path, out asset))
            {
                return asset;
            }
            foreach (string extension in new[] { ".json", ".txt" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                if (File.Exists(file))
                {
                    TextAsset text = new TextAsset(File.ReadAllText(file));
                    text.name = Path.GetFileName(path);
                    return text;
                }
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }
    }
}
