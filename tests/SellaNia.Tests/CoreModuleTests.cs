using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Autofac;
using Autofac.Builder;
using Autofac.Core;
using ReactiveUI;
using SellaNia.Localization.Impl;
using SellaNia.Models;
using SellaNia.Repositories;
using SellaNia.Services;
using SellaNia.Services.MapData;
using SellaNia.Services.Navigation;
using SellaNia.Settings;
using SellaNia.Settings.Impl;
using SellaNia.Identity;
using SellaNia.Themes;
using SellaNia.UI;
using SellaNia.UI.Themes;
using SellaNia.UI.Themes.ThemeColors;
using SellaNia.Utils.Constants;
using SellaNia.ViewModels;
using Xunit;
using ZENLANIX.Auth;
using ZENLANIX.Auth.Settings;
using ZENLANIX.Auth.XamarinForms;
using ZentaTro.Services.Authentication.Models;
using MapType = Xamarin.Forms.GoogleMaps.MapType;

namespace SellaNia.Tests
{
    /// <summary>
    /// 008's view models, services and tasks in the program's container (010's PlatformModule), on
    /// the app's main thread.
    /// </summary>
    [Collection(TestDataDir.Collection)]
    public class CoreModuleTests
    {
        /// <summary>Item view models their parent screen creates with the item's data; the container never builds them.</summary>
        static readonly Type[] NewedByTheirParent = { typeof(AssetViewModel), typeof(PoiViewModel), typeof(ClusterViewModel), typeof(ClusterViewModelArgs) };

        [Fact]
        public Task EveryViewModelServiceAndTaskCoreModuleRegistersResolves() => MainThread.Run(async () =>
        {
            var container = Build();
            var failures = new List<string>();
            foreach (var registration in container.ComponentRegistry.Registrations
                         .Where(r => r.Activator.LimitType.Assembly == typeof(CoreModule).Assembly && !NewedByTheirParent.Contains(r.Activator.LimitType)))
            {
                // Every implementation of the service, so that a service registered twice
                // (App Center's real and empty ones) is built both ways.
                var service = registration.Services.OfType<TypedService>().First().ServiceType;
                try
                {
                    container.Resolve(typeof(IEnumerable<>).MakeGenericType(service));
                }
                catch (DependencyResolutionException e)
                {
                    failures.Add($"{registration.Activator.LimitType.Name}: {e.InnerException?.Message ?? e.Message} {e.GetBaseException().Message}");
                }
            }
            Assert.True(failures.Count == 0, string.Join("\n", failures));
            // Building it started the tasks and, through them, the auth repository, which chose
            // the first data center: MainActivity reads it before App exists.
            Assert.Equal("North America", container.Resolve<IDefaultSettings>().ActiveDataCenter?.Key);
            await Task.CompletedTask;
        });

        [Fact]
        public Task ReplayScreensSwitchTheMapTypeAndShowSpeedsInTheUsersUnits() => MainThread.Run(async () =>
        {
            var container = Build();
            var tripReplay = container.Resolve<TripReplayViewModel>();
            var breadcrumbPlay = container.Resolve<BreadcrumbTrailMapPlayViewModel>();

            tripReplay.SelectMapCommand.Execute("ROADMAP");
            breadcrumbPlay.SelectMapCommand.Execute("ROADMAP");
            Assert.Equal((MapType.Street, MapType.Street), (tripReplay.MapType, breadcrumbPlay.MapType));
            tripReplay.SelectMapCommand.Execute("HYBRID");
            Assert.Equal(MapType.Hybrid, tripReplay.MapType);

            // The speed labels of both pages, as the pages build their converters: 100 km/h.
            var settings = tripReplay.UserSettings;
            var value = new AssetSpeedValueConverter(tripReplay.Strings, settings);
            var unit = new AssetSpeedUnitConverter(tripReplay.Strings, settings);
            Assert.False(string.IsNullOrEmpty(tripReplay.Strings.MilePerHour));
            try
            {
                settings.IsMetric = false;
                Assert.Equal(("62", tripReplay.Strings.MilePerHour), (value.Convert(100, typeof(string), null, CultureInfo.InvariantCulture), unit.Convert(null, typeof(string), null, CultureInfo.InvariantCulture)));
                settings.IsMetric = true;
                Assert.Equal(("100", tripReplay.Strings.KilometerPerHour), (value.Convert(100, typeof(string), null, CultureInfo.InvariantCulture), unit.Convert(null, typeof(string), null, CultureInfo.InvariantCulture)));
            }
            finally
            {
                settings.IsMetric = true;
            }
            await Task.CompletedTask;
        });

