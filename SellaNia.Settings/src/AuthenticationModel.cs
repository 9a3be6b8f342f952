/*
 * Derives the authentication model without adding members, so this namespace has its own type for
 * it.
 */
namespace SellaNia.Settings
{
    public class AuthenticationModel : ZentaTro.Services.Authentication.Models.AuthenticationModel
    {
    }
}
