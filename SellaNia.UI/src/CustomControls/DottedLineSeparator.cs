/*
 * Fills a Grid one unit high with 45 equal star-width columns. Each column holds a centered 1 by 1
 * black BoxView, so the row renders as evenly spaced dots across the available width.
 */
using Xamarin.Forms;

namespace SellaNia.UI.CustomControls
{
	class DottedLineSeparator : Grid
	{
		public DottedLineSeparator()
		{
			VerticalOptions = LayoutOptions.FillAndExpand;

			RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });

			for (int i = 0; i < 45; i++)
			{
				ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
			}

			for (int i = 0; i < 45; i++)
			{
				var boxView = new BoxView
				{
					Color = Color.Black,
					HorizontalOptions = LayoutOptions.Center,
					HeightRequest = 1,
					WidthRequest = 1
				};
				Children.Add(boxView);
				Grid.SetColumn(boxView, i);
			}
		}
	}
}
