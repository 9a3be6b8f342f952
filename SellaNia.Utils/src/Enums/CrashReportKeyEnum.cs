namespace SellaNia.Utils.Enums
{
    /// <summary>
    /// Property names of the analytics events; the member name is the name sent.
    /// </summary>
    public enum CrashReportKeyEnum
    {
        Tab
    }
}
