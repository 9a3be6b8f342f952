using Autofac;
using Mj.AppStoreLink;
using Plugin.DeviceInfo;
using RENTELIO.Secrets;
using ZENLANIX.Auth.Localization.Impl;
using ZENLANIX.Auth.Repositories.Impl;
using ZENLANIX.Auth.Settings.Impl;
using ZENLANIX.Auth.ViewModels;

namespace ZENLANIX.Auth.XamarinForms
{
    /// <summary>
    /// Registers the sign-in side: its view models, repository, settings and strings, the device
    /// services it shares with the app, and the task that loads the strings at start-up. The
    /// navigator and pages come from AuthFormsNavigationModule.
    /// </summary>
    public class AuthModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterModule<ViewModelsModule>();
            builder.RegisterModule<RepositoryModule>();
            builder.RegisterModule<SettingModule>();
            builder.RegisterModule<FCAuthLocalizationModule>();

            builder.Register(_ => SecretService.SecretManager).As<ISecretManager>().SingleInstance();
            builder.Register(_ => CrossDevice.Network).As<INetwork>().SingleInstance();
            builder.Register(_ => CrossDevice.App).As<IApp>().SingleInstance();
            builder.RegisterType<AppStoreLink>().As<IAppStoreLink>().SingleInstance();

            // Started when the container is built, so the strings are loaded before any screen.
            builder.RegisterType<FCAuthLocalizationDefaultTask>().As<IStartable>().SingleInstance();
        }
    }
}
