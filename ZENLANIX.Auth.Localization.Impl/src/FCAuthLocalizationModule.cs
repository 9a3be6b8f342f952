/*
 * Registers the localization lookup and the strings holder with Autofac, each as one instance per
 * container.
 */
using System.Reflection;
using Autofac;

namespace ZENLANIX.Auth.Localization.Impl
{
    public class FCAuthLocalizationModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // Base name is FCAuthStrings' namespace plus ".Resources.FCAuthStrings", searched in
            // FCAuthStrings' own assembly, so moving that class changes both.
            builder.Register(_ => new FCAuthResourceLocalizationImpl(typeof(FCAuthStrings).Namespace + ".Resources.FCAuthStrings", typeof(FCAuthStrings).GetTypeInfo().Assembly))
                   .As<IFCAuthLocalization>()
                   .SingleInstance();

            builder.RegisterType<FCAuthStrings>()
                   .AsImplementedInterfaces()
                   .SingleInstance();
        }
    }
}
