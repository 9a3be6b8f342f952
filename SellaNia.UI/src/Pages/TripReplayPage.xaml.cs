/*
 * Shows a trip as snapshot pins on a Google map, with a snapshot slider below it and a tooltip
 * bound to the selected snapshot. Choosing a snapshot, either with the slider or by tapping a pin,
 * updates the view model's SelectedAssetSnapshot, enlarges the matching pin, raises it above the
 * others and centres the camera on it. OnBindingContextChanged must run before any slider event
 * arrives, because it sets _viewModel, wires the map and slider events and creates the bindings.
 * Playback turns map gestures off until it stops, and a map-type panel slides up and down, with
 * MapTypeAnimationComplete recording which way it went last.
 */
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

using SellaNia.ViewModels;
using SellaNia.Models;
using SellaNia.UI.Controllers;
using SellaNia.UI.CustomControls;

using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;
using System.IO;

namespace SellaNia.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TripReplayPage : ContentPage
    {
        /// <summary>
        /// Used for the tooltip fades, both the initial hide in the constructor and every later
        /// show or hide.
        /// </summary>
        private const int DEFAULT_FADE_TO_LENGTH_IN_MILLISECONDS = 500;
        /// <summary>
        /// Applied as the StringFormat of the tooltip's timestamp label, giving a 12-hour time with
        /// AM/PM, then the abbreviated month, day and year.
        /// </summary>
        private const string TOOLTIP_DATETIME_FORMAT = "{0:hh:mm:ss tt | MMM dd, yyyy}";

        /// <summary>
        /// Scale factors passed to _viewModel.ResizeImage, so a selected pin is drawn at 1.5 times
        /// its default icon size.
        /// </summary>
        private const double DEFAULT_PIN_ICON_SCALE = 1f;
        private const double SELECTED_PIN_ICON_SCALE = 1.5f;
        /// <summary>
        /// SetPinIconToTop puts every other pin back at 0 and gives the selected pin 999, so the
        /// selected pin is drawn above its neighbours.
        /// </summary>
        private const int DEFAULT_PIN_Z_INDEX = 0;
        private const int DEFAULT_SELECTED_PIN_Z_INDEX = 999;



        #region Private Members

        private TripReplayViewModel _viewModel;

        /// <summary>
        /// Expression-bodied, so each read builds a new converter, and it reads _viewModel, so it
        /// is only usable once the binding context has been set.
        /// </summary>
        private AssetSpeedValueConverter _assetSpeedValueConverter =>
            new AssetSpeedValueConverter(_viewModel.Strings, _viewModel.UserSettings);

        private AssetSpeedUnitConverter _assetSpeedUnitConverter =>
            new AssetSpeedUnitConverter(_viewModel.Strings, _viewModel.UserSettings);

        private HexToColorConverter HexToColorConverter => new HexToColorConverter();

        #endregion

        #region Properties

        /// <summary>
        /// Created in the constructor as a SnapshotSlider, so OnBindingContextChanged can subscribe
        /// to it and bind it before it is added to the layout in OnAppearing.
        /// </summary>
        private CoreSlider<FCAssetSnapshot> _snapshotSlider { get; set; }

        /// <summary>
        /// True after the map-type panel slid down to offset 300 and false after it slid up to 0;
        /// it starts as false.
        /// </summary>
        private bool MapTypeAnimationComplete { get; set; }

        #endregion

        #region Constructors

        public TripReplayPage()
        {
            InitializeComponent();

            _snapshotSlider = new SnapshotSlider();

            // Starts the tooltip hidden. DisplaySnapshotTooltip only fades from an opacity of
            // exactly 0 or 1, so this gives it a known starting state.
            FrameSnapshotTooltip.FadeTo(0, DEFAULT_FADE_TO_LENGTH_IN_MILLISECONDS, Easing.SinInOut);
        }

        #endregion

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            MapTripReplay.UiSettings.ZoomControlsEnabled = false;

            // The binding context must be a TripReplayViewModel, because the map is handed to it
            // at once and every later handler depends on _viewModel.
            _viewModel = BindingContext as TripReplayViewModel;
            _viewModel.FCMap = MapTripReplay;

            // Runs on the UI thread without awaiting, so the panel may slide away after the first
            // frame is drawn.
            Device.BeginInvokeOnMainThread(async () => await ToggleMapTypePanel(forceToggleOff: true));

            // Tapping empty map hides the tooltip.
            _viewModel.FCMap.WhenMapClicked += (sender, e) =>
            {
                DisplaySnapshotTooltip(show: false);
            };

            // A pin tagged with a snapshot moves the slider to it, selects it in the view model
            // and stops playback. The tooltip is shown even for a pin without a snapshot tag.
            _viewModel.FCMap.WhenPinClicked += (sender, e) =>
            {
                var snapshot = e.Pin.Tag as FCAssetSnapshot;
                if (snapshot != null)
                {
                    _snapshotSlider.SelectedSliderPointId = snapshot.SnapshotId;

                    _viewModel.SelectedAssetSnapshot = snapshot;

                    _snapshotSlider.IsPlaying = false;
                }

                DisplaySnapshotTooltip(show: true);
            };

            // Wraps the slider's selection event as an observable that drops null event args and
            // forwards the rest to SnapshotSlider_SelectedSnapshotChanged with a null sender.
            Observable
                .FromEvent<EventHandler<SelectedSliderPointChangedEventArgs<FCAssetSnapshot>>, SelectedSliderPointChangedEventArgs<FCAssetSnapshot>>(
                    handler => (sender, e) =>
                    {
                        if (e != null)
                        {
                            handler(e);
                        }
                    },
                    selectedSnapshotChangedEventHandler => _snapshotSlider.SelectedSliderPointChanged += selectedSnapshotChangedEventHandler,
                    selectedSnapshotChangedEventHandler => _snapshotSlider.SelectedSliderPointChanged -= selectedSnapshotChangedEventHandler)
                .Subscribe(eventArgs => SnapshotSlider_SelectedSnapshotChanged(sender: null, e: eventArgs));

            // Locks or unlocks map gestures as playback starts and stops.
            _snapshotSlider.PlayStatusChanged += SnapshotSlider_PlayStatusChanged;

            InitToolbar();
            SetBindingForElements();

            ApplyTheme();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // The slider is added on the first appearance only. Returning to this page keeps the
            // same instance in place.
            if (!slTripReplay.Children.Contains(_snapshotSlider))
            {
                slTripReplay.Children.Add(_snapshotSlider);
            }

            // On Android, reapplies the map's stored camera position each time the page appears;
            // the returned task is not awaited.
            if(Device.RuntimePlatform == Device.Android)
            {
                RefreshCameraPosition();
            }
        }

        protected override void OnDisappearing()
        {
            // Stops playback when the page is left, so the replay does not keep running in the
            // background.
            _snapshotSlider.IsPlaying = false;

            base.OnDisappearing();
        }

        #region Event Handlers

        /// <summary>
        /// Ignores null points and the slider's first-time selection. The order of steps matters:
        /// ChangePinIconSize takes its icon from _viewModel.SelectedAssetSnapshot, so the previous
        /// pin is shrunk before the selection is replaced, and the new pin is enlarged after it.
        /// </summary>
        private void SnapshotSlider_SelectedSnapshotChanged(object sender, SelectedSliderPointChangedEventArgs<FCAssetSnapshot> e)
        {
            var currentSnapshot = e.CurrentSliderPoint;
            var isFirstTime = e.IsFirstTime;

            if (currentSnapshot != null && !isFirstTime)
            {
                //Change previous selected pin icon size
                if (e.PrevSliderPoint != null)
                {
                    // Matches pins to the previous point by the SnapshotId of their Tag. A pin
                    // whose Tag is not a snapshot gives null and does not match, and only the
                    // first match is resized.
                    var previousPins = MapTripReplay.Pins.Where(x => (x.Tag as FCAssetSnapshot)?.SnapshotId == e.PrevSliderPoint.SnapshotId).ToList();
                    if (previousPins != null && previousPins.Count() > 0)
                    {
                        var prevPin = previousPins.First();

                        ChangePinIconSize(currentSelectedPin: prevPin, iconScale: DEFAULT_PIN_ICON_SCALE);
                    }
                }

                // Takes the instance from the view model's own SnapshotItemSource with the same
                // id, rather than the object the slider passed in.
                var selectedSnapshot = _viewModel.SnapshotItemSource.Where(x => x.SnapshotId == currentSnapshot.SnapshotId).ToList();
                if (selectedSnapshot != null && selectedSnapshot.Count() > 0)
                {
                    var newSelectedSnapshot = selectedSnapshot.FirstOrDefault();
                    _viewModel.SelectedAssetSnapshot = newSelectedSnapshot;
                }

                //Change selected pin icon size
                var currentPins = MapTripReplay.Pins.Where(x => (x.Tag as FCAssetSnapshot)?.SnapshotId == currentSnapshot.SnapshotId).ToList();
                if (currentPins != null && currentPins.Count() > 0)
                {
                    var selectedPin = currentPins.First();

                    SetPinIconToTop(selectedPin);

                    ChangePinIconSize(currentSelectedPin: selectedPin, iconScale: SELECTED_PIN_ICON_SCALE);

                    //move map to center of the point
                    var updatedCameraPosition = new CameraPosition(new Position(currentSnapshot.Latitude, currentSnapshot.Longitude), MapTripReplay.CameraPosition.Zoom);

                    MapTripReplay.AnimateCamera(CameraUpdateFactory.NewCameraPosition(updatedCameraPosition), new TimeSpan(hours: 0, minutes: 0, seconds: 1));
                }

                DisplaySnapshotTooltip(show: true);
            }
        }

        private void SnapshotSlider_PlayStatusChanged(object sender, PlayStatusChangedEventArgs e)
        {
            // Compass, tilt, zoom, rotate, scroll and the my-location button are all turned off
            // while playing and turned back on when playback stops.
            var changeValue = !e.IsPlayingNow;

            MapTripReplay.UiSettings.CompassEnabled = changeValue;
            MapTripReplay.UiSettings.TiltGesturesEnabled = changeValue;
            MapTripReplay.UiSettings.ZoomGesturesEnabled = changeValue;
            MapTripReplay.UiSettings.RotateGesturesEnabled = changeValue;
            MapTripReplay.UiSettings.ScrollGesturesEnabled = changeValue;
            MapTripReplay.UiSettings.MyLocationButtonEnabled = changeValue;
        }

        #endregion
        #region UI

        private void InitToolbar()
        {
            ToolbarItems.Clear();
        }

        /// <summary>
        /// Every path is relative to the binding context, the view model, so the tooltip follows
        /// SelectedAssetSnapshot. The slider gets its points from SnapshotItemSource and its style
        /// from Theme.
        /// </summary>
        private void SetBindingForElements()
        {
            ImgSelectedSnapshotAssetStatus.SetBinding(Image.SourceProperty, new Binding { Path = "SelectedAssetSnapshot.SnapshotIconName" });
            LblDateTime.SetBinding(Label.TextProperty, new Binding { Path = "SelectedAssetSnapshot.Timestamp", StringFormat = TOOLTIP_DATETIME_FORMAT });
            LblAddress.SetBinding(Label.TextProperty, new Binding { Path = "SelectedAssetSnapshot.Address" });
            LblSpeedValue.SetBinding(Label.TextProperty, new Binding { Path = "SelectedAssetSnapshot.Speed", Converter = _assetSpeedValueConverter });
            LblSpeedUnit.SetBinding(Label.TextProperty, new Binding { Path = string.Empty, Converter = _assetSpeedUnitConverter });

            _snapshotSlider.SetBinding(CoreSlider<FCAssetSnapshot>.ThemeStyleProperty, new Binding { Path = "Theme" });
            _snapshotSlider.SetBinding(CoreSlider<FCAssetSnapshot>.SliderPointItemSourceProperty, new Binding { Path = "SnapshotItemSource" });
        }

        private void ApplyTheme()
        {
            // Text colours come from hex strings on the view model's Theme and are converted to
            // colours for each label.
            LblDateTime.SetBinding(Label.TextColorProperty, new Binding { Path = "Theme.TripReplayTooltipTripDateTimeTextColor", Converter = HexToColorConverter });
            LblAddress.SetBinding(Label.TextColorProperty, new Binding { Path = "Theme.TripReplayTooltipTripLocationTextColor", Converter = HexToColorConverter });
            LblSpeedValue.SetBinding(Label.TextColorProperty, new Binding { Path = "Theme.TripReplayTooltipTripSpeedValueTextColor", Converter = HexToColorConverter });
            LblSpeedUnit.SetBinding(Label.TextColorProperty, new Binding { Path = "Theme.TripReplayTooltipTripSpeedUnitTextColor", Converter = HexToColorConverter });
        }

        private void DisplaySnapshotTooltip(bool show)
        {
            // Fades only from a fully settled state. While a fade is still running the opacity
            // lies between 0 and 1, so a show or hide requested at that moment is ignored; for
            // example, a hide asked for partway through a fade-in leaves the tooltip fading in.
            if ((!show && FrameSnapshotTooltip.Opacity.Equals(1)) || (show && FrameSnapshotTooltip.Opacity.Equals(0)))
            {
                double opacity = show ? 1 : 0;
                FrameSnapshotTooltip.FadeTo(opacity, DEFAULT_FADE_TO_LENGTH_IN_MILLISECONDS, Easing.SinInOut);
            }
        }

        private void ChangePinIconSize(Pin currentSelectedPin, double iconScale)
        {
            // The icon is built from the selected snapshot's icon name, not from the pin's own
            // Tag. If the name is blank, or the resized stream is null or empty, the pin keeps its
            // current icon.
            var snapshot = _viewModel.SelectedAssetSnapshot;

            if (snapshot != null)
            {
                string cameralImageUniqueIdBaseUrl = snapshot.SnapshotIconName;

                if (!string.IsNullOrWhiteSpace(cameralImageUniqueIdBaseUrl))
                {
                    Stream stream = _viewModel.ResizeImage(cameralImageUniqueIdBaseUrl, iconScale);
                    if (stream != null && stream.Length > 0)
                    {
                        try
                        {
                            // An exception thrown while building the bitmap is caught and ignored,
                            // and the pin keeps its previous icon.
                            currentSelectedPin.Icon = BitmapDescriptorFactory.FromStream(stream);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

            }
        }

        private void SetPinIconToTop(Pin currentSelectedPin)
        {
            //change all pins' zindex to default zindex
            foreach (var pin in MapTripReplay.Pins.Where(x => x.ZIndex != DEFAULT_PIN_Z_INDEX).ToList())
            {
                pin.ZIndex = DEFAULT_PIN_Z_INDEX;
            }

            //change selected pin's zindex to 999
            if (currentSelectedPin != null)
            {
                currentSelectedPin.ZIndex = DEFAULT_SELECTED_PIN_Z_INDEX;
            }

            return;
        }

        private async Task RefreshCameraPosition()
        {
            // Does nothing if the map is missing. Otherwise it moves the camera to the latitude,
            // longitude and zoom the map has stored.
            if (MapTripReplay == null)
            {
                return;
            }

            await MapTripReplay.UpdateCamera(MapTripReplay.CurrentCameraLat, MapTripReplay.CurrentCameraLng, MapTripReplay.CurrentCameraZoom, false);
        }

        #endregion

        #region Events

        void FrameRoadMapTypeGesture_Tapped(object sender, EventArgs e)
        {
            // Sends the map-type name to the view model's command, then toggles the panel on the
            // UI thread.
            _viewModel.SelectMapCommand.Execute("ROADMAP");
            Device.BeginInvokeOnMainThread(async () => await ToggleMapTypePanel(forceToggleOff: false));
        }

        void FrameEarthMapTypeGesture_Tapped(object sender, EventArgs e)
        {
            _viewModel.SelectMapCommand.Execute("HYBRID");
            Device.BeginInvokeOnMainThread(async () => await ToggleMapTypePanel(forceToggleOff: false));
        }

        void MapType_Clicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () => await ToggleMapTypePanel(forceToggleOff: false));
        }
        #endregion
        async Task ToggleMapTypePanel(bool forceToggleOff = false)
        {
            // The panel's visibility flag is copied from the state before this toggle. For
            // example, if the panel was down (true), visibility is set to true and the panel
            // slides up to 0, leaving the flag false. If it was up (false), visibility is set to
            // false and the panel slides down to 300.
            _viewModel.IsOverflowMapTypeVisible = MapTypeAnimationComplete;
            // A forced call always slides the panel down and sets the flag to true, whatever state
            // it was in. OnBindingContextChanged uses this to start with the panel hidden.
            if (forceToggleOff)
            {
                MapTypeAnimationComplete = true;
                await MapTypeOverlay.TranslateTo(0, 300, 200); //slide down
            }
            else if (MapTypeAnimationComplete)
            {
                MapTypeAnimationComplete = false;
                await MapTypeOverlay.TranslateTo(0, 0, 200); //slide up
            }
            else
            {
                MapTypeAnimationComplete = true;
                await MapTypeOverlay.TranslateTo(0, 300, 200); //slide down
            }
        }
    }
}
