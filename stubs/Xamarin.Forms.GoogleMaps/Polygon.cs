// Stand-in for Xamarin.Forms.GoogleMaps' Polygon: a closed shape drawn on the map.
using System;
using System.Collections.Generic;

namespace Xamarin.Forms.GoogleMaps
{
    public class Polygon
    {
        /// <summary>The corners, in order; the last one joins back to the first.</summary>
        public IList<Position> Positions { get; } = new List<Position>();

        public Color StrokeColor { get; set; } = Color.Black;

        public float StrokeWidth { get; set; } = 1f;

        public Color FillColor { get; set; } = Color.Transparent;

        /// <summary>Only a clickable polygon reports taps.</summary>
        public bool IsClickable { get; set; }

        public object Tag { get; set; }

        public event EventHandler Clicked;

        /// <summary>The user tapped the polygon (what the platform calls): a clickable one raises Clicked.</summary>
        public void SendTap()
        {
            if (IsClickable)
                Clicked?.Invoke(this, EventArgs.Empty);
        }
    }
}
