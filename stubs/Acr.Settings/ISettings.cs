// Stand-in for Acr.Settings' ISettings: typed key-value settings that outlive the process.
using System.ComponentModel;

namespace Acr.Settings
{
    public interface ISettings
    {
        /// <summary>The stored value of <paramref name="key"/>, or <paramref name="defaultValue"/> when none is stored.</summary>
        T Get<T>(string key, T defaultValue = default);

        void Set<T>(string key, T value);

        /// <summary>
        /// A new T whose read/write properties are loaded from the store and written back on each
        /// PropertyChanged, under the key "TypeName.PropertyName".
        /// </summary>
        T Bind<T>() where T : INotifyPropertyChanged, new();
    }
}
