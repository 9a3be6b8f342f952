// Stand-in server: the SellaNia API (SellaNia.Repositories's ISellaNiaApi) under /{dc}/SellaNia/v19.
using System.Globalization;
using System.Text.RegularExpressions;
using ZentaTro.SellaNia.API.Contracts;
using ZentaTro.SellaNia.API.Contracts.Enums;
using SellaNia.Utils.HttpClientCommon;
using R = SellaNia.Repositories;

namespace SellaNia.Server
{
    /// <summary>
    /// Answers from the store for the session's client, in SellaNia.Repositories's and ZentaTro.SellaNia.API.Contracts's shapes (R = SellaNia.Repositories's
    /// SellaNia.Repositories, whose names partly repeat ZentaTro.SellaNia.API.Contracts's). Where the app reads a bare JSON array,
    /// the answer is one; every object the app dereferences (addresses, work information, map
    /// bounds, sensors) is filled.
    /// </summary>
    public static class ApiRoutes
    {
        /// <summary>The calls the app makes without tokens: the update check and sign-up (with its address check).</summary>
        public static void MapOpen(RouteGroupBuilder api, Store store)
        {
            api.MapGet("/settings/version", () => Http.Json(new Dictionary<string, string>
            {
                ["minsupportedversion"] = store.Version["MinSupportedVersion"].ToString(CultureInfo.InvariantCulture),
                ["minsuggestedversion"] = store.Version["MinSuggestedVersion"].ToString(CultureInfo.InvariantCulture)
            }));

            api.MapGet("/prov/isFcUser/{email}", (string email) =>
            {
                lock (store)
                    return Http.Json(new R.UserAccountStatus { IsFCUser = store.Users.Any(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase)) });
            });

            // A device is valid for provisioning when the catalog knows it and no client has it yet.
            api.MapGet("/prov/isValidDevice/{deviceId}", (string deviceId) =>
            {
                lock (store)
                    return Http.Json(new R.DeviceValidity { DeviceId = deviceId, IsValidDevice = store.Devices.Any(d => d.DeviceId == deviceId && d.ClientId == null) });
            });

            api.MapPut("/geoService/isAddressValid", (Func<HttpContext, Task<IResult>>)(async c => Http.Json(IsAddressValid(await Http.Body<R.FCAddress>(c.Request)))));

            // Sign-up: a new client with its first user and device(s). The user's first password
            // goes out by mail (written to the server's output) and must be changed on first use.
            api.MapPost("/prov/createExpressAccount", async (HttpContext c, ILogger<Store> log) =>
            {
                var body = await Http.Body<R.AccountCreationParameters>(c.Request);
                var newUser = body?.User;
                lock (store)
                {
                    if (string.IsNullOrWhiteSpace(newUser?.Email) || store.Users.Any(u => string.Equals(u.Email, newUser.Email, StringComparison.OrdinalIgnoreCase)))
                        return Http.Status(409, "UserAlreadyExists");
                    var dc = (string)c.Request.RouteValues["dc"];
                    var clientId = (store.Clients.Select(x => int.TryParse(x.ClientId, out var n) ? n : 0).DefaultIfEmpty(10000).Max() + 1).ToString(CultureInfo.InvariantCulture);
                    var place = store.Places.FirstOrDefault(p => p.CountryCode3 == newUser.Country && p.City == newUser.City) ?? store.Places[0];
                    store.Clients.Add(new Client
                    {
                        ClientId = clientId, DataCenter = dc, TenantId = Guid.NewGuid(), CompanyName = newUser.Name, Domain = "sellania", Version = "19",
                        ProductUrl = store.Clients.FirstOrDefault()?.ProductUrl, ProductImageUrl = "", SupportEmail = newUser.Email,
                        PoiLimit = 10, ResourceLimit = 5, Branch = new GpsPosition { Latitude = place.Latitude, Longitude = place.Longitude }
                    });
                    var names = newUser.ContactName?.Split(' ', 2) ?? new string[0];
                    var user = new User
                    {
                        UserId = Guid.NewGuid(), Email = newUser.Email.Trim(), FirstName = names.ElementAtOrDefault(0) ?? "", LastName = names.ElementAtOrDefault(1) ?? "",
                        PreferredLanguage = "en", DataCenter = dc, MustChangePassword = true, Password = AuthRoutes.TemporaryPassword()
                    };
                    user.History.Add(user.Password);
                    user.Accounts.Add(new Account
                    {
                        ClientId = clientId, ApplicationUserId = Guid.NewGuid(), WebProfileId = Guid.NewGuid(), Applications = store.ExpressAccountApplications.ToList(),
                        Permissions = new UserDetailDto { ManageAssets = true, ManagePOIs = true, ManageResources = true, AssignResource = true, ChangeTripType = true, ViewAllAssetTypes = true, ViewAllPoiTypes = true }
                    });
                    store.Users.Add(user);
                    store.Mail(log, user.Email, $"Welcome! Your first password is {user.Password}; you will change it when you first sign in.");
                    var devices = (body.Devices ?? new List<R.DeviceProvisioningDetail>())
                        .Select(d => new R.DeviceStatus { DeviceId = d.DeviceId, Status = AddDevice(store, d.DeviceId, clientId) }).ToList();
                    return Http.Json(new R.AccountCreationResponse
                    {
                        ClientId = clientId,
                        Devices = devices,
                        Status = devices.All(d => d.Status == DeviceStatusEnum.Success) ? R.AccountCreationStatusEnum.Success : R.AccountCreationStatusEnum.DevicesNotProvisioned
                    });
                }
            });
        }

