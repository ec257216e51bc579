/*
 * For each stored title, writes it to the preference in CrossSettings, with HOME pointing at a new
 * temporary folder. It then builds an EnvironmentService and checks both the chosen environment
 * and the title written back to the preference. The cases show that matching ignores letter case
 * ("stage" gives "Stage") and that an unknown or empty title falls back to the first environment,
 * "Local".
 */
using System;
using System.IO;
using Acr.Settings;
using Reactor.Common.Services;
using Xunit;

namespace Reactor.Tests.Rules
{
    /// <summary>
    /// The backend environment a start uses: the stored title if it is still listed, else the first.
    /// </summary>
    public class EnvironmentServiceTests
    {
        private const string Key = "CurrentEnvironmentTitlePreference";

        [Theory]
        [InlineData("QA", "QA")]
        [InlineData("stage", "Stage")]
        [InlineData("Gone", "Local")]
        [InlineData("", "Local")]
        public void Stored_title_is_chosen_or_the_first_environment(string stored, string expected)
        {
            string home = Path.Combine(Path.GetTempPath(), "reactor-env-" + Guid.NewGuid().ToString("N"));
            // Points HOME at a throwaway folder, so the settings written here go to a folder that
            // is deleted afterwards.
            Environment.SetEnvironmentVariable("HOME", home);
            try
            {
                CrossSettings.Current.Set(Key, stored);

                var environments = new EnvironmentService();

                Assert.Equal(expected, environments.CurrentEnvironment.Title);
                // The preference is rewritten with the chosen title, so an unlisted or empty value
                // is replaced by "Local".
                Assert.Equal(expected, CrossSettings.Current.Get(Key, string.Empty));
            }
            finally
            {
                Directory.Delete(home, true);
            }
        }
    }
}
