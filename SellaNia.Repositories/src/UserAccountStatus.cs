/*
 * Holds a single flag, IsFCUser, for a user account.
 */
namespace SellaNia.Repositories
{
    public class UserAccountStatus
    {
        public bool IsFCUser { get; set; }
    }
}