        public static void Map(RouteGroupBuilder api, Store store)
        {
            // Each handler works on the session's client under the store's lock.
            void Get(string route, Func<HttpContext, Session, IResult> handler) =>
                api.MapGet(route, (HttpContext c) => { lock (store) return handler(c, Http.SessionOf(c)); });
            void Send<T>(string verb, string route, Func<HttpContext, Session, T, IResult> handler) =>
                api.MapMethods(route, new[] { verb }, (Func<HttpContext, Task<IResult>>)(async c =>
                {
                    var body = await Http.Body<T>(c.Request);
                    lock (store) return handler(c, Http.SessionOf(c), body);
                }));
            string Q(HttpContext c, string name) => c.Request.Query[name].ToString();
            string R(HttpContext c, string name) => c.Request.RouteValues[name] as string;
            Asset AssetOf(Session s, Guid? id) => store.Assets.FirstOrDefault(a => a.ClientId == s.ClientId && a.AssetId == id);
            IEnumerable<Asset> Assets(Session s) => store.Assets.Where(a => a.ClientId == s.ClientId);

            Get("/featureFlag/getFeatureFlagByTenantAndKey", (c, s) =>
            {
                var tenant = Guid.TryParse(Q(c, "tenantId"), out var id) ? id : Guid.Empty;
                var client = store.Clients.FirstOrDefault(x => x.TenantId == tenant && x.DataCenter == s.DataCenter);
                return Http.Json(client != null && client.FeatureFlags.TryGetValue(Q(c, "key"), out var on) && on);
            });

            // Assets
            Get("/asset/detail/{assetId}", (c, s) =>
            {
                var asset = AssetOf(s, Guid.TryParse(R(c, "assetId"), out var id) ? id : null);
                return asset == null ? Http.Status(404, "AssetNotFound") : Http.Json(ToDto(store, asset));
            });
            Get("/asset/detail/byDevice/{deviceId}", (c, s) =>
            {
                var asset = Assets(s).FirstOrDefault(a => a.DeviceId == R(c, "deviceId"));
                return asset == null ? Http.Status(404, "AssetNotFound") : Http.Json(ToDto(store, asset));
            });
            Get("/asset/detail/search", (c, s) => Http.Json(Page(
                Assets(s).Select(a => ToDto(store, a))
                    .Where(a => Matches(Q(c, "filter"), a.Description, a.ResourceDescription, a.TypeDescription))
                    .OrderBy(a => a.Description, StringComparer.OrdinalIgnoreCase).ThenBy(a => a.AssetId), c)));

            // Assigns the resource (Guid.Empty = none) and answers with the whole asset. A resource
            // moves from the asset it drove before; it is taken off a moving asset too, which the
            // app asks (canAssignResourceToAsset) and has its user confirm first.
            Send<AssetDto>("POST", "/asset/assignResourceToAsset", (c, s, dto) =>
            {
                var asset = AssetOf(s, dto?.AssetId);
                if (asset == null)
                    return Http.Status(404, "AssetNotFound");
                if (dto.ResourceId == Guid.Empty)
                {
                    asset.ResourceId = null;
                }
                else
                {
                    if (store.Resource(s.ClientId, dto.ResourceId) == null)
                        return Http.Status(404, "ResourceNotFound");
                    foreach (var other in Assets(s).Where(a => a.ResourceId == dto.ResourceId))
                        other.ResourceId = null;
                    asset.ResourceId = dto.ResourceId;
                }
                return Http.Json(ToDto(store, asset));
            });
            Get("/asset/canAssignResourceToAsset", (c, s) =>
            {
                var asset = AssetOf(s, Guid.TryParse(Q(c, "assetId"), out var id) ? id : null);
                return asset == null ? Http.Status(404, "AssetNotFound") : Http.Json(!asset.IsOnTrip);
            });
            Get("/asset/map", (c, s) => Http.Json(Assets(s).Select(a => ToDto(store, a)).ToList()));
            Get("/asset/status/{deviceId}", (c, s) =>
                Http.Json(Assets(s).Any(a => a.DeviceId == R(c, "deviceId") && a.LastUpdated > Store.Now.AddHours(-24))));

            // Resources
            Get("/resource/contact/{resouceId}", (c, s) =>
            {
                var resource = store.Resource(s.ClientId, Guid.TryParse(R(c, "resouceId"), out var id) ? id : null);
                return resource == null ? Http.Status(404, "ResourceNotFound") : Http.Json(ToResult(resource));
            });
            Get("/resources", (c, s) => Http.Json(store.Resources
                .Where(r => r.ClientId == s.ClientId && Matches(Q(c, "byFilterText"), r.Description))
                .OrderBy(r => r.Description, StringComparer.OrdinalIgnoreCase).Select(ToResult).ToList()));
            Get("/resources/checklimit", (c, s) => Http.Json(new LimitResult
            {
                DidExceedLimit = store.Resources.Count(r => r.ClientId == s.ClientId) >= store.Client(s.ClientId).ResourceLimit
            }));
            // Creates a resource (ResourceID empty) or updates one of the client's.
            Send<ResourceContactInfo>("POST", "/resource/newResource", (c, s, info) =>
            {
                if (string.IsNullOrWhiteSpace(info?.Description))
                    return Http.Status(400, "DescriptionRequired");
                var resource = info.ResourceID == Guid.Empty ? null : store.Resource(s.ClientId, info.ResourceID);
                if (resource == null)
                {
                    if (info.ResourceID != Guid.Empty)
                        return Http.Status(404, "ResourceNotFound");
                    if (store.Resources.Count(r => r.ClientId == s.ClientId) >= store.Client(s.ClientId).ResourceLimit)
                        return Http.Status(403, "ResourceLimitExceeded");
                    store.Resources.Add(resource = new Resource { ResourceId = Guid.NewGuid(), ClientId = s.ClientId, WorkStatusTimeStamp = Store.Now });
                }
                resource.Description = info.Description.Trim();
                resource.Email = info.EmailAddress ?? resource.Email;
                resource.Phone = info.PhoneNumber ?? resource.Phone;
                resource.Picture = info.Picture ?? resource.Picture;
                if (Enum.IsDefined(info.ResourceWorkStatus) && info.ResourceWorkStatus != resource.WorkStatus)
                    (resource.WorkStatus, resource.WorkStatusTimeStamp) = (info.ResourceWorkStatus, Store.Now);
                return Http.Json(ToResult(resource));
            });

            // Trips
            Get("/trips", (c, s) =>
            {
                var asset = AssetOf(s, Guid.TryParse(Q(c, "assetId"), out var id) ? id : null);
                var from = ParseDate(Q(c, "startDate")) ?? DateTime.MinValue;
                var to = ParseDate(Q(c, "endDate")) ?? DateTime.MaxValue;
                if (asset == null)
                    return Http.Status(404, "AssetNotFound");
                return Http.Json(asset.Trips.Where(t => t.Start >= from && t.Start <= to && t.End <= Store.Now)
                    .OrderBy(t => t.Start).Select(t => ToTrip(store, asset, t, false)).ToList());
            });
            Get("/trip/detail/{tripId}", (c, s) =>
            {
                var found = Assets(s).SelectMany(a => a.Trips.Select(t => (a, t))).FirstOrDefault(x => x.t.TripId.ToString() == R(c, "tripId"));
                return found.t == null ? Http.Status(404, "TripNotFound") : Http.Json(ToTrip(store, found.a, found.t, true));
            });
            // Tags the asset's trips that lie within the span (a second's slack for rounding).
            Send<AssetTripTypeChange>("PUT", "/trips/changetriptype", (c, s, change) =>
            {
                var asset = AssetOf(s, change?.AssetId);
                if (asset == null)
                    return Http.Status(404, "AssetNotFound");
                var trips = asset.Trips.Where(t => t.Start >= Local(change.StartTimeStamp).AddSeconds(-1) && t.End <= Local(change.EndTimeStamp).AddSeconds(1)).ToList();
                trips.ForEach(t => t.TripType = change.TripType);
                return trips.Count == 0 ? Http.Status(404, "TripNotFound") : Http.Json(trips.Count);
            });
            // The asset's reported positions in the window, newest first, eleNr per page from page 0,
            // as a page: {items, totalCount} (the count over all pages).
            Get("/breadcrumb", (c, s) =>
            {
                var asset = AssetOf(s, Guid.TryParse(Q(c, "assetId"), out var id) ? id : null);
                if (asset == null)
                    return Http.Status(404, "AssetNotFound");
                var from = ParseDate(Q(c, "startDate")) ?? DateTime.MinValue;
                var to = ParseDate(Q(c, "endDate")) ?? DateTime.MaxValue;
                var crumbs = asset.Trips.Where(t => t.Start <= Store.Now).SelectMany(t => t.Nodes.Select((n, i) => (t, n, i)))
                    .Where(x => x.n.Time >= from && x.n.Time <= to && x.n.Time <= Store.Now)
                    .OrderByDescending(x => x.n.Time).ThenByDescending(x => x.n.SnapshotId)
                    .Select(x => ToBreadcrumb(store, asset, x.t, x.i)).ToList();
                return Http.Json(new Page<BreadcrumbSnapshotDto> { items = Page(crumbs, c), totalCount = crumbs.Count });
            });

            // Provisioning
            Get("/prov/devices/{clientId}", (c, s) => R(c, "clientId") != s.ClientId
                ? Http.Status(403, "OtherClient")
                : Http.Json(Devices(store, s.ClientId)));
            Get("/prov/deleteDevice/{deviceId}/{clientId}", (c, s) =>
            {
                var device = store.Devices.FirstOrDefault(d => d.DeviceId == R(c, "deviceId") && d.ClientId == s.ClientId);
                if (device == null || R(c, "clientId") != s.ClientId)
                    return Http.Status(404, "DeviceNotFound");
                device.ClientId = null;
                store.Assets.RemoveAll(a => a.DeviceId == device.DeviceId && a.ClientId == s.ClientId);
                return Http.Json(Devices(store, s.ClientId));
            });
            Get("/prov/addDevice/{deviceId}/{clientId}", (c, s) => R(c, "clientId") != s.ClientId
                ? Http.Status(403, "OtherClient")
                : Http.Json(new NewDeviceResult { NewDeviceStatus = AddDevice(store, R(c, "deviceId"), s.ClientId) }));

            // POIs; a geofence is a shape POI, whose details the app asks as it asks a POI's.
            Get("/poi/detail/{poiId}", (c, s) =>
            {
                var poi = store.PoisOf(s.ClientId).FirstOrDefault(p => p.PoiId.ToString() == R(c, "poiId"))
                    ?? ShapePoi(store, store.Shapes.FirstOrDefault(x => x.ClientId == s.ClientId && x.GeofenceId.ToString() == R(c, "poiId")));
                return poi == null ? Http.Status(404, "PoiNotFound") : Http.Json(poi);
            });
            Get("/poi/map", (c, s) => Http.Json(store.PoisOf(s.ClientId)));
            Get("/poi/detail/search", (c, s) => Http.Json(Page(store.PoisOf(s.ClientId)
                .Where(p => Matches(Q(c, "filter"), p.Description, p.TypeDescription, p.Street, p.City))
                .OrderBy(p => p.Description, StringComparer.OrdinalIgnoreCase).ThenBy(p => p.PoiId), c)));
            Send<PoiCheckDescription>("POST", "/poi/detail/checkdescription", (c, s, check) =>
            {
                var poi = store.PoisOf(s.ClientId).FirstOrDefault(p => string.Equals(p.Description?.Trim(), check?.Description?.Trim(), StringComparison.OrdinalIgnoreCase));
                return poi == null ? Http.Status(404, "PoiNotFound") : Http.Json(poi);
            });
            Get("/poi/detail/checkpoilimit", (c, s) => Http.Json(new LimitResult
            {
                DidExceedLimit = store.PoisOf(s.ClientId).Count >= store.Client(s.ClientId).PoiLimit
            }));
            // Creates the POI and answers with its id (a JSON string); the buffer becomes its shape.
            Send<PoiDto>("POST", "/poi/detail/newPoi", (c, s, poi) =>
            {
                var pois = store.PoisOf(s.ClientId);
                if (string.IsNullOrWhiteSpace(poi?.Description))
                    return Http.Status(400, "DescriptionRequired");
                if (pois.Any(p => string.Equals(p.Description.Trim(), poi.Description.Trim(), StringComparison.OrdinalIgnoreCase)))
                    return Http.Status(409, "DescriptionTaken");
                if (pois.Count >= store.Client(s.ClientId).PoiLimit)
                    return Http.Status(403, "PoiLimitExceeded");
                poi.PoiId = Guid.NewGuid();
                poi.Description = poi.Description.Trim();
                poi.LastUpdated = Store.Now;
                poi.Buffer = poi.Buffer > 0 ? poi.Buffer : 100;
                poi.GeoData = Geo.Circle(poi.Latitude, poi.Longitude, poi.Buffer, poi.IsBufferMetric);
                poi.ImageName = string.IsNullOrEmpty(poi.ImageName) ? "poi_blue.png" : poi.ImageName;
                poi.ImageData = null;
                pois.Add(poi);
                return Http.Json(poi.PoiId);
            });

            // Redirect: the address of the data center's dashboard web page, which the app's web view
            // opens with its token link (no web view loads pages on this host, so it is not served);
            // a client without a dashboard has none.
            Get("/redirect/page", (c, s) => store.Client(s.ClientId).HasDashboard
                ? Http.Json(new RedirectResult
                {
                    BaseUrl = $"{c.Request.Scheme}://{c.Request.Host}/{s.DataCenter}/web",
                    WebRedirectUrl = Q(c, "redirectEnum")
                })
                : Http.Status(404, "NoRedirectPage"));

            // User
            Get("/user/detail/{userId}", (c, s) => R(c, "userId") != s.Account.ApplicationUserId.ToString()
                ? Http.Status(404, "UserNotFound")
                : Http.Json(UserDetail(s)));
            Get("/user/mapsettings", (c, s) => Q(c, "userId") != s.Account.ApplicationUserId.ToString()
                ? Http.Status(404, "UserNotFound")
                : Http.Json(s.Account.MapSettings));
            Send<List<UserSettingDto>>("POST", "/user/mapsettings/update", (c, s, settings) =>
            {
                foreach (var setting in settings ?? new List<UserSettingDto>())
                {
                    if (setting.UserId != s.Account.ApplicationUserId && setting.UserId != Guid.Empty)
                        return Http.Status(403, "OtherUser");
                    if (!ApplySetting(s.Account.MapSettings, setting))
                        return Http.Status(400, "UnknownSetting");
                }
                return Http.Json(s.Account.MapSettings);
            });
            Get("/user/branchLocation", (c, s) => Http.Json(new SellaNia.Models.GeoLocation { Latitude = store.Client(s.ClientId).Branch.Latitude, Longitude = store.Client(s.ClientId).Branch.Longitude }));
            Get("/sync/initial", (c, s) => Q(c, "userId") != s.Account.ApplicationUserId.ToString()
                ? Http.Status(404, "UserNotFound")
                : Http.Json(new InitialStateDto
                {
                    UserDetails = UserDetail(s),
                    MapBounds = Bounds(Assets(s).ToList()),
                    BranchOptions = store.Client(s.ClientId).BranchOptions,
                    MapSettingsResult = s.Account.MapSettings
                }));

            Get("/systemoptions", (c, s) =>
            {
                var client = store.Client(s.ClientId);
                return Http.Json(new R.SystemOptions
                {
                    SystemOptionsId = client.TenantId,
                    CompanyName = client.CompanyName,
                    ClientId = int.Parse(client.ClientId, CultureInfo.InvariantCulture),
                    ShowLSD = client.ShowLSD,
                    ShowPatchMaps = client.ShowPatchMaps,
                    SupportEmail = client.SupportEmail
                });
            });

            // Patch maps: a transparent 256 px tile with the section grid, for clients that have them.
            Get("/patchmaps/tile", (c, s) => store.Client(s.ClientId).ShowPatchMaps && int.TryParse(Q(c, "zoom"), out var zoom)
                ? Results.File(Png.Tile(zoom), "image/png")
                : Http.Status(404, "NoPatchMaps"));
        }

