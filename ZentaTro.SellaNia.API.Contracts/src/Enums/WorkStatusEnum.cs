/*
 * Work states stored as a short, numbered 1 to 4, so 0 matches no name.
 */
namespace ZentaTro.SellaNia.API.Contracts.Enums
{
    public enum WorkStatusEnum: short
    {
        LoggedIn = 1,
        LoggedOut = 2,
        OnBreak = 3,
        OffBreak = 4,
    }
}
