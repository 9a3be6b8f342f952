/*
 * Drives a trip replay map page. Init turns the navigation arguments into a title, start and end
 * times and a starting camera, then fetches the trip's snapshot nodes and turns each into an
 * FCAssetSnapshot. One pin is placed for each snapshot that has an icon, either right after
 * loading if a map is already set or later when FCMap is assigned. While the page is active,
 * camera idle events turn every pin against the map bearing. Choosing a map type goes through
 * _localMapType, whose subscription updates the border and label colours and MapType together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using SellaNia.Localization;
using SellaNia.Maps;
using SellaNia.Models;
using SellaNia.Services;
using SellaNia.Utils.UtilsHelpers;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace SellaNia.ViewModels
{
    public class TripReplayViewModel : ViewModels.Infrastructure.CoreViewModel
    {
        const double DEFAULT_CAMERA_POSITION_ZOOM = 15;
        const double DEFAULT_ICON_SCALE = 20;
        /// <summary>
        /// Gives a zero-padded 12-hour time with an AM/PM designator from the current culture, so
        /// 14:05 becomes "02:05 PM".
        /// </summary>
        const String TITLE_DATETIME_FORMAT = "{0:hh:mm tt}";

        ICoreServices _services { get; set; }

        Guid _tripId { get; set; }
        /// <summary>
        /// Holds 360 minus the last handled camera bearing, which is the value applied to every
        /// pin, not the bearing itself.
        /// </summary>
        double Rotation = 0;

        [Reactive]
        string _localMapType { get; set; }

        Maps.IMap _fcMap;

        /// <summary>
        /// Gets or sets the map. A map handed over after the snapshots arrived gets their pins then.
        /// </summary>
        /// <value>The map.</value>
        public Maps.IMap FCMap
        {
            get => _fcMap;
            set
            {
                _fcMap = value;
                // Covers snapshots that finished loading before the page supplied its map.
                if (SnapshotItemSource != null) LoadTripReplaymapPins(SnapshotItemSource);
            }
        }

        public ICommand SelectMapCommand { get; set; }
        public ICommand DismissOverflowMenuCommand { get; set; }

        /// <summary>
        /// Gets the arrow to right image source.
        /// </summary>
        public FileImageSource ArrowToRightImageSource => ImageSource.FromFile(Theme.ArrowToRightIconFileName) as FileImageSource;

        public String TripReplayStartDate { get; set; }
        public String TripReplayEndDate { get; set; }

        [Reactive]
        public String PageTitle { get; set; }

        [Reactive]
        public CameraUpdate InitialCameraPosition { get; set; }

        [Reactive]
        public List<FCAssetSnapshot> SnapshotItemSource { get; set; }


        [Reactive]
        public FCAssetSnapshot SelectedAssetSnapshot { get; set; }

        [Reactive]
        public String RoadMapTypeBorder { get; set; }

        [Reactive]
        public String EarthMapTypeBorder { get; set; }

        [Reactive]
        public String RoadMapTypeLabel { get; set; }

        [Reactive]
        public String EarthMapTypeLabel { get; set; }

        [Reactive]
        public Boolean IsOverflowMapTypeVisible { get; set; }

        [Reactive]
        public Boolean IsOverflowMenuVisible { get; set; }

        [Reactive]
        public Xamarin.Forms.GoogleMaps.MapType MapType { get; set; }

        public TripReplayViewModel(ICoreServices services) : base(services)
        {
            _services = services;

            SetupCommands();
            SetupObservables();
        }

        /// <summary>
        /// Initialize the view model data.
        /// </summary>
        public async Task Init(TripReplayNavArgs args)
        {
            _tripId = args.TripId;

            // Abbreviated month name, two-digit day and four-digit year, formatted with the
            // current culture.
            PageTitle = args.TripStartTime.ToString("MMM dd, yyyy");

            TripReplayStartDate = String.Format(TITLE_DATETIME_FORMAT, args.TripStartTime);
            TripReplayEndDate = String.Format(TITLE_DATETIME_FORMAT, args.TripEndTime);

            // Centres the camera on the coordinates passed in, at zoom 15.
            InitialCameraPosition = CameraUpdateFactory.NewCameraPosition(new CameraPosition (new Position (args.InitialLat, args.InitialLng), DEFAULT_CAMERA_POSITION_ZOOM));

           // Awaited last, so the title and camera are already set before the snapshot request
           // starts.
           await LoadTripReplaySnapshots(_tripId);
        }

        public override void OnActivated()
        {
            base.OnActivated();
            // FCMap must be assigned before activation, or this line throws. The handler is
            // removed again on deactivation, so repeated activations do not stack handlers.
            FCMap.WhenCameraIdled += DidChangeCamera;

        }

        public override void OnDeactivated()
        {
            base.OnDeactivated();
            FCMap.WhenCameraIdled -= DidChangeCamera;
        }

        private void DidChangeCamera(object sender, CameraIdledEventArgs e)
        {
            // Both values are truncated to whole degrees before comparing. For example, a stored
            // 180 and a new bearing of 180.4 count as equal and leave the pins untouched.
            if ((int)Rotation == (int)e.Position.Bearing)
            {
                return;
            }
            // A bearing of 30 gives a pin rotation of 330.
            Rotation = 360 - e.Position.Bearing;

            foreach(Pin pin in FCMap.MapPins)
            {
                pin.Rotation = (float)Rotation;
            }
        }

        public Stream ResizeImage(string imagePath, double iconScale = 1)
        {
            // A null or empty path yields an empty array, which the check below turns into a null
            // stream rather than an empty one.
            byte[] resizedImage = !string.IsNullOrEmpty(imagePath)
            ? Services.ImageService.ScaleTheImage(imagePath, iconScale, iconScale, true)
            : new byte[] { };
            if (resizedImage.Length == 0)
            {
                return null;
            }
            else
            {
                return new MemoryStream(resizedImage);
            }
        }

        void SetupCommands()
        {
            // The view's command parameter string becomes the selected map type.
            SelectMapCommand = new Command<string>((mapType) => PerformSelectMap(mapType));

            DismissOverflowMenuCommand = ReactiveCommand.Create(() =>
            {
                IsOverflowMenuVisible = false;
            });
        }

        void SetupObservables()
        {
            // WhenAnyValue emits the current value on subscription, so the colours and MapType are
            // set once at construction, with a null map type.
            this.WhenAnyValue(x => x._localMapType)
            .Subscribe(mapType =>
            {
                RoadMapTypeBorder = MapHelper.GetRoadMapTypeBorderColor(mapType, Theme);
                EarthMapTypeBorder = MapHelper.GetEarthMapTypeBorderColor(mapType, Theme);

                RoadMapTypeLabel = MapHelper.GetRoadMapTypeTextColor(mapType, Theme);
                EarthMapTypeLabel = MapHelper.GetEarthMapTypeTextcolor(mapType, Theme);

                // Only the exact, case-sensitive "ROADMAP" selects Street. Anything else,
                // including the initial null, selects Hybrid.
                MapType = (mapType == "ROADMAP") ? Xamarin.Forms.GoogleMaps.MapType.Street : Xamarin.Forms.GoogleMaps.MapType.Hybrid;
            });
        }

        void PerformSelectMap(string mapType)
        {
            _localMapType = mapType;
        }

        async Task LoadTripReplaySnapshots(Guid tripId)
        {
            // An empty trip id leaves SnapshotItemSource null, so no pins are ever drawn.
            if (tripId != Guid.Empty)
            {
                //get trip
                var snapshotList = await Services.TripReplayService.GetTripReplayDto(tripId);
                if (snapshotList != null)
                {
                    // One FCAssetSnapshot is built per node, in the order the service returned
                    // them.
                    SnapshotItemSource = snapshotList.Nodes.Select (x=>
                    {
                        var item = new FCAssetSnapshot();
                        item.FromAssetSnapshotDto(x);
                        return item;
                    }).ToList ();
                    // Without a map yet, the pins are drawn when the page hands it over.
                    if (FCMap == null) return;
                    LoadTripReplaymapPins(SnapshotItemSource);
                }
            }
        }

        /// <summary>
        /// Snapshots whose icon name is blank, or whose resized icon is null or empty, get no pin.
        /// Exceptions raised in the loop are shown as a five-second toast. The pin creation inside
        /// the main-thread callback runs later, outside this try block.
        /// </summary>
        private void LoadTripReplaymapPins(List<FCAssetSnapshot> snapshotList)
        {
            try
            {
                foreach (var assetSnapshot in snapshotList)
                {
                    var snapshotIconName = assetSnapshot.SnapshotIconName;
                    Stream pinIcon;

                    if (!String.IsNullOrWhiteSpace(snapshotIconName))
                    {
                        pinIcon = new MemoryStream();
                        // Passes a scale of 1 for both dimensions.
                        pinIcon = ResizeImage(snapshotIconName, 1);

                        if (pinIcon != null && pinIcon.Length > 0)
                        {
                            // The pin collection is changed on the UI thread. Each callback
                            // captures its own assetSnapshot and pinIcon, because both are scoped
                            // to a single iteration.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                {
                                    FCMap.MapPins.Add(new Xamarin.Forms.GoogleMaps.Pin
                                    {
                                        Label = String.Empty,
                                        Tag = assetSnapshot,
                                        Icon = BitmapDescriptorFactory.FromStream(pinIcon),
                                        Position = new Position(assetSnapshot.Latitude, assetSnapshot.Longitude),
                                        Anchor = new Point(0.5, 0.5)
                                    });
                                }
                            });
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Services.Dialogs.Toast(e.Message, TimeSpan.FromSeconds(5));
            }
        }
    }
}
