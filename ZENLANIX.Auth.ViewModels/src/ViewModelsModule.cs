/*
 * Registers four service implementations as singletons under every interface they implement, so
 * one DefaultAuthManager answers both IAuthManager and IAuthTriggers. It then scans
 * LoginViewModel's assembly and registers each public, non-abstract class in exactly that
 * namespace as itself, creating a new instance per resolve.
 */
using System.Linq;
using System.Reflection;
using Autofac;
using ZENLANIX.Auth.ViewModels.Services;
using ZENLANIX.Auth.ViewModels.Services.Impl;

namespace ZENLANIX.Auth.ViewModels
{
    public class ViewModelsModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<DefaultAuthManager>().SingleInstance().AsImplementedInterfaces();
            builder.RegisterType<DefaultAuthServices>().SingleInstance().AsImplementedInterfaces();
            builder.RegisterType<ValidationImpl>().SingleInstance().AsImplementedInterfaces();
            builder.RegisterType<UpdateSupportService>().SingleInstance().AsImplementedInterfaces();
            
            // Namespace equality excludes sub-namespaces such as Services.Impl, while public
            // classes like TermsViewModelNavArgs that share the namespace are registered too.
            builder.RegisterAssemblyTypes(typeof(LoginViewModel).Assembly)           
                .Where(x => !x.GetTypeInfo().IsAbstract && x.GetTypeInfo().IsPublic && x.GetTypeInfo().IsClass && x.Namespace == typeof(LoginViewModel).Namespace)
                .AsSelf()
                .InstancePerDependency();            
        }
    }
}
