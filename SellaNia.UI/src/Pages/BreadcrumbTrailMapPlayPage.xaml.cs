/*
 * Runs playback of a breadcrumb trail on a Google map, with a snapshot slider, a fading tooltip
 * for the selected snapshot and a sliding map-type panel. Once the binding context is set, the
 * page hands its map to the view model, wires map, pin and slider events, and binds labels and the
 * slider to the view model. Choosing a point on the slider or tapping a pin selects a snapshot:
 * pins are reset, the matching pin is enlarged and raised, the camera follows it and the tooltip
 * fades in. Snapshots load in the background on first appearance; when they arrive, the slider
 * jumps to the view model's initial snapshot.
 */
using SellaNia.Models;
using SellaNia.UI.Controllers;
using SellaNia.UI.CustomControls;
using SellaNia.UI.ValueConverters;
using SellaNia.ViewModels;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;

namespace SellaNia.UI.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BreadcrumbTrailMapPlayPage : ContentPage
    {
        #region Variables

        private const int DEFAULT_FADE_TO_LENGTH_IN_MILLISECONDS = 500;
        private const string TOOLTIP_DATETIME_FORMAT = "{0:hh:mm:ss tt | MMM dd, yyyy}";
        private const int DEFAULT_PIN_Z_INDEX = 0;
        private const int DEFAULT_SELECTED_PIN_Z_INDEX = 999;
        private const int IPHONE_5C_SCREEN_HEIGHT = 568;

        private BreadcrumbTrailMapPlayViewModel _viewModel;
        /// <summary>
        /// Expression-bodied, so each access builds a new converter; the two speed converters below
        /// also read _viewModel, so they are only used after OnBindingContextChanged has set it.
        /// </summary>
        private HexToColorConverter _hexToColorConverter => new HexToColorConverter();
        private AssetSpeedValueConverter _assetSpeedValueConverter => new AssetSpeedValueConverter(_viewModel.Strings, _viewModel.UserSettings);
        private AssetSpeedUnitConverter _assetSpeedUnitConverter => new AssetSpeedUnitConverter(_viewModel.Strings, _viewModel.UserSettings);
        private CoreSlider<FCBreadcrumbTrailSnapshot> _snapshotSlider { get; set; }
        private bool MapTypeAnimationComplete { get; set; }

        #endregion

        #region Constructors

        public BreadcrumbTrailMapPlayPage()
        {
            InitializeComponent();
            _snapshotSlider = new BreadcrumbTrailSnapshotSlider();
            // Starts the tooltip at opacity 0, because DisplaySnapshotTooltip only fades from
            // exactly 0 or exactly 1.
            FrameSnapshotTooltip.FadeTo(0, DEFAULT_FADE_TO_LENGTH_IN_MILLISECONDS, Easing.SinInOut);
        }

        #endregion
        #region Xaml Page Events

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            MapBreadcrumbTrail.UiSettings.ZoomControlsEnabled = false;

            _viewModel = BindingContext as BreadcrumbTrailMapPlayViewModel;
            _viewModel.FCMap = MapBreadcrumbTrail;

            // Forces the map-type panel into its hidden state, which also sets the flag that
            // ToggleMapTypePanel later flips.
            Device.BeginInvokeOnMainThread(async () => await ToggleMapTypePanel(true));

            _viewModel.FCMap.WhenMapClicked += (sender, e) =>
            {
                DisplaySnapshotTooltip(false);
            };

            _viewModel.FCMap.WhenPinClicked += (sender, e) =>
            {
                // Only pins tagged with a snapshot change the selection; any other pin still shows
                // the tooltip for the current selection.
                if (e.Pin?.Tag is FCBreadcrumbTrailSnapshot selectedTripSnapshot)
                {
                    _snapshotSlider.SelectedSliderPointId = selectedTripSnapshot.SnapshotId;
                    _viewModel.SelectedBreadcrumbTrailSnapshot = selectedTripSnapshot;
                    // Tapping a pin stops playback, so it cannot move the selection off the tapped
                    // snapshot.
                    _snapshotSlider.IsPlaying = false;
                }
                DisplaySnapshotTooltip(true);
            };

            // Wraps the slider's selection event in an observable and drops calls with null
            // arguments, so the handler can read e without a check.
            Observable.FromEvent<EventHandler<SelectedSliderPointChangedEventArgs<FCBreadcrumbTrailSnapshot>>, SelectedSliderPointChangedEventArgs<FCBreadcrumbTrailSnapshot>>
                (handler => (sender, e) => { if (e != null) handler(e); }, selectedSnapshotChangedEventHandler => _snapshotSlider.SelectedSliderPointChanged += selectedSnapshotChangedEventHandler, selectedSnapshotChangedEventHandler => _snapshotSlider.SelectedSliderPointChanged -= selectedSnapshotChangedEventHandler)
                .Subscribe(eventArgs =>
                {
                    SnapshotSlider_SelectedSnapshotChanged(null, eventArgs);
                });

            _snapshotSlider.PlayStatusChanged += SnapshotSlider_PlayStatusChanged;

            // Fires each time the slider gets a new point list; a non-empty list means the
            // snapshots have loaded, so the initial snapshot can be selected. Results are observed
            // on the context captured here, at subscription time.
            this.WhenAnyValue(x => x._snapshotSlider.SliderPointItemSource)
                .ObserveOn(SynchronizationContext.Current)
                .Subscribe(x =>
                {
                    if (x != null && x.Count() > 0)
                        SetSelectedBreadcrumbTrailSnapshot(_viewModel.InitialSnapshotId);
                });

            InitToolbar();

            SetBindingForElements();

            ApplyTheme();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            MapBreadcrumbTrail.UiSettings.MyLocationButtonEnabled = false;
            // A slider not yet in the layout marks the first appearance. Loading starts in the background
            // and the slider is added to the layout only then, so returning to the page neither
            // reloads nor adds the slider twice.
            if (!slBreadcrumbTrail.Children.Contains(_snapshotSlider))
            {
                Task.Run(() => _viewModel.LoadBreadcrumbTrailSnapshotsAsync());
                slBreadcrumbTrail.Children.Add(_snapshotSlider);
            }

            if (Device.RuntimePlatform == Device.Android)
            {
                // Runs on Android only.
                MapBreadcrumbTrail.RefreshCameraPosition();
            }
        }

        protected override void OnDisappearing()
        {
            // Stops playback and hides the loading indicator so neither stays active while the
            // page is off screen.
            _snapshotSlider.IsPlaying = false;
            _viewModel.IsLoadingVisible = false;
            base.OnDisappearing();
        }

        #endregion

        #region Page Methods

        private void SnapshotSlider_SelectedSnapshotChanged(object sender, SelectedSliderPointChangedEventArgs<FCBreadcrumbTrailSnapshot> e)
        {
            FCBreadcrumbTrailSnapshot currentSnapshot = e.CurrentSliderPoint;


            // Pins with a raised z-index count as selected; this returns them to the default
            // z-index and scale before the new pin is marked.
            UnselectAllPins();

            if (currentSnapshot != null)
            {
                FCBreadcrumbTrailSnapshot prevSnapshot = e.PrevSliderPoint;

                // The previous pin is resized while SelectedBreadcrumbTrailSnapshot still points
                // at the previous snapshot, because ChangePinIconSize draws the icon from that
                // property rather than from the pin.
                if (prevSnapshot != null)
                {
                    List<Pin> prevSelectedPin = MapBreadcrumbTrail.Pins.Where(x => (x.Tag as FCBreadcrumbTrailSnapshot)?.SnapshotId == prevSnapshot.SnapshotId)?.ToList();
                    if (prevSelectedPin != null && prevSelectedPin.Count() > 0)
                    {
                        Pin prevPin = prevSelectedPin.First();
                        ChangePinIconSize(prevPin, _viewModel.DEFAULT_PIN_ICON_SCALE);
                    }
                }

                List<FCBreadcrumbTrailSnapshot> selectedSnapshot = _viewModel.SnapshotItemSource.Where(x => x.SnapshotId == currentSnapshot.SnapshotId).ToList();
                if (selectedSnapshot != null && selectedSnapshot.Count() > 0)
                {
                    FCBreadcrumbTrailSnapshot snapshotTooltipData = selectedSnapshot.FirstOrDefault();
                    // Updated before the current pin is resized, so the enlarged icon below uses
                    // the newly selected snapshot's icon data.
                    _viewModel.SelectedBreadcrumbTrailSnapshot = snapshotTooltipData;
                }

                List<Pin> currentSelectedPin = MapBreadcrumbTrail.Pins.Where(x => ((x.Tag as FCBreadcrumbTrailSnapshot)?.SnapshotId == currentSnapshot.SnapshotId))?.ToList();
                if (currentSelectedPin != null && currentSelectedPin.Count() > 0)
                {
                    // Each matching pin is raised and enlarged, and the camera centres on the
                    // snapshot's position over one second while keeping the current zoom.
                    foreach (Pin pin in currentSelectedPin)
                    {
                        // Passes true because UnselectAllPins has already reset the other pins.
                        SetPinIconToTop(pin, true);
                        ChangePinIconSize(pin, _viewModel.SELECTED_PIN_ICON_SCALE);
                        CameraPosition cameraMovement = new CameraPosition(new Position(currentSnapshot.Latitude, currentSnapshot.Longitude), MapBreadcrumbTrail.CameraPosition.Zoom);
                        MapBreadcrumbTrail.AnimateCamera(CameraUpdateFactory.NewCameraPosition(cameraMovement), new TimeSpan(0, 0, 1));
                    }
                }
                // Queued on the main thread, where the tooltip fade runs.
                Device.BeginInvokeOnMainThread(() => DisplaySnapshotTooltip(true));
            }
        }

        private void SnapshotSlider_PlayStatusChanged(object sender, PlayStatusChangedEventArgs e)
        {
            // While playback runs, the compass and all map gestures are off, so the user cannot
            // move the camera that playback is driving.
            var canUserInteractMap = e.IsPlayingNow == false;

            MapBreadcrumbTrail.UiSettings.CompassEnabled = canUserInteractMap;
            MapBreadcrumbTrail.UiSettings.TiltGesturesEnabled = canUserInteractMap;
            MapBreadcrumbTrail.UiSettings.ZoomGesturesEnabled = canUserInteractMap;
            MapBreadcrumbTrail.UiSettings.RotateGesturesEnabled = canUserInteractMap;
            MapBreadcrumbTrail.UiSettings.ScrollGesturesEnabled = canUserInteractMap;
        }

        #endregion

        #region Bindings

        private void InitToolbar()
        {
            ToolbarItems.Clear();
        }

        private void SetBindingForElements()
        {
            // Paths are relative to the page's binding context, the view model. The format gives a
            // 12-hour time with seconds and an AM/PM marker, a bar, then the abbreviated month, a
            // two-digit day and a four-digit year.
            LblDateTime.SetBinding(Label.TextProperty, new Binding() { Path = "SelectedBreadcrumbTrailSnapshot.Timestamp", StringFormat = TOOLTIP_DATETIME_FORMAT });

            // The end-time label is shown only when the snapshot reports an end date.
            LblEndDateTime.SetBinding(Label.IsVisibleProperty, new Binding() { Path = "SelectedBreadcrumbTrailSnapshot.IsEndDateAvailable" });
            LblEndDateTime.SetBinding(Label.TextProperty, new Binding() { Path = "SelectedBreadcrumbTrailSnapshot.EndTimestamp", StringFormat = TOOLTIP_DATETIME_FORMAT });

            LblSpeedLimit.SetBinding(Label.TextProperty, new Binding() { Path = "SelectedBreadcrumbTrailSnapshot.SpeedLimit", Converter = _assetSpeedValueConverter });

            LblSpeedValue.SetBinding(Label.TextProperty, new Binding() { Path = "SelectedBreadcrumbTrailSnapshot.Speed", Converter = _assetSpeedValueConverter });

            // An empty path binds the whole view model, so the unit converter receives the view
            // model itself rather than a property.
            LblSpeedUnit.SetBinding(Label.TextProperty, new Binding() { Path = string.Empty, Converter = _assetSpeedUnitConverter });

            // The slider is created in code, so it picks up the view model as its context only
            // once OnAppearing adds it to slBreadcrumbTrail.
            _snapshotSlider.SetBinding(CoreSlider<FCBreadcrumbTrailSnapshot>.ThemeStyleProperty, new Binding { Path = "Theme" });

            _snapshotSlider.SetBinding(CoreSlider<FCBreadcrumbTrailSnapshot>.SliderPointItemSourceProperty, new Binding { Path = "SnapshotItemSource" });
        }
        #endregion

        #region Theme
        private void ApplyTheme()
        {
            // Colours are bound to the view model's Theme as hex strings and converted, so a new
            // theme recolours the tooltip labels.
            LblDateTime.SetBinding(Label.TextColorProperty, new Binding() { Path = "Theme.BreadcrumbTrailTooltipTripDateTimeTextColor", Converter = _hexToColorConverter });
            LblEndDateTime.SetBinding(Label.TextColorProperty, new Binding() { Path = "Theme.BreadcrumbTrailTooltipTripDateTimeTextColor", Converter = _hexToColorConverter });

            LblSpeedValue.SetBinding(Label.TextColorProperty, new Binding() { Path = "Theme.BreadcrumbTrailTooltipTripSpeedValueTextColor", Converter = _hexToColorConverter });
            LblSpeedUnit.SetBinding(Label.TextColorProperty, new Binding() { Path = "Theme.BreadcrumbTrailTooltipTripSpeedUnitTextColor", Converter = _hexToColorConverter });
        }
        #endregion

        #region Methods

        private void DisplaySnapshotTooltip(bool show)
        {
            // Fades only from a fully opposite state: a show while opacity is 0.4 mid-fade does
            // nothing, and a show while already at 1 starts no new animation.
            if ((!show && FrameSnapshotTooltip.Opacity.Equals(1)) || (show && FrameSnapshotTooltip.Opacity.Equals(0)))
            {
                var opacity = show ? 1 : 0;
                FrameSnapshotTooltip.FadeTo(opacity, DEFAULT_FADE_TO_LENGTH_IN_MILLISECONDS, Easing.SinInOut);
            }
        }

        private void ChangePinIconSize(Pin currentSelectedPin, double iconScale)
        {
            FCBreadcrumbTrailSnapshot selectedSnapshotTooltip = _viewModel.SelectedBreadcrumbTrailSnapshot;
            byte[] selectedSnapshotIcon = selectedSnapshotTooltip?.MapIconData;
            // Leaves the pin's icon unchanged when no snapshot is selected or it has no icon data.
            if (selectedSnapshotTooltip == null || selectedSnapshotIcon == null)
                return;

            // Scales the selected snapshot's icon bytes by the same factor on both axes and makes
            // them the pin's icon.
            Stream scaledSelectedImageIcon = new MemoryStream(_viewModel.Services.ImageService.ScaleTheImage(selectedSnapshotIcon, iconScale, iconScale, true));
            currentSelectedPin.Icon = BitmapDescriptorFactory.FromStream(scaledSelectedImageIcon);
        }

        private void SetPinIconToTop(Pin currentSelectedPin, bool isClearPreviousPins = false)
        {
            // When isClearPreviousPins is false, every other raised pin is first dropped to the
            // default z-index, so exactly one pin sits on top; true skips that reset.
            if (!isClearPreviousPins)
            {
                foreach (Pin pin in MapBreadcrumbTrail.Pins.Where(x => x.ZIndex != DEFAULT_PIN_Z_INDEX).ToList())
                {
                    pin.ZIndex = DEFAULT_PIN_Z_INDEX;
                }
            }

            if (currentSelectedPin != null)
            {
                currentSelectedPin.ZIndex = DEFAULT_SELECTED_PIN_Z_INDEX;
            }
        }

        private void UnselectAllPins()
        {
            // ToList takes a copy first, so z-index changes inside the loop do not alter the query
            // being iterated.
            foreach (Pin pin in MapBreadcrumbTrail.Pins.Where(x => x.ZIndex != DEFAULT_PIN_Z_INDEX).ToList())
            {
                pin.ZIndex = DEFAULT_PIN_Z_INDEX;
                ChangePinIconSize(pin, _viewModel.DEFAULT_PIN_ICON_SCALE);
            }
        }

        private void SetSelectedBreadcrumbTrailSnapshot(long initialSnapshotId)
        {
            // long.MinValue and 0 both mean no initial snapshot was requested.
            if (initialSnapshotId == long.MinValue || initialSnapshotId == 0)
                return;

            List<FCBreadcrumbTrailSnapshot> tripSnapshots = _viewModel.SnapshotItemSource;

            if (tripSnapshots is null || !tripSnapshots.Any())
                return;

            // Matches the requested id against SnapshotIdOriginal, while the slider and the pins
            // work with SnapshotId.
            FCBreadcrumbTrailSnapshot selectedTripSnapshot = tripSnapshots.Where(x => x.SnapshotIdOriginal == initialSnapshotId).FirstOrDefault();

            if (selectedTripSnapshot != null)
            {
                _snapshotSlider.SelectedSliderPointId = selectedTripSnapshot.SnapshotId;
                _viewModel.SelectedBreadcrumbTrailSnapshot = selectedTripSnapshot;
                // Stops playback so the requested snapshot stays selected.
                _snapshotSlider.IsPlaying = false;
            }
        }

        #endregion

        private void FrameRoadMapTypeGesture_Tapped(object sender, EventArgs e)
        {
            // Selects the map type, then toggles the panel from its shown state to hidden.
            _viewModel.SelectMapCommand.Execute("ROADMAP");
            Device.BeginInvokeOnMainThread(async () => await ToggleMapTypePanel());
        }

        private void FrameEarthMapTypeGesture_Tapped(object sender, EventArgs e)
        {
            _viewModel.SelectMapCommand.Execute("HYBRID");
            Device.BeginInvokeOnMainThread(async () => await ToggleMapTypePanel());
        }

        private void MapType_Clicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () => await ToggleMapTypePanel());
        }

        private async Task ToggleMapTypePanel(bool forceToggleOff = false)
        {
            // Stores the flag's old value, which equals the new visibility. Tracing from a fresh
            // page: the forced call stores false and hides the panel, leaving the flag true; the
            // map-type button then stores true and slides the panel to 0; a map choice stores
            // false and slides it back to 300.
            _viewModel.IsOverflowMapTypeVisible = MapTypeAnimationComplete;
            if (forceToggleOff)
            {
                MapTypeAnimationComplete = true;
                // An offset of 300 moves the panel down out of view; 0 puts it back; both take 200
                // milliseconds.
                await MapTypeOverlay.TranslateTo(0, 300, 200);
            }
            else if (MapTypeAnimationComplete)
            {
                MapTypeAnimationComplete = false;
                await MapTypeOverlay.TranslateTo(0, 0, 200);
            }
            else
            {
                MapTypeAnimationComplete = true;
                await MapTypeOverlay.TranslateTo(0, 300, 200);
            }
        }
    }
}
