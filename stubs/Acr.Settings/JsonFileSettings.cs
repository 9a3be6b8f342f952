// Stand-in for Acr.Settings' platform store (Android's shared preferences): every value is kept,
// serialized by Newtonsoft.Json, in one JSON file that is rewritten on each change.
using System.ComponentModel;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Acr.Settings
{
    public class JsonFileSettings : ISettings
    {
        readonly string _path;
        readonly object _locker = new object();
        readonly JObject _values;

        public JsonFileSettings(string path)
        {
            _path = path;
            _values = File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();
        }

        public T Get<T>(string key, T defaultValue = default)
        {
            lock (_locker)
            {
                return _values.TryGetValue(key, out var token) ? token.ToObject<T>() : defaultValue;
            }
        }

        public void Set<T>(string key, T value)
        {
            lock (_locker)
            {
                _values[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
                File.WriteAllText(_path, _values.ToString(Formatting.Indented));
            }
        }

        public T Bind<T>() where T : INotifyPropertyChanged, new()
        {
            var target = new T();
            var properties = typeof(T).GetProperties()
                .Where(x => x.CanRead && x.CanWrite && x.GetIndexParameters().Length == 0 && x.SetMethod.IsPublic)
                .ToDictionary(x => x.Name);

            foreach (var property in properties.Values)
            {
                var key = typeof(T).Name + "." + property.Name;
                lock (_locker)
                {
                    if (_values.TryGetValue(key, out var token))
                        property.SetValue(target, token.ToObject(property.PropertyType));
                }
            }

            // Subscribed after loading, so only the app's own changes are written back.
            target.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName != null && properties.TryGetValue(e.PropertyName, out var property))
                    Set(typeof(T).Name + "." + property.Name, property.GetValue(sender));
            };
            return target;
        }
    }
}
