/*
 * Stack layout that turns a caller-supplied stream into PinImageSource and binds itself as
 * context, so its markup can show that image.
 */
using System.IO;
using Xamarin.Forms;

namespace SellaNia.UI.Controllers
{
    public partial class BindingPinView : StackLayout
    {
        public ImageSource PinImageSource { get; set; }

        public BindingPinView(Stream imageStream)
        {
            InitializeComponent();

            PinImageSource = ImageSource.FromStream(() => imageStream);

            BindingContext = this;
        }
    }
}
