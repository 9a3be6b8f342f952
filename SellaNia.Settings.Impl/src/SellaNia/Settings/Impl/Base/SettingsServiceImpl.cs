/*
 * Wraps an ISettings store so every read and write goes through one lock, serializing access to
 * the shared singleton from different threads; TryGet also turns read errors into the fallback
 * value.
 */
using System;
using Acr.Settings;
using SellaNia.Settings.Base;

#nullable disable
namespace SellaNia.Settings.Impl.Base
{
    public class SettingsServiceImpl : ISettingsService
    {
        private readonly ISettings _settingsProvider;
        private readonly object _locker = new();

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

        public T TryGet<T>(string key, T defaultValue = default)
        {
            lock (_locker)
            {
                try
                {
                    return _settingsProvider.Get(key, defaultValue);
                }
                catch (Exception)
                {
                    // Any exception from the store, such as a stored value that cannot be read as
                    // T, yields defaultValue here, whereas Get lets it propagate.
                    return defaultValue;
                }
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
