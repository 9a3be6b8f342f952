/*
 * Exposes Acr's ResourceLocalizationImpl as IFCAuthLocalization, passing base name and assembly
 * unchanged to the base constructor.
 */
using System.Reflection;
using Acr.Localization;

namespace ZENLANIX.Auth.Localization.Impl
{
    public class FCAuthResourceLocalizationImpl : ResourceLocalizationImpl, IFCAuthLocalization
    {
        public FCAuthResourceLocalizationImpl(string baseName, Assembly assembly) : base(baseName, assembly)
        {

        }
    }
}
