// Stand-in server: the map service at the data-center root (SellaNia.Repositories's IMapServiceApi and the icon
// requests of SellaNia.Repositories.Impl and SellaNia.Services.MapData.FcPolling).
using SellaNia.Repositories;

namespace SellaNia.Server
{
    public static class MapRoutes
    {
        public static void Map(RouteGroupBuilder authed, Store store)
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
        }

        /// <summary>The points of a WKT shape, X = longitude, Y = latitude.</summary>
        internal static IEnumerable<(double X, double Y)> Coordinates(string wkt) =>
            System.Text.RegularExpressions.Regex.Matches(wkt ?? "", @"(-?\d+(?:\.\d+)?)\s+(-?\d+(?:\.\d+)?)")
                .Select(m => (double.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture),
                              double.Parse(m.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture)));
    }
}
