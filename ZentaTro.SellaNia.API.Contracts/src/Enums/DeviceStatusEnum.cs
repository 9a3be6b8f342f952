namespace ZentaTro.SellaNia.API.Contracts.Enums
{
    /// <summary>
    /// Pending is 0, so it is also the default of an unset field.
    /// </summary>
    public enum DeviceStatusEnum
    {
        Pending = 0,
        Success = 1,
        Duplicate = 2,
        Error = 3,
        Removed = 4,
        Updated = 5,
        NoChange = 6,
        // The names the add-device screen and the provisioning repository use.
        DeviceAlreadyExists = Duplicate, DeviceNotValid = Error, AlreadyTaken = Duplicate, UnknownError = Error
    }
}
