// Stand-in for the availability feeds of the lists ({ "data": { "createdAt", "dispos": { url: { "yyyy-MM-dd": status } } } }):
// a content file named dispos.json is served with its days moved to today: every date moves by whole days, so that
// the day of "createdAt" is the day of the request.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;

static class Availability
{
    public static IResult Serve(string file)
    {
        JsonNode feed = JsonNode.Parse(File.ReadAllText(file));
        JsonNode data = feed["data"];
        DateTime created = DateTime.Parse((string)data["createdAt"], CultureInfo.InvariantCulture);
        int shift = (DateTime.Today - created.Date).Days;
        data["createdAt"] = created.AddDays(shift).ToString("s");
        JsonObject dispos = data["dispos"].AsObject();
        foreach (string url in dispos.Select(d => d.Key).ToList())
        {
            JsonObject moved = new JsonObject();
            foreach (var day in dispos[url].AsObject())
            {
                moved[DateTime.Parse(day.Key, CultureInfo.InvariantCulture).AddDays(shift).ToString("yyyy-MM-dd")] = day.Value?.DeepClone();
            }
            dispos[url] = moved;
        }
        return Results.Content(feed.ToJsonString(), "application/json");
    }
}
