namespace ZentaTro.SellaNia.API.Contracts.Enums
{
    /// <summary>
    /// Starts at 1; 0 is unnamed and marks an unset status.
    /// </summary>
    public enum BreadcrumSnapshotStatusEnum
    {
        Private = 1,
        Crash = 2,
        Moving = 3,
        Stopped = 4,
        Idle = 5,
        Speeding = 6,
        Racing = 7,
        HarshBraking = 8,
        Cornering = 9,
        RapidAcceleration = 10,
        // The names the breadcrumb screens use; a private snapshot is the one that is not business.
        HarshBreaking = HarshBraking, Idling = Idle, PrivateTrip = Private, NotBusiness = Private,
    }
}