        static UserDetailDto UserDetail(Session s)
        {
            var p = s.Account.Permissions;
            return new UserDetailDto
            {
                Email = s.User.Email, UserId = s.Account.ApplicationUserId, WebProfileId = s.Account.WebProfileId,
                ManageUsers = p.ManageUsers, ManageSecurityProfile = p.ManageSecurityProfile, ManageAssets = p.ManageAssets, ManageRule = p.ManageRule,
                ManagePOIs = p.ManagePOIs, ManageResources = p.ManageResources, ChangeTripType = p.ChangeTripType, AssignResource = p.AssignResource,
                ManageDDS = p.ManageDDS, ManageWorkSchedules = p.ManageWorkSchedules, ManageVehicleTypes = p.ManageVehicleTypes,
                ViewAllAssetTypes = p.ViewAllAssetTypes, ViewAllPoiTypes = p.ViewAllPoiTypes
            };
        }

        /// <summary>The map settings the app changes, by the fixed key of each; bools travel as "True"/"False".</summary>
        static bool ApplySetting(MapSettingsResultDto m, UserSettingDto setting)
        {
            bool on = bool.TryParse(setting.Value, out var b) && b;
            switch (setting.Key.ToString().ToLowerInvariant())
            {
                case "54695200-8959-4939-9233-51b19de5d8c0": m.IsDefaultDistanceMetric = on; return true;
                case "7f9a62eb-d147-4f89-ae1d-806fe12ffa16": m.MapType = setting.Value; return true;
                case "3ae9e0b7-af6c-41b2-abc9-43533ac35e20": m.ShowAssetAsResourceNameFirst = on; return true;
                case "32344df8-6b6d-4440-ad93-53f3104443cd": m.ShowPois = on; return true;
                case "de20cdb0-7323-416c-801a-cecc1e89c54d": m.ShowPoisLabels = on; return true;
                case "5b060dc5-e888-4fd2-b2cb-9b34bebeaacd": m.ShowAssetsLabels = on; return true;
                case "0c2accb4-7d45-4b76-851e-d59e2efb42e5": m.ShowPatchMap = on; return true;
                default: return false;
            }
        }

