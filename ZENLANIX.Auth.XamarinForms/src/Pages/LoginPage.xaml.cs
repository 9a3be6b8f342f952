using Xamarin.Forms;

namespace ZENLANIX.Auth.XamarinForms.Pages
{
    /// <summary>
    /// The screen of LoginViewModel, its binding context; colours come from its IAuthTheme, texts
    /// from its strings.
    /// </summary>
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
        }
    }
}
