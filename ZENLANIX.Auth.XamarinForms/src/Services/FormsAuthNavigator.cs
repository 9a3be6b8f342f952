using System.ComponentModel;
using System.Threading.Tasks;
using Autofac;
using Xamarin.Forms;

namespace ZENLANIX.Auth.XamarinForms.Services
{
    /// <summary>
    /// Shows the sign-in screens in the Forms application: a new root replaces the main page with a
    /// navigation page, and push and pop work on the navigation page on screen, which is the
    /// detail of the app's master-detail page once the app is showing.
    /// </summary>
    public class FormsAuthNavigator : BaseNavigator, IFCAuthNavigator
    {
        private readonly IAuthTheme theme;

        public FormsAuthNavigator(ILifetimeScope scope, IAuthTheme theme) : base(scope)
        {
            this.theme = theme;
        }

        public void SetRoot<TViewModel>(object args = null) where TViewModel : INotifyPropertyChanged
        {
            Application.Current.MainPage = new NavigationPage((Page)ResolvePage<TViewModel>(args))
            {
                BarBackgroundColor = Color.FromHex(theme.NavigationBarBackground),
                BarTextColor = Color.FromHex(theme.NavBarTitle)
            };
        }

        public Task Push<TViewModel>(object args = null, bool animated = true) where TViewModel : INotifyPropertyChanged
        {
            return CurrentNavigation.PushAsync((Page)ResolvePage<TViewModel>(args), animated);
        }

        /// <summary>
        /// Pops the page on top, whichever view model is passed.
        /// </summary>
        public Task Pop(INotifyPropertyChanged viewModel = null, bool animated = true)
        {
            return CurrentNavigation.PopAsync(animated);
        }

        private static INavigation CurrentNavigation =>
            Application.Current.MainPage is FlyoutPage masterDetailPage
                ? masterDetailPage.Detail.Navigation
                : Application.Current.MainPage.Navigation;
    }
}
