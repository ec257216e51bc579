// Stand-in for Acr.Settings (not served here): settings kept as JSON in settings.json in the app's data folder.
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace Acr.Settings
{
    /// <summary>
    /// Keeps each value as JSON under its key in settings.json in the personal folder. The file is
    /// read on every call, so a changed data folder is picked up at once.
    /// </summary>
    public class FileSettings : ISettings
    {
        private static readonly object _lock = new object();

        public T Get<T>(string key, T defaultValue = default(T))
        {
            lock (_lock)
            {
                var token = Load()[key];
                return token == null ? defaultValue : token.ToObject<T>();
            }
        }

        public void Set<T>(string key, T value)
        {
            lock (_lock)
            {
                var values = Load();
                values[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
                File.WriteAllText(FilePath, values.ToString());
            }
        }

        private static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), "settings.json");

        private static JObject Load()
        {
            return File.Exists(FilePath) ? JObject.Parse(File.ReadAllText(FilePath)) : new JObject();
        }
    }
}
