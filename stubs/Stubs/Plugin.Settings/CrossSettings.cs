// Stand-in for the Xam.Plugins.Settings package (not served here): string settings kept in a JSON
// file, so a restart keeps them. The file is VD_SETTINGS_FILE, else settings.json under the user's
// local application data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue, string fileName = null);
        bool AddOrUpdateValue(string key, string value, string fileName = null);
        void Clear(string fileName = null);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        static readonly Lazy<ISettings> current = new Lazy<ISettings>(() => new FileSettings(
            Environment.GetEnvironmentVariable("VD_SETTINGS_FILE") ?? Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VistingDoctor", "settings.json")));

        public static ISettings Current => current.Value;
    }

    class FileSettings : ISettings
    {
        readonly string path;
        readonly Dictionary<string, string> values;

        public FileSettings(string path)
        {
            this.path = path;
            values = File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }

        public string GetValueOrDefault(string key, string defaultValue, string fileName = null)
        {
            lock (values) return values.TryGetValue(key, out var value) ? value : defaultValue;
        }

        /// <summary>
        /// A null value removes the key, so a later read gives the default again.
        /// </summary>
        public bool AddOrUpdateValue(string key, string value, string fileName = null)
        {
            lock (values)
            {
                if (value == null) values.Remove(key);
                else values[key] = value;
                Save();
            }
            return true;
        }

        public void Clear(string fileName = null)
        {
            lock (values)
            {
                values.Clear();
                Save();
            }
        }

        void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }
    }
}
