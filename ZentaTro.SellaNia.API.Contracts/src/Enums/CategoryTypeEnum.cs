/*
 * Category kinds for a point of interest, numbered from 1, so 0 matches no name.
 */
namespace ZentaTro.SellaNia.API.Contracts.Enums
{
    public enum CategoryTypeEnum
    {
        Work = 1,
        Client,
        Home,
        Other,
        Supplier
    }
}
