using Xamarin.Forms;

namespace ZENLANIX.Auth.XamarinForms.Pages
{
    /// <summary>
    /// The screen of SupportLoginViewModel, its binding context; colours come from its IAuthTheme, texts
    /// from its strings.
    /// </summary>
    public partial class SupportLoginPage : ContentPage
    {
        public SupportLoginPage()
        {
            InitializeComponent();
        }
    }
}
