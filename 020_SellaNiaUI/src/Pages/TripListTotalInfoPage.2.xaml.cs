using SellaNia.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace SellaNia.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripListTotalInfoPage : ContentPage
    {
    }
}
