namespace ZentaTro.SellaNia.API.Contracts.Enums
{
    /// <summary>
    /// Only one page so far, and it starts at 1, so 0 is unnamed.
    /// </summary>
    public enum RedirectPageEnum
    {
        Dashboard = 1,
        // The names the dashboard and its task ask for: both open the dashboard page.
        TrackAssets = Dashboard, CarePackPage = Dashboard
    }
}
