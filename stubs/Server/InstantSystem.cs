// Stand-in for the InstantSystem web API (the next departures around the kiosk), computed from the GTFS folder
// <content>/instantsystem/ (stops.txt, routes.txt, trips.txt, stop_times.txt; fields without commas):
//   GET /instantsystem/stopAreas?latitude=&longitude=&distance=  the stops within distance metres, nearest first;
//   GET /instantsystem/stopAreas/{id}/schedules                    the next time of each stop time of the stop, from
//                                                                  now on (today or tomorrow), in the file's order;
//   GET /instantsystem/journeys?fromLatLon=lat,lon&toLatLon=lat,lon&date=yyyy-MM-ddTHH:mm:ss
//                                    three itineraries leaving at date, each path straight, its time from its mode's
//                                    speed: a walk (5 km/h), a bike ride (15 km/h) and a bus trip (a walk over the
//                                    first and last tenths, the bus at 25 km/h between, on the first route of
//                                    routes.txt, line "1" without it).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

static class InstantSystem
{
    public static void Map(WebApplication app, string root)
    {
        string folder = Path.Combine(root, "instantsystem");

        app.MapGet("/instantsystem/stopAreas", context =>
        {
            double latitude = Number(context.Request.Query["latitude"]), longitude = Number(context.Request.Query["longitude"]);
            double distance = Number(context.Request.Query["distance"]);
            var areas = new JsonArray();
            foreach (var stop in Read(folder, "stops.txt")
                .Select(s => (stop: s, metres: Metres(latitude, longitude, Number(s["stop_lat"]), Number(s["stop_lon"]))))
                .Where(s => s.metres <= distance).OrderBy(s => s.metres))
            {
                areas.Add(new JsonObject { ["id"] = stop.stop["stop_id"], ["name"] = stop.stop["stop_name"], ["distance"] = Math.Round(stop.metres) });
            }
            return Results.Json(new JsonObject { ["stopAreas"] = areas }).ExecuteAsync(context);
        });

        app.MapGet("/instantsystem/stopAreas/{id}/schedules", context =>
        {
            string id = (string)context.Request.RouteValues["id"];
            var routes = Read(folder, "routes.txt").ToDictionary(r => r["route_id"]);
            var trips = Read(folder, "trips.txt").ToDictionary(t => t["trip_id"]);
            DateTime now = DateTime.Now;
            var schedules = new JsonArray();
            foreach (var time in Read(folder, "stop_times.txt").Where(t => t["stop_id"] == id))
            {
                var trip = trips[time["trip_id"]];
                var route = routes[trip["route_id"]];
                string[] hms = time["departure_time"].Split(':');
                DateTime next = now.Date.AddHours(int.Parse(hms[0])).AddMinutes(int.Parse(hms[1])).AddSeconds(int.Parse(hms[2]));
                if (next < now)
                {
                    next = next.AddDays(1);
                }
                schedules.Add(new JsonObject
                {
                    ["line"] = new JsonObject
                    {
                        ["id"] = route["route_id"], ["sName"] = route["route_short_name"], ["lName"] = route["route_long_name"],
                        ["color"] = route.GetValueOrDefault("route_color", "FFFFFF"), ["textColor"] = route.GetValueOrDefault("route_text_color", "000000")
                    },
                    ["direction"] = trip.GetValueOrDefault("trip_headsign", ""),
                    ["dateTime"] = next.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture)
                });
            }
            return Results.Json(new JsonObject { ["schedules"] = schedules }).ExecuteAsync(context);
        });

