namespace ZENLANIX.Auth.Settings
{
    /// <summary>
    /// Typed access to the settings store by key.
    /// </summary>
    public interface ISettingsService
    {
        T Get<T>(string key, T defaultValue = default);

        void Set<T>(string key, T value);
    }
}
