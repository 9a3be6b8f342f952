/*
 * Bundles the auth model, application model, active product and remember-me choice, all set by the
 * constructor. AppToken and IsImpersonatedUser stay null and false until assigned. IAuthManager's
 * observables emit this type. The alias makes AuthenticationModel mean the BridgeV9ToV10Class
 * type.
 */
using ZentaTro.Security.Token.Models;
using ZentaTro.Services.Authentication.Models;
using ZENLANIX.Auth.Api.Client.BridgeV9ToV10Class;
using AuthenticationModel = ZENLANIX.Auth.Api.Client.BridgeV9ToV10Class.AuthenticationModel;

namespace ZENLANIX.Auth
{
    public class UserData
    {
        public UserData(AuthenticationModel auth, ApplicationModel appModel, AuthenticationProductModel activeProduct, bool remember)
        {
            AuthData = auth;
            AppModel = appModel;
            ActiveProduct = activeProduct;
            RememberMe = remember;
        }

        public ApplicationToken AppToken { get; set; }

        public AuthenticationModel AuthData { get; set; }

        public ApplicationModel AppModel { get; set; }

        public AuthenticationProductModel ActiveProduct { get; set; }

        public bool RememberMe { get; set; }

        public bool IsImpersonatedUser { get; set; }
    }
}
