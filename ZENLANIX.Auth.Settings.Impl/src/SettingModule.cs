/*
 * Registers the settings pieces with Autofac, each as a single shared instance: the platform
 * ISettings, a bound DefaultSettings, the locking settings service, and DefaultLocalSettings.
 */
namespace ZENLANIX.Auth.Settings.Impl
{
    using Acr.Settings;
    using Autofac;

    public class SettingModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            builder.Register(_ => CrossSettings.Current).As<ISettings>().SingleInstance();
            // IDefaultSettings resolves to the object bound by CrossSettings, not one built by the
            // container.
            builder.Register(_ => CrossSettings.Current.Bind<DefaultSettings>()).AsImplementedInterfaces()
                .SingleInstance();
            builder.RegisterType<SettingsServiceImpl>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<DefaultLocalSettings>().AsImplementedInterfaces().SingleInstance();
        }
    }
}
