/*
 * A TableView with a bindable group header colour, white by default and bound two-way, which is
 * read and written through the GroupHeaderColor wrapper property.
 */
using Xamarin.Forms;

namespace SellaNia.UI.CustomControls
{
    public class ColoredTableView : TableView
    {
        public static BindableProperty GroupHeaderColorProperty = BindableProperty.Create("GroupHeaderColor", typeof(Color), typeof(ColoredTableView), Color.White, BindingMode.TwoWay, null, null);

        public Color GroupHeaderColor
        {
            get => (Color)GetValue(GroupHeaderColorProperty);
            set => SetValue(GroupHeaderColorProperty, value);
        }
    }
}
