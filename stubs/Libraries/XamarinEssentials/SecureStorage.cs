// Stand-in for Xamarin.Essentials (throws on plain .NET): key/value secrets in securestorage.json in the app's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Keeps string values by key in securestorage.json in the personal folder (not encrypted).
    /// The file is read on every call, so a changed data folder is picked up at once.
    /// </summary>
    public static class SecureStorage
    {
        private static readonly object _lock = new object();

        public static Task<string> GetAsync(string key)
        {
            lock (_lock)
            {
                string value;
                return Task.FromResult(Load().TryGetValue(key, out value) ? value : null);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            lock (_lock)
            {
                var values = Load();
                values[key] = value;
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
                return Task.CompletedTask;
            }
        }

        private static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), "securestorage.json");

        private static Dictionary<string, string> Load()
        {
            return File.Exists(FilePath) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
        }
    }
}
