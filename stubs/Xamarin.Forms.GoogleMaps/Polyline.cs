// Stand-in for Xamarin.Forms.GoogleMaps' Polyline: a line of joined segments drawn on the map.
using System;
using System.Collections.Generic;

namespace Xamarin.Forms.GoogleMaps
{
    public class Polyline
    {
        /// <summary>The points the line passes through, in order.</summary>
        public IList<Position> Positions { get; } = new List<Position>();

        public Color StrokeColor { get; set; } = Color.Black;

        public float StrokeWidth { get; set; } = 1f;

        /// <summary>Only a clickable polyline reports taps.</summary>
        public bool IsClickable { get; set; }

        public object Tag { get; set; }

        public event EventHandler Clicked;

        /// <summary>The user tapped the polyline (what the platform calls): a clickable one raises Clicked.</summary>
        public void SendTap()
        {
            if (IsClickable)
                Clicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
