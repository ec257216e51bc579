// Stand-in for Acr.Settings (not served here): the shared settings instance.
namespace Acr.Settings
{
    /// <summary>
    /// Gives the app's settings store.
    /// </summary>
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();
    }
}
