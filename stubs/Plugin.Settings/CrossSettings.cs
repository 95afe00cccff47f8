// Stand-in for Plugin.Settings.CrossSettings and its settings store (Xam.Plugins.Settings):
// values are kept in settings.json in the folder named by MIVELIA_DATA_DIR, else in
// "mivelia" under the temp folder; the file is read on each get and written on each set.
using System;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        private static readonly Lazy<ISettings> _current = new Lazy<ISettings>(() => new JsonFileSettings());

        public static ISettings Current => _current.Value;
    }

    /// <summary>
    /// Values live in one JSON file that every key shares, unlike Xam.Plugins.Settings on Android,
    /// which keeps them in the app's default SharedPreferences.
    /// </summary>
    internal sealed class JsonFileSettings : ISettings
    {
        private static readonly object _gate = new object();

        private static string FilePath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("MIVELIA_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = Path.Combine(Path.GetTempPath(), "mivelia");
                return Path.Combine(dir, "settings.json");
            }
        }

        public string GetValueOrDefault(string key, string defaultValue) => Get(key, defaultValue);
        public int GetValueOrDefault(string key, int defaultValue) => Get(key, defaultValue);
        public long GetValueOrDefault(string key, long defaultValue) => Get(key, defaultValue);
        public bool GetValueOrDefault(string key, bool defaultValue) => Get(key, defaultValue);
        public bool AddOrUpdateValue(string key, string value) => Set(key, value);
        public bool AddOrUpdateValue(string key, int value) => Set(key, value);
        public bool AddOrUpdateValue(string key, long value) => Set(key, value);
        public bool AddOrUpdateValue(string key, bool value) => Set(key, value);

        private static T Get<T>(string key, T defaultValue)
        {
            lock (_gate)
            {
                var token = Load()[key];
                if (token == null || token.Type == JTokenType.Null)
                    return defaultValue;
                try
                {
                    return token.ToObject<T>();
                }
                catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException || ex is JsonException || ex is ArgumentException)
                {
                    // A value stored under another type reads as the default.
                    return defaultValue;
                }
            }
        }

        private static bool Set<T>(string key, T value)
        {
            lock (_gate)
            {
                var all = Load();
                var token = value == null ? JValue.CreateNull() : JToken.FromObject(value);
                if (JToken.DeepEquals(all[key], token))
                    return false;
                all[key] = token;
                var path = FilePath;
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                var temp = path + ".tmp";
                File.WriteAllText(temp, all.ToString(Formatting.Indented));
                if (File.Exists(path))
                    File.Replace(temp, path, null);
                else
                    File.Move(temp, path);
                return true;
            }
        }

        private static JObject Load()
        {
            var path = FilePath;
            if (!File.Exists(path))
                return new JObject();
            var text = File.ReadAllText(path);
            return string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
        }
    }
}
