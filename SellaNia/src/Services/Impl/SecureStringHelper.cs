/*
 * Extension method that treats a null or zero-length SecureString as empty.
 */
using System.Security;

namespace SellaNia.Services.Impl
{
    public static class SecureStringHelper
    {
        public static bool IsNullOrEmpty(this SecureString input) => input == null || input.Length == 0;
    }
}
