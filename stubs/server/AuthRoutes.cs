// Stand-in server: the auth API that ZENLANIX.Auth.Api.Client's AuthClient calls, per data center.
using Newtonsoft.Json.Linq;
using ZENLANIX.Auth.Api.Client.Contracts;
using ZentaTro.Services.Authentication.Models;

namespace SellaNia.Server
{
    /// <summary>
    /// Sign-in, products, application tokens, impersonation, passwords and client look-ups.
    /// Statuses the app relies on: 401 for bad credentials (body "UserLockedOut" when locked),
    /// 404 for a wrong old password or an unknown email or client, 417 for a reused password.
    /// </summary>
    public static class AuthRoutes
    {
        static string Field(JObject body, string name) => (string)body?.GetValue(name, StringComparison.OrdinalIgnoreCase);
        static Guid GuidField(JObject body, string name) => Guid.TryParse(Field(body, name), out var g) ? g : Guid.Empty;
        static string Dc(HttpContext c) => (string)c.Request.RouteValues["dc"];

        public static void Map(RouteGroupBuilder auth, Store store)
        {
            // Each POST reads its JSON body, then works under the store's lock.
            void Post(string route, Func<HttpContext, JObject, IResult> handler) =>
                auth.MapPost(route, (Func<HttpContext, Task<IResult>>)(async c =>
                {
                    var body = await Http.Body<JObject>(c.Request);
                    lock (store) return handler(c, body);
                }));

            Post("/authenticate", (c, body) => Authenticate(store, Dc(c), body, false));
            Post("/support/authenticate", (c, body) => Authenticate(store, Dc(c), body, true));

            // applicationId omitted or empty asks for the support products: one per client of the
            // data center, for support accounts only.
            auth.MapGet("/users/applications", (HttpContext c, string email, string authCode, Guid? applicationId) =>
            {
                lock (store)
                {
                    var user = store.UserByEmail(Dc(c), email);
                    if (user == null || !store.Tokens.IsAuthCodeValid(user.UserId, authCode))
                        return Http.Status(401, "InvalidAuthenticationCode");
                    var appId = applicationId ?? Guid.Empty;
                    var products = appId == Guid.Empty
                        ? store.Clients.Where(x => user.IsSupport && x.DataCenter == user.DataCenter).Select(x => Product(x, Guid.Empty, user.UserId))
                        : user.Accounts.Where(a => store.Grants(a, appId)).Select(a => Product(store.Client(a.ClientId), appId, a.ApplicationUserId));
                    return Http.Json(products.ToList());
                }
            });

            Post("/applicationtoken", (c, body) =>
            {
                var user = store.UserByEmail(Dc(c), Field(body, "Email"));
                var appId = GuidField(body, "ApplicationId");
                var account = user?.Accounts.FirstOrDefault(a => a.ClientId == Field(body, "ClientId") && store.Grants(a, appId));
                if (user == null || user.UserId != GuidField(body, "UserId") || account == null ||
                    !store.Tokens.IsAuthCodeValid(user.UserId, Field(body, "AuthenticationCode")))
                    return Http.Status(401, "Unauthorized");
                return Http.Json(store.Tokens.Issue(user, account, appId, null));
            });

            Post("/applicationtoken/impersonate", (c, body) =>
            {
                var support = store.Users.FirstOrDefault(u => u.UserId == GuidField(body, "SupportUserId") && u.DataCenter == Dc(c));
                var target = store.Users.FirstOrDefault(u => u.UserId == GuidField(body, "UserToImpersonateId") && u.DataCenter == Dc(c));
                var account = target?.Accounts.FirstOrDefault(a => a.ClientId == Field(body, "ClientId") && store.Grants(a, GuidField(body, "ApplicationId")));
                if (support is not { IsSupport: true } || account == null || IsLocked(target) ||
                    !store.Tokens.IsAuthCodeValid(support.UserId, Field(body, "AuthenticationCode")))
                    return Http.Status(401, "ImpersonationDenied");
                return Http.Json(store.Tokens.Issue(target, account, GuidField(body, "ApplicationId"), support.UserId));
            });

            Post("/applicationtoken/refresh", (c, body) =>
            {
                var model = store.Tokens.Refresh(Field(body, "RefreshToken"));
                return model == null ? Http.Status(401, "InvalidRefreshToken") : Http.Json(model);
            });

            auth.MapGet("/authcode/valid", (Guid userId, string authCode) =>
            {
                lock (store) return Http.Json(store.Tokens.IsAuthCodeValid(userId, authCode));
            });

            // Swaps a token this server issued to the user for a new auth code (a JSON string).
            Post("/bridge/authcode", (c, body) =>
            {
                var user = store.Users.FirstOrDefault(u => u.UserId == GuidField(body, "UserId") && u.DataCenter == Dc(c));
                if (user == null || !store.Tokens.IsIssuedTo(Field(body, "Token"), user.UserId))
                    return Http.Status(401, "InvalidToken");
                return Http.Json(store.Tokens.NewAuthCode(user));
            });

            Post("/password/change", (c, body) =>
            {
                var user = store.UserByEmail(Dc(c), Field(body, "Email"));
                var old = Field(body, "OldPassword");
                if (user == null || (old != user.Password && old != user.TemporaryPassword))
                    return Http.Status(404, "WrongPassword");
                var password = Field(body, "NewPassword") ?? "";
                if (user.History.TakeLast(store.PasswordHistory).Contains(password))
                    return Http.Status(417, "PasswordReused");
                var broken = PolicyViolation(store, user, password);
                if (broken != null)
                    return Http.Status(400, broken);
                user.Password = password;
                user.History.Add(password);
                user.TemporaryPassword = null;
                user.MustChangePassword = false;
                return Http.Json(true);
            });

            // The reset mail: the one-time password goes to the user's mailbox.
            Post("/password/reset", (c, body) =>
            {
                var log = c.RequestServices.GetRequiredService<ILogger<Store>>();
                var user = store.UserByEmail(Dc(c), Field(body, "Email"));
                if (user == null)
                    return Http.Status(404, "UserNotFound");
                user.TemporaryPassword = TemporaryPassword();
                store.Mail(log, user.Email, $"Your one-time password is {user.TemporaryPassword}; you will change it when you sign in with it.");
                return Results.Ok();
            });

            auth.MapGet("/password/policy", () => Http.Json(store.PasswordPolicy));
            auth.MapGet("/password/policy/{region}", (string region) => Http.Json(store.PasswordPolicy));

            auth.MapGet("/clients/{clientId}", (HttpContext c, string clientId, Guid userId) =>
            {
                lock (store)
                {
                    var client = store.Client(clientId);
                    if (client == null || client.DataCenter != Dc(c) || !MaySee(store, userId, clientId))
                        return Http.Status(404, "ClientNotFound");
                    return Http.Json(new ClientDetails { CompanyDetails = new CompanyDetails { CompanyName = client.CompanyName } });
                }
            });

            // type: User (the client's users; Id is the user to impersonate) or Resource (its drivers).
            auth.MapGet("/clients/{clientId}/users", (HttpContext c, string clientId, Guid? productId, int type) =>
            {
                lock (store)
                {
                    var client = store.Client(clientId);
                    if (client == null || client.DataCenter != Dc(c))
                        return Http.Status(404, "ClientNotFound");
                    if (type == (int)ClientUserTypeEnum.Resource)
                        return Http.Json(store.Resources.Where(r => r.ClientId == clientId)
                            .Select(r => new ClientUser { Id = r.ResourceId, Name = r.Description, Email = r.Email ?? "", CanBeImpersonated = false }).ToList());
                    var app = productId ?? Guid.Empty;
                    return Http.Json(store.Users
                        .Where(u => u.Accounts.Any(a => a.ClientId == clientId && (app == Guid.Empty || store.Grants(a, app))))
                        .Select(u => new ClientUser { Id = u.UserId, Name = $"{u.FirstName} {u.LastName}", Email = u.Email, CanBeImpersonated = !IsLocked(u) && !u.IsSupport })
                        .ToList());
                }
            });
        }

