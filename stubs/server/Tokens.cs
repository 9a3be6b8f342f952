// Stand-in server: the auth codes, application tokens, refresh tokens and global tokens it issues and checks.
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZentaTro.Services.Authentication.Models;

namespace SellaNia.Server
{
    /// <summary>One signed-in use of an application: a user (or a support user acting as one) in one client.</summary>
    public class Session
    {
        public string Id, DataCenter, ClientId, AppToken, RefreshToken;
        public User User;
        public Account Account;
        public Guid ApplicationId;
        public Guid? SupportUserId;
        public DateTime AppTokenExpires, RefreshExpires;
    }

    /// <summary>
    /// ApplicationToken = "&lt;unix expiry seconds&gt;.&lt;random&gt;"; the app reads the expiry from the
    /// first part and refreshes in time. GlobalToken = a JWT (HMAC-SHA256 with a key made at start)
    /// carrying the tenant id as "TenantId" and the session it belongs to. A refresh issues a new
    /// pair and retires the old one.
    /// </summary>
    public class Tokens
    {
        readonly Store _store;
        readonly byte[] _key = RandomNumberGenerator.GetBytes(32);
        readonly Dictionary<string, (Guid UserId, DateTime Expires)> _authCodes = new();
        readonly Dictionary<string, Session> _byAppToken = new(), _byRefreshToken = new();

        public Tokens(Store store) => _store = store;

        static string Random(int bytes) => Base64Url(RandomNumberGenerator.GetBytes(bytes));
        static string Base64Url(byte[] data) => Convert.ToBase64String(data).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        static byte[] FromBase64Url(string text)
        {
            text = text.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(text.PadRight(text.Length + (4 - text.Length % 4) % 4, '='));
        }

        public string NewAuthCode(User user)
        {
            var code = Random(24);
            _authCodes[code] = (user.UserId, DateTime.UtcNow.AddMinutes(_store.AuthCodeMinutes));
            return code;
        }

        public bool IsAuthCodeValid(Guid userId, string code) =>
            code != null && _authCodes.TryGetValue(code, out var entry) && entry.UserId == userId && entry.Expires > DateTime.UtcNow;

        /// <summary>Starts a session and returns its tokens in the shape the app stores.</summary>
        public ApplicationModel Issue(User user, Account account, Guid applicationId, Guid? supportUserId)
        {
            var session = new Session
            {
                Id = Guid.NewGuid().ToString("N"), DataCenter = user.DataCenter, ClientId = account.ClientId, User = user,
                Account = account, ApplicationId = applicationId, SupportUserId = supportUserId
            };
            return Rotate(session);
        }

        /// <summary>Answers a refresh token with a new pair; null when it is unknown or expired.</summary>
        public ApplicationModel Refresh(string refreshToken)
        {
            if (refreshToken == null || !_byRefreshToken.TryGetValue(refreshToken, out var session) || session.RefreshExpires <= DateTime.UtcNow)
                return null;
            return Rotate(session);
        }

        /// <summary>True when the token is an application or refresh token this server issued to the user.</summary>
        public bool IsIssuedTo(string token, Guid userId) =>
            token != null && ((_byAppToken.TryGetValue(token, out var s) || _byRefreshToken.TryGetValue(token, out s)) && s.User.UserId == userId);

        ApplicationModel Rotate(Session session)
        {
            if (session.AppToken != null) _byAppToken.Remove(session.AppToken);
            if (session.RefreshToken != null) _byRefreshToken.Remove(session.RefreshToken);
            session.AppTokenExpires = DateTime.UtcNow.AddMinutes(_store.AppTokenMinutes);
            session.RefreshExpires = DateTime.UtcNow.AddDays(_store.RefreshTokenDays);
            session.AppToken = $"{new DateTimeOffset(session.AppTokenExpires).ToUnixTimeSeconds()}.{Random(32)}";
            session.RefreshToken = Random(32);
            _byAppToken[session.AppToken] = session;
            _byRefreshToken[session.RefreshToken] = session;
            return new ApplicationModel
            {
                ApplicationId = session.ApplicationId,
                ApplicationUserId = session.Account.ApplicationUserId,
                FCSupportUserId = session.SupportUserId,
                ClientId = session.ClientId,
                UserId = session.User.UserId,
                Email = session.User.Email,
                ApplicationToken = session.AppToken,
                RefreshToken = session.RefreshToken,
                WebUserProfileId = session.Account.WebProfileId,
                GlobalToken = GlobalToken(session)
            };
        }

        string GlobalToken(Session session)
        {
            var header = Base64Url(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
            var payload = Base64Url(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new
            {
                sub = session.User.UserId,
                sid = session.Id,
                TenantId = _store.Client(session.ClientId).TenantId.ToString(),
                ClientId = session.ClientId,
                exp = new DateTimeOffset(session.AppTokenExpires).ToUnixTimeSeconds()
            })));
            return $"{header}.{payload}.{Sign(header + "." + payload)}";
        }

        string Sign(string data) => Base64Url(HMACSHA256.HashData(_key, Encoding.UTF8.GetBytes(data)));

        /// <summary>
        /// The session of a live AppToken in the given data center, whose GlobalToken is the one
        /// signed for it; null otherwise.
        /// </summary>
        public Session Check(string appToken, string globalToken, string dataCenter)
        {
            if (string.IsNullOrEmpty(appToken) || !_byAppToken.TryGetValue(appToken, out var session) ||
                session.AppTokenExpires <= DateTime.UtcNow || session.DataCenter != dataCenter)
                return null;
            var parts = (globalToken ?? "").Split('.');
            if (parts.Length != 3 || !CryptographicOperations.FixedTimeEquals(Encoding.UTF8.GetBytes(Sign(parts[0] + "." + parts[1])), Encoding.UTF8.GetBytes(parts[2])))
                return null;
            try
            {
                var payload = JObject.Parse(Encoding.UTF8.GetString(FromBase64Url(parts[1])));
                return (string)payload["sid"] == session.Id ? session : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
