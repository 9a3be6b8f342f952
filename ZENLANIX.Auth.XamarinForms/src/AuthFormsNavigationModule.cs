using Autofac;
using ZENLANIX.Auth.XamarinForms.Pages;
using ZENLANIX.Auth.XamarinForms.Services;

namespace ZENLANIX.Auth.XamarinForms
{
    /// <summary>
    /// Registers the Xamarin.Forms navigator of the sign-in screens and their pages, a new page per
    /// resolve.
    /// </summary>
    public class AuthFormsNavigationModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            builder.RegisterType<FormsAuthNavigator>().As<IFCAuthNavigator>().SingleInstance();

            builder.RegisterAssemblyTypes(ThisAssembly)
                .Where(x => x.Namespace == typeof(LoginPage).Namespace && !x.IsAbstract)
                .AsSelf()
                .InstancePerDependency();
        }
    }
}