        static IResult Authenticate(Store store, string dc, JObject body, bool support)
        {
            var user = store.UserByEmail(dc, Field(body, "Email"));
            var password = Field(body, "Password");
            if (user == null || (support && !user.IsSupport))
                return Http.Status(401, "InvalidCredentials");
            if (IsLocked(user))
                return Http.Status(401, "UserLockedOut");
            var temporary = user.TemporaryPassword != null && password == user.TemporaryPassword;
            if (password != user.Password && !temporary)
            {
                if (++user.FailedAttempts >= store.LockoutAttempts)
                    (user.LockedUntil, user.FailedAttempts) = (DateTime.UtcNow.AddMinutes(store.LockoutMinutes), 0);
                return Http.Status(401, user.LockedUntil > DateTime.UtcNow ? "UserLockedOut" : "InvalidCredentials");
            }
            user.FailedAttempts = 0;
            user.MustChangePassword |= temporary;
            return Http.Json(new AuthenticationModel
            {
                UserId = user.UserId,
                AuthenticationCode = store.Tokens.NewAuthCode(user),
                Email = user.Email,
                FirstName = user.FirstName,
                LastName = user.LastName,
                PreferredLanguage = user.PreferredLanguage,
                IsMustChangePassword = user.MustChangePassword
            });
        }

