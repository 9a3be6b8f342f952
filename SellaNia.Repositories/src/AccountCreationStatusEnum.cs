/*
 * Defines the two account creation outcomes, with explicit values starting at one.
 */
namespace SellaNia.Repositories;

public enum AccountCreationStatusEnum
{
    Success = 1,
    DevicesNotProvisioned = 2
}
