using SellaNia.UI.Themes.ThemeConstants;
using SellaNia.ViewModels;
using System;
using System.IO;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SellaNia.UI.Pages
{
    /// <summary>
    /// Privacy policy page.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivacyPolicyPage : ContentPage
    {
        private const string PrivacyPolicyVersion = "2"; // update when privacy policy file is updated
        private PrivacyPolicyViewModel _viewModel;

        public PrivacyPolicyPage()
        {
            this.InitializeComponent();
        }

        string GetPrivacyPolicyUrl()
        {
            // Only this theme has a bundled policy file.
            if (this._viewModel.GetCurrentTheme() is BelreZoConstTheme) //use the locally stored privacy policy
            {
                return "PrivacyPolicyFiles/PrivacyPolicy_Brirenix_v2/" + "Website_Privacy_Statement_v2" + ".htm";
            }

            //others do not have a local stashed file
            return String.Empty;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            _viewModel = this.BindingContext as PrivacyPolicyViewModel;
            // Removing before adding keeps exactly one Navigating handler when the binding context
            // changes more than once; otherwise each change would add another and mail links would
            // open repeatedly.
            this.PrivacyPolicyWebView.Navigating -= OnNavigating;
            this.PrivacyPolicyWebView.Navigating += OnNavigating;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // For themes other than BelreZoConstTheme the relative path is empty, so the source
            // is the view model's RootPath alone.
            var privacyPolicyWebViewSource = new UrlWebViewSource { Url = Path.Combine(_viewModel.RootPath, this.GetPrivacyPolicyUrl()) };
            this.PrivacyPolicyWebView.Source = privacyPolicyWebViewSource;
        }

        void OnNavigating(object sender, WebNavigatingEventArgs e)
        {
            if (e.Url.StartsWith("mailto:"))// if it's an email
            {
                Device.OpenUri(new Uri(e.Url));
                // Cancelling stops the web view from trying to load the mailto link itself after
                // the mail client has been handed the address.
                e.Cancel = true;
            }
        }
    }
}
