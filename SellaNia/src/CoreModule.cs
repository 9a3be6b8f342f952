/*
 * Registers the app's types with an Autofac container builder, grouped by namespace prefix with a
 * lifetime chosen for each group. View models get a new instance on each resolve, except
 * TrackingMapViewModel, which is shared. Task types are created each time they are resolved and
 * are also activated when the container is built. ViewTasks, Services and StateServices types are
 * singletons exposed through their interfaces. Platform plugin objects such as permissions,
 * geolocator, messaging and dialogs come in through factory lambdas, each wrapped as a single
 * instance.
 */
using System.Linq;
using System.Reflection;
using Autofac;
using SellaNia.Services;
using SellaNia.Services.Impl;
using SellaNia.Services.MapData.Services.Impl;
using SellaNia.StateServices;
using SellaNia.Tasks;
using SellaNia.Utils.UtilsHelpers;
using SellaNia.ViewModels;
using SellaNia.ViewTasks.Impl;
using GooglemapsClustering.Clustering.Data.Repository;
using Plugin.Geolocator;
using Plugin.Messaging;
using Plugin.Permissions;

namespace SellaNia
{
    public class CoreModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // Every type under SellaNia.ViewModels, including child namespaces, is registered as
            // its own concrete type. Except keeps TrackingMapViewModel out so that its
            // registration below is its only one.
            builder.
                RegisterAssemblyTypes(ThisAssembly).
                Where(x => x.Namespace?.StartsWith("SellaNia.ViewModels") == true).
                Except<TrackingMapViewModel>().
                AsSelf().
                InstancePerDependency();

            // A single shared instance, so every consumer resolving TrackingMapViewModel sees the
            // same state.
            builder.RegisterType<TrackingMapViewModel>().AsSelf().SingleInstance();

            // AutoActivate builds one instance of each type when the container is built, even if
            // nothing resolves it, and each later resolve still creates a new one.
            builder.
                RegisterAssemblyTypes(ThisAssembly).
                Where(x => x.Namespace?.StartsWith("SellaNia.Tasks") == true).
                AutoActivate().
                AsImplementedInterfaces().
                InstancePerDependency();

            // DriverContactTaskImpl, for example, is resolved here as the one shared
            // IDriverContactTask.
            builder.
                RegisterAssemblyTypes(ThisAssembly).
                Where(x => x.Namespace?.StartsWith("SellaNia.ViewTasks.Impl") == true).
                AsImplementedInterfaces().
                SingleInstance();

            // StartsWith also matches child namespaces such as SellaNia.Services.Impl, so all of
            // them become singletons.
            builder.
                RegisterAssemblyTypes(ThisAssembly).
                Where(x => x.Namespace?.StartsWith("SellaNia.Services") == true).
                AsImplementedInterfaces().
                SingleInstance();

            builder.
                RegisterAssemblyTypes(ThisAssembly).
                Where(x => x.Namespace?.StartsWith("SellaNia.StateServices") == true).
                AsImplementedInterfaces().
                SingleInstance();

            builder.RegisterType<SyncAuthService>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<MapItemCache>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<MapClusterService>().As<IMapClusterService>().SingleInstance();
            // AutoActivate creates this service as soon as the container is built rather than on
            // first use.
            builder.RegisterType<Services.AppCenter.Impl.AppCenterServices>().As<Services.AppCenter.IAppCenter>().AutoActivate().SingleInstance();

            // The lambda runs once because of SingleInstance, so the plugin's current object is
            // captured a single time.
            builder.Register(_ => CrossPermissions.Current).As<Plugin.Permissions.Abstractions.IPermissions>().SingleInstance();


            builder.RegisterType<GeolocatorService>().AsImplementedInterfaces().SingleInstance();
            builder.Register(_ => CrossGeolocator.Current).As<Plugin.Geolocator.Abstractions.IGeolocator>().SingleInstance();

            builder.RegisterType<CoreServicesImpl>().AsImplementedInterfaces().SingleInstance();
            builder.Register(_ => CrossMessaging.Current).As<IMessaging>().SingleInstance();
            builder.Register(_ => Acr.UserDialogs.UserDialogs.Instance).As<Acr.UserDialogs.IUserDialogs>().SingleInstance();

            // Registered AsSelf because consumers such as DriverContactTaskImpl take the concrete
            // AppDialogServices type.
            builder.RegisterType<Utils.UtilsHelpers.AppDialogServices>().AsSelf().SingleInstance();
            builder.RegisterType<ZENLANIX.Auth.ViewModels.Services.Impl.UpdateSupportService>().AsImplementedInterfaces().SingleInstance();
        }

    }
}
