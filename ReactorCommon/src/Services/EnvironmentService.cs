/*
 * Loads the list of environments from a JSON resource embedded in the assembly and keeps one of
 * them as current. The chosen title is remembered in persistent settings through CrossSettings.
 * The constructor reads the list once, then tries the saved title and falls back to the first
 * entry, so CurrentEnvironment is set whenever the list is non-empty. Later calls to
 * SetCurrentEnvironment switch environments and rewrite the saved title.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Acr.Settings;
using Amazon;
using Newtonsoft.Json;
using Reactor.Common.Extensions;

namespace Reactor.Common.Services
{
    public class EnvironmentService
    {
        private const string EnvironmentSettingsFileName = "EnvironmentSettings.json";

        private string _currentEnvironmentTitlePreference;

        /// <summary>
        /// Lazy builds the shared instance on the first read of Instance, and the embedded file is
        /// read at that moment.
        /// </summary>
        private static readonly Lazy<EnvironmentService> _lazy = new Lazy<EnvironmentService>(() => new EnvironmentService());
        public static EnvironmentService Instance => _lazy.Value;

        public EnvironmentService()
        {
            Environments = LoadEnvironmentSettings();
            HasAnyEnvironment = !Environments.IsEmpty();

            if (HasAnyEnvironment && !SetCurrentEnvironment(CurrentEnvironmentTitlePreference))
            {
                SetFirstEnvironment();
            }
        }

        public bool HasAnyEnvironment { get; }

        /// <summary>
        /// The saved title is cached in a field. While the field is empty, each read goes back to
        /// the settings store, and each write updates both the field and the store.
        /// </summary>
        private string CurrentEnvironmentTitlePreference
        {
            get
            {
                if (string.IsNullOrEmpty(_currentEnvironmentTitlePreference))
                {
                    _currentEnvironmentTitlePreference = CrossSettings.Current.Get(nameof(CurrentEnvironmentTitlePreference), string.Empty);
                }

                return _currentEnvironmentTitlePreference;
            }

            set
            {
                _currentEnvironmentTitlePreference = value;
                CrossSettings.Current.Set(nameof(CurrentEnvironmentTitlePreference), value);
            }
        }

        public List<EnvironmentModel> Environments { get; }

        public EnvironmentModel CurrentEnvironment { get; private set; }

        private void SetFirstEnvironment()
        {
            SetCurrentEnvironment(Environments.First().Title);
        }

        /// <summary>
        /// Titles match ignoring case, and the entry's own title is the one stored. A null, empty
        /// or unknown title clears the saved preference and returns false, but leaves
        /// CurrentEnvironment as it was.
        /// </summary>
        public bool SetCurrentEnvironment(string environmentTitle)
        {
            if (!Environments.IsEmpty() && !string.IsNullOrEmpty(environmentTitle))
            {
                var environment = Environments.FirstOrDefault(e => e.Title.Equals(environmentTitle, StringComparison.OrdinalIgnoreCase));
                if (environment != null)
                {
                    CurrentEnvironment = environment;
                    CurrentEnvironmentTitlePreference = environment.Title;
                    return true;
                }
            }

            CurrentEnvironmentTitlePreference = string.Empty;
            return false;
        }

        private List<EnvironmentModel> LoadEnvironmentSettings()
        {
            var assembly = Assembly.GetExecutingAssembly();
            // Single throws unless exactly one embedded resource name ends with the file name, and
            // that exception is not caught below.
            var resourceName = assembly.GetManifestResourceNames().Single(str => str.EndsWith(EnvironmentSettingsFileName));

            using (Stream stream = assembly.GetManifestResourceStream(resourceName))
            using (StreamReader reader = new StreamReader(stream))
            {
                var json = reader.ReadToEnd();

                // A parse failure is written to the console and yields an empty list. That leaves
                // HasAnyEnvironment false and CurrentEnvironment null.
                try
                {
                    return JsonConvert.DeserializeObject<List<EnvironmentModel>>(json);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    //ignored
                }
            }

            return new List<EnvironmentModel>();
        }
    }
}
