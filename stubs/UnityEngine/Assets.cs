// Stand-in for the Unity engine (Unity can't be had here): assets (sprites, sounds), the
// Resources folder, PlayerPrefs, and the plain components the scripts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// Reads the PNG files under the Resources folder that ships beside the game; a path names a
    /// file (without extension) or, for LoadAll, a folder. A missing file gives null.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<string, Sprite> loaded = new Dictionary<string, Sprite>();

        static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(Root, path + ".png");
            return File.Exists(file) ? Asset(file) as T : null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var place = Path.Combine(Root, path);
            var files = Directory.Exists(place) ? Directory.GetFiles(place, "*.png") : File.Exists(place + ".png") ? new[] { place + ".png" } : new string[0];
            return files.OrderBy(f => f).Select(Asset).OfType<T>().ToArray();
        }

        static Sprite Asset(string file)
        {
            if (!loaded.TryGetValue(file, out var sprite))
                loaded[file] = sprite = new Sprite { name = Path.GetFileNameWithoutExtension(file) };
            return sprite;
        }
    }

    /// <summary>
    /// Kept in a JSON file, at the path PLAYERPREFS_PATH gives (playerprefs.json in the working
    /// folder by default); written by Save and when the game quits.
    /// </summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
        }

        static Store store;

        static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.json"; }
        }

        static Store Data
        {
            get
            {
                if (store == null)
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
                return store;
            }
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Data.Ints.TryGetValue(key, out var v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Data.Ints[key] = value;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Data.Floats.TryGetValue(key, out var v) ? v : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Data.Floats[key] = value;
        }

        public static void DeleteAll()
        {
            store = new Store();
        }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }
    }

    public class Camera : Behaviour
    {
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
    }

    /// <summary>
    /// Plays no clip: it keeps the speed and the state it was last told to play; a trigger leads
    /// to the state of the same name.
    /// </summary>
    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1;

        public string state { get; private set; }

        public void Play(string stateName)
        {
            state = stateName;
        }

        public void Play(string stateName, int layer)
        {
            state = stateName;
        }

        public void SetTrigger(string name)
        {
            state = name;
        }
    }

    /// <summary>Makes no sound: it tells which clip is playing.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
