namespace ZentaTro.SellaNia.API.Contracts.Enums
{
    /// <summary>
    /// Values are implicit from 0, so inserting a member shifts every later value and breaks stored
    /// or sent numbers.
    /// </summary>
    public enum AssetStatusEnum
    {
        Offline,
        InvalidGPS,
        Online,
        Parked,
        Panic,
        Crash,
        Satellite,
        Private,
        // The names the asset details use: the same statuses, and an offline state of its own.
        OnlineLifeCycle = Online, ParkedLifeCycle = Parked, CrashEvent = Crash, PanicEvent = Panic,
        SatelliteOnlyLifeCycle = Satellite, PrivateTrip = Private, OfflineLifeCycle = 8,
        // The map's marker animation: an invalid position, and two states of their own.
        Invalid = InvalidGPS, Disabled = 9, NotInUse = 10
    }
}
