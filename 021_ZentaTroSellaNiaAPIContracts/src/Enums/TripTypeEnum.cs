namespace ZentaTro.SellaNia.API.Contracts.Enums
{
    /// <summary>
    /// Business is 0 and is the default; adding members before it would change stored values.
    /// </summary>
    public enum TripTypeEnum
    {
        Business,
        Private
    }
}
