/*
 * Code-behind for a map page that connects a TrackingMapViewModel, taken from the binding context,
 * to the page's main map, sliding panel, detail maps and cluster list. OnBindingContextChanged
 * hands the map and panel to the view model and subscribes to its events, so the binding context
 * must be set before OnAppearing does anything. OnAppearing then starts the view model's timers,
 * listeners and reactive subscriptions, and OnDisappearing stops them in roughly the reverse
 * order. Panel state changes feed back into map state, button visibility and gesture handling. Map
 * camera and viewport events flow back into the view model, and the first viewport change triggers
 * its one-time map load.
 */
using DK.SlidingPanel.Interface;
using SellaNia.Data.DataObjects;
using SellaNia.Maps;
using SellaNia.Models;
using SellaNia.Services.Navigation;
using SellaNia.UI.Helpers.FCGoogleMapHelpers;
using SellaNia.ViewModels;
using SellaNia.ViewModels.Infrastructure;
using ImageCircle.Forms.Plugin.Abstractions;
using Plugin.CrossPlatformTintedImage.Abstractions;
using Plugin.DeviceInfo;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using ListView = Xamarin.Forms.ListView;
using Xamarin.Forms.Xaml;
using static SellaNia.ViewModels.ClusterViewModel;

namespace SellaNia.UI.Pages
{
    public partial class TrackingMapPage : ContentPage
    {
        /// <summary>
        /// Set only in OnBindingContextChanged, and null when the binding context is not a
        /// TrackingMapViewModel; OnAppearing checks for that, while the other handlers use it
        /// directly.
        /// </summary>
        TrackingMapViewModel ViewModel;
        /// <summary>
        /// Created in OnAppearing and disposed in OnDisappearing, so it exists only while the page
        /// is shown.
        /// </summary>
        IDisposable _sensorsSub;
        IDisposable _sensorInfoSub;
        /// <summary>
        /// Unlike the sensor subscriptions, this one follows the binding context rather than page
        /// visibility, and is replaced when the view model changes.
        /// </summary>
        IDisposable _updateSlidingUpPanelSub;
        List<View> _sensorViews = new List<View>();
        List<RowDefinition> _rowDefinitions = new List<RowDefinition>();

        /// <summary>
        /// Guards the view model's InitMap so it runs once per page instance, on the first viewport
        /// change.
        /// </summary>
        bool _initMap = false;

        /// <summary>
        /// True when the map-type overlay is slid out of view (Y offset 300), false when it is
        /// shown at offset 0; each non-forced toggle flips it.
        /// </summary>
        bool MapTypeAnimationComplete { get; set; } = true;
        bool ImpersionationToastVisible { get; set; } = false;

        /// <summary>
        /// Raised while a cluster tab reloads, so the scroll handler does not re-show the total
        /// count in the middle of the reload.
        /// </summary>
        bool _isChangingTab { get; set; } = false;


        GridHeightConverter GridHeightConverter
        {
            // Returns a new converter on every access.
            get { return new GridHeightConverter(); }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public TrackingMapPage()
        {
            InitializeComponent();
            // The panel parts start hidden; the MidAnchored branch of the panel state handler is
            // what makes them visible again.
            SetSlidingUpPanelVisibility(false);

           
        }

        /// <summary>
        /// Takes the view model from the binding context and hands it this page's map and sliding
        /// panel. The detail maps follow the asset or POI it reports, and the panel follows each
        /// change of the selected marker, which the view model signals by flipping
        /// UpdateSlidingUpPanel.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            if (ViewModel != null)
            {
                // Detaches from the previous view model first, so an old view model can no longer
                // drive this page's maps or panel.
                ViewModel.WhenAssetPoiItemChanged -= ViewModel_WhenAssetPoiItemChanged;
                _updateSlidingUpPanelSub?.Dispose();
            }

            ViewModel = BindingContext as TrackingMapViewModel;
            if (ViewModel == null)
            {
                return;
            }

            ViewModel.FCMap = FCMapInstance;
            ViewModel.SlidingPanel = SlidingUpPanel;
            ViewModel.WhenAssetPoiItemChanged += ViewModel_WhenAssetPoiItemChanged;
            // Skip(1) drops the value WhenAnyValue emits on subscribe, so the panel reacts only to
            // later flips of the flag, not to its starting value.
            _updateSlidingUpPanelSub = ViewModel
                .WhenAnyValue(x => x.UpdateSlidingUpPanel)
                .Skip(1)
                .Subscribe(_ => UpdateSlidingUpPanel());
        }


