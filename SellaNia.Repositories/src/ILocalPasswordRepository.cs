/*
 * Declares a store that saves or updates local password records and returns the password for an
 * email as a SecureString.
 */
using SellaNia.Data.DataObjects;
using System.Security;

namespace SellaNia.Repositories
{
    public interface ILocalPasswordRepository
    {
        SecureString GetPasswordForEmail(string email);
        void SaveOrUpdate(LocalPasswordDbo item);
    }
}