        app.MapGet("/instantsystem/journeys", context => Journeys(context, folder).ExecuteAsync(context));
    }

    static readonly Dictionary<string, double> speeds = new Dictionary<string, double> { ["WALK"] = 5 / 3.6, ["BIKE"] = 15 / 3.6, ["BUS"] = 25 / 3.6 };

    static IResult Journeys(HttpContext context, string folder)
    {
        double[] from = context.Request.Query["fromLatLon"].ToString().Split(',').Select(Number).ToArray();
        double[] to = context.Request.Query["toLatLon"].ToString().Split(',').Select(Number).ToArray();
        DateTime start = DateTime.TryParseExact(context.Request.Query["date"], "yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date) ? date : DateTime.Now;
        double[] At(double f) => new[] { from[0] + (to[0] - from[0]) * f, from[1] + (to[1] - from[1]) * f };
        var line = File.Exists(Path.Combine(folder, "routes.txt")) ? Read(folder, "routes.txt").FirstOrDefault() : null;

        var journeys = new JsonArray
        {
            Journey(start, null, ("WALK", from, to, "Point de départ", "Point d'arrivée")),
            Journey(start, "BIKE_RECOMMENDED", ("BIKE", from, to, "Point de départ", "Point d'arrivée")),
            Journey(start, null, ("WALK", from, At(0.1), "Point de départ", "Arrêt de départ"), ("BUS", At(0.1), At(0.9), "Arrêt de départ", "Arrêt d'arrivée"),
                ("WALK", At(0.9), to, "Arrêt d'arrivée", "Point d'arrivée"))
        };
        foreach (JsonNode path in journeys[2]["paths"].AsArray().Where(p => (string)p["mode"] == "BUS"))
        {
            path["vehiclejourney"] = new JsonObject
            {
                ["linesname"] = line?["route_short_name"] ?? "1", ["lineColor"] = line?.GetValueOrDefault("route_color", "0064B4") ?? "0064B4",
                ["textColor"] = line?.GetValueOrDefault("route_text_color", "FFFFFF") ?? "FFFFFF", ["direction"] = "Arrêt d'arrivée"
            };
        }
        return Results.Json(new JsonObject { ["journeys"] = journeys });
    }

    // An itinerary of straight paths one after the other; the walks' and bike rides' one indication each.
    static JsonObject Journey(DateTime start, string criterion, params (string mode, double[] from, double[] to, string fromName, string toName)[] legs)
    {
        var paths = new JsonArray();
        DateTime time = start;
        double walking = 0;
        foreach (var leg in legs)
        {
            double metres = Metres(leg.from[0], leg.from[1], leg.to[0], leg.to[1]), seconds = Math.Round(metres / speeds[leg.mode]);
            var path = new JsonObject
            {
                ["mode"] = leg.mode, ["distance"] = Math.Round(metres), ["duration"] = seconds,
                ["departureDate"] = Date(time), ["arrivalDate"] = Date(time.AddSeconds(seconds)),
                ["from"] = new JsonObject { ["name"] = leg.fromName, ["latitude"] = leg.from[0], ["longitude"] = leg.from[1] },
                ["to"] = new JsonObject { ["name"] = leg.toName, ["latitude"] = leg.to[0], ["longitude"] = leg.to[1] },
                ["shape"] = new JsonObject { ["type"] = "LineString", ["coordinates"] = new JsonArray(new JsonArray(leg.from[1], leg.from[0]), new JsonArray(leg.to[1], leg.to[0])) }
            };
            if (leg.mode != "BUS")
            {
                path["indications"] = new JsonArray(new JsonObject { ["instruction"] = "Continuez tout droit jusqu'à " + leg.toName, ["distance"] = Math.Round(metres) });
            }
            if (leg.mode == "BIKE")
            {
                path["extendedShape"] = new JsonObject
                {
                    ["sectionInfos"] = new JsonArray(new JsonObject { ["color"] = "888888", ["distance"] = Math.Round(metres) }),
                    ["distances"] = new JsonObject { ["recommendedRoads"] = 0 }
                };
            }
            walking += leg.mode == "WALK" ? seconds : 0;
            time = time.AddSeconds(seconds);
            paths.Add(path);
        }
        var journey = new JsonObject
        {
            ["departureDate"] = Date(start), ["arrivalDate"] = Date(time), ["duration"] = (time - start).TotalSeconds, ["totaltimewalker"] = walking, ["paths"] = paths
        };
        if (criterion != null)
        {
            journey["criterion"] = criterion;
        }
        return journey;
    }

    static string Date(DateTime time) => time.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

    // The rows of a GTFS file, each a dictionary from the header's names.
    static List<Dictionary<string, string>> Read(string folder, string file)
    {
        string[] lines = File.ReadAllLines(Path.Combine(folder, file)).Where(l => l.Trim().Length > 0).ToArray();
        string[] header = lines[0].Trim('\uFEFF').Split(',');
        return lines.Skip(1).Select(l => l.Split(','))
            .Select(f => header.Select((h, i) => (h, v: i < f.Length ? f[i] : "")).ToDictionary(p => p.h, p => p.v)).ToList();
    }

    static double Number(string text)
    {
        return double.Parse(text, CultureInfo.InvariantCulture);
    }

    // Great-circle distance in metres.
    static double Metres(double lat1, double lon1, double lat2, double lon2)
    {
        double rad = Math.PI / 180, dLat = (lat2 - lat1) * rad, dLon = (lon2 - lon1) * rad;
        double h = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1 * rad) * Math.Cos(lat2 * rad) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
        return 2 * 6371000 * Math.Asin(Math.Sqrt(h));
    }
}
