namespace SellaNia.Utils.Enums
{
    /// <summary>
    /// Names of the analytics events; the member name is the name sent.
    /// </summary>
    public enum CrashReportEventEnum
    {
        SearchScreenSwitchTab
    }
}
