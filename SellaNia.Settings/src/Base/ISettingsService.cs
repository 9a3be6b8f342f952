/*
 * Declares generic reading and writing of values under string keys, with a caller-supplied default
 * for reads.
 */
namespace SellaNia.Settings.Base
{
    public interface ISettingsService
    {
        T Get<T>(string key, T defaultValue = default(T));

        T TryGet<T>(string key, T defaultValue = default(T));

        void Set<T>(string key, T value);
    }
}
