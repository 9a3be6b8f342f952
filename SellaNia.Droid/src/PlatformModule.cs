/*
 * Autofac module for the Android app. It first pulls in the shared core, repository, UI,
 * localization, settings, map data, user and auth modules, then registers one brand colour theme
 * and the Android implementations of platform services. Each type here is registered as a single
 * instance under every interface it implements, so all resolvers share one object per type.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Autofac;
using ZENLANIX.Auth.Droid.Services;
using ZENLANIX.Auth.Settings;
using ZENLANIX.Auth.XamarinForms;
using SellaNia.Localization.Impl;
using SellaNia.Repositories.Impl;
using SellaNia.Services;
using SellaNia.Services.MapData.FcPolling;
using SellaNia.Settings.Impl;
using SellaNia.UI;
using SellaNia.UI.Themes;
using SellaNia.UI.Themes.ThemeColors;
using SellaNia.Utils.Constants;

namespace SellaNia.Droid
{
    public class PlatformModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // Shared modules come first; in Autofac the last registration of a service is the
            // default, so the platform types below win over any same-interface registrations made
            // here.
            builder.RegisterModule<CoreModule>();
            builder.RegisterModule<RepositoryModule>();
            builder.RegisterModule<UIModule>();
            builder.RegisterModule<LocalizationModule>();
            builder.RegisterModule<SettingsModule>();
            builder.RegisterModule<MapDataModule>();
            builder.RegisterModule<SellaNia.Identity.Impl.UserModule>();
            builder.RegisterModule<AuthModule>();
            builder.RegisterModule<AuthFormsNavigationModule>();

            // Exactly one brand colour theme is registered, chosen at build time by
            // AppConstants.ThemeT; FCExpress has SellaNia's, as App.ApplyCustomerTheme gives it. A
            // value with no matching case registers none, so anything resolving that theme would fail.
            switch (AppConstants.ThemeT)
            {
                case ThemeType.QuarovelVisioner:
                    builder.RegisterType<DALDEDEXConstTheme>().AsImplementedInterfaces().SingleInstance();
                    break;

                // This case falls through, so RalvadexFleetPanoroma also gets the SellaNia theme.
                case ThemeType.RalvadexFleetPanoroma:
                case ThemeType.FCExpress:
                    builder.RegisterType<SellaNiaConstTheme>().AsImplementedInterfaces().SingleInstance();
                    break;

                case ThemeType.MelvirixFleetIQ:
                    builder.RegisterType<MelvirixFleetIQConstTheme>().AsImplementedInterfaces().SingleInstance();
                    break;
            }

            // These registrations are made for every build, whatever the brand switch chose.
            builder.RegisterType<SellaNiaAuthTheme>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<FCTheme>().AsImplementedInterfaces().SingleInstance();
            // Binds this project's implementations, for example BaseUrlImpl to IBaseUrl and
            // CloseApplicationImpl to ICloseApplication.
            builder.RegisterType<ImageServiceImpl>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<BaseUrlImpl>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<CloseApplicationImpl>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<AppStateServiceImpl>().AsImplementedInterfaces().SingleInstance();
        }
    }
}
