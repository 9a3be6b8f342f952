/*
 * Builds the sensor section of the tracking map page and hides the cluster total when a list's
 * first item scrolls away. SetupUISensors rebuilds SensorsGrid from a sensor list: a header row,
 * then one row per sensor that has a value. Only the first three sensor rows are shown; the rows
 * and views for the rest are kept in _rowDefinitions and _sensorViews. ToggleSensorInfo later adds
 * or removes those kept rows and views, so it relies on SetupUISensors having filled both lists
 * first. Handle_ItemDisappearing runs apart from this, on iOS only, against the selected cluster's
 * view model.
 */
using System.Collections.Generic;
using System.Linq;
using SellaNia.Data.DataObjects;
using SellaNia.UI.CustomControls;
using SellaNia.ViewModels;
using SellaNia.Utils.UtilsHelpers;
using Xamarin.Forms;

namespace SellaNia.UI.Pages
{
    public partial class TrackingMapPage
    {
        /// <summary>
        /// Runs when a ListView item leaves the screen. If the list holds AssetPoiItemViewModel
        /// items and the leaving item is the list's first one, the selected cluster's total number
        /// is hidden.
        /// </summary>
        private void Handle_ItemDisappearing(object sender, ItemVisibilityEventArgs e)
        {
            // Other platforms do nothing here.
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Lists bound to any other item type are ignored.
                if ((sender as ListView)?.ItemsSource as IEnumerable<AssetPoiItemViewModel> != null)
                {
                    var currentAssets = ((IEnumerable<AssetPoiItemViewModel>)(sender as ListView)?.ItemsSource)?.ToList();
                    // Items are matched by Id, so the first item scrolling out of view hides the
                    // total.
                    if (((e?.Item as AssetPoiItemViewModel)?.Id == null && currentAssets == null)
                        || (currentAssets?.First()?.Id == (e?.Item as AssetPoiItemViewModel)?.Id))
                    {
                        ViewModel.SelectedClusterViewModel.IsTotalNumberVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Shows or hides the sensors past the third without rebuilding the grid, by adding or
        /// removing the rows and views that SetupUISensors set aside.
        /// </summary>
        private void ToggleSensorInfo(bool isExpanded)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (isExpanded)
                {
                    // Rows are restored before the views that sit in them. Each view already
                    // carries its Grid.Row from SetupUISensors, so it lands in row 4 or later.
                    foreach (var rowDefinition in _rowDefinitions)
                        SensorsGrid.RowDefinitions.Add(rowDefinition);

                    foreach (var sensorView in _sensorViews)
                        SensorsGrid.Children.Add(sensorView);
                }
                else
                {
                    foreach (var rowDefinition in _rowDefinitions)
                        SensorsGrid.RowDefinitions.Remove(rowDefinition);

                    foreach (var sensorView in _sensorViews)
                        SensorsGrid.Children.Remove(sensorView);
                }
            });
        }

