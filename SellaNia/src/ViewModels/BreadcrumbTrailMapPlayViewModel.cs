/*
 * Turns the breadcrumb snapshots passed in through Init into map pins and keeps the map's look in
 * step with what the user picks. Init stores the asset id, times, starting camera and DTO list.
 * LoadBreadcrumbTrailSnapshotsAsync then builds one FCBreadcrumbTrailSnapshot per DTO, publishes
 * them as SnapshotItemSource and, if FCMap is set, adds their pins. Subscriptions made in the
 * constructor turn the chosen map type into border colours, label colours and MapType, and show or
 * dispose a loading dialog as IsLoadingVisible changes. While the page is active, each time the
 * camera goes idle the pins are turned against the map bearing.
 */
using Acr.UserDialogs;
using Autofac;
using SellaNia.Maps;
using SellaNia.Models;
using SellaNia.Services;
using SellaNia.Services.Navigation;
using SellaNia.Settings;
using SellaNia.Utils.UtilsHelpers;
using SellaNia.ViewModels.Infrastructure;
using ZentaTro.SellaNia.API.Contracts;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace SellaNia.ViewModels
{
    public class BreadcrumbTrailMapPlayViewModel : CoreViewModel
    {
        private const double DEFAULT_CAMERA_POSITION_ZOOM = 15;
        /// <summary>
        /// Last rotation applied to the pins, stored as 360 minus the camera bearing; it starts at
        /// 0.
        /// </summary>
        private float Rotation;
        public readonly double DEFAULT_PIN_ICON_SCALE;
        public readonly double SELECTED_PIN_ICON_SCALE;
        private const int DEFAULT_PIN_Z_INDEX = 0;
        private const int DEFAULT_SELECTED_PIN_Z_INDEX = 999;
        /// <summary>
        /// Twelve-hour time with an AM/PM marker, so 14:05 formats as "02:05 PM".
        /// </summary>
        private const string TITLE_DATETIME_FORMAT = "{0:hh:mm tt}";
        private readonly ICoreServices _services;
        private readonly AppDialogServices _appDialogServices;

        private Guid _assetId;
        private IProgressDialog _loadingDialog;
        private List<BreadcrumbSnapshotDto> _breadcrumbSnapshotDtoList { get; set; }

        [Reactive]
        private string _localMapType { get; set; }

        public IMap FCMap { get; set; }
        public ICommand SelectMapCommand { get; set; }
        public ICommand DismissOverflowMenuCommand { get; set; }
        public string BreadcrumbTrailStartDate { get; set; }
        public string BreadcrumbTrailEndDate { get; set; }

        public DateTime BreadcrumbTrailStartDateTime { get; set; }
        public DateTime BreadcrumbTrailEndDateTime { get; set; }
        /// <summary>
        /// Screens wider than 350 scaled units get 13-point tooltips, so a 320-wide screen gets 11.
        /// </summary>
        public double TooltipFontSize => Device.Info.ScaledScreenSize.Width > 350 ? 13 : 11;

        [Reactive]
        public string PageTitle { get; set; }

        [Reactive]
        public CameraUpdate InitialCameraPosition { get; set; }

        [Reactive]
        public List<FCBreadcrumbTrailSnapshot> SnapshotItemSource { get; set; } = new List<FCBreadcrumbTrailSnapshot>();

        [Reactive]
        public FCBreadcrumbTrailSnapshot SelectedBreadcrumbTrailSnapshot { get; set; }

        /// <summary>
        /// Id of the snapshot shown as selected; 0 means no snapshot is picked out.
        /// </summary>
        [Reactive]
        public long InitialSnapshotId { get; set; } = 0;

        [Reactive]
        public string RoadMapTypeBorder { get; set; }

        [Reactive]
        public string EarthMapTypeBorder { get; set; }

        [Reactive]
        public string RoadMapTypeLabel { get; set; }

        [Reactive]
        public string EarthMapTypeLabel { get; set; }

        [Reactive]
        public bool IsOverflowMapTypeVisible { get; set; }

        [Reactive]
        public bool IsOverflowMenuVisible { get; set; }

        [Reactive]
        public bool IsLoadingVisible { get; set; }

        [Reactive]
        public MapType MapType { get; set; }

        /// <summary>
        /// Pins are drawn at their icon's size, and the selected one half as large again, as on the
        /// trip replay page.
        /// </summary>
        public BreadcrumbTrailMapPlayViewModel(ICoreServices services, AppDialogServices appDialogServices) : base(services)
        {
            _services = services;
            _appDialogServices = appDialogServices;
            DEFAULT_PIN_ICON_SCALE = 1;
            SELECTED_PIN_ICON_SCALE = 1.5;

            SetupCommands();
            SetupObservables();
        }

        /// <summary>
        /// Must run before LoadBreadcrumbTrailSnapshotsAsync, which loops over the breadcrumb list
        /// stored here; it also places the starting camera at zoom 15 over the given coordinates.
        /// </summary>
        public void Init(BreadcrumbTrailNavArgs args)
        {
            _assetId = args.AssetId;
            InitialSnapshotId = args.InitialSnapshotId;
            PageTitle = args.FirstTripDate;

            BreadcrumbTrailStartDateTime = args.TripStartTime;
            BreadcrumbTrailEndDateTime = args.TripEndTime;
            BreadcrumbTrailStartDate = string.Format(TITLE_DATETIME_FORMAT, args.TripStartTime);
            BreadcrumbTrailEndDate = string.Format(TITLE_DATETIME_FORMAT, args.TripEndTime);
            _breadcrumbSnapshotDtoList = args.Breadcrumbs;

            InitialCameraPosition = CameraUpdateFactory.NewCameraPosition(
                new CameraPosition(
                    new Position(args.InitialLat, args.InitialLng), DEFAULT_CAMERA_POSITION_ZOOM
                )
            );
        }

        public override void OnActivated()
        {
            base.OnActivated();
            // FCMap has to be assigned before activation, since the handler is attached without a
            // null check; OnDeactivated detaches it so a page that is no longer shown stops
            // turning pins.
            FCMap.WhenCameraIdled += DidChangeCamera;
        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();
            FCMap.WhenCameraIdled -= DidChangeCamera;
        }

        public async Task LoadBreadcrumbTrailSnapshotsAsync()
        {
            // The finally block clears this flag even when building an item throws, and the
            // subscription in SetupObservables then disposes the loading dialog.
            IsLoadingVisible = true;
            try
            {
                var snapshotVms = new List<FCBreadcrumbTrailSnapshot>();
                // Items are awaited one at a time, so SnapshotItemSource keeps the order of the
                // DTO list.
                foreach (var record in _breadcrumbSnapshotDtoList)
                {
                    var viewModel = await BuildMapPlaySnapshotItemViewModelAsync(record);
                    snapshotVms.Add(viewModel);
                }

                SnapshotItemSource = snapshotVms;

                // Without a map the items are still published, but no pins are drawn.
                if (FCMap != null)
                {
                    LoadBreadcrumbTrailMapPins();
                }
            }
            finally
            {
                IsLoadingVisible = false;
            }
        }


        private void SetupCommands()
        {
            SelectMapCommand = new Command<string>((mapType) => PerformSelectMap(mapType));
            // Closes the overflow menu only while nothing is loading; during a load the menu keeps
            // its current visibility.
            DismissOverflowMenuCommand = ReactiveCommand.Create(() => { IsOverflowMenuVisible = !IsLoadingVisible ? false : IsOverflowMenuVisible; });
        }

        private void SetupObservables()
        {
            // WhenAnyValue also fires with the current value when the subscription is made, so
            // with no selection yet the map starts as Hybrid.
            this.WhenAnyValue(x => x._localMapType).Subscribe(mapType =>
            {
                RoadMapTypeBorder = MapHelper.GetRoadMapTypeBorderColor(mapType, Theme);
                EarthMapTypeBorder = MapHelper.GetEarthMapTypeBorderColor(mapType, Theme);
                RoadMapTypeLabel = MapHelper.GetRoadMapTypeTextColor(mapType, Theme);
                EarthMapTypeLabel = MapHelper.GetEarthMapTypeTextcolor(mapType, Theme);
                // Only the exact string "ROADMAP" gives a street map; any other value, null
                // included, gives Hybrid.
                MapType = mapType == "ROADMAP" ? MapType.Street : MapType.Hybrid;
            });

            // Skip(1) drops the value emitted when the subscription is made, so no dialog is shown
            // or disposed at construction; results are delivered on the synchronization context
            // that is current when the constructor runs.
            this.WhenAnyValue(x => x.IsLoadingVisible)
                .ObserveOn(SynchronizationContext.Current)
                .Skip(1)
                .Subscribe(isLoadingVisible =>
                {
                    // The overflow menu flag follows the loading flag, so the menu shows while a
                    // load runs and hides when it ends.
                    IsOverflowMenuVisible = isLoadingVisible;
                    if (isLoadingVisible)
                    {
                        _loadingDialog = UserDialogsHelper.ShowLoading(Services.Dialogs, Strings.Loading, _appDialogServices);
                    }
                    else
                    {
                        _loadingDialog?.Dispose();
                    }
                });
        }

        private void DidChangeCamera(object sender, CameraIdledEventArgs e)
        {
            // Both values are cut to whole degrees, so when the stored rotation and the new
            // bearing fall in the same degree the pins are left alone.
            if ((int)Rotation == (int)e.Position.Bearing)
                return;

            // Pins turn opposite to the map, so a bearing of 90 gives a rotation of 270.
            Rotation = 360 - (float)e.Position.Bearing;
            foreach (var item in FCMap.MapPins)
                item.Rotation = Rotation;
        }

        private void PerformSelectMap(string mapType)
        {
            _localMapType = mapType;
        }

        private async Task<FCBreadcrumbTrailSnapshot> BuildMapPlaySnapshotItemViewModelAsync(BreadcrumbSnapshotDto snapshot)
        {
            var snapshotIcon = await _services.BreadcrumbTrailService.GetImageWithNameAsync(snapshot.StatusImageName);

            var viewModel = new FCBreadcrumbTrailSnapshot();
            viewModel.FromAssetSnapshotDto(snapshot, _services, snapshotIcon, _assetId);

            return viewModel;
        }

        private void LoadBreadcrumbTrailMapPins()
        {
            if (SnapshotItemSource != null && SnapshotItemSource.Any())
            {
                foreach (var item in SnapshotItemSource)
                {
                    // The initial snapshot is left out of this pass and added after the loop, so
                    // it is placed last and at the larger scale.
                    if (InitialSnapshotId == item.SnapshotIdOriginal)
                        continue;

                    AddSnapshotItemAsPin(item, DEFAULT_PIN_ICON_SCALE);
                }
                if (InitialSnapshotId != 0)
                {
                    // If no item carries the initial id, nothing is marked as selected and only
                    // the default-scale pins remain.
                    var selectedSnapshotItem = SnapshotItemSource.Where(x => x.SnapshotIdOriginal == InitialSnapshotId)?.FirstOrDefault();
                    if (selectedSnapshotItem == null)
                        return;

                    AddSnapshotItemAsPin(selectedSnapshotItem, SELECTED_PIN_ICON_SCALE);
                }
            }
        }

        private void AddSnapshotItemAsPin(FCBreadcrumbTrailSnapshot snapshotItem, double iconScale)
        {
            var iconData = snapshotItem.MapIconData;
            if (iconData == null)
                return;

            // The icon bytes are scaled equally on both axes, by 1 for ordinary pins and by 1.5
            // for the selected one.
            var pinIcon = new MemoryStream(Services.ImageService.ScaleTheImage(iconData, iconScale, iconScale, true));

            var position = new Position(snapshotItem.Latitude, snapshotItem.Longitude);
            var pin = GetSnapshotPin(snapshotItem, pinIcon, position, iconScale);
            // Pins are queued onto the main thread, so they may appear after this method returns.
            Device.BeginInvokeOnMainThread(() => FCMap.MapPins.Add(pin));

            // A second pin at the end position is added only when the snapshot has a set end time
            // and both end coordinates; otherwise a single pin marks the start.
            if (snapshotItem.EndTimestamp != default && snapshotItem.EndLatitude.HasValue && snapshotItem.EndLongitude.HasValue)
            {
                position = new Position(snapshotItem.EndLatitude.Value, snapshotItem.EndLongitude.Value);
                var endPin = GetSnapshotPin(snapshotItem, pinIcon, position, iconScale);
                Device.BeginInvokeOnMainThread(() => FCMap.MapPins.Add(endPin));
            }
        }

        private Pin GetSnapshotPin(FCBreadcrumbTrailSnapshot snapshotItem, Stream pinIcon, Position position, double iconScale)
        {
            // Pins are centred on their position and carry the snapshot in Tag; a scale equal to
            // the selected scale gives z-index 999, so that pin draws above the others at 0.
            return new Pin
            {
                Label = String.Empty,
                Tag = snapshotItem,
                Icon = BitmapDescriptorFactory.FromStream(pinIcon),
                Position = position,
                Anchor = new Point(0.5, 0.5),
                ZIndex = iconScale.Equals(SELECTED_PIN_ICON_SCALE) ? DEFAULT_SELECTED_PIN_Z_INDEX : DEFAULT_PIN_Z_INDEX
            };
        }
    }
}
