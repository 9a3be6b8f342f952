/*
 * Names application kinds; later members alias earlier values rather than adding new ones.
 */
namespace ZENLANIX.Auth
{
    public enum ApplicationTypeEnum
    {
        Unknown,
        SellaNia,
        ResourceTracker,
        /// <summary>
        /// Fleetpanion equals SellaNia, so the two compare equal and print the same name.
        /// </summary>
        Fleetpanion = SellaNia,
        Fleetfocus = ResourceTracker
    }
}
