// Stand-in for the InstantSystem web API (the next departures around the kiosk), computed from the GTFS folder
// <content>/instantsystem/ (stops.txt, routes.txt, trips.txt, stop_times.txt; fields without commas):
//   GET /instantsystem/stopAreas?latitude=&longitude=&distance=  the stops within distance metres, nearest first;
//   GET /instantsystem/stopAreas/{id}/schedules                    the next time of each stop time of the stop, from
//                                                                  now on (today or tomorrow), in the file's order.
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
    }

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