        /// <summary>The box around the client's assets; all zeros when it has none, so the app falls back to its own position.</summary>
        static MapBoundsDto Bounds(List<Asset> assets) => new MapBoundsDto
        {
            SouthWest = new GpsPosition { Latitude = assets.Select(a => a.Latitude).DefaultIfEmpty().Min(), Longitude = assets.Select(a => a.Longitude).DefaultIfEmpty().Min() },
            NorthEst = new GpsPosition { Latitude = assets.Select(a => a.Latitude).DefaultIfEmpty().Max(), Longitude = assets.Select(a => a.Longitude).DefaultIfEmpty().Max() }
        };

        static List<R.DeviceProvisioningDetail> Devices(Store store, string clientId) => store.Devices.Where(d => d.ClientId == clientId)
            .Select(d => new R.DeviceProvisioningDetail { DeviceId = d.DeviceId, Status = DeviceStatusEnum.Success }).ToList();

        /// <summary>Gives a catalog device to the client with a new asset for it; a powered device reports at once.</summary>
        static DeviceStatusEnum AddDevice(Store store, string deviceId, string clientId)
        {
            var device = store.Devices.FirstOrDefault(d => d.DeviceId == deviceId?.Trim());
            if (device == null)
                return DeviceStatusEnum.Error;
            if (device.ClientId != null)
                return DeviceStatusEnum.Duplicate;
            device.ClientId = clientId;
            var count = store.Assets.Count(a => a.ClientId == clientId) + 1;
            store.Assets.Add(new Asset
            {
                AssetId = Guid.NewGuid(), ClientId = clientId, DeviceId = device.DeviceId, Description = $"Asset {count}", TypeDescription = "Vehicle", Icon = "car",
                Latitude = device.Latitude, Longitude = device.Longitude, Status = device.Powered ? AssetStatusEnum.Parked : AssetStatusEnum.Offline,
                LastUpdated = device.Powered ? Store.Now : DateTime.MinValue, FuelLitersPer100Km = 10, IdleLitersPerHour = 1, DeviceType = 1
            });
            return DeviceStatusEnum.Success;
        }

