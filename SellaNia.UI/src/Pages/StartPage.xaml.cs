/*
 * Xamarin.Forms content page whose constructor just loads its layout from XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SellaNia.UI.Pages
{
    public partial class StartPage : ContentPage
    {
		public StartPage()
        {
			InitializeComponent();
        }
    }
}
