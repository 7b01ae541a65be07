/*
 * Wraps the settings plugin's key-value store with string reads, writes and a full wipe.
 */
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace VistingDoctor.Data.Settings
{
    public static class Settings
    {


        public static string GetValue(string key, string defaultValue = "")
        {
            // A missing key returns defaultValue, which is the empty string unless the caller
            // passes one.
            return CrossSettings.Current.GetValueOrDefault(key, defaultValue);
        }

        public static void SetValue(string key, string value)
        {
            CrossSettings.Current.AddOrUpdateValue(key, value);
        }

        public static void Clear()
        {
            // Removes every value the plugin stores, not only the keys written through SetValue.
            CrossSettings.Current.Clear();
        }
    }
}
