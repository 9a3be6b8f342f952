/*
 * This page derives straight from Xamarin.Forms.ContentPage, so it activates and deactivates its
 * DashboardViewModel itself. When the binding context changes, it caches the view model and
 * subscribes to three web view events. Navigation start hides the activity indicator. Completion
 * sets the background by whether the content loaded. Errors show a redirect error, throttled to at
 * most one per second.
 */
using System;
using SellaNia.ViewModels;
using SellaNia.ViewModels.Infrastructure;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SellaNia.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardPage : Xamarin.Forms.ContentPage
    {
        private DashboardViewModel _viewModel;
        private bool _didLoadEntireContent { get; set; }
        /// <summary>
        /// MinValue means no redirect error has been shown yet.
        /// </summary>
        private DateTime _lastRedirectErrorDate { get; set; } = DateTime.MinValue;

        public DashboardPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            (BindingContext as DashboardViewModel)?.OnActivated();
        }

        protected override void OnDisappearing()
        {
            (BindingContext as DashboardViewModel)?.OnDeactivated();
            // Deactivation runs before the base call, the reverse of the order used when
            // appearing.
            base.OnDisappearing();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            _viewModel = BindingContext as DashboardViewModel;
            DashboardWebView.OnNavigationError += this.OnWebViewError;
            DashboardWebView.OnNavigationStarted += this.OnWebViewStarted;
            DashboardWebView.OnNavigationCompleted += this.OnWebViewCompleted;
        }

        private void OnWebViewCompleted(object sender, bool e)
        {
            // e tells whether the whole content loaded; it picks the background colour.
            _didLoadEntireContent = e;
            updateViewBackground(_didLoadEntireContent);
        }

        private void OnWebViewStarted(object sender, Views.WebViewHandlerDelegate e)
        {
            activityIndicator.IsVisible = false;
        }

        private void OnWebViewError(object sender, int e)
        {
            // The first error is always shown. After that, an error at t+0.5s is ignored because
            // t+1s is not yet past, while one at t+1.2s is shown.
            if (_lastRedirectErrorDate.CompareTo(DateTime.MinValue) == 0 || _lastRedirectErrorDate.AddSeconds(1).CompareTo(DateTime.Now) < 0)
            {
                _viewModel.ShowRedirectError();
                _lastRedirectErrorDate = DateTime.Now;
                // A shown error resets the background to white, as for an unloaded page.
                updateViewBackground(false);
            }
        }

        private void updateViewBackground(bool loaded)
        {
            if (loaded)
            {
                // Light grey when loaded, white otherwise.
                BackgroundColor = Color.FromHex("#fafafa");
            }
            else
            {
                BackgroundColor = Color.White;
            }
        }
    }
}
