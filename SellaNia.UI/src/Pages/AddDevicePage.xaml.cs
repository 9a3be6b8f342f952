/*
 * Code-behind for a page that scans a one-dimensional barcode with the camera to fill in a device
 * ID, or takes the ID typed into a field. The constructor builds the scanner view but not the page
 * layout. Only when a binding context arrives is the view model captured, the overlay built around
 * the scanner, and scanning wired to stop when the view model raises its navigating-away event.
 * Scanning starts each time the page appears. The overlay's text field and Add button bind to the
 * view model's DeviceId and IsAddEnabled properties.
 */
using System.Collections.Generic;
using SellaNia.UI.Behaviors;
using SellaNia.Utils.Constants;
using SellaNia.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Mobile;
using ZXing.Net.Mobile.Forms;

namespace SellaNia.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddDevicePage
    {
        // View model
        private AddDeviceViewModel viewModel;
        /// <summary>
        /// Scanner view created once in the constructor and placed at the bottom of each overlay
        /// grid that AddCustomOverlay builds.
        /// </summary>
        private readonly ZXingScannerView zxing;

        // Default constructor
        public AddDevicePage()
        {
            InitializeComponent();

            // Restricts decoding to one-dimensional formats. TryHarder and TryInverted make the
            // decoder also try harder passes and inverted images.
            var options = new MobileBarcodeScanningOptions
            {
                AutoRotate = false,
                PossibleFormats = new List<BarcodeFormat>
                {
                    BarcodeFormat.All_1D
                },
                TryHarder = true,
                TryInverted = true,
                UseNativeScanning = false,
                DisableAutofocus = false
            };

            zxing = new ZXingScannerView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                AutomationId = "zxingScannerView",
                Options = options
            };

            // The scan callback is marshalled to the main thread before it sets DeviceId, because
            // the two-way-bound text field updates from that change. It reads the viewModel field
            // when a scan arrives, not when the handler is attached.
            zxing.OnScanResult += result =>
                Device.BeginInvokeOnMainThread(() => viewModel.DeviceId = result.Text);
        }

        /// <summary>
        /// Builds the whole page content in code, reading labels, the header image and theme
        /// colours from viewModel, so it must run only after viewModel has been assigned.
        /// </summary>
        private void AddCustomOverlay()
        {
            var mainGridStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.Transparent,
                Spacing = 20,
                AutomationId = "customOverlayView"
            };

            var headerStackLayout = new StackLayout
            {
                BackgroundColor = Color.White,
                Padding = Device.RuntimePlatform == "Android" ? new Thickness(0, 0, 0, 0) : new Thickness(0, 20, 0, 0),
                AutomationId = "headerBackgroundView"
            };

            var headerSubStackLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Padding = new Thickness(5, 36, 5, 36),
                Spacing = 15,
                AutomationId = "headerSubView"
            };

            var headerImage = new Image
            {
                HeightRequest = 80,
                WidthRequest = 80,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Aspect = Aspect.AspectFit,
                IsEnabled = true,
                Source = viewModel.HeaderImageSource,
                AutomationId = "headerImage"
            };

            var headerBoxView = new BoxView
            {
                HeightRequest = 2,
                AutomationId = "headerBoxView"
            };

            var headerLabel1 = new Label
            {
                Text = viewModel.Strings.AddYourDevice,
                TextColor = Color.FromHex("#FF303030"),
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 24,
                AutomationId = "headerLabel1"
            };

            var headerLabel2 = new Label
            {
                Text = viewModel.Strings.ScanInputBarcode,
                TextColor = Color.FromHex("#FF303030"),
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 15,
                AutomationId = "headerLabel2"
            };

            // Transparent spacer between the white header and footer, through which the camera
            // preview below the overlay stays visible.
            var cameraTransparentStackLayout = new StackLayout
            {
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 80,
                AutomationId = "cameraTransparentView"
            };

            var footerStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                BackgroundColor = Color.White,
                Padding = new Thickness(16, 10, 16, 50),
                Spacing = 20,
                AutomationId = "footerBackgroundView"
            };

            var textField = new Entry
            {
                Placeholder = viewModel.Strings.Barcode,
                Text = viewModel.DeviceId,
                Keyboard = Keyboard.Numeric,
                AutomationId = "barcodeField"
            };
            // Caps the typed device ID at CommonConstants.DeviceIdCharLimit characters.
            textField.Behaviors.Add(new FieldCharLimitMaxBehavior
            { MaxLength = CommonConstants.DeviceIdCharLimit });
            // The binding path resolves against the BindingContext the entry inherits from the
            // page. Entry.Text binds two-way by default, so typing updates DeviceId and scans
            // update the field.
            textField.SetBinding(Entry.TextProperty, "DeviceId");

            var footerButtonsStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Padding = new Thickness(0, 0, 16, 0),
                Spacing = 30,
                AutomationId = "footerButtonsView"
            };

            var cancelBtn = new Button
            {
                Text = viewModel.Strings.CancelCap,
                BackgroundColor = Color.Transparent,
                TextColor = Color.FromHex("#FF5D5D61"),
                AutomationId = "cancelButton"
            };
            cancelBtn.Clicked += (sender, e) => viewModel.CancelCommand.Execute(null);

            var addBtn = new Button
            {
                Text = viewModel.Strings.AddCap,
                BackgroundColor = Color.Transparent,
                TextColor = Color.FromHex(viewModel.Theme.AddNewDeviceButtonText),
                AutomationId = "addButton"
            };
            addBtn.Clicked += (sender, e) => viewModel.AddCommand.Execute(null);
            // The Add button's enabled state follows IsAddEnabled on the view model rather than
            // being set here.
            addBtn.SetBinding(VisualElement.IsEnabledProperty, "IsAddEnabled");

            headerSubStackLayout.Children.Add(headerImage);
            headerSubStackLayout.Children.Add(headerBoxView);
            headerSubStackLayout.Children.Add(headerLabel1);
            headerSubStackLayout.Children.Add(headerLabel2);
            footerButtonsStackLayout.Children.Add(cancelBtn);
            footerButtonsStackLayout.Children.Add(addBtn);
            headerStackLayout.Children.Add(headerSubStackLayout);
            footerStackLayout.Children.Add(textField);
            mainGridStackLayout.Children.Add(headerStackLayout);
            mainGridStackLayout.Children.Add(cameraTransparentStackLayout);
            mainGridStackLayout.Children.Add(footerStackLayout);

            var grid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Grid children share one cell and draw in insertion order, so the scanner is added
            // first and the overlay stack draws on top of it.
            grid.Children.Add(zxing);
            grid.Children.Add(mainGridStackLayout);

            var scrollView = new ScrollView
            {
                Content = grid,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // Starts with the scroll view filling the whole absolute layout.
            ExpandView(scrollView, true);

            textField.Focused += (s, e) =>
            {
                // While the field has focus, the scroll view is limited to the top 55% of the
                // absolute layout's height. Focus leaving it restores the full size.
                ExpandView(scrollView, false);
            };
            textField.Unfocused += (s, e) =>
            {
                ExpandView(scrollView, true);
            };

            var layout = new AbsoluteLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var stackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 0, 15),
                Spacing = 0,
                AutomationId = "mainStackLayout"
            };
            layout.Children.Add(scrollView);
            stackLayout.Children.Add(layout);
            // The footer buttons sit outside the scroll view, below the absolute layout, so
            // resizing the scroll view leaves them in place.
            stackLayout.Children.Add(footerButtonsStackLayout);

            Content = stackLayout;
        }

        /// <summary>
        /// With AbsoluteLayoutFlags.All, every rectangle value is a fraction of the parent. In a
        /// layout 800 units high, (0, 0, 1, 1) gives the full 800 and (0, 0, 1, 0.55) gives a
        /// full-width view 440 units high, anchored at the top.
        /// </summary>
        private void ExpandView(ScrollView view, bool expand)
        {
            if (expand)
            {
                AbsoluteLayout.SetLayoutBounds(view, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(view, AbsoluteLayoutFlags.All);
            }
            else
            {
                AbsoluteLayout.SetLayoutBounds(view, new Rectangle(0, 0, 1, 0.55));
                AbsoluteLayout.SetLayoutFlags(view, AbsoluteLayoutFlags.All);
            }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The cast yields null for any other binding context type.
            viewModel = BindingContext as AddDeviceViewModel;
            // When viewModel is null, the null-conditional yields null, the negation stays null,
            // and ?? falls back to true, so the bar is shown. Otherwise the bar is hidden exactly
            // when IsOnSignUp is true.
            NavigationPage.SetHasNavigationBar(this, !viewModel?.IsOnSignUp ?? true);
            // Each binding context change rebuilds Content from scratch and attaches a further
            // handler to the view model's navigating-away event.
            AddCustomOverlay();

            // Stops frame analysis and the camera when the view model reports navigation away.
            // OnAppearing turns both back on.
            viewModel.OnNavigatingAway += (sender, e) =>
            {
                zxing.IsAnalyzing = false;
                zxing.IsScanning = false;
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Restarts the camera and decoding every time the page becomes visible, including on
            // return after they were stopped.
            zxing.IsScanning = true;
            zxing.IsAnalyzing = true;
        }
    }
}
