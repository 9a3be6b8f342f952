// Stand-in for Xamarin.Forms.GoogleMaps' UiSettings: which map controls and gestures are on.
namespace Xamarin.Forms.GoogleMaps
{
    /// <summary>Every control and gesture is on until the app turns it off.</summary>
    public sealed class UiSettings
    {
        public bool ZoomControlsEnabled { get; set; } = true;

        public bool MyLocationButtonEnabled { get; set; } = true;

        public bool CompassEnabled { get; set; } = true;

        public bool TiltGesturesEnabled { get; set; } = true;

        public bool ZoomGesturesEnabled { get; set; } = true;

        public bool RotateGesturesEnabled { get; set; } = true;

        public bool ScrollGesturesEnabled { get; set; } = true;
    }
}