        /// <summary>
        /// Called when the page first displays.
        /// </summary>
        protected override async void OnAppearing()
        {
            // Call base class method
            base.OnAppearing();

            // Check view model
            if (ViewModel == null)
            {
                return;
            }

            // A bottom safe-area inset greater than zero marks a device with a home indicator,
            // which gets the taller 76-unit top bar.
            if (On<Xamarin.Forms.PlatformConfiguration.iOS>().SafeAreaInsets().Bottom > 0)
            {
                ViewModel.IsIphoneX = true;
                ViewModel.TopBarHeight = 76;
            }
            // Enable gestures
            ViewModel.EnableGestures();

            // Check if need to update local map refresh rate
            ViewModel.CheckAndUpdateLocalMapRefreshRate();

            // Start refresh timer
            ViewModel.StartAssetsRefreshTimer();

            //Start Poi refresh timer
            ViewModel.StartPoisRefreshTimer();

            // Register connectivity listener
            ViewModel.RegisterConnectivityListener();

            // Check network connectivity
            ViewModel.CheckNetworkConnectivity(CrossDevice.Network.InternetNetworkType);

            // Enable settings sync with cloud
            ViewModel.UserSettings.IsMapSettingsSynced = true;

            // Set marker disabled
            ViewModel.FCMap.IsNavigatingAway = false;

            // Add gestures to sliding up panel buttons
            SlidingUpPanel.PrimaryFloatingActionButton.GestureRecognizers.Add(SlidingUpPanel.TitlePanelTapGesture);
            SlidingUpPanel.PrimaryFloatingActionButton.GestureRecognizers.Add(SlidingUpPanel.PanelPanGesture);

            if (Device.RuntimePlatform == Device.iOS)
            {
                slClusterAssetTab.HeightRequest = 48;
                slClusterPOITab.HeightRequest = 48;
            }

            // The toast is created only if none is stored on the user, so returning to the page
            // does not stack another impersonation toast.
            if (ViewModel.Services.UserSettings.IsImpersonatedUser && ViewModel.User.ImpersonationToast == null)
            {
                ViewModel.User.ImpersonationToast = ViewModel.Services.Dialogs.Toast("Impersonating " + ViewModel.Services.UserSettings.AppModel.Email, TimeSpan.FromDays(2));
            }

            // Hides the cluster total while scrolling down and shows it while scrolling up near
            // the top. On iOS, a downward scroll past 30 hides it and an upward scroll below 70
            // shows it. For example, at 50 it hides going down and shows going up. On Android the
            // threshold is 1 in both directions. Neither case shows it while a tab is changing.
            lvClusterItems.WhenAnyValue(x => x.ScrollPosition)
                .Subscribe(x =>
                {
                    if (ViewModel != null && ViewModel.SelectedClusterViewModel != null)
                    {
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            if (lvClusterItems.IsScrollDirectionDown && x > 30)
                            {
                                ViewModel.SelectedClusterViewModel.IsTotalNumberVisible = false;
                            }

                            if (!lvClusterItems.IsScrollDirectionDown && x < 70 && !_isChangingTab)
                            {
                                ViewModel.SelectedClusterViewModel.IsTotalNumberVisible = true;
                            }
                        }

                        if (Device.RuntimePlatform == Device.Android)
                        {
                            if (lvClusterItems.IsScrollDirectionDown && x >= 1)
                            {
                                ViewModel.SelectedClusterViewModel.IsTotalNumberVisible = false;
                            }

                            if (!lvClusterItems.IsScrollDirectionDown && x <= 1 && !_isChangingTab)
                            {
                                ViewModel.SelectedClusterViewModel.IsTotalNumberVisible = true;
                            }
                        }
                    }
                });


