/*
 * A Json.NET contract resolver that hides chosen properties per declaring type: callers register
 * names through IgnoreProperty, and CreateProperty checks that map as each property contract is
 * built. Register names before the first serialization, because DefaultContractResolver caches the
 * contracts it builds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Serialization;
using System.Reflection;

namespace ZentaTro.Security.Token.Models
{
    public class PropertyIgnoreSerializerContractResolver : DefaultContractResolver
    {
        private readonly Dictionary<Type, HashSet<string>> _ignores;

        public PropertyIgnoreSerializerContractResolver()
        {
            _ignores = new Dictionary<Type, HashSet<string>>();
        }

        /// <summary>
        /// Explicitly ignore the given property(s) for the given type
        /// </summary>
        /// <param name="jsonPropertyNames">one or more properties to ignore.</param>
        public void IgnoreProperty(Type type, params string[] jsonPropertyNames)
        {
            // Repeated calls for the same type add to its existing set, and duplicate names are
            // stored once.
            if (!_ignores.ContainsKey(type))
                _ignores[type] = new HashSet<string>();

            foreach (var prop in jsonPropertyNames)
                _ignores[type].Add(prop);
        }

        protected override JsonProperty CreateProperty(MemberInfo member, Newtonsoft.Json.MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);

            // Matches on the JSON name and the exact declaring type, so a member inherited from a
            // base class is found only under that base class.
            if (IsIgnored(property.DeclaringType, property.PropertyName))
                property.ShouldSerialize = i => { return false; };

            return property;
        }

        private bool IsIgnored(Type type, string jsonPropertyName)
        {
            if (!_ignores.ContainsKey(type))
                return false;

            return _ignores[type].Contains(jsonPropertyName);
        }
    }
}
