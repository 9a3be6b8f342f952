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
        Private
    }
}
