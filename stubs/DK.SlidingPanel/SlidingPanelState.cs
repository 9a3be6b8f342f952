// Stand-in for DK.SlidingPanel's SlidingPanelState: where a sliding-up panel rests.
namespace DK.SlidingPanel.Interface
{
    /// <summary>
    /// The three places a panel rests, each known by two names in the code that uses it: the
    /// page names them Closed, MidAnchored and Expanded, the map control Hidden, Shown and
    /// Maximized.
    /// </summary>
    public enum SlidingPanelState
    {
        /// <summary>Out of sight.</summary>
        Closed,

        /// <summary>Showing its title and header above the bottom of the page.</summary>
        MidAnchored,

        /// <summary>Covering the page.</summary>
        Expanded,

        Hidden = Closed,

        Shown = MidAnchored,

        Maximized = Expanded
    }
}
