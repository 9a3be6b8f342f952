using System.Reflection;
using Autofac;
using SellaNia.Repositories.Impl.LocalDbObjects;

namespace SellaNia.Repositories.Impl
{
    /// <summary>
    /// Registers every concrete class in this assembly against its interfaces, each as a single
    /// shared instance for the container's lifetime.
    /// </summary>
    public class RepositoryModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // Abstract classes are excluded because they cannot be constructed.
            builder.RegisterAssemblyTypes(ThisAssembly)
                .Where(x => x.GetTypeInfo().IsClass && !x.GetTypeInfo().IsAbstract)
                .AsImplementedInterfaces()
                .SingleInstance();


            // Registered by its own type because the repositories take it as a concrete
            // constructor parameter.
            builder.RegisterType<HttpClientProvider>().AsSelf().SingleInstance();

        }
    }
}
