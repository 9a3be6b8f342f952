/*
 * Wraps the platform ISettings so that every get and set runs under one lock, serializing reads
 * and writes that come from different threads; since the module registers it as a single instance,
 * all callers share that lock.
 */
namespace ZENLANIX.Auth.Settings.Impl
{
    using Acr.Settings;

    public class SettingsServiceImpl : ISettingsService
    {
        private readonly ISettings _settingsProvider;
        /// <summary>
        /// A single lock object guards both reads and writes.
        /// </summary>
        private readonly object _locker = new object();

        public SettingsServiceImpl(ISettings settingsProvider)
        {
            _settingsProvider = settingsProvider;
        }

        public T Get<T>(string key, T defaultValue = default)
        {
            lock (_locker)
            {
                return _settingsProvider.Get(key, defaultValue);
            }
        }

        public void Set<T>(string key, T value)
        {
            lock (_locker)
            {
                _settingsProvider.Set(key, value);
            }
        }
    }
}
