using System.Reflection;
using Autofac;

namespace SellaNia.Localization.Impl
{
    public class LocalizationModule : Autofac.Module
    {
        /// <summary>
        /// Registration order does not matter here, since each registration is resolved lazily.
        /// </summary>
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // The base name joins this class's namespace with ".Resources.SellaNiaStrings", for
            // example "SellaNia.Localization.Impl.Resources.SellaNiaStrings", and has to equal the
            // embedded resource's manifest name in the same assembly, or no text will load. Moving
            // SellaNiaStrings to another namespace changes this name too.
            builder
                .Register(_ => new SellaNiaResourceLocalizationImpl($"{typeof(SellaNiaStrings).Namespace}.Resources.SellaNiaStrings", typeof(SellaNiaStrings).GetTypeInfo().Assembly))
                .As<ISellaNiaLocalization>()
                .SingleInstance();

            // AsImplementedInterfaces exposes the holder only through its interfaces such as
            // ISellaNiaStrings, not as the concrete class, and SingleInstance keeps one shared
            // copy for the container's lifetime.
            builder
                .RegisterType<SellaNiaStrings>()
                .AsImplementedInterfaces()
                .SingleInstance();
        }
    }
}
