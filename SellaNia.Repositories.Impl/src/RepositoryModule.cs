using System.Reflection;
using Autofac;
using SellaNia.Data;
using SellaNia.Data.Providers;
using SellaNia.Repositories.Impl.LocalDbObjects;
using SellaNia.Utils.LoggerBase;

namespace SellaNia.Repositories.Impl
{
    /// <summary>
    /// Registers every concrete class in this assembly against its interfaces, each as a single
    /// shared instance for the container's lifetime.
    /// </summary>
    public class RepositoryModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // Abstract classes are excluded because they cannot be constructed.
            builder.RegisterAssemblyTypes(ThisAssembly)
                .Where(x => x.GetTypeInfo().IsClass && !x.GetTypeInfo().IsAbstract)
                .AsImplementedInterfaces()
                .SingleInstance();


            // Registered by its own type because the repositories take it as a concrete
            // constructor parameter; it is also the online session of SellaNia.Repositories's repositories.
            builder.RegisterType<HttpClientProvider>().AsSelf().As<IOnlineSession>().SingleInstance();

            // SellaNia.Repositories's own repositories and what they take: the local store, the logger, and the API
            // objects, which send each call through the provider's current client.
            builder.RegisterType<LocalSettings>().AsSelf().SingleInstance();
            builder.RegisterType<AppLoggerProxy>().As<IAppLoggerProxy>().SingleInstance();
            builder.Register(c => { var provider = c.Resolve<HttpClientProvider>(); return CurrentClientApi<ISellaNiaApi>.For(() => provider.SellaNiaApiHttpClient); })
                .As<ISellaNiaApi>().SingleInstance();
            builder.Register(c => { var provider = c.Resolve<HttpClientProvider>(); return CurrentClientApi<IMapServiceApi>.For(() => provider.MapHttpClient); })
                .As<IMapServiceApi>().SingleInstance();
            builder.RegisterType<AssetRepository>().As<IAssetRepository>().SingleInstance();
            builder.RegisterType<BreadcrumbTrailWebRepo>().As<IBreadcrumbTrailWebRepo>().SingleInstance();
            builder.RegisterType<CcmWebRepository>().As<ICcmWebRepository>().SingleInstance();

        }
    }
}