            // The chained property path emits when either the selected asset or its sensor
            // collection changes. Nulls are filtered out, and ToList passes a materialized
            // snapshot to the setup.
            _sensorsSub = ViewModel
                .WhenAnyValue(x => x.SelectedAssetViewModel.Sensors)
                    .Where(x => x != null)
                    .Subscribe(x =>
                    {
                        SetupUISensors(x.ToList());
                    });

            // Skip(1) keeps the current expanded state from toggling the sensor info when the
            // subscription is made; only later changes do.
            _sensorInfoSub = ViewModel
               .WhenAnyValue(x => x.SelectedAssetViewModel.IsExpandedSensorInfo)
                 .Skip(1)
                   .Subscribe(x =>
                   {
                       ToggleSensorInfo(x);
                   });

            // Detail maps are display-only previews, so their zoom buttons are turned off.
            assetDetailMap.UiSettings.ZoomControlsEnabled = false;
            poiDetailMap.UiSettings.ZoomControlsEnabled = false;

            if (Device.RuntimePlatform == Device.Android)
            {
                FCMapInstance.RefreshCameraPosition();
            }
        }

        /// <summary>
        /// Called when page stop displaying.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            // Closes the overflow menu so it is not still open when the page comes back.
            ViewModel.IsOverflowMenuVisible = false;

            // Start map type clear animation
            Device.BeginInvokeOnMainThread(async () => await ToggleMapTypePanel(true));

            // Disposes the sensor subscriptions created in OnAppearing so they stop driving views
            // while the page is hidden.
            _sensorsSub?.Dispose();
            _sensorInfoSub?.Dispose();
            
            // Stores the last visible region span, using double.MinValue when the map or its
            // region is unavailable.
            ViewModel.UserLocalInfoService.LatestVisibleRegionLatitudeDegrees = FCMapInstance?.VisibleRegion?.LatitudeDegrees ?? double.MinValue;
            ViewModel.UserLocalInfoService.LatestVisibleRegionLongitudeDegrees = FCMapInstance?.VisibleRegion?.LongitudeDegrees ?? double.MinValue;

            // Disable settings sync with cloud
            ViewModel.UserSettings.IsMapSettingsSynced = false;

            // Stop refresh timer
            ViewModel.StopAssetsRefreshTimer();

            // Stop Poi refresh timer
            ViewModel.StopPoisRefreshTimer();

            // Hide network banner (in case it was visible)
            ViewModel.HideNetworkConnectivityBanner();

            // Disable gestures
            ViewModel.DisableGestures();

