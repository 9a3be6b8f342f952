using Xamarin.Forms;

namespace ZENLANIX.Auth.XamarinForms.Pages
{
    /// <summary>
    /// The screen of TermsViewModel, its binding context; colours come from its IAuthTheme, texts
    /// from its strings.
    /// </summary>
    public partial class TermsPage : ContentPage
    {
        public TermsPage()
        {
            InitializeComponent();
        }
    }
}
