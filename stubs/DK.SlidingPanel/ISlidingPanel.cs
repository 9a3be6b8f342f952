// Stand-in for DK.SlidingPanel's ISlidingPanel: what code away from the page may do with a panel.
namespace DK.SlidingPanel.Interface
{
    public interface ISlidingPanel
    {
        SlidingPanelState CurrentState { get; }

        /// <summary>Moves the panel to MidAnchored over the given number of milliseconds.</summary>
        void ShowCollapsedPanel(uint length = SlidingUpPanel.DefaultLength);
    }
}
