namespace ZENLANIX.Auth
{
    public enum ApplicationTypeEnum
    {
        Unknown,
        SellaNia,
        ResourceTracker
    }
}