        /// <summary>
        /// Street, city, postal code and a known three-letter country code (the app's country list
        /// is keyed by them: CAN, USA) are required; the postal code must have the country's form
        /// where it is known.
        /// </summary>
        static bool IsAddressValid(R.FCAddress a)
        {
            var country = a?.Country?.Trim().ToUpperInvariant();
            var region = CultureInfo.GetCultures(CultureTypes.SpecificCultures).Select(c => new RegionInfo(c.Name))
                .FirstOrDefault(r => r.ThreeLetterISORegionName == country);
            var postalCode = a?.PostalCode?.Trim() ?? "";
            if (string.IsNullOrWhiteSpace(a?.Street) || string.IsNullOrWhiteSpace(a.City) || postalCode == "" || region == null)
                return false;
            var form = region.TwoLetterISORegionName switch
            {
                "US" => @"^\d{5}(-\d{4})?$", "CA" => @"^[A-Za-z]\d[A-Za-z] ?\d[A-Za-z]\d$", "MX" or "DE" or "FR" or "ES" or "IT" => @"^\d{5}$",
                "AU" or "NZ" => @"^\d{4}$", "GB" => @"^[A-Za-z]{1,2}\d[A-Za-z\d]? ?\d[A-Za-z]{2}$", _ => ".+"
            };
            return Regex.IsMatch(postalCode, form);
        }

