// Stand-in for Xamarin.Forms.GoogleMaps' event arguments of the Map's camera, pin and click events
// (no tap on the map's background is made here, so its arguments are never created).
using System;

namespace Xamarin.Forms.GoogleMaps
{
    public sealed class CameraMoveStartedEventArgs : EventArgs
    {
    }

    public sealed class CameraMovingEventArgs : EventArgs
    {
        public CameraMovingEventArgs(CameraPosition position)
        {
            Position = position;
        }

        public CameraPosition Position { get; }
    }

    public sealed class CameraIdledEventArgs : EventArgs
    {
        public CameraIdledEventArgs(CameraPosition position)
        {
            Position = position;
        }

        public CameraPosition Position { get; }
    }

    public sealed class SelectedPinChangedEventArgs : EventArgs
    {
        public SelectedPinChangedEventArgs(Pin selectedPin)
        {
            SelectedPin = selectedPin;
        }

        /// <summary>The pin now selected, or null when the selection was cleared.</summary>
        public Pin SelectedPin { get; }
    }

    public sealed class PinClickedEventArgs : EventArgs
    {
        public Pin Pin { get; internal set; }
    }

    public sealed class MapClickedEventArgs : EventArgs
    {
        public Position Point { get; }
    }

    public sealed class MapLongClickedEventArgs : EventArgs
    {
        public Position Point { get; internal set; }
    }
}
