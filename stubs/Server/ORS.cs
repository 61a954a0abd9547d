// Stand-in for openrouteservice (POST /ors/v2/directions/{profile}/geojson, POST /ors/v2/isochrones/{profile}): each
// answer is computed from the request, straight and plain: a direction goes straight from point to point, its
// duration from the profile's speed; an isochrone is a circle around the location for each range, its radius the
// range in metres, or the distance covered in the range's seconds at the profile's speed.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

static class ORS
{
    // Metres per second of each profile.
    static double Speed(string profile) => profile == "foot-walking" ? 5 / 3.6 : profile == "cycling-regular" ? 15 / 3.6 : 50 / 3.6;

    // Metres between two [lon, lat] points (haversine).
    static double Metres(JsonNode a, JsonNode b)
    {
        double rad = Math.PI / 180, dLat = ((double)b[1] - (double)a[1]) * rad, dLon = ((double)b[0] - (double)a[0]) * rad;
        double h = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos((double)a[1] * rad) * Math.Cos((double)b[1] * rad) * Math.Pow(Math.Sin(dLon / 2), 2);
        return 2 * 6371000 * Math.Asin(Math.Sqrt(h));
    }

    public static void Map(WebApplication app)
    {
        app.MapPost("/ors/v2/directions/{profile}/geojson", async context =>
        {
            string profile = (string)context.Request.RouteValues["profile"];
            JsonArray points = JsonNode.Parse(await new System.IO.StreamReader(context.Request.Body).ReadToEndAsync())["coordinates"].AsArray();
            double distance = Enumerable.Range(1, points.Count - 1).Sum(i => Metres(points[i - 1], points[i]));
            JsonObject feature = new JsonObject
            {
                ["type"] = "Feature",
                ["geometry"] = new JsonObject { ["type"] = "LineString", ["coordinates"] = points.DeepClone() },
                ["properties"] = new JsonObject { ["summary"] = new JsonObject { ["distance"] = distance, ["duration"] = distance / Speed(profile) } }
            };
            await Results.Json(new JsonObject { ["type"] = "FeatureCollection", ["features"] = new JsonArray(feature) }).ExecuteAsync(context);
        });

        app.MapPost("/ors/v2/isochrones/{profile}", async context =>
        {
            string profile = (string)context.Request.RouteValues["profile"];
            JsonNode request = JsonNode.Parse(await new System.IO.StreamReader(context.Request.Body).ReadToEndAsync());
            JsonNode centre = request["locations"][0];
            bool time = (string)request["range_type"] == "time";
            JsonArray features = new JsonArray();
            foreach (JsonNode range in request["range"].AsArray())
            {
                double radius = time ? (double)range * Speed(profile) : (double)range;
                JsonArray ring = new JsonArray();
                for (int i = 0; i <= 32; i++)
                {
                    double angle = 2 * Math.PI * (i % 32) / 32;
                    ring.Add(new JsonArray((double)centre[0] + radius * Math.Cos(angle) / (111320 * Math.Cos((double)centre[1] * Math.PI / 180)),
                        (double)centre[1] + radius * Math.Sin(angle) / 110540));
                }
                features.Add(new JsonObject
                {
                    ["type"] = "Feature",
                    ["geometry"] = new JsonObject { ["type"] = "Polygon", ["coordinates"] = new JsonArray(ring) },
                    ["properties"] = new JsonObject { ["value"] = (double)range, ["center"] = centre.DeepClone() }
                });
            }
            await Results.Json(new JsonObject { ["type"] = "FeatureCollection", ["features"] = features }).ExecuteAsync(context);
        });
    }
}