        [Fact]
        public Task ASixthDeviceIsRefusedWithTheLimitMessage() => MainThread.Run(async () =>
        {
            var container = Build();
            var devices = container.Resolve<DevicesListViewModel>();
            devices.DevicesList = new System.Collections.ObjectModel.ObservableCollection<DeviceItemViewModel>(
                Enumerable.Range(0, 5).Select(_ => new DeviceItemViewModel(devices.Services)));

            await await ((ReactiveCommand<Unit, Task>)devices.AddDeviceCommand).Execute();

            var shown = ((RecordedUserDialogs)container.Resolve<IUserDialogs>()).Shown.Last();
            Assert.Equal(devices.Strings.DevicesLimitMsg, shown.Message);
        });

        /// <summary>
        /// The program's container, built from PlatformModule as FCApplication builds it, with the
        /// addresses App sets at start and a user signed in, as the screens are reached. Its start
        /// is a first one, with no environment or data center stored (other tests store their
        /// own), which the container's build picks as it starts the tasks. A test may register its
        /// own recorders last, in place of the program's.
        /// </summary>
        internal static IContainer Build(Action<ContainerBuilder> alsoRegister = null, bool signIn = true)
        {
            TestDataDir.Ensure();
            var stored = Acr.Settings.CrossSettings.Current.Bind<ZENLANIX.Auth.Settings.Impl.DefaultSettings>();
            stored.EnvironmentDescription = null;
            stored.ActiveDataCenter = null;
            if (!signIn)
            {
                // Nobody has signed in on this phone yet.
                var user = Acr.Settings.CrossSettings.Current.Bind<UserSettings>();
                (user.Email, user.AppModel) = (null, null);
            }
            var builder = new ContainerBuilder();
            builder.RegisterModule<SellaNia.Droid.PlatformModule>();
            alsoRegister?.Invoke(builder);
            var container = builder.Build();
            SetAddressesAsAppDoes(container);
            // In the foreground, as App.OnStart leaves it: a program that a test started and
            // closed stored the background.
            container.Resolve<SellaNia.Settings.IAppSettings>().IsAppInBackground = false;
            if (signIn)
                container.Resolve<IUser>().SignIn("omar@northwind.test", new ApplicationModel { ApplicationId = AppConstants.SellaNiaAppId, ClientId = "10021" },
                new SellaNia.Settings.AuthenticationModel { Email = "omar@northwind.test", FirstName = "Omar" }, false, false);
            return container;
        }

        /// <summary>
        /// As App does at start: the data API, the map service and the auth API at the active
        /// data center.
        /// </summary>
        internal static void SetAddressesAsAppDoes(IContainer container)
        {
            var defaults = container.Resolve<IDefaultSettings>();
            var settings = container.Resolve<IAppSettings>();
            settings.Environment = defaults.EnvironmentDescription;
            settings.ApiBaseUrl = settings.MapApiBaseUrl = settings.AuthenticationApiBaseUrl = defaults.ActiveDataCenter?.Value;
        }

        /// <summary>
        /// Answers every call with an empty value: a finished task, an observable that never
        /// emits, or the type's default.
        /// </summary>
        public class EmptyAnswers : DispatchProxy
        {
            protected override object Invoke(MethodInfo method, object[] args)
            {
                var type = method.ReturnType;
                if (type == typeof(Task))
                    return Task.CompletedTask;
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
                    return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(type.GenericTypeArguments).Invoke(null, new[] { Default(type.GenericTypeArguments[0]) });
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IObservable<>))
                    return typeof(Observable).GetMethods().First(m => m.Name == nameof(Observable.Never) && m.GetParameters().Length == 0).MakeGenericMethod(type.GenericTypeArguments).Invoke(null, null);
                return Default(type);
            }

            static object Default(Type type) => type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
        }
    }
}
