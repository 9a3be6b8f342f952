namespace ZentaTro.SellaNia.API.Contracts.Enums
{
    /// <summary>
    /// Business is 0 and is the default; adding members before it would change stored values.
    /// </summary>
    public enum TripTypeEnum
    {
        Business,
        Private,
        // The names the trip lists use: a business trip, a stop (idling), and kinds of their own.
        BUSINESS_TRIP = Business, TAGGED_TRIP = 2, Idle = 3, Stop = Idle, IncorrectEvent = 4
    }
}
