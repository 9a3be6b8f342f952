// Stand-in for the servers the app talks to, which can't be had here: one ASP.NET Core app on
// 127.0.0.1 that serves every data center under a path prefix (/na, /eu, ...): the auth API of
// ZENLANIX.Auth.Api.Client (/auth/...), the SellaNia API (/SellaNia/v19/...), the map service
// (polygons and icons), and a geocoder in the Google Geocoding shape (/maps/api/geocode/json);
// at the root also the mailboxes of the mails it sends and the devices' own reports.
// Its data lives in memory, seeded from seed.json beside the program.
// Start: dotnet run --project stubs/server -- --port 5080   (or --urls http://127.0.0.1:5080)
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using SellaNia.Server;

var port = args.SkipWhile(a => a != "--port").Skip(1).FirstOrDefault() ?? "5080";

var builder = WebApplication.CreateBuilder(args);
if (string.IsNullOrEmpty(builder.Configuration["urls"]))
    builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.Logging.AddFilter("SellaNia.Server", LogLevel.Information);

var store = Store.Load(Path.Combine(AppContext.BaseDirectory, "seed.json"));
builder.Services.AddSingleton(store);
var app = builder.Build();

// Some of the app's calls are built as BaseAddress + "/" + path, which gives "//" in the path.
app.Use((ctx, next) =>
{
    if (ctx.Request.Path.HasValue && ctx.Request.Path.Value.Contains("//"))
        ctx.Request.Path = new PathString(Regex.Replace(ctx.Request.Path.Value, "/{2,}", "/"));
    return next();
});
app.UseRouting();

var dc = app.MapGroup("/{dc}").AddEndpointFilter(async (ic, next) =>
    store.DataCenters.Contains(ic.HttpContext.Request.RouteValues["dc"] as string)
        ? await next(ic)
        : Http.Status(404, "UnknownDataCenter"));

AuthRoutes.Map(dc.MapGroup("/auth"), store);
var api = dc.MapGroup("/SellaNia/v19");
ApiRoutes.MapOpen(api, store);
ApiRoutes.Map(api.MapGroup("").AddEndpointFilter(Http.RequireTokens(store)), store);
MapRoutes.Map(dc.MapGroup("").AddEndpointFilter(Http.RequireTokens(store)), store);
// Each addressee's mailbox: the texts of the mails sent to the address.
app.MapGet("/mail/{email}", (string email) =>
{
    lock (store) return Http.Json(store.Mails.Where(m => string.Equals(m.To, email, StringComparison.OrdinalIgnoreCase)).Select(m => m.Text).ToList());
});
// A device's own call: it is powered on and reports its position now, on its asset if it has one.
app.MapPost("/devices/{deviceId}/report", (string deviceId) =>
{
    lock (store)
    {
        var device = store.Devices.FirstOrDefault(d => d.DeviceId == deviceId);
        if (device == null)
            return Http.Status(404, "DeviceNotFound");
        device.Powered = true;
        foreach (var asset in store.Assets.Where(a => a.DeviceId == deviceId))
            (asset.Status, asset.LastUpdated) = (ZentaTro.SellaNia.API.Contracts.Enums.AssetStatusEnum.Parked, Store.Now);
        return Results.Ok();
    }
});
app.MapGet("/maps/api/geocode/json", (HttpContext c) => Http.Json(Geocoder.Answer(store, c.Request.Query["address"], c.Request.Query["latlng"], c.Request.Query["location"])));

app.Lifetime.ApplicationStarted.Register(() =>
    Console.WriteLine($"SellaNia server stand-in listening on {string.Join(", ", app.Urls)} (data centers: {string.Join(", ", store.DataCenters)})"));
app.Run();

namespace SellaNia.Server
{
    /// <summary>
    /// JSON in and out the way the app's clients expect it: Newtonsoft with default settings
    /// (PascalCase, enums as numbers; reading is case-insensitive and takes enum names too).
    /// </summary>
    public static class Http
    {
        public static IResult Json(object value, int status = 200) =>
            Results.Text(JsonConvert.SerializeObject(value), "application/json", Encoding.UTF8, status);

        /// <summary>
        /// An error status with a short JSON body; the body carries the reason (e.g. UserLockedOut)
        /// because the app looks for it there.
        /// </summary>
        public static IResult Status(int status, string reason) => Json(new { Message = reason }, status);

        public static async Task<T> Body<T>(HttpRequest request)
        {
            using var reader = new StreamReader(request.Body);
            return JsonConvert.DeserializeObject<T>(await reader.ReadToEndAsync());
        }

        public static Session SessionOf(HttpContext context) => (Session)context.Items["session"];

        /// <summary>
        /// Every SellaNia and map call carries the AppToken and GlobalToken headers; a call without
        /// a live pair issued by this server for this data center gets 401.
        /// </summary>
        public static Func<EndpointFilterInvocationContext, EndpointFilterDelegate, ValueTask<object>> RequireTokens(Store store) =>
            async (ic, next) =>
            {
                var ctx = ic.HttpContext;
                Session session;
                lock (store)
                    session = store.Tokens.Check(ctx.Request.Headers["AppToken"], ctx.Request.Headers["GlobalToken"], ctx.Request.RouteValues["dc"] as string);
                if (session == null)
                    return Status(401, "InvalidToken");
                ctx.Items["session"] = session;
                return await next(ic);
            };
    }
}
