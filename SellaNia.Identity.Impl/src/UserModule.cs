/*
 * Autofac module that registers each public, non-abstract class in its own assembly and namespace
 * as one shared instance under every interface that class implements.
 */
using System.Reflection;
using Autofac;

namespace SellaNia.Identity.Impl
{
    public class UserModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            var nameSpace = this.GetType().Namespace;
            builder.RegisterAssemblyTypes(ThisAssembly)
                .Where(x => x.Namespace.Equals(nameSpace) && x.GetTypeInfo().IsPublic && x.GetTypeInfo().IsClass && !x.GetTypeInfo().IsAbstract)
                .AsImplementedInterfaces()
                .SingleInstance(); //This is singleton.
        }
    }
}
