using System.Reflection;
using Acr.Localization;

namespace SellaNia.Localization.Impl
{
    /// <summary>
    /// Only adds the app's localization interface to the resource-based implementation, so callers
    /// can ask the container for ISellaNiaLocalization.
    /// </summary>
    public class SellaNiaResourceLocalizationImpl : ResourceLocalizationImpl, ISellaNiaLocalization
    {
        public SellaNiaResourceLocalizationImpl(string baseName, Assembly assembly) : base(baseName, assembly)
        {
        }
    }
}
