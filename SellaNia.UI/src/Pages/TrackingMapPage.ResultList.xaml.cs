/*
 * Builds the row template for the ResultList view as a DataTemplate factory, so a fresh set of
 * controls is created for each cell. Each row is a card Frame holding a two-column grid, with a
 * 32x32 image on the left and a stacked title and detail on the right. All content comes from
 * bindings to the row item, and both card styles are read from the page's own Resources, so those
 * keys must exist there when the template builds a row.
 */
using SellaNia.UI.CustomControls;
using Xamarin.Forms;

namespace SellaNia.UI.Pages
{
    public partial class TrackingMapPage : ContentPage
    {
        /// <summary>
        /// Setups the result view cells.
        /// </summary>
        private void SetupResultViewCell()
        {
            ResultList.ItemTemplate = new DataTemplate(() =>
            {
                Image assetImage = new Image
                {
                    WidthRequest = 32,
                    HeightRequest = 32,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                // Binding paths are plain strings, so renaming a property on the item breaks the
                // binding without a compile error.
                assetImage.SetBinding(Image.SourceProperty, "AssetImage");

                Label titleLabel = new Label
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    TextColor=Color.Black,
                    VerticalOptions = LayoutOptions.End,
                    AutomationId = "ResultTitle"
                };
                // The title's text, size and visibility all follow the item, so each row can style
                // or hide its own title.
                titleLabel.SetBinding(Label.FormattedTextProperty, "TitleFormattedText");
                titleLabel.SetBinding(Label.FontSizeProperty, "TitleFontSize");
                titleLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowTitle");

                // Float division is required here: 117/255F is about 0.459, while integer 117/255
                // would be 0 and make the text black.
                LimitedLinesLabel detailLabel = new LimitedLinesLabel
                {
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor=new Color(117/255F, 117/255F, 121/255F),
                    VerticalOptions=LayoutOptions.Start,
                    AutomationId = "ResultDetail"
                };
                // The title stays in the default row 0 and the detail goes below it; with both
                // rows set to Auto, a label hidden by its Show binding takes no height.
                Grid.SetRow(detailLabel, 1);
                detailLabel.SetBinding(Label.FormattedTextProperty, "DetailFormattedText");
                detailLabel.SetBinding(Label.FontSizeProperty, "DetailsFontSize");
                detailLabel.SetBinding(VisualElement.IsVisibleProperty, "ShowDetail");

                Grid textGrid = new Grid
                {
                    RowSpacing = 0,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    RowDefinitions =
                    {
                        new RowDefinition {Height=new GridLength(1,GridUnitType.Auto)},
                        new RowDefinition {Height=new GridLength(1,GridUnitType.Auto)}
                    },
                    Children =
                    {
                        titleLabel,
                        detailLabel
                    }
                };
                // The auto-width column 0 fits the 32-pixel image, and column 1, left at its
                // default star width, gives the text all the space that remains.
                Grid.SetColumn(textGrid, 1);

                Frame resultFrame = new Frame
                {
                    Style = (Style)Resources["cardViewFrameStyle"],
                    Content = new Grid
                    {
                        Style = (Style)Resources["cardViewGridStyle"],
                        AutomationId = "Result",
                        ColumnDefinitions =
                        {
                            new ColumnDefinition {Width = new GridLength(1, GridUnitType.Auto)},
                            new ColumnDefinition()
                        },
                        Children =
                        {
                            assetImage,
                            textGrid
                        }
                    }
                };
                // The card frame becomes the cell's view.
                return new CustomHighlightViewCell
                {
                    View=resultFrame
                };
            });
        }
    }
}
