using Xamarin.Forms;

namespace ZENLANIX.Auth.XamarinForms.Pages
{
    /// <summary>
    /// The screen of ChangePasswordViewModel, its binding context; colours come from its IAuthTheme, texts
    /// from its strings.
    /// </summary>
    public partial class ChangePasswordPage : ContentPage
    {
        public ChangePasswordPage()
        {
            InitializeComponent();
        }
    }
}
