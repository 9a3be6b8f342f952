/*
 * Registers every concrete class in this assembly under each interface it implements as a single
 * shared instance, so the repository is one object for the container's lifetime.
 */
using System.Linq;
using System.Reflection;
using Autofac;

namespace ZENLANIX.Auth.Repositories.Impl
{
    public class RepositoryModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            builder.RegisterAssemblyTypes(ThisAssembly).Where(x=>x.GetTypeInfo().IsClass && !x.GetTypeInfo().IsAbstract).AsImplementedInterfaces().SingleInstance();
        }
    }
}