        /// <summary>
        /// Rebuilds the sensor grid from scratch. Sensors without a SensorValue get no row.
        /// </summary>
        private void SetupUISensors(List<SensorDbo> sensors)
        {
            // The grid and both held-back lists are emptied, so a later ToggleSensorInfo only
            // touches views made by this call.
            SensorsGrid.Children.Clear();
            SensorsGrid.RowDefinitions.Clear();
            SensorsGrid.ColumnDefinitions.Clear();
            _sensorViews = new List<View>();
            _rowDefinitions = new List<RowDefinition>();
            
            // Row 0 holds the header. The same RowDefinition object is reused for every row.
            var rd = new RowDefinition() { Height = GridLength.Star };
            SensorsGrid.RowDefinitions.Add(rd);
            // Adds one row per valued sensor. With five valued sensors, i runs 0 to 4: the rows
            // for i = 0 to 2 go into the grid now, giving four rows with the header. The rows for
            // i = 3 and 4 wait in _rowDefinitions.
            for (var i = 0; i < sensors.Where(s => s.SensorValue.HasValue).ToList().Count; i++)
            {
                if (i > 2)
                    _rowDefinitions.Add(rd);
                else
                    SensorsGrid.RowDefinitions.Add(rd);
            }

            var dashboardStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var sensorDot = new TintedImage
            {
                HeightRequest = 24,
                WidthRequest = 24,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                TintColor = Color.FromHex("#303030"),
                Source = ImageSource.FromFile("ic_sensors_white")
            };

            // The long run of dots draws a dotted rule after the icon. NoWrap keeps it on one
            // line, and the negative TranslationY lifts it.
            var sensorLabel = new Label
            {
                HeightRequest = 24,
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 22,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.NoWrap,
                TranslationY = -10,
                TextColor = Color.FromHex("#dddddd"),
                FontFamily = "sans-pro-regular",
                Text = @"......................................................................................."
            };

            dashboardStackLayout.Children.Add(sensorDot);
            dashboardStackLayout.Children.Add(sensorLabel);

            // The expand/collapse icon appears only when the total sensor count, valued or not, is
            // above three.
            if (sensors.Count > 3)
            {
                var expandCollapseIcon = new TintedImage
                {
                    HeightRequest = 24,
                    WidthRequest = 24,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center,
                    TintColor = Color.FromHex(ViewModel.Theme.ExpandCollapseIconTint)
                };

                // The icon source is bound through the SelectedAssetViewModel path of the binding
                // context, so the icon follows that property as it changes.
                expandCollapseIcon.SetBinding(Xamarin.Forms.Image.SourceProperty, new Binding { Path = "SelectedAssetViewModel.SensorsCollapseExpandIcon" });

                dashboardStackLayout.Children.Add(expandCollapseIcon);
            }

            SensorsGrid.Children.Add(dashboardStackLayout);
            Grid.SetRow(dashboardStackLayout, 0);

            // With no sensors at all, an extra row shows the NA text in row 1. A non-empty list
            // whose sensors all lack values shows only the header.
            if (sensors.Count == 0)
            {
                SensorsGrid.RowDefinitions.Add(rd);

                var naLabel = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontSize = 14,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    TextColor = Color.FromHex("#303030"),
                    Text = ViewModel.Strings.NA,
                    FontFamily = "sans-pro-regular"
                };

                SensorsGrid.Children.Add(naLabel);
                Grid.SetRow(naLabel, 1);
            }
            else
            {
                // Only valued sensors are numbered, so i is a sensor's position among them,
                // matching the row count above.
                foreach (var (value, i) in sensors.Where(s => s.SensorValue.HasValue).Select((value, i) => (value, i)))
                {
                    // Shifts past the header row, e.g. i = 0 goes to row 1 and i = 3 to row 4.
                    var index = i + 1;
                    var stackLayout = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Padding = new Thickness(27.0, 0),
                        Spacing = 15
                    };

                    var image = new TintedImage
                    {
                        HeightRequest = 24,
                        WidthRequest = 24,
                        HorizontalOptions = LayoutOptions.Start,
                        VerticalOptions = LayoutOptions.Center,
                        TintColor = Color.FromHex("#303030"),
                        Source = SensorHelper.GetSensorIconByType(value.Type)
                    };

                    var sensorName = new Label
                    {
                        HorizontalTextAlignment = TextAlignment.Start,
                        FontSize = 14,
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = Color.FromHex("#303030"),
                        Text = value.Description,
                        FontFamily = "sans-pro-regular",
                        LineBreakMode = LineBreakMode.TailTruncation
                    };

                    var sensorValue = new Label
                    {
                        HorizontalTextAlignment = TextAlignment.End,
                        FontSize = 14,
                        HorizontalOptions = LayoutOptions.EndAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        TextColor = Color.FromHex("#666666"),
                        Text = GetSensorValue(value),
                        FontFamily = "sans-pro-regular",
                        MinimumWidthRequest = 25,
                        LineBreakMode = LineBreakMode.TailTruncation
                    };

                    stackLayout.Children.Add(image);
                    stackLayout.Children.Add(sensorName);
                    stackLayout.Children.Add(sensorValue);

                    // The row is set before the visibility choice, so held-back views already know
                    // their row when ToggleSensorInfo adds them.
                    Grid.SetRow(stackLayout, index);
                    // Sensors from the fourth on (i > 2) stay out of the grid until the section is
                    // expanded.
                    if (i > 2)
                    {
                        _sensorViews.Add(stackLayout);
                    }
                    else
                    {
                        SensorsGrid.Children.Add(stackLayout);
                    }
                }
            }
        }
    }
}
