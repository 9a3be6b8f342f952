using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Autofac;
using Xamarin.Forms;
using ZENLANIX.Auth.ViewModels.Infrastructure;
using ZENLANIX.Auth.XamarinForms.Pages;

namespace ZENLANIX.Auth.XamarinForms.Services
{
    /// <summary>
    /// Builds the page of a sign-in view model; the derived navigators decide where it is shown.
    /// Resolves nothing until a page is asked for, so it can be built with the container, before
    /// Forms.Init.
    /// </summary>
    public abstract class BaseNavigator
    {
        /// <summary>
        /// The page of each screen; a view model's screen is its type name without "ViewModel".
        /// </summary>
        private static readonly Dictionary<Views, Type> PageTypes = new Dictionary<Views, Type>
        {
            { Views.Login, typeof(LoginPage) },
            { Views.ForgotPassword, typeof(ForgotPasswordPage) },
            { Views.ChangePassword, typeof(ChangePasswordPage) },
            { Views.Terms, typeof(TermsPage) },
            { Views.SupportLogin, typeof(SupportLoginPage) }
        };

        protected readonly ILifetimeScope scope;

        protected BaseNavigator(ILifetimeScope scope)
        {
            this.scope = scope;
        }

        /// <summary>
        /// Resolves the view model, hands args to its Init(args) when args are given, and returns
        /// its page bound to it. The page activates the view model while it is on screen.
        /// </summary>
        public object ResolvePage<TViewModel>(object args = null) where TViewModel : INotifyPropertyChanged
        {
            var viewModel = scope.Resolve<TViewModel>();

            if (args != null)
            {
                // Every view model declares one Init taking its navigation args.
                var init = typeof(TViewModel).GetMethods()
                    .Single(x => x.Name == "Init" && x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(args));
                init.Invoke(viewModel, new[] { args });
            }

            var view = (Views)Enum.Parse(typeof(Views), typeof(TViewModel).Name.Replace("ViewModel", string.Empty));
            var page = (Page)scope.Resolve(PageTypes[view]);
            page.BindingContext = viewModel;

            if (viewModel is IViewModel activatable)
            {
                page.Appearing += (sender, e) => activatable.OnActivated();
                page.Disappearing += (sender, e) => activatable.OnDeactivated();
            }

            return page;
        }
    }
}
