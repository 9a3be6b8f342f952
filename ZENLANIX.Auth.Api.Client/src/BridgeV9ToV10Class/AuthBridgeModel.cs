using ZentaTro.Services.Authentication.Models;

namespace ZENLANIX.Auth.Api.Client.BridgeV9ToV10Class
{
    /// <summary>
    /// What exchanging a legacy (v9) token gives: a new auth code, the application token made with
    /// it, and the product it was made for.
    /// </summary>
    public class AuthBridgeModel
    {
        public AuthBridgeModel(string authCode, ApplicationModel appModel, AuthenticationProductModel product)
        {
            AuthCode = authCode;
            AppModel = appModel;
            Product = product;
        }

        public string AuthCode { get; set; }

        public ApplicationModel AppModel { get; set; }

        public AuthenticationProductModel Product { get; set; }
    }
}
