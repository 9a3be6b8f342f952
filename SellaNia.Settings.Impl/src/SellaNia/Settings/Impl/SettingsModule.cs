/*
 * An Autofac module that registers the settings stack as singletons: the platform settings store
 * as ISettings, bound AppSettingsImpl and UserSettings instances under their interfaces, and the
 * wrapper and user-info services built on top of them.
 */
using Acr.Settings;
using Autofac;
using SellaNia.Settings.Impl.Base;

namespace SellaNia.Settings.Impl
{
    public class SettingsModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.Register(_ => CrossSettings.Current).As<ISettings>().SingleInstance();

            builder.Register(_ => CrossSettings.Current.Bind<AppSettingsImpl>()).AsImplementedInterfaces().SingleInstance();

            builder.Register(_ => CrossSettings.Current.Bind<UserSettings>()).AsImplementedInterfaces().SingleInstance();

            // Its ISettings constructor parameter is satisfied by the store registered above.
            builder.RegisterType<SettingsServiceImpl>().AsImplementedInterfaces().SingleInstance();

            builder.RegisterType<UserLocalInfoServiceImpl>().AsImplementedInterfaces().SingleInstance();
        }
    }
}
