// Stand-in for Acr.Settings (not served here): typed key/value app settings.
namespace Acr.Settings
{
    /// <summary>
    /// Typed app settings kept across launches.
    /// </summary>
    public interface ISettings
    {
        T Get<T>(string key, T defaultValue = default(T));

        void Set<T>(string key, T value);
    }
}
