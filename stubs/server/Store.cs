// Stand-in server: the in-memory store, read from seed.json at start and changed by the app's calls.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ZENLANIX.Auth.Api.Client.Contracts;
using ZentaTro.SellaNia.API.Contracts;
using ZentaTro.SellaNia.API.Contracts.Enums;

namespace SellaNia.Server
{
    /// <summary>
    /// Everything the server knows. Handlers lock the store while they read or change it.
    /// </summary>
    public class Store
    {
        public Dictionary<string, int> Version;
        /// <summary>Application (product) ids by name; a user's account grants some of them.</summary>
        public Dictionary<string, Guid> Applications;
        public List<string> ExpressAccountApplications;
        public int AppTokenMinutes, RefreshTokenDays, AuthCodeMinutes, LockoutAttempts, LockoutMinutes, PasswordHistory;
        public PasswordPolicyModel PasswordPolicy;
        public List<string> DataCenters;
        public List<Place> Places;
        public List<Client> Clients;
        public List<User> Users;
        public List<Resource> Resources;
        public List<Device> Devices;
        public List<Asset> Assets;
        public List<JObject> Pois;
        public List<Shape> Shapes;

        [JsonIgnore] public Dictionary<string, List<PoiDto>> PoisByClient = new();
        /// <summary>The mails sent (first and reset passwords), oldest first: each addressee's mailbox.</summary>
        [JsonIgnore] public List<(string To, string Text)> Mails = new();
        [JsonIgnore] public Tokens Tokens;
        [JsonIgnore] long _lastSnapshotId;

        /// <summary>
        /// Times in the seed are relative to the start ("hours ago"), so the data always looks
        /// recent. All times are the machine's local clock, sent without an offset.
        /// </summary>
        public static DateTime Now => DateTime.SpecifyKind(DateTime.Now, DateTimeKind.Unspecified);

        public static Store Load(string path)
        {
            var store = JsonConvert.DeserializeObject<Store>(File.ReadAllText(path));
            var now = Now;
            store.Tokens = new Tokens(store);
            foreach (var poi in store.Pois)
            {
                var dto = poi.ToObject<PoiDto>();
                dto.LastUpdated = now.AddHours(-(double?)poi["HoursAgo"] ?? 0);
                dto.GeoData ??= Geo.Circle(dto.Latitude, dto.Longitude, dto.Buffer, dto.IsBufferMetric);
                store.PoisOf((string)poi["ClientId"]).Add(dto);
            }
            foreach (var shape in store.Shapes)
                shape.LastUpdated = now;
            foreach (var user in store.Users)
                user.History.Add(user.Password);
            foreach (var asset in store.Assets)
            {
                asset.LastUpdated = now.AddMinutes(-asset.MinutesSinceUpdate);
                foreach (var trip in asset.Trips.OrderBy(t => -t.StartHoursAgo))
                {
                    trip.Start = now.AddHours(-trip.StartHoursAgo);
                    foreach (var node in trip.Nodes)
                    {
                        node.Time = trip.Start.AddMinutes(node.Min);
                        node.SnapshotId = store.NextSnapshotId();
                        node.RefId = Guid.NewGuid();
                    }
                }
            }
            return store;
        }

        public long NextSnapshotId() => ++_lastSnapshotId;

        /// <summary>Sends a mail: into the addressee's mailbox (GET /mail/{email}), and to the output.</summary>
        public void Mail(ILogger log, string to, string text)
        {
            Mails.Add((to, text));
            log.LogInformation("Mail to {Email}: {Text}", to, text);
        }

        public List<PoiDto> PoisOf(string clientId) =>
            PoisByClient.TryGetValue(clientId, out var list) ? list : PoisByClient[clientId] = new List<PoiDto>();

        public Client Client(string clientId) => Clients.FirstOrDefault(c => c.ClientId == clientId);

        public User UserByEmail(string dataCenter, string email) =>
            Users.FirstOrDefault(u => u.DataCenter == dataCenter && string.Equals(u.Email, email?.Trim(), StringComparison.OrdinalIgnoreCase));

        public Resource Resource(string clientId, Guid? id) => Resources.FirstOrDefault(r => r.ClientId == clientId && r.ResourceId == id);

        public Place NearestPlace(double lat, double lng) =>
            Places.OrderBy(p => Geo.Meters(lat, lng, p.Latitude, p.Longitude)).First();

        public bool Grants(Account account, Guid applicationId) =>
            account.Applications.Any(name => Applications.TryGetValue(name, out var id) && id == applicationId);
    }

    /// <summary>
    /// A known street address; the geocoder answers with these, and every position's address is
    /// the nearest one. CountryCode is the two-letter code Google's geocoder gives.
    /// </summary>
    public class Place
    {
        public string Number, Street, City, Province, ProvinceCode, Country, CountryCode, PostalCode;
        public double Latitude, Longitude;

        /// <summary>The three-letter code (CAN, USA) that the app's address forms use and send, and the API's addresses carry.</summary>
        public string CountryCode3 => new System.Globalization.RegionInfo(CountryCode).ThreeLetterISORegionName;

        /// <summary>The house number goes first in North America and Australia, after the street elsewhere.</summary>
        public string StreetLine => CountryCode is "US" or "CA" or "AU" ? $"{Number} {Street}" : $"{Street} {Number}";

        public string Formatted => $"{StreetLine}, {City}, {ProvinceCode} {PostalCode}, {Country}";

        public AddressDto ToAddress() => new AddressDto
        {
            Street = StreetLine, Street2 = "", City = City, PostalCode = PostalCode, ProvinceCode = ProvinceCode, CountryCode = CountryCode3
        };
    }

