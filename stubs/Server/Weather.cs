// Stand-in for the weather API (OpenWeatherMap's 5-day forecast, GET /data/2.5/forecast?lat=&lon=&units=&lang=): it
// answers with the forecast file of the content folder (forecast.json), its days moved to today: the times "dt" move
// by whole days, so that its first day is the day of the request.
using System;
using System.IO;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

static class Weather
{
    public static void Map(WebApplication app, string root)
    {
        app.MapGet("/data/2.5/forecast", context =>
        {
            string file = Path.Combine(root, "forecast.json");
            if (!File.Exists(file))
            {
                return Results.NotFound().ExecuteAsync(context);
            }
            JsonNode forecast = JsonNode.Parse(File.ReadAllText(file));
            JsonArray list = forecast["list"].AsArray();
            long today = DateTimeOffset.UtcNow.ToUnixTimeSeconds() / 86400 * 86400;
            long shift = list.Count == 0 ? 0 : today - (long)list[0]["dt"] / 86400 * 86400;
            foreach (JsonNode item in list)
            {
                item["dt"] = (long)item["dt"] + shift;
            }
            return Results.Content(forecast.ToJsonString(), "application/json").ExecuteAsync(context);
        });
    }
}
