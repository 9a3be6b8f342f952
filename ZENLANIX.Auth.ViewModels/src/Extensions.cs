/*
 * Treats null, empty and whitespace-only strings alike as empty.
 */
namespace ZENLANIX.Auth.ViewModels
{
    internal static class Extensions
    {
        internal static bool IsEmpty(this string @string)
        {
            return string.IsNullOrWhiteSpace(@string);
        }
    }
}
