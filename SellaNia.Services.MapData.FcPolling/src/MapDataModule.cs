/*
 * Registers FcPollingMapDataProviderImpl with Autofac as one shared instance under all its
 * implemented interfaces.
 */
using Autofac;

namespace SellaNia.Services.MapData.FcPolling
{
    public class MapDataModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            builder.RegisterType<FcPollingMapDataProviderImpl>().AsImplementedInterfaces().SingleInstance();
        }
    }
}
