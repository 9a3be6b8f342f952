namespace ZentaTro.SellaNia.API.Contracts.Poi
{
    /// <summary>
    /// The contact of a listed geofence; nothing in the app reads its fields.
    /// </summary>
    public class ContactInfo
    {
    }
}
