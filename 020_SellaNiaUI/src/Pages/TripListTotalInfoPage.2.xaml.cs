using SellaNia.Utils;
using Xamarin.Forms;

namespace SellaNia.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripListTotalInfoPage : ContentPage
    {
    }
}
