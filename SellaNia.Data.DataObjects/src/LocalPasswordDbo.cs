/*
 * Pairs an email with its password, held as a SecureString rather than string.
 */
using System.Security;

namespace SellaNia.Data.DataObjects
{
    public class LocalPasswordDbo
    {
        public string Email { get; set; }
        public SecureString Password { get; set; }
    }
}
