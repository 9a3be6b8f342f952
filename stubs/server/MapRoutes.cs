// Stand-in server: the map service at the data-center root (014's IMapServiceApi and the icon
// requests of 015/017), and the dashboard web page the app's redirect link opens.
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;
using SellaNia.Repositories;

namespace SellaNia.Server
{
    public static class MapRoutes
    {
        public static void Map(RouteGroupBuilder dc, RouteGroupBuilder authed, Store store)
        {
            // The client's geofences, with both colours always set.
            authed.MapGet("/getPolygonItems", (HttpContext c, string clientId) =>
            {
                var s = Http.SessionOf(c);
                if (clientId != s.ClientId)
                    return Http.Status(403, "OtherClient");
                lock (store)
                    return Http.Json(store.Shapes.Where(x => x.ClientId == s.ClientId).Select(x => new PolygonMapItemResult
                    {
                        GeofenceId = x.GeofenceId,
                        Description = x.Description,
                        FillColor = new FCFillColor { aColor = x.FillColor.a, rColor = x.FillColor.r, gColor = x.FillColor.g, bColor = x.FillColor.b },
                        StrokeColor = new FCStrokeColor { aColor = x.StrokeColor.a, rColor = x.StrokeColor.r, gColor = x.StrokeColor.g, bColor = x.StrokeColor.b },
                        Thickness = x.Thickness,
                        GeoData = x.GeoData,
                        Locations = Coordinates(x.GeoData).Select(p => new FCLocation { X = p.X, Y = p.Y }).ToList(),
                        LastUpdatedTimeStamp = x.LastUpdated
                    }).ToList());
            });

            authed.MapGet("/Image32", (string icon) => Results.File(Png.Icon(icon, 32), "image/png"));
            authed.MapGet("/Image50", (string icon) => Results.File(Png.Icon(icon, 50), "image/png"));
            // Cluster markers: Image?icon=bigcluster.png&text=N shows the count N.
            authed.MapGet("/Image", (string icon, string text) => Results.File(Png.Icon(icon, 48, text), "image/png"));

            // The page behind the redirect link: BaseUrl?token=base64(JSON) with the user's refresh token.
            dc.MapGet("/web", (HttpContext c, string token) =>
            {
                JObject link;
                try { link = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(token ?? ""))); }
                catch (FormatException) { return Results.Content("<html><body>Invalid link</body></html>", "text/html", Encoding.UTF8, 400); }
                catch (Newtonsoft.Json.JsonReaderException) { return Results.Content("<html><body>Invalid link</body></html>", "text/html", Encoding.UTF8, 400); }
                lock (store)
                {
                    var session = store.Tokens.ByRefreshToken((string)link.SelectToken("user.refreshToken"));
                    if (session == null || session.DataCenter != (string)c.Request.RouteValues["dc"])
                        return Results.Content("<html><body>Session expired</body></html>", "text/html", Encoding.UTF8, 401);
                    var rows = store.Assets.Where(a => a.ClientId == session.ClientId).OrderBy(a => a.Description).Select(a =>
                        $"<tr><td>{WebUtility.HtmlEncode(a.Description)}</td><td>{a.Status}</td><td>{WebUtility.HtmlEncode(store.NearestPlace(a.Latitude, a.Longitude).Formatted)}</td></tr>");
                    var page = $"<html><head><title>{WebUtility.HtmlEncode((string)link["url"])}</title></head><body>" +
                               $"<h1>{WebUtility.HtmlEncode(store.Client(session.ClientId).CompanyName)}</h1><table>{string.Concat(rows)}</table></body></html>";
                    return Results.Content(page, "text/html", Encoding.UTF8);
                }
            });
        }

        /// <summary>The points of a WKT shape, X = longitude, Y = latitude.</summary>
        static IEnumerable<(double X, double Y)> Coordinates(string wkt) =>
            System.Text.RegularExpressions.Regex.Matches(wkt ?? "", @"(-?\d+(?:\.\d+)?)\s+(-?\d+(?:\.\d+)?)")
                .Select(m => (double.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture),
                              double.Parse(m.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture)));
    }
}
