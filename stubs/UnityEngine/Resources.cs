// Stand-in for the Unity engine: Resources, the assets it loads and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        // Prefabs by path, registered by the player; other assets are files under the folder.
        public static Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        private static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        /// <summary>
        /// The prefab registered under the path, else the file whose path matches without its
        /// extension, else null.
        /// </summary>
        public static Object Load(string path)
        {
            if (prefabs.TryGetValue(path, out Object asset) || loaded.TryGetValue(path, out asset))
            {
                return asset;
            }
            string directory = Path.GetDirectoryName(Path.Combine(folder, path));
            string file = Directory.Exists(directory) ? Directory.GetFiles(directory, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            string name = Path.GetFileName(path);
            switch (file == null ? null : Path.GetExtension(file))
            {
                case ".txt":
                case ".json":
                    asset = new TextAsset { name = name, text = File.ReadAllText(file) };
                    break;
                case ".png":
                    // The picture itself is not read, so the sprite carries only its name.
                    asset = new Sprite { name = name };
                    break;
                case ".wav":
                    byte[] wav = File.ReadAllBytes(file);
                    // The length assumes a 44-byte header and takes the byte rate from offset 28,
                    // so a file with other header chunks gives a length that differs from Unity's.
                    asset = new AudioClip { name = name, length = (wav.Length - 44) / (float)BitConverter.ToInt32(wav, 28) };
                    break;
                default:
                    return null;
            }
            loaded[path] = asset;
            return asset;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            // The type is ignored, unlike Unity, which only returns an asset of that type.
            return Load(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>
    /// Kept in a small file of key=value lines; the tests point the path at their own file.
    /// </summary>
    public static class PlayerPrefs
    {
        public static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        private static Dictionary<string, int> values;
        private static string valuesPath;

        private static Dictionary<string, int> Values
        {
            get
            {
                if (valuesPath != path)
                {
                    valuesPath = path;
                    values = File.Exists(path) ? File.ReadAllLines(path).Select(line => line.Split('=')).ToDictionary(kv => kv[0], kv => int.Parse(kv[1])) : new Dictionary<string, int>();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            File.WriteAllLines(path, Values.Select(kv => kv.Key + "=" + kv.Value));
        }
    }
}
