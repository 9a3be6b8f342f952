// Part of the Realm stand-in (see Realm.cs): the stored objects of one type in one realm folder,
// kept in a JSON file written with Newtonsoft.Json. Settable public properties are stored,
// [Ignored] ones are not.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Realms
{
    internal sealed class RealmTable
    {
        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new StoredPropertiesResolver(),
            // Strings that look like dates stay strings.
            DateParseHandling = DateParseHandling.None,
        };

        readonly string _path;
        readonly Type _type;
        readonly object _lock = new object();
        /// <summary>The committed objects; a new list replaces it on each commit, it never changes.</summary>
        IReadOnlyList<RealmObject> _rows;
        DateTime _stamp;

        public RealmTable(string path, Type type)
        {
            _path = path;
            _type = type;
        }

        /// <summary>
        /// The committed objects, read from the file on first use and again when the file was
        /// changed or removed behind the store's back.
        /// </summary>
        public IReadOnlyList<RealmObject> Rows
        {
            get
            {
                lock (_lock)
                {
                    var stamp = File.Exists(_path) ? File.GetLastWriteTimeUtc(_path) : DateTime.MinValue;
                    if (_rows == null || stamp != _stamp)
                    {
                        _rows = stamp == DateTime.MinValue
                            ? Array.Empty<RealmObject>()
                            : ((IEnumerable)JsonConvert.DeserializeObject(File.ReadAllText(_path), typeof(List<>).MakeGenericType(_type), Settings)).Cast<RealmObject>().ToArray();
                        _stamp = stamp;
                    }
                    return _rows;
                }
            }
        }

        /// <summary>Writes the objects to the file (through a temporary file, so a crash leaves the old one whole).</summary>
        public void Save(List<RealmObject> rows)
        {
            lock (_lock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(_path));
                var temp = _path + ".tmp";
                File.WriteAllText(temp, JsonConvert.SerializeObject(rows, Settings));
                File.Move(temp, _path, true);
                _rows = rows.ToArray();
                _stamp = File.GetLastWriteTimeUtc(_path);
            }
        }

        /// <summary>Stores the properties Realm would: public, readable and writable, not [Ignored].</summary>
        sealed class StoredPropertiesResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                if (!property.Writable || member.GetCustomAttribute<IgnoredAttribute>() != null)
                    property.Ignored = true;
                return property;
            }
        }
    }
}
