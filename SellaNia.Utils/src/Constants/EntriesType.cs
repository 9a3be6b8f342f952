namespace SellaNia.Utils.Constants
{
    /// <summary>
    /// The entries of the new-POI form, numbered as their ClassId in the page's XAML.
    /// </summary>
    public enum EntriesType
    {
        PoiTitle = 1,
        StreetNumber = 2,
        Unit = 3,
        City = 4,
        Province = 5,
        PostalCode = 6
    }
}
