// Stand-in for DK.SlidingPanel's StateChangingEventArgs: a panel moving from one state to another.
using System;

namespace DK.SlidingPanel.Interface
{
    public sealed class StateChangingEventArgs : EventArgs
    {
        public StateChangingEventArgs(SlidingPanelState oldState, SlidingPanelState newState)
        {
            OldState = oldState;
            NewState = newState;
        }

        public SlidingPanelState OldState { get; }

        public SlidingPanelState NewState { get; }
    }
}
