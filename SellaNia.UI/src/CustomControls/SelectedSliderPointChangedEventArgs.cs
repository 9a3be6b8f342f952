/*
 * Generic event data for a slider selection change, holding the previous point, the current point
 * and a first-time flag.
 */
using System;

namespace SellaNia.UI.CustomControls
{
    public class SelectedSliderPointChangedEventArgs<T> : EventArgs
    {
        public T PrevSliderPoint { get; set; }
        public T CurrentSliderPoint { get; set; }
        public bool IsFirstTime { get; set; }
    }
}
