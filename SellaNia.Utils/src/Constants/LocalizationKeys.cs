namespace SellaNia.Utils.Constants
{
    /// <summary>
    /// Texts the XAML reads through x:Static.
    /// </summary>
    public static class LocalizationKeys
    {
        public const string AppAppTitle = "SellaNia";
    }
}
