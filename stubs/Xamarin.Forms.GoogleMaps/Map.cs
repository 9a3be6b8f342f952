// Stand-in for Xamarin.Forms.GoogleMaps' Map: the map view, kept as a model (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Xamarin.Forms.GoogleMaps
{
    /// <summary>
    /// A Google map as a Forms view. Nothing is drawn: the map keeps its pins, shapes and tile
    /// layers, its selected pin and its camera, works out the region the camera shows (Web
    /// Mercator, 256-unit tiles, from the view's size), and raises the events a map raises when
    /// the camera moves or the user taps a pin or holds the map (the Send* methods are what the
    /// platform calls then; a tap on the map's background is never made here).
    /// Like a map that loads once its page is on screen, it loads on the main loop after it is
    /// created: it then takes InitialCameraUpdate, unless the camera was moved before, and
    /// reports the camera idle.
    /// </summary>
    public class Map : View
    {
        const double MinZoom = 2;
        const double MaxZoom = 21;
        const double TileSize = 256;
        // The view's size until it is laid out: a common phone screen, in device-independent units.
        const double DefaultWidth = 360;
        const double DefaultHeight = 640;

        public static readonly BindableProperty MapTypeProperty = BindableProperty.Create(nameof(MapType), typeof(MapType), typeof(Map), MapType.Street);

        public static readonly BindableProperty MyLocationEnabledProperty = BindableProperty.Create(nameof(MyLocationEnabled), typeof(bool), typeof(Map), false);

        public static readonly BindableProperty IsShowingUserProperty = BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), false);

        public static readonly BindableProperty HasZoomEnabledProperty = BindableProperty.Create(nameof(HasZoomEnabled), typeof(bool), typeof(Map), true);

        public static readonly BindableProperty HasScrollEnabledProperty = BindableProperty.Create(nameof(HasScrollEnabled), typeof(bool), typeof(Map), true);

        public static readonly BindableProperty HasRotationEnabledProperty = BindableProperty.Create(nameof(HasRotationEnabled), typeof(bool), typeof(Map), true);

        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Map), default(Thickness));

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(Map));

        public static readonly BindableProperty InitialCameraUpdateProperty = BindableProperty.Create(nameof(InitialCameraUpdate), typeof(CameraUpdate), typeof(Map));

        public static readonly BindableProperty SelectedPinProperty = BindableProperty.Create(nameof(SelectedPin), typeof(Pin), typeof(Map), null, BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ((Map)bindable).SelectedPinChanged?.Invoke(bindable, new SelectedPinChangedEventArgs((Pin)newValue)));

        static readonly BindablePropertyKey CameraPositionPropertyKey = BindableProperty.CreateReadOnly(nameof(CameraPosition), typeof(CameraPosition), typeof(Map), new CameraPosition(new Position(0, 0), MinZoom));

        public static readonly BindableProperty CameraPositionProperty = CameraPositionPropertyKey.BindableProperty;

        static readonly BindablePropertyKey VisibleRegionPropertyKey = BindableProperty.CreateReadOnly(nameof(VisibleRegion), typeof(MapSpan), typeof(Map), null);

        public static readonly BindableProperty VisibleRegionProperty = VisibleRegionPropertyKey.BindableProperty;

        bool _loaded;
        bool _cameraMoved;

        public Map()
        {
            Pins = new PinCollection(this);
            Device.BeginInvokeOnMainThread(Load);
        }

        public event EventHandler<CameraMoveStartedEventArgs> CameraMoveStarted;

        public event EventHandler<CameraMovingEventArgs> CameraMoving;

        public event EventHandler<CameraIdledEventArgs> CameraIdled;

        public event EventHandler<SelectedPinChangedEventArgs> SelectedPinChanged;

        public event EventHandler<PinClickedEventArgs> PinClicked;

        public event EventHandler<MapClickedEventArgs> MapClicked { add { } remove { } }

        public event EventHandler<MapLongClickedEventArgs> MapLongClicked;

        public IList<Pin> Pins { get; }

        public IList<Polygon> Polygons { get; } = new ObservableCollection<Polygon>();

        public IList<Polyline> Polylines { get; } = new ObservableCollection<Polyline>();

        public IList<Circle> Circles { get; } = new ObservableCollection<Circle>();

        public IList<TileLayer> TileLayers { get; } = new ObservableCollection<TileLayer>();

        public UiSettings UiSettings { get; } = new UiSettings();

        public MapType MapType
        {
            get => (MapType)GetValue(MapTypeProperty);
            set => SetValue(MapTypeProperty, value);
        }

        public bool MyLocationEnabled
        {
            get => (bool)GetValue(MyLocationEnabledProperty);
            set => SetValue(MyLocationEnabledProperty, value);
        }

        public bool IsShowingUser
        {
            get => (bool)GetValue(IsShowingUserProperty);
            set => SetValue(IsShowingUserProperty, value);
        }

        public bool HasZoomEnabled
        {
            get => (bool)GetValue(HasZoomEnabledProperty);
            set => SetValue(HasZoomEnabledProperty, value);
        }

        public bool HasScrollEnabled
        {
            get => (bool)GetValue(HasScrollEnabledProperty);
            set => SetValue(HasScrollEnabledProperty, value);
        }

        public bool HasRotationEnabled
        {
            get => (bool)GetValue(HasRotationEnabledProperty);
            set => SetValue(HasRotationEnabledProperty, value);
        }

        /// <summary>Room kept free at the edges of the view; bounds are fitted inside it.</summary>
        public Thickness Padding
        {
            get => (Thickness)GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        /// <summary>Where the camera starts when the map loads; set later, it changes nothing.</summary>
        public CameraUpdate InitialCameraUpdate
        {
            get => (CameraUpdate)GetValue(InitialCameraUpdateProperty);
            set => SetValue(InitialCameraUpdateProperty, value);
        }

        /// <summary>Setting a different pin (or null) raises SelectedPinChanged.</summary>
        public Pin SelectedPin
        {
            get => (Pin)GetValue(SelectedPinProperty);
            set => SetValue(SelectedPinProperty, value);
        }

        public CameraPosition CameraPosition
        {
            get => (CameraPosition)GetValue(CameraPositionProperty);
            private set => SetValue(CameraPositionPropertyKey, value);
        }

        /// <summary>The region the camera shows; null until the map has loaded or the camera was moved.</summary>
        public MapSpan VisibleRegion
        {
            get => (MapSpan)GetValue(VisibleRegionProperty);
            private set => SetValue(VisibleRegionPropertyKey, value);
        }

        /// <summary>
        /// Puts the camera where the update says and raises CameraMoveStarted, CameraMoving and
        /// CameraIdled, in that order, with the visible region already updated.
        /// </summary>
        public Task MoveCamera(CameraUpdate cameraUpdate)
        {
            _cameraMoved = true;
            CameraMoveStarted?.Invoke(this, new CameraMoveStartedEventArgs());
            PlaceCamera(Resolve(cameraUpdate));
            CameraMoving?.Invoke(this, new CameraMovingEventArgs(CameraPosition));
            CameraIdled?.Invoke(this, new CameraIdledEventArgs(CameraPosition));
            return Task.CompletedTask;
        }

        /// <summary>As MoveCamera: no animation is drawn, so the camera arrives at once whatever the duration.</summary>
        public Task AnimateCamera(CameraUpdate cameraUpdate, TimeSpan? duration = null)
        {
            return MoveCamera(cameraUpdate);
        }

        /// <summary>The user tapped the pin (what the platform calls): raises PinClicked, then selects the pin.</summary>
        public void SendPinClicked(Pin pin)
        {
            PinClicked?.Invoke(this, new PinClickedEventArgs { Pin = pin });
            SelectedPin = pin;
        }

        /// <summary>The user pressed and held the map at the point (what the platform calls).</summary>
        public void SendMapLongClicked(Position point)
        {
            MapLongClicked?.Invoke(this, new MapLongClickedEventArgs { Point = point });
        }

        /// <summary>A new size shows a different region around the same camera.</summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (VisibleRegion != null)
            {
                VisibleRegion = RegionOf(CameraPosition);
            }
        }

        void Load()
        {
            _loaded = true;
            foreach (var pin in Pins)
            {
                pin.NativeObject = this;
            }
            if (!_cameraMoved)
            {
                PlaceCamera(InitialCameraUpdate == null ? CameraPosition : Resolve(InitialCameraUpdate));
                CameraIdled?.Invoke(this, new CameraIdledEventArgs(CameraPosition));
            }
        }

        void PlaceCamera(CameraPosition camera)
        {
            var zoom = Math.Clamp(camera.Zoom, MinZoom, MaxZoom);
            CameraPosition = zoom == camera.Zoom ? camera : new CameraPosition(camera.Target, zoom);
            VisibleRegion = RegionOf(CameraPosition);
        }

        /// <summary>
        /// The camera position an update leads to. Bounds are centred and given the largest zoom
        /// at which they fit inside the view less its padding and the update's padding. Bounds
        /// whose east edge lies west of their west edge cross the 180th meridian.
        /// </summary>
        CameraPosition Resolve(CameraUpdate cameraUpdate)
        {
            if (cameraUpdate.CameraPosition != null)
            {
                return cameraUpdate.CameraPosition;
            }
            var (width, height) = ViewSize();
            var freeWidth = Math.Max(1, width - Padding.HorizontalThickness - 2 * cameraUpdate.Padding);
            var freeHeight = Math.Max(1, height - Padding.VerticalThickness - 2 * cameraUpdate.Padding);
            var west = X(cameraUpdate.Bounds.SouthWest.Longitude);
            var east = X(cameraUpdate.Bounds.NorthEast.Longitude);
            if (east < west)
            {
                east += 1;
            }
            var north = Y(cameraUpdate.Bounds.NorthEast.Latitude);
            var south = Y(cameraUpdate.Bounds.SouthWest.Latitude);
            var zoom = MaxZoom;
            if (east - west > 0)
            {
                zoom = Math.Min(zoom, Math.Log2(freeWidth / (TileSize * (east - west))));
            }
            if (Math.Abs(south - north) > 0)
            {
                zoom = Math.Min(zoom, Math.Log2(freeHeight / (TileSize * Math.Abs(south - north))));
            }
            var centreX = (west + east) / 2 % 1;
            var target = new Position(Latitude((north + south) / 2), centreX * 360 - 180);
            return new CameraPosition(target, zoom);
        }

        /// <summary>The region around the camera's target that the view's size shows at its zoom.</summary>
        MapSpan RegionOf(CameraPosition camera)
        {
            var (width, height) = ViewSize();
            var worldSize = TileSize * Math.Pow(2, camera.Zoom);
            var centreY = Y(camera.Target.Latitude);
            var north = Latitude(Math.Max(0, centreY - height / 2 / worldSize));
            var south = Latitude(Math.Min(1, centreY + height / 2 / worldSize));
            return new MapSpan(camera.Target, north - south, Math.Min(360, width / worldSize * 360));
        }

        (double Width, double Height) ViewSize()
        {
            return Width > 0 && Height > 0 ? (Width, Height) : (DefaultWidth, DefaultHeight);
        }

        // Web Mercator: the world as a unit square, x growing east from the 180th meridian, y
        // growing south from about 85 degrees north.
        static double X(double longitude)
        {
            return (longitude + 180) / 360;
        }

        static double Y(double latitude)
        {
            var sin = Math.Clamp(Math.Sin(latitude * Math.PI / 180), -0.9999, 0.9999);
            return 0.5 - Math.Log((1 + sin) / (1 - sin)) / (4 * Math.PI);
        }

        static double Latitude(double y)
        {
            return 90 - 360 * Math.Atan(Math.Exp((y - 0.5) * 2 * Math.PI)) / Math.PI;
        }

        /// <summary>The pins of a map: a pin gets its marker while it is on the loaded map.</summary>
        sealed class PinCollection : ObservableCollection<Pin>
        {
            readonly Map _map;

            public PinCollection(Map map)
            {
                _map = map;
            }

            protected override void InsertItem(int index, Pin item)
            {
                base.InsertItem(index, item);
                if (_map._loaded)
                {
                    item.NativeObject = _map;
                }
            }

            protected override void SetItem(int index, Pin item)
            {
                this[index].NativeObject = null;
                base.SetItem(index, item);
                if (_map._loaded)
                {
                    item.NativeObject = _map;
                }
            }

            protected override void RemoveItem(int index)
            {
                this[index].NativeObject = null;
                base.RemoveItem(index);
            }

            protected override void ClearItems()
            {
                foreach (var pin in this)
                {
                    pin.NativeObject = null;
                }
                base.ClearItems();
            }
        }
    }
}
