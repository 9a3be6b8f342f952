using Xamarin.Forms;

namespace ZENLANIX.Auth.XamarinForms.Pages
{
    /// <summary>
    /// The screen of ForgotPasswordViewModel, its binding context; colours come from its IAuthTheme, texts
    /// from its strings.
    /// </summary>
    public partial class ForgotPasswordPage : ContentPage
    {
        public ForgotPasswordPage()
        {
            InitializeComponent();
        }
    }
}