            // Remove gestures to sliding up panel buttons
            SlidingUpPanel.PrimaryFloatingActionButton.GestureRecognizers.Clear();

        }

        /// <summary>
        /// Shows sliding panel visibility if panel is in collapsed or expanded state
        /// </summary>
        /// <param name="isVisible"></param>
        void SetSlidingUpPanelVisibility(bool isVisible)
        {
            // Applies one visibility to all five panel parts at once; used with false at
            // construction and true on reaching MidAnchored.
            SlidingUpPanel.HeaderView.IsVisible = isVisible;
            SlidingUpPanel.BodyView.IsVisible = isVisible;
            SlidingUpPanel.PictureView.IsVisible = isVisible;
            SlidingUpPanel.TitleView.IsVisible = isVisible;
            SlidingUpPanel.PrimaryFloatingActionButton.IsVisible = isVisible;
        }

        private void ViewModel_WhenAssetPoiItemChanged(object sender, AssetPoiItemChangedEventArgs e)
        {

            // A null argument means nothing is selected: asset pins and POI shapes are cleared and
            // nothing else is drawn.
            if (e == null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (assetDetailMap != null)
                    {
                        if (assetDetailMap.Pins != null)
                        {
                            assetDetailMap.Pins.Clear();
                        }
                    }
                    if (poiDetailMap != null)
                    {
                        if (poiDetailMap.Polygons != null)
                        {
                            poiDetailMap.Polygons?.Clear();
                        }

                        if (poiDetailMap.Polylines != null)
                        {
                            poiDetailMap?.Polylines.Clear();
                        }
                    }
                });
                return;
            }

            // The flag picks the target map; pins and shapes for an asset go to the asset detail
            // map, and all others go to the POI detail map.
            Map mapControl = e.IsAsset ? assetDetailMap : poiDetailMap;
            if (mapControl == null)
            {
                return;
            }

            if (e.IsPin)
            {
                // Add marker
                Pin newPin = new Pin()
                {
                    IsVisible = true,
                    Label = string.Empty,
                    Position = new Position(e.PinLatitude, e.PinLongitude),                 
                    Anchor = new Point(0.5, 0.5)
                };

                // Any failure to build the icon is swallowed, leaving the pin with the map's
                // default marker instead of aborting the update.
                try
                {
                    // Set marker icon
                    var image = e.PinIcon.ResizeImage(ViewModel.Services.ImageService);
                    if (image != null && image.Length > 0)
                    {
                        newPin.Icon = BitmapDescriptorFactory.FromStream(image, null);
                    }
                }
                catch (Exception)
                {
                }

                Device.BeginInvokeOnMainThread(() =>
                {
                    if (mapControl != null)
                    {
                        if (mapControl.Pins != null)
                        {
                            // Clearing before adding keeps at most one pin on the detail map per
                            // update.
                            mapControl.Pins.Clear();
                        }

                        // Centres on the pin at a fixed zoom of 15 before the pin is added.
                        mapControl.MoveCamera(CameraUpdateFactory.NewCameraPosition(new CameraPosition(new Position(e.PinLatitude, e.PinLongitude), 15)));
                        mapControl.Pins?.Add(newPin);
                    }
                });
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {

                    // The polygon and polyline branches are independent; if both are set, each
                    // clears its own collection and refits the camera to the same bounds, with 40
                    // units of padding.
                    if (e.PolygonItem != null)
                    {
                        if (mapControl != null && mapControl.Polygons != null)
                        {
                            mapControl.Polygons.Clear();
                            var bounds = e.PolyItemBounds;
                            mapControl.MoveCamera(CameraUpdateFactory.NewBounds(bounds, 40));
                            mapControl.Polygons.Add(e.PolygonItem);
                        }
                    }

                    if (e.PolylineItem != null)
                    {
                        if (mapControl != null && mapControl.Polylines != null)
                        {
                            mapControl.Polylines.Clear();
                            var bounds = e.PolyItemBounds;
                            mapControl.MoveCamera(CameraUpdateFactory.NewBounds(bounds, 40));
                            mapControl.Polylines.Add(e.PolylineItem);
                        }
                    }
                });
            }

        }

        /// <summary>
        /// For sliding up panel, this either shows sliding up panel or hides it
        /// </summary>
        void UpdateSlidingUpPanel()
        {
            // Show panel if selected asset is not null
            // or hide it if it null
            if (ViewModel.IsNavigatingAway && SlidingUpPanel.CurrentState == SlidingPanelState.Expanded)
            {
                // Navigating away while the panel is expanded takes precedence over the marker
                // check; otherwise the panel collapses when a marker is selected and hides when
                // none is.
                ShowCollapsedPanelWhenNavigatingAway();
            }
            else if (ViewModel.SelectedMarker != null)
            {
                SlidingUpPanel.ShowCollapsedPanel();
            }
            else
            {
                SlidingUpPanel.HidePanel();
            }
        }

        void ShowCollapsedPanelWhenNavigatingAway()
        {
            // On iOS the panel is cycled expanded, collapsed, expanded before the final collapse;
            // other platforms only collapse.
            if (Device.RuntimePlatform == Device.iOS)
            {
                SlidingUpPanel.ShowExpandedPanel();
                SlidingUpPanel.ShowCollapsedPanel();
                SlidingUpPanel.ShowExpandedPanel();
            }

            SlidingUpPanel.ShowCollapsedPanel();
        }
        /// <summary>
        /// Initial camera view update before view model overrode default with last known location from DB
        /// </summary>
        void SetInitialCameraUpdate()
        {
            // Update initial position if camera position 
            // was saved before
            if (ViewModel?.SavedCameraPosition != null)
            {
                // Leaves the map's initial camera unchanged until a camera position has been
                // saved; the camera-change handler saves one on every change.
                FCMapInstance.InitialCameraUpdate = ViewModel.SavedCameraPosition;
            }
        }

        /// <summary>
        /// Resolves sliding panel events
        /// </summary>
        async void SlidingUpPanel_WhenSlidingPanelStateChanging(object sender, StateChangingEventArgs e)
        {
            // The recorded old state is the real one except when the panel goes from MidAnchored
            // to MidAnchored, which is recorded as Closed. For example, Expanded to MidAnchored
            // records Expanded, while MidAnchored to MidAnchored records Closed.
            FCMapInstance.NewPanelState = e.NewState;
            // Check state and set map settings accordingly 
            if (e.OldState != e.NewState || e.OldState != SlidingPanelState.MidAnchored)
            {
                FCMapInstance.OldPanelState = e.OldState;
            }
            else
            {
                FCMapInstance.OldPanelState = SlidingPanelState.Closed;
            }

            switch (e.NewState)
            {
                case SlidingPanelState.Expanded:
                    // Hide map type icon
                    MapTypeImage.IsVisible = false;

                    // Disable when moving to full screen
                    SlidingUpPanel.PrimaryFloatingActionButton.IsVisible = false;

                    // Pin selection
                    ViewModel.DisableGestures();
                    // Reaching full screen ends any navigate-away sequence and leaves marker
                    // gestures disabled.
                    ViewModel.IsNavigatingAway = false;
                    break;

                case SlidingPanelState.MidAnchored:
                    // Show map type icon
                    MapTypeImage.IsVisible = true;

                    // MidAnchored is the only state that makes the panel parts visible, undoing
                    // the hiding done in the constructor.
                    SetSlidingUpPanelVisibility(true);

                    // Hides sliding button when in middle state and no marker is selected 
                    SlidingUpPanel.PrimaryFloatingActionButton.IsVisible = ViewModel.IsSelectedMarkerAsset || ViewModel.IsSelectedMarkerCluster || ViewModel.IsSelectedMarkerPoi;

                    // Pin selection
                    if (!ViewModel.IsNavigatingAway)
                    {
                        // Marker gestures are re-enabled here only when not navigating away; the
                        // Closed state re-enables them unconditionally.
                        ViewModel.EnableGestures();
                    }

                    // Redraw pin labels
                    if (ViewModel.IsRedrawMapMarkerLabel)
                    {
                        // The flag is cleared before the await, so another state change during the
                        // redraw does not start a second one.
                        ViewModel.IsRedrawMapMarkerLabel = false;
                        await ViewModel.RedrawPinLabels();
                    }

                    break;

                case SlidingPanelState.Closed:
                    // Show map type icon
                    MapTypeImage.IsVisible = true;

                    // Removing button '+' on slide to collapsed state
                    SlidingUpPanel.PrimaryFloatingActionButton.IsVisible = false;

                    // Pin selection
                    ViewModel.EnableGestures();
                    break;
                default:
                    // Show map type icon
                    MapTypeImage.IsVisible = true;

                    // Removing button '+' on slide to collapsed state
                    SlidingUpPanel.PrimaryFloatingActionButton.IsVisible = false;
                    // Any other state behaves like Closed for the icon and button, but leaves
                    // gestures as they are.
                    break;
            }

            if (ViewModel.IsSelectedMarkerAsset)
            {
                // Titles use the view model's font sizes only at MidAnchored; in every other state
                // they use the fixed sizes 18 and 16.
                AssetDescriptionLabel.FontSize = e.NewState == SlidingPanelState.MidAnchored ? ViewModel.AssetTitleFontSize : 18;
                AssetResourceDescriptionLabel.FontSize = e.NewState == SlidingPanelState.MidAnchored ? ViewModel.AssetDetailsFontSize : 16;
            }
        }
        async Task ChangeTabToAssets()
        {
            ClusterViewModel model = ViewModel.SelectedClusterViewModel;
            if (model == null)
            {
                return;
            }
            // No-op when no cluster is selected or the asset tab is already active, so repeated
            // taps do not reload data.
            if (model.SelectedClusterTabType == ClusterTabType.Asset)
            {
                return;
            }
            // The flag brackets the whole async load, so the scroll handler does not show the
            // total count while the list is being replaced.
            _isChangingTab = true;
            model.SelectedClusterTabType = ClusterTabType.Asset;

            await ViewModel.SelectedClusterViewModel.LoadTabDataAsync();
            _isChangingTab = false;
        }


        async Task ChangeTabToPois()
        {
            ClusterViewModel model = ViewModel.SelectedClusterViewModel;
            if (model == null)
            {
                return;
            }

            // Same guard as the asset tab: no cluster, or already on POIs, means nothing to do.
            if (model.SelectedClusterTabType == ClusterTabType.POI)
            {
                return;
            }

            _isChangingTab = true;
            model.SelectedClusterTabType = ClusterTabType.POI;
            await ViewModel.SelectedClusterViewModel.LoadTabDataAsync();
            _isChangingTab = false;
        }



        async void lvClusterItems_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Selection events also fire when the selection becomes null; only a real item is
            // handled.
            if (((ListView)sender).SelectedItem != null)
            {
                var selectedItem = (AssetPoiItemViewModel)((ListView)sender).SelectedItem;

                // Collapse sliding panel
                SlidingUpPanel.ShowCollapsedPanel();

                // Nothing should be visible in break down view
                ViewModel.SelectedMarker = null;

                // Nullify selected pin in google map 
                await ViewModel.FCMap.ClearSelectedPin();
                // The marker and the map's selected pin are cleared before the item is handed to
                // the view model, so the panel shows no marker details during the breakdown.
                await ViewModel.OnClusterItemSelected(selectedItem);
            }
        }
        string GetSensorValue(SensorDbo sensor)
        {
            // The unit setting picks the metric or imperial description; a blank or
            // whitespace-only description falls back to the localized NA string.
            if (ViewModel.IsMetric)
            {
                if (!string.IsNullOrWhiteSpace(sensor.SensorValueDescription))
                {
                    return sensor.SensorValueDescription;
                }
                else
                {
                    return ViewModel.Strings.NA;
                }
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(sensor.SensorValueDescriptionImperial))
                {
                    return sensor.SensorValueDescriptionImperial;
                }
                else
                {
                    return ViewModel.Strings.NA;
                }
            }
        }
        async Task ToggleMapTypePanel(bool forceToggleOff = false)
        {
            // A forced close always hides the overlay and marks the state as hidden, whatever the
            // current state is, so the next normal toggle opens it.
            if (forceToggleOff)
            {
                // This is for iphone issue where panel does not animate when changing 
                // tab and close button clicked instead

                ViewModel.IsOverflowMapTypeVisible = false;
                MapTypeAnimationComplete = true;
                await MapTypeOverlay.TranslateTo(0, 300, 200);

                return;
            }

            // Visibility takes the value before the flip: when hidden (true), it becomes visible
            // and slides to 0; when shown (false), it is marked hidden and slides back to 300,
            // each over 200 ms.
            ViewModel.IsOverflowMapTypeVisible = MapTypeAnimationComplete;

            // Show animation
            if (MapTypeAnimationComplete)
            {
                MapTypeAnimationComplete = false;
                await MapTypeOverlay.TranslateTo(0, 0, 200);
            }
            else
            {
                // Hide animation
                MapTypeAnimationComplete = true;
                await MapTypeOverlay.TranslateTo(0, 300, 200);
            }
        }
        void FrameRoadMapTypeGesture_Tapped(object sender, EventArgs e)
        {
            // The map type string is passed to the command, and the overlay is then toggled closed
            // on the main thread.
            ViewModel.SelectMapCommand.Execute("ROADMAP");
            Device.BeginInvokeOnMainThread(async () => await ToggleMapTypePanel());
        }

        void FrameEarthMapTypeGesture_Tapped(object sender, EventArgs e)
        {
            ViewModel.SelectMapCommand.Execute("HYBRID");
            Device.BeginInvokeOnMainThread(async () => await ToggleMapTypePanel());
        }

        void MapType_Clicked(object sender, EventArgs e)
        {
            // The map-type button toggles the overlay without changing the map type.
            Device.BeginInvokeOnMainThread(async () => await ToggleMapTypePanel());
        }

        /// <summary>
        /// Executed when integrated google map has changed camera position
        /// </summary>
        void FCMapInstance_OnCameraChanged(object sender, EventArgs e)
        {
            // Each camera move stores the visible region, centre and zoom in the local info
            // service for later restoring.
            FCMapInstance.IsShowPatchMaps = ViewModel.UserSettings.ShowPatchMaps;
            ViewModel.UserLocalInfoService.LatestVisibleRegionLatitudeDegrees = FCMapInstance?.VisibleRegion?.LatitudeDegrees ?? double.MinValue;
            ViewModel.UserLocalInfoService.LatestVisibleRegionLongitudeDegrees = FCMapInstance?.VisibleRegion?.LongitudeDegrees ?? double.MinValue;
            ViewModel.UserLocalInfoService.LatestCameraLat = FCMapInstance.CurrentCameraLat;
            ViewModel.UserLocalInfoService.LatestCameraLng = FCMapInstance.CurrentCameraLng;
            ViewModel.UserLocalInfoService.LatestCameraZoom = FCMapInstance.CurrentCameraZoom;


            // Rebuilds the saved camera from the current centre and zoom, then copies it to the
            // map's initial camera.
            ViewModel.SavedCameraPosition = CameraUpdateFactory.NewCameraPosition(new CameraPosition(new Position(FCMapInstance.CurrentCameraLat, FCMapInstance.CurrentCameraLng), FCMapInstance.CurrentCameraZoom));
            SetInitialCameraUpdate();
        }


        /// <summary>
        /// Executed when integrated google map has changed view port
        /// </summary>      
        void FCMapInstance_OnViewPortChanged(object sender, ViewPortChangedEventArgs e)
        {
            // Set view model bounds for further assets query
            ViewModel.CurrentViewPort = e.ViewPort;

            // Load data
            if (!_initMap)
            {
                _initMap = true;
                // InitMap runs on a thread-pool thread and is not awaited, so the viewport handler
                // returns at once.
                Task.Run(() => ViewModel.InitMap());
            }
        }

        /// <summary>
        /// Set selected marker when panel is not in expanded state
        /// </summary>
        void FCMapInstance_SelectedAssetChangedAsync(object sender, SelectedAssetChangedEventArgs e)
        {
            // Marker selections made while the panel is expanded are ignored, so the full-screen
            // details keep showing what was already selected.
            if (SlidingUpPanel.CurrentState != SlidingPanelState.Expanded)
            {
                ViewModel.SelectedMarker = e.SelectedMarker;
            }
        }

        void HeaderViewTapGesture_Tapped(object sender, EventArgs e)
        {
            ShowCollapsedPanelWhenNavigatingAway();
        }

        void Handle_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                var items = (sender as ListView)?.ItemsSource as IEnumerable<AssetPoiItemViewModel>;
                var itemsList = items?.ToList();
                // On iOS the total count is shown again whenever the first item in the source
                // comes into view, matched by Id.
                var isFirst = (e?.Item as AssetPoiItemViewModel)?.Id == itemsList?.First()?.Id;

                if (isFirst && ViewModel.SelectedClusterViewModel != null)
                {
                    ViewModel.SelectedClusterViewModel.IsTotalNumberVisible = true;
                }
            }

            try
            {
                // Any exception in the paging check is swallowed, such as when no cluster is
                // selected or its item list is empty (index Count-1 is then -1).
                var clusterVM = ViewModel.SelectedClusterViewModel;

                // determine if this item is the normally the last item in the bottom.
                if (e.Item == clusterVM.ClusterItemList[clusterVM.ClusterItemList.Count -1])
                {
                    // When the last loaded item appears, the next page for the current tab is
                    // requested on a thread-pool thread and not awaited.
                    Task.Run(() => clusterVM.GetNextPageFor(clusterVM.SelectedClusterTabType));
                }
            }
            catch
            { }
        }
    }
}