        static bool Matches(string filter, params string[] fields) =>
            string.IsNullOrWhiteSpace(filter) || fields.Any(f => f?.Contains(filter.Trim(), StringComparison.OrdinalIgnoreCase) == true);

        static List<T> Page<T>(IEnumerable<T> items, HttpContext c)
        {
            int.TryParse(c.Request.Query["pageNr"], out var page);
            int.TryParse(c.Request.Query["eleNr"], out var size);
            return size <= 0 ? items.ToList() : items.Skip(Math.Max(page, 0) * size).Take(size).ToList();
        }

        /// <summary>Dates come as invariant "MM/dd/yyyy HH:mm:ss" or round-trip "O"; both are read as the local clock.</summary>
        static DateTime? ParseDate(string text) =>
            DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var d) ? Local(d) : null;

        static DateTime Local(DateTime d) => DateTime.SpecifyKind(d.Kind == DateTimeKind.Utc ? d.ToLocalTime() : d, DateTimeKind.Unspecified);

        static R.ResourceContactInfoResult ToResult(Resource r) => new R.ResourceContactInfoResult
        {
            ResourceId = r.ResourceId,
            Description = r.Description,
            PersonalInformation = new R.ResourcePersonalInformation { Email = r.Email, Phone = r.Phone, Picture = r.Picture },
            WorkInformation = new R.ResourceWorkInformation { WorkStatus = r.WorkStatus, WorkStatusTimeStamp = r.WorkStatusTimeStamp, CommunicationMethod = R.CommunicationMethodEnum.Handheld }
        };

        /// <summary>The colour of an asset's marker says its status.</summary>
        static string StatusColor(AssetStatusEnum status) => status switch
        {
            AssetStatusEnum.Online => "green", AssetStatusEnum.Parked => "blue", AssetStatusEnum.Panic or AssetStatusEnum.Crash => "red",
            AssetStatusEnum.Private => "purple", AssetStatusEnum.InvalidGPS or AssetStatusEnum.Satellite => "orange", _ => "gray"
        };

        public static AssetDto ToDto(Store store, Asset a) => new AssetDto
        {
            AssetId = a.AssetId,
            LastKnownLatitude = a.Latitude,
            LastKnownLongitude = a.Longitude,
            Description = a.Description,
            ResourceDescription = store.Resource(a.ClientId, a.ResourceId)?.Description,
            LastUpdated = a.LastUpdated,
            ResourceId = a.ResourceId ?? Guid.Empty,
            Status = a.Status,
            // What the app reads: the speed in km/h, the odometer in metres.
            SpeedMI = a.SpeedKmh,
            Direction = a.Direction,
            Address = store.NearestPlace(a.Latitude, a.Longitude).ToAddress(),
            ImageName = $"{a.Icon}_{StatusColor(a.Status)}.png",
            TypeDescription = a.TypeDescription,
            OdometerEngine = new AssetOdometerEngineHoursDto
            {
                IsOdometerMetric = a.IsOdometerMetric,
                Odometer = (long)(a.OdometerKm * 1000)
            },
            Sensors = a.Sensors,
            OperatingHours = (int)a.EngineHours,
            GPSOdometer = (long)(a.OdometerKm * 1000),
            DeviceType = a.DeviceType
        };

        /// <summary>A geofence as a POI: at the centre of its outline, with the address of the place nearest to it.</summary>
        static PoiDto ShapePoi(Store store, Shape shape)
        {
            if (shape == null)
                return null;
            var points = MapRoutes.Coordinates(shape.GeoData).ToList();
            var (lat, lng) = ((points.Min(p => p.Y) + points.Max(p => p.Y)) / 2, (points.Min(p => p.X) + points.Max(p => p.X)) / 2);
            var place = store.NearestPlace(lat, lng);
            return new PoiDto
            {
                PoiId = shape.GeofenceId, Description = shape.Description, Latitude = lat, Longitude = lng, GeoData = shape.GeoData, LastUpdated = shape.LastUpdated,
                Street = place.StreetLine, City = place.City, ProvinceCode = place.ProvinceCode, CountryCode = place.CountryCode3, PostalCode = place.PostalCode, ImageName = "poi_blue.png"
            };
        }

        static R.FCAddress Address(Store store, Node n)
        {
            var p = store.NearestPlace(n.Latitude, n.Longitude);
            return new R.FCAddress
            {
                Street = p.StreetLine, Street2 = "", City = p.City, Province = p.Province, ProvinceCode = p.ProvinceCode,
                Country = p.Country, CountryCode = p.CountryCode3, PostalCode = p.PostalCode
            };
        }

        static R.SnapshotCoreInfo Point(Store store, Node n) => new R.SnapshotCoreInfo
        {
            Address = Address(store, n), BranchTimeStamp = n.Time, LocalTimeStamp = n.Time, SnapshotRefId = n.RefId
        };

        static bool Has(Node n, BreadcrumSnapshotStatusEnum v) => n.Violations.Contains(v);

        /// <summary>
        /// A trip with its totals worked out from its nodes: distance between them, moving time
        /// where the vehicle went, idling where it stood with the engine on, fuel from the asset's
        /// consumption (per 100 km and per idle hour), and the violations counted.
        /// </summary>
        static R.AssetTripListItem ToTrip(Store store, Asset asset, Trip trip, bool withSnapshots)
        {
            var nodes = trip.Nodes;
            double meters = 0, moving = 0, idle = 0;
            for (int i = 1; i < nodes.Count; i++)
            {
                var step = Geo.Meters(nodes[i - 1].Latitude, nodes[i - 1].Longitude, nodes[i].Latitude, nodes[i].Longitude);
                var seconds = (nodes[i].Time - nodes[i - 1].Time).TotalSeconds;
                meters += step;
                if (step > 0) moving += seconds; else idle += seconds;
            }
            var liters = meters / 1000 * asset.FuelLitersPer100Km / 100 + idle / 3600 * asset.IdleLitersPerHour;
            int count(BreadcrumSnapshotStatusEnum v) => nodes.Count(n => Has(n, v));
            double distanceSoFar = 0;
            return new R.AssetTripListItem
            {
                TripId = trip.TripId,
                AssetId = asset.AssetId,
                AverageSpeed = moving > 0 ? (float)(meters / 1000 / (moving / 3600)) : 0,
                MaxSpeed = nodes.Max(n => n.Speed),
                BranchTimeZone = TimeZoneInfo.Local.Id,
                TimeZone = TimeZoneInfo.Local.Id,
                StartPoint = Point(store, nodes[0]),
                EndPoint = Point(store, nodes[^1]),
                FuelEconomy = liters > 0 ? Math.Round((decimal)(meters / 1000 / liters), 2) : 0,
                FuelConsumptionMultiplierFactor = 1,
                TotalFuelConsumption = (float)Math.Round(liters, 2),
                TripType = trip.TripType,
                TotalDistanceInMeters = (int)meters,
                TotalDurationInSeconds = (int)(trip.End - trip.Start).TotalSeconds,
                TotalMovingTimeInSeconds = (int)moving,
                TotalIdlingTimeInSeconds = (int)idle,
                NumberOfCrashes = count(BreadcrumSnapshotStatusEnum.Crash),
                NumberOfHarshBreakings = count(BreadcrumSnapshotStatusEnum.HarshBraking),
                NumberOfHarshCornerings = count(BreadcrumSnapshotStatusEnum.Cornering),
                NumberOfRacings = count(BreadcrumSnapshotStatusEnum.Racing),
                NumberOfRapidAccelerations = count(BreadcrumSnapshotStatusEnum.RapidAcceleration),
                NumberOfSpeedings = count(BreadcrumSnapshotStatusEnum.Speeding),
                Snapshots = !withSnapshots ? null : nodes.Select((n, i) =>
                {
                    if (i > 0) distanceSoFar += Geo.Meters(nodes[i - 1].Latitude, nodes[i - 1].Longitude, n.Latitude, n.Longitude);
                    var next = nodes[Math.Min(i + 1, nodes.Count - 1)];
                    return new R.Snapshot
                    {
                        Address = Address(store, n), BranchTimeStamp = n.Time, LocalTimeStamp = n.Time, SnapshotRefId = n.RefId,
                        TimeStamp = DateTime.SpecifyKind(n.Time, DateTimeKind.Local).ToUniversalTime(),
                        GPSPosition = new R.GpsPosition { Latitude = n.Latitude, Longitude = n.Longitude },
                        Direction = (float)Geo.Bearing(n.Latitude, n.Longitude, next.Latitude, next.Longitude),
                        Distance = (float)distanceSoFar,
                        Speed = n.Speed,
                        SpeedLimit = n.SpeedLimit,
                        IsValidGPS = true,
                        IsInWorkingHours = n.Time.Hour is >= 7 and < 18,
                        IsSpeedingViolated = Has(n, BreadcrumSnapshotStatusEnum.Speeding),
                        IsHarshBreakingViolated = Has(n, BreadcrumSnapshotStatusEnum.HarshBraking),
                        IsHarshCorneringViolated = Has(n, BreadcrumSnapshotStatusEnum.Cornering),
                        IsRacingViolated = Has(n, BreadcrumSnapshotStatusEnum.Racing),
                        IsRapidAccelerationViolated = Has(n, BreadcrumSnapshotStatusEnum.RapidAcceleration),
                        ReasonCode = (int)(i == 0 ? ReasonCodeEnum.IGNITION_ON : i == nodes.Count - 1 ? ReasonCodeEnum.IGNITION_OFF : ReasonCodeEnum.PERIODIC)
                    };
                }).ToList()
            };
        }

        /// <summary>A node as a breadcrumb: ignition off at the trip's last node, idling where it stood, and its status icon inline.</summary>
        static BreadcrumbSnapshotDto ToBreadcrumb(Store store, Asset asset, Trip trip, int i)
        {
            var n = trip.Nodes[i];
            var last = i == trip.Nodes.Count - 1;
            var status = trip.TripType == TripTypeEnum.Private ? BreadcrumSnapshotStatusEnum.Private
                : n.Violations.Count > 0 ? n.Violations[0]
                : last ? BreadcrumSnapshotStatusEnum.Stopped
                : n.Speed == 0 ? BreadcrumSnapshotStatusEnum.Idle
                : BreadcrumSnapshotStatusEnum.Moving;
            var next = trip.Nodes[Math.Min(i + 1, trip.Nodes.Count - 1)];
            var icon = $"crumb_{status.ToString().ToLowerInvariant()}.png";
            return new BreadcrumbSnapshotDto
            {
                SnapshotID = n.SnapshotId,
                Latitude = n.Latitude,
                Longitude = n.Longitude,
                LocalTimestamp = n.Time,
                Speed = (byte)Math.Clamp(n.Speed, 0, 255),
                SpeedLimit = (byte)Math.Clamp(n.SpeedLimit, 0, 255),
                SpeedLimitMI = (byte)Math.Round(n.SpeedLimit / 1.609344),
                IsValidGPS = true,
                ReasonCode = (i == 0 ? ReasonCodeEnum.IGNITION_ON : last ? ReasonCodeEnum.IGNITION_OFF : ReasonCodeEnum.PERIODIC).ToString(),
                AssetStatus = last ? AssetStatusEnum.Parked : AssetStatusEnum.Online,
                Address = store.NearestPlace(n.Latitude, n.Longitude).Formatted,
                Status = status,
                Violations = n.Violations.ToList(),
                Direction = (float)Geo.Bearing(n.Latitude, n.Longitude, next.Latitude, next.Longitude),
                TripType = trip.TripType,
                ResourceName = store.Resource(asset.ClientId, asset.ResourceId)?.Description,
                StatusImageName = icon,
                StatusImageData = Png.Icon(icon, 24)
            };
        }
    }
}
