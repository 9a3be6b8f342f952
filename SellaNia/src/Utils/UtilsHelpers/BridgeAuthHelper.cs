/*
 * Copies the auth client's bridge authentication model into the app's own AuthenticationModel,
 * field by field, as an extension method.
 */
using SellaNia.Settings;

namespace SellaNia.Utils.UtilsHelpers
{
    public static class BridgeAuthHelper
    {
        /// <summary>
        /// Only the eight fields assigned below are carried over.
        /// </summary>
        public static AuthenticationModel ToBridgeModel(this ZENLANIX.Auth.Api.Client.BridgeV9ToV10Class.AuthenticationModel model)
        {
            return new AuthenticationModel()
            {
                UserId = model.UserId,
                AuthenticationCode = model.AuthenticationCode,
                Email = model.Email,
                FirstName = model.FirstName,
                LastName = model.LastName,
                PreferredLanguage = model.PreferredLanguage,
                IsMustChangePassword = model.IsMustChangePassword,
                Token = model.Token
            };
            
        }
    }
}
