using System;
using System.Text;
using Newtonsoft.Json.Linq;

namespace SellaNia.Utils.Helpers
{
    public static class JwtTokenExtensions
    {
        /// <summary>
        /// The tenant id in the "TenantId" claim of a JWT (header.payload.signature, the payload
        /// base64url-encoded JSON); Guid.Empty when the token is missing, malformed or has no such
        /// claim. The signature is not checked: the token is only read here.
        /// </summary>
        public static Guid GetTenantIdFromJwtToken(this string jwtToken)
        {
            var parts = jwtToken?.Split('.');
            if (parts == null || parts.Length != 3)
            {
                return Guid.Empty;
            }

            try
            {
                var payload = parts[1].Replace('-', '+').Replace('_', '/');
                payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
                var claims = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
                return Guid.TryParse((string)claims["TenantId"], out var tenantId) ? tenantId : Guid.Empty;
            }
            catch (Exception)
            {
                return Guid.Empty;
            }
        }
    }
}