        static bool IsLocked(User user) => user.LockedOut || user.LockedUntil > DateTime.UtcNow;

        static bool MaySee(Store store, Guid userId, string clientId) =>
            store.Users.Any(u => u.UserId == userId && (u.IsSupport || u.Accounts.Any(a => a.ClientId == clientId)));

        static AuthenticationProductModel Product(Client client, Guid productId, Guid productUserId) => new AuthenticationProductModel
        {
            ProductId = productId, ClientId = client.ClientId, Domain = client.Domain, Version = client.Version,
            ProductUserId = productUserId, ProductImageUrl = client.ProductImageUrl, ProductUrl = client.ProductUrl
        };

        /// <summary>A one-time password that meets the seeded policy.</summary>
        public static string TemporaryPassword() =>
            "Tmp" + Convert.ToHexString(System.Security.Cryptography.RandomNumberGenerator.GetBytes(4)).ToLowerInvariant() + "7";

        /// <summary>The first rule of the password policy that the password breaks, or null.</summary>
        static string PolicyViolation(Store store, User user, string password)
        {
            var p = store.PasswordPolicy.CompositionPolicy;
            if (password.Length < p.MinLength) return nameof(p.MinLength);
            if (password.Length > p.MaxLength) return nameof(p.MaxLength);
            if (p.RequireNumericChar && !password.Any(char.IsDigit)) return nameof(p.RequireNumericChar);
            if (p.RequireUppercaseChar && !password.Any(char.IsUpper)) return nameof(p.RequireUppercaseChar);
            if (p.RequireLowercaseChar && !password.Any(char.IsLower)) return nameof(p.RequireLowercaseChar);
            if (p.RequirePunctuationChar && !password.Any(char.IsPunctuation)) return nameof(p.RequirePunctuationChar);
            if (!p.AllowSpaces && password.Any(char.IsWhiteSpace)) return nameof(p.AllowSpaces);
            if (!p.AllowNonAscii && password.Any(ch => ch > 127)) return nameof(p.AllowNonAscii);
            if (!string.IsNullOrEmpty(p.RegExp) && !System.Text.RegularExpressions.Regex.IsMatch(password, p.RegExp)) return nameof(p.RegExp);
            if (p.ShouldNotMatchUserId && string.Equals(password, user.Email, StringComparison.OrdinalIgnoreCase)) return nameof(p.ShouldNotMatchUserId);
            return null;
        }
    }
}
