/*
 * Copies the user fields of a sign-in result into the bridge model that Authenticate returns, each
 * to the field of the same name; any other field of the target keeps its default.
 */
using ZentaTro.Services.Authentication.Models;

namespace ZENLANIX.Auth.Repositories.Impl
{
    public static class BridgeAuthHelper
    {
        public static ZENLANIX.Auth.Api.Client.BridgeV9ToV10Class.AuthenticationModel ToBridgeModel(this ZentaTro.Services.Authentication.Models.AuthenticationModel model)
        {
            var result = new ZENLANIX.Auth.Api.Client.BridgeV9ToV10Class.AuthenticationModel
            {
                UserId = model.UserId,
                AuthenticationCode = model.AuthenticationCode,
                Email = model.Email,
                FirstName = model.FirstName,
                LastName = model.LastName,
                PreferredLanguage = model.PreferredLanguage,
                IsMustChangePassword = model.IsMustChangePassword,
            };
            return result;
        }
    }
}
