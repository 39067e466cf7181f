// Stand-in for the Unity engine: Application, Debug, PlayerPrefs and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>The environment variable that names the folder of saved data.</summary>
        public const string DataPathVariable = "PERSISTENT_DATA_PATH";

        /// <summary>$PERSISTENT_DATA_PATH, else the user's local application data folder/CaseGame.</summary>
        public static string persistentDataPath
        {
            get
            {
                // Unlike Unity, whose folder is set by platform, company and product name, this
                // stub takes the PERSISTENT_DATA_PATH variable, else a CaseGame folder under local
                // application data, and creates the folder on every read.
                string path = Environment.GetEnvironmentVariable(DataPathVariable);
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "CaseGame");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>
        /// Unity closes the player here; this stub only logs and sets EngineLoop.QuitRequested.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineLoop.QuitRequested = true;
        }

        /// <summary>
        /// Unity opens the address in a browser; this stub only logs it.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }
    }

    /// <summary>Kept in memory; Save writes them to PlayerPrefs.json in Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        // Each key is saved as [type, value].
                        foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement[]>>(File.ReadAllText(FilePath)))
                        {
                            var v = pair.Value[1];
                            switch (pair.Value[0].GetString())
                            {
                                case "int": values[pair.Key] = v.GetInt32(); break;
                                case "float": values[pair.Key] = v.GetSingle(); break;
                                default: values[pair.Key] = v.GetString(); break;
                            }
                        }
                    }
                }
                return values;
            }
        }

        internal static void Reload()
        {
            values = null;
        }

        private static T Get<T>(string key, T defaultValue)
        {
            return Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }

        /// <summary>
        /// Unity also writes the values to disk when the application quits; here they reach
        /// PlayerPrefs.json only through this call.
        /// </summary>
        public static void Save()
        {
            var saved = Values.ToDictionary(p => p.Key, p => new object[] { p.Value is int ? "int" : p.Value is float ? "float" : "string", p.Value });
            File.WriteAllText(FilePath, JsonSerializer.Serialize(saved));
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();

        private static string Folder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        /// <summary>
        /// Stand-in only: the host hands in a prefab built under an inactive root. It leaves the scene
        /// and becomes an active asset that Load returns by this name.
        /// </summary>
        public static void Register(string path, GameObject prefab)
        {
            Scene.MakeAsset(prefab);
            prefabs[path] = prefab;
        }

        internal static void Clear()
        {
            prefabs.Clear();
        }

        public static Object Load(string path)
        {
            return Load<Object>(path);
        }

        /// <summary>A registered prefab, else a text file of the build's Resources folder.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (prefabs.TryGetValue(path, out var prefab))
            {
                return prefab as T;
            }
            string dir = Path.GetDirectoryName(Path.Combine(Folder, path));
            if (!Directory.Exists(dir))
            {
                return null;
            }
            var file = Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)).FirstOrDefault();
            return file == null ? null : ReadText(file) as T;
        }

        /// <summary>The text files of the folder, in name order.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(Folder, path);
            if (!Directory.Exists(dir))
            {
                return new T[0];
            }
            return Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal).Select(ReadText).OfType<T>().ToArray();
        }

        private static TextAsset ReadText(string file)
        {
            return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileNameWithoutExtension(file) };
        }
    }
}
