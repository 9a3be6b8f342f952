using Autofac;

using System.Reflection;

namespace SellaNia.UI
{
    public class UIModule : Autofac.Module
    {
        protected override void Load (ContainerBuilder builder)
        {
            base.Load (builder);

            // Every type whose namespace starts with SellaNia.UI.Pages is registered as itself,
            // and each resolve builds a new page, so no page instance is ever shared between
            // navigations.
            builder.RegisterAssemblyTypes (ThisAssembly)
                .Where (x => x.Namespace != null && x.Namespace.StartsWith ("SellaNia.UI.Pages"))
                .AsSelf ()
                .InstancePerDependency ();

            // One navigator per lifetime scope, exposed only through its interfaces, so resolving
            // the concrete type directly fails.
            builder.RegisterType (typeof (Services.ViewModelNavigatorImpl))
                   .AsImplementedInterfaces ()
                   .InstancePerLifetimeScope ();

            builder.RegisterType (typeof (Services.UIAlertServiceImpl))
                   .AsImplementedInterfaces ()
                   .InstancePerLifetimeScope ();
  
        }
    }
}