    public class Client
    {
        public string ClientId, DataCenter, CompanyName, Domain, Version, ProductUrl, ProductImageUrl, SupportEmail;
        public Guid TenantId;
        public bool ShowLSD, ShowPatchMaps, HasDashboard = true;
        public int PoiLimit, ResourceLimit;
        public GpsPosition Branch;
        /// <summary>The app only asks whether a client has branch options, so none are set.</summary>
        public BranchOptionsDto BranchOptions = new();
        public Dictionary<string, bool> FeatureFlags = new();
    }

    public class User
    {
        public Guid UserId;
        public string Email, Password, FirstName, LastName, PreferredLanguage, DataCenter;
        public bool IsSupport, MustChangePassword, LockedOut;
        public List<Account> Accounts = new();

        /// <summary>The current and earlier passwords, newest last; a change may not reuse the last few.</summary>
        [JsonIgnore] public List<string> History = new();
        /// <summary>Set by a reset request: a one-time password sent by mail, which must be changed on use.</summary>
        [JsonIgnore] public string TemporaryPassword;
        [JsonIgnore] public int FailedAttempts;
        [JsonIgnore] public DateTime LockedUntil;
    }

    /// <summary>A user's account with one client: the user id it has there, its rights and map settings.</summary>
    public class Account
    {
        public string ClientId;
        public Guid ApplicationUserId, WebProfileId;
        public List<string> Applications = new();
        public UserDetailDto Permissions = new();
        public MapSettingsResultDto MapSettings = new();
    }

    public class Resource
    {
        public Guid ResourceId;
        public string ClientId, Description, Email, Phone;
        public WorkStatusEnum WorkStatus = WorkStatusEnum.LoggedOut;
        public DateTime? WorkStatusTimeStamp;
        public byte[] Picture;
    }

    /// <summary>
    /// A tracking device of the catalog; ClientId is null until it is provisioned. A powered device
    /// reports its position as soon as it belongs to an asset.
    /// </summary>
    public class Device
    {
        public string DeviceId, ClientId;
        public bool Powered;
        public double Latitude, Longitude;
    }

    public class Asset
    {
        public Guid AssetId;
        public string ClientId, DeviceId, Description, TypeDescription, Icon;
        public Guid? ResourceId;
        public double Latitude, Longitude, SpeedKmh, Direction, MinutesSinceUpdate;
        public AssetStatusEnum Status;
        public double FuelLitersPer100Km, IdleLitersPerHour, OdometerKm, EngineHours;
        public bool IsOdometerMetric;
        public int DeviceType;
        public List<Sensor> Sensors = new();
        public List<Trip> Trips = new();
        [JsonIgnore] public DateTime LastUpdated;

        /// <summary>An asset moving right now is on a trip that has not ended yet.</summary>
        public bool IsOnTrip => Status == AssetStatusEnum.Online && SpeedKmh > 0;
    }

    /// <summary>A finished trip: the positions its device reported, from ignition on to ignition off.</summary>
    public class Trip
    {
        public Guid TripId;
        public double StartHoursAgo;
        public TripTypeEnum TripType;
        public List<Node> Nodes = new();
        [JsonIgnore] public DateTime Start;
        public DateTime End => Nodes[^1].Time;
    }

    /// <summary>One reported position (a breadcrumb) of a trip, Min minutes after its start.</summary>
    public class Node
    {
        public double Min, Latitude, Longitude;
        public int Speed, SpeedLimit;
        public List<BreadcrumSnapshotStatusEnum> Violations = new();
        [JsonIgnore] public DateTime Time;
        [JsonIgnore] public long SnapshotId;
        [JsonIgnore] public Guid RefId;
    }

    /// <summary>A geofence drawn on the map (WKT polygon or line).</summary>
    public class Shape
    {
        public Guid GeofenceId;
        public string ClientId, Description, GeoData;
        public RGBAColor FillColor, StrokeColor;
        public int Thickness;
        [JsonIgnore] public DateTime LastUpdated;
    }

    public static class Geo
    {
        public static double Meters(double lat1, double lng1, double lat2, double lng2)
        {
            double rad(double d) => d * Math.PI / 180;
            var h = Math.Pow(Math.Sin(rad(lat2 - lat1) / 2), 2) +
                    Math.Cos(rad(lat1)) * Math.Cos(rad(lat2)) * Math.Pow(Math.Sin(rad(lng2 - lng1) / 2), 2);
            return 2 * 6371000 * Math.Asin(Math.Sqrt(h));
        }

        public static double Bearing(double lat1, double lng1, double lat2, double lng2)
        {
            double rad(double d) => d * Math.PI / 180;
            var y = Math.Sin(rad(lng2 - lng1)) * Math.Cos(rad(lat2));
            var x = Math.Cos(rad(lat1)) * Math.Sin(rad(lat2)) - Math.Sin(rad(lat1)) * Math.Cos(rad(lat2)) * Math.Cos(rad(lng2 - lng1));
            return (Math.Atan2(y, x) * 180 / Math.PI + 360) % 360;
        }

        /// <summary>A POI's buffer as a WKT polygon of 24 points (radius in meters, or feet when not metric).</summary>
        public static string Circle(double lat, double lng, int buffer, bool isMetric)
        {
            var meters = Math.Max(buffer, 1) * (isMetric ? 1 : 0.3048);
            var points = Enumerable.Range(0, 25).Select(i =>
            {
                var a = 2 * Math.PI * (i % 24) / 24;
                var dLat = meters * Math.Cos(a) / 111320;
                var dLng = meters * Math.Sin(a) / (111320 * Math.Cos(lat * Math.PI / 180));
                return FormattableString.Invariant($"{lng + dLng:0.######} {lat + dLat:0.######}");
            });
            return $"POLYGON (({string.Join(", ", points)}))";
        }
    }
}
