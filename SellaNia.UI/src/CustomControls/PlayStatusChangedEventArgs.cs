/*
 * Event data stating whether playback is active after a status change.
 */
using System;

namespace SellaNia.UI.CustomControls
{
    public class PlayStatusChangedEventArgs : EventArgs
    {
        public bool IsPlayingNow
        {
            get;
            set;
        }
    }
}
