// Stand-in for Acr.Localization: fills the string properties of an object from a part's .resx
// resources, through .NET's ResourceManager.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Resources;

namespace Acr.Localization
{
    public interface ILocalization
    {
        /// <summary>
        /// Sets each public writable string property of <paramref name="target"/> to the resource
        /// named prefix + property name, in <paramref name="culture"/> (the current UI culture when
        /// null). With <paramref name="errorOnMissingKeys"/> a property without a resource throws.
        /// </summary>
        void Bind(object target, string prefix = null, CultureInfo culture = null, bool errorOnMissingKeys = true);
    }

    public class ResourceLocalizationImpl : ILocalization
    {
        readonly ResourceManager _resources;

        public ResourceLocalizationImpl(string baseName, Assembly assembly)
        {
            _resources = new ResourceManager(baseName, assembly);
        }

        public void Bind(object target, string prefix = null, CultureInfo culture = null, bool errorOnMissingKeys = true)
        {
            var missing = new List<string>();
            var properties = target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(x => x.PropertyType == typeof(string) && x.CanWrite && x.GetIndexParameters().Length == 0);

            foreach (var property in properties)
            {
                var key = prefix + property.Name;
                var value = _resources.GetString(key, culture ?? CultureInfo.CurrentUICulture);
                if (value == null)
                    missing.Add(key);
                else
                    property.SetValue(target, value);
            }

            if (errorOnMissingKeys && missing.Count > 0)
                throw new KeyNotFoundException("No resource for: " + string.Join(", ", missing));
        }
    }
}
