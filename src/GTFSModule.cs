/*
 * Unity module that downloads one GTFS zip per configured data node and loads its text tables into
 * the nested static model classes. It then writes JSON menu files and a style file that describe
 * each requested route, its track, its stops and the current day's timetables, and hands them to
 * the application's loaders. Setup drives the sequence: it downloads and parses every feed, then
 * builds the derived indexes in order (stop positions, stop-time indexes, route geometry and
 * stops), then creates line nodes for each configured route id. Because the model lists are
 * static, data from every feed is merged before any JSON is built.
 */
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.Profiling;
using ICSharpCode.SharpZipLib.Zip;

public partial class GTFSModule : MonoBehaviour, IModule
{
    /// <summary>
    /// Seconds of real time a table builder may run before yielding a frame.
    /// </summary>
    const float maxYieldDuration = 0.5f;
    const char csvSeparator = ',';
    /// <summary>
    /// Row count between yields in StopTimes.BuildAllData, which uses this instead of the time
    /// budget.
    /// </summary>
    const int maxDataPerLoop = 2000;

    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        Debug.Log("Setup GTFS");
        List<DataNode> GTFSNode = new List<DataNode>();
        // Only nodes whose gtfs module entry has a non-empty url are collected; each feed is
        // downloaded and parsed in full before the next node is looked at.
        for(int i = 0; pNode != null && i < pNode.Count; i++)
        {
            if(pNode[i].ModulesNode["gtfs"] != null && !string.IsNullOrEmpty(pNode[i].ModulesNode["gtfs"]["url"]))
            {
                GTFSNode.Add(pNode[i]);
                yield return DownloadGTFS(pNode[i].ModulesNode["gtfs"]["url"], pNode[i].Name);
            }
        }
        // With no GTFS node, the coroutine stops before touching the model classes or writing any
        // file.
        if(GTFSNode.Count == 0)
        {
            yield break;
        }

        // This order matters: InitAllRoutes calls GetStops, which reads the StopTimes indexes, and
        // CreateStopPoints later reads the Lambert positions computed by InitAllStops.
        Debug.Log("init all Stops");
        yield return Stops.InitAllStops();

        Debug.Log("init all StopsTimes");
        yield return StopTimes.InitAllStopTimes();

        Debug.Log("init all routes");
        yield return Routes.InitAllRoutes();

        List<string> fileToLoad = new List<string>();
        string jsonFilepath = "";
        Debug.Log("create json");

        for(int i = 0; i < GTFSNode.Count; i++)
        {
            DataNode dataNode = GTFSNode[i];
            // routes_id lists which routes get a line node; ids with no loaded route are skipped
            // by CreateLineNode.
            JSONNode ids = dataNode.ModulesNode["gtfs"]?["routes_id"];
            if(ids.Count > 0)
            {
                JSONNode root = UtilsModule.CreateParentStructure(dataNode, out JSONNode lastMenu);
                // The file name strips characters that are invalid in file names from the node
                // name, so a node named A/B gives created_AB_fr.json for language fr.
                jsonFilepath = Path.Combine(MediaManager.GetInstance().MediaFolder, $"created_{string.Concat(dataNode.Name.Split(Path.GetInvalidFileNameChars()))}_{pLanguage}.json");
                for(int j = 0; j < ids.Count; j++)
                {
                    // Line nodes are appended to the innermost menu returned by
                    // CreateParentStructure, and the whole tree from root is written once all
                    // routes have been added.
                    yield return CreateLineNode(ids[j], lastMenu["menu"], dataNode.ModulesNode["gtfs"]["lineBhv"]);
                }
                File.WriteAllText(jsonFilepath, root.ToString(), System.Text.Encoding.UTF8);
                fileToLoad.Add(jsonFilepath);
            }
        }

        // CreateLineNode adds one style per outward line; null entries are removed before the
        // array is written.
        stylesNodes.RemoveAll(s => s == null);
        jsonFilepath = Path.Combine(MediaManager.GetInstance().MediaFolder, $"createdStyles_GTFS_{pLanguage}.json");
        // The style file is written only when at least one style exists, but LoadStyleFromModule
        // receives the path in either case.
        if(stylesNodes.Count > 0)
        {
            JSONNode stylesNode = new JSONArray();
            for(int j = 0; j < stylesNodes.Count; j++)
            {
                stylesNode.Add(stylesNodes[j]);
            }
            File.WriteAllText(jsonFilepath, stylesNode.ToString(), System.Text.Encoding.UTF8);
        }
        Debug.Log("Load style : " + jsonFilepath);
        Style.LoadStyleFromModule(jsonFilepath);


        for(int i = 0; i < fileToLoad.Count; i++)
        {
            yield return DataManager.GetInstance().LoadFileFromModule(fileToLoad[i], pLanguage);
        }
        Debug.Log("Fin setup GTFS");
    }

    /// <summary>
    /// Builds one JSON menu entry for a route direction and appends it to father. The outward call
    /// also registers the route's style. When return geometry exists, it calls itself with isReturn
    /// true, so the return node is nested inside the outward node's menu with the id suffix
    /// _return. A route without any geometry still gets a bare node, with no world geometry, stop
    /// points or content.
    /// </summary>
    IEnumerator CreateLineNode(string routeId, JSONNode father, JSONNode lineBhv, bool isReturn = false)
    {
        Routes route = Routes.GetRoute(routeId);

        if(route == null)
        {
            yield break;
        }

        JSONNode result = new JSONObject();
        result["id"] = routeId + (isReturn ? "_return" : "");
        result["name"] = route.LongName;
        result["behaviour"] = new JSONObject();
        result["behaviour"]["main"] = lineBhv["main"];
        result["behaviour"]["menu_item"] = lineBhv["menu_item"];
        result["behaviour"]["breadcrumb"] = lineBhv["breadcrumb"];
        result["behaviour"]["style"] = routeId;

        result["menu"] = new JSONArray();
        if (!isReturn)
        {
            stylesNodes.Add(CreateGTFSStyle(routeId, route));
        }

        List<List<GPSCoords>> points = route.PointsLambert93_outward;
        if (isReturn)
        {
            points = route.PointsLambert93_return;
        }

        if(points.Count > 0)
        {
            JSONNode multiLineString = new JSONObject();
            multiLineString["type"] = "MultiLineString";
            multiLineString["coordinates"] = new JSONArray();
            for(int j = 0; j < points.Count; j++)
            {
                JSONNode line = new JSONArray();
                for (int k = 0; k < points[j].Count; k++)
                {
                    JSONNode point = new JSONArray();
                    // Lambert 93 coordinates are cut to whole units, so 652318.7 becomes 652318.
                    point.Add((int)points[j][k].longitude);
                    point.Add((int)points[j][k].latitude);
                    line.Add(point);
                }
                multiLineString["coordinates"].Add(line);
            }

            result["behaviour"]["world"] = new JSONObject();
            result["behaviour"]["world"]["geometry"] = multiLineString;

            System.Diagnostics.Stopwatch swatch = new System.Diagnostics.Stopwatch();
            swatch.Start();
            yield return CreateStopPoints(route, result, isReturn);
            swatch.Stop();
            Debug.Log("CreateStopPoints : " + swatch.ElapsedMilliseconds.ToString());
            result["content"] = new JSONObject();
            result["content"]["sName"] = route.ShortName;
            result["content"]["color"] = route.StrColor;
            result["content"]["textColor"] = route.StrTextColor;

            if (!isReturn && route.PointsLambert93_return.Count > 0)
            {
                yield return CreateLineNode(routeId, result["menu"], lineBhv, true);
            }
        }
        father.Add(result);
    }

    IEnumerator CreateStopPoints(Routes pRoute, JSONNode result, bool isReturn = false)
    {
        // Asks for direction 1 for return nodes; GetStops redirects direction 0 to 1 for routes
        // whose only geometry was return geometry.
        List<Stops> lStops = pRoute.GetStops(isReturn ? 1 : 0);
        for (int i = 0; i < lStops.Count; i++)
        {
            GPSCoords coords = lStops[i].LambertCoords;
            JSONNode stopPoint = new JSONObject();
            // A stop id joins the line node id and the stop id, so line L and stop S give L-S, or
            // L_return-S in the return node; the style strips _return so both directions share the
            // outward style.
            stopPoint["id"] = result["id"] + "-" + lStops[i].Id;
            stopPoint["name"] = lStops[i].Name;
            stopPoint["behaviour"] = new JSONObject();
            stopPoint["behaviour"]["main"] = "AlbStopPointPopup";
            stopPoint["behaviour"]["menu_item"] = "NoMenuItem";
            stopPoint["behaviour"]["style"] = result["id"].Value.Replace("_return", "");
            stopPoint["behaviour"]["world"] = new JSONObject();
            stopPoint["behaviour"]["world"]["geometry"] = new JSONObject
            {
                ["type"] = "Point",
                ["coordinates"] = new JSONArray()
            };
            stopPoint["behaviour"]["world"]["geometry"]["coordinates"].Add((int)coords.longitude);
            stopPoint["behaviour"]["world"]["geometry"]["coordinates"].Add((int)coords.latitude);

            stopPoint["content"] = new JSONObject { ["times"] = CreateTimetables(lStops[i], pRoute) };
            result["menu"].Add(stopPoint);
            // One frame per stop, because CreateTimetables scans all of the route's trips for each
            // stop.
            yield return null;
        }

    }

    /// <summary>
    /// Groups the current day's arrival times at a stop into hours in ascending order, each with
    /// distinct sorted minutes. Example: arrivals 08:15:00, 25:05:00 and 08:15:00 give hour 1 with
    /// minutes [5] and hour 8 with minutes [15].
    /// </summary>
    JSONArray CreateTimetables(Stops stop, Routes route)
    {
        List<StopTimes> times = route.GetStopTimes(stop);
        JSONArray allTimes = new JSONArray();
        SortedDictionary<int, List<int>> timetablesByHour = new SortedDictionary<int, List<int>>();

        for (int i = 0; i < times.Count; i++)
        {
            if (times[i].ArrivalTime == "") continue;
            // Only the hour and minute parts are used; a value without a colon or with non-numeric
            // parts throws.
            string[] timeParts = times[i].ArrivalTime.Split(':');
            int hours = int.Parse(timeParts[0]);
            int minutes = int.Parse(timeParts[1]);
            hours = hours % 24; //hours >= 24 are for after midnight
            if (!timetablesByHour.ContainsKey(hours)) timetablesByHour.Add(hours, new List<int>());
            timetablesByHour[hours].Add(minutes);
        }

        foreach (int hours in timetablesByHour.Keys)
        {
            JSONObject currentHourTime = new JSONObject();
            currentHourTime["hour"] = hours;
            currentHourTime["minutes"] = new JSONArray();
            List<int> minutes = timetablesByHour[hours].Distinct().OrderBy(i => i).ToList(); //removing duplicates and order
            for (int i = 0; i < minutes.Count; i++)
            {
                currentHourTime["minutes"].Add(minutes[i]);
            }
            allTimes.Add(currentHourTime);
        }

        return allTimes;
    }

    /// <summary>
    /// Builds a style named after the route id that applies the route colour to every listed widget
    /// key, and creates a pin texture for stop points. Colour channels are scaled to 0–255 and
    /// truncated, so (1, 0.5, 0) becomes "(255,127,0)".
    /// </summary>
    JSONNode CreateGTFSStyle(string styleName, Routes route)
    {
        JSONObject style = new JSONObject
        {
            ["ref"] = styleName
        };
        Color routeColor = route.Color;
        string rgb = "(" + ((int)(routeColor.r * 255)).ToString();
        rgb += "," + ((int)(routeColor.g * 255)).ToString();
        rgb += "," + ((int)(routeColor.b * 255)).ToString() + ")";
        style["AlbBreadcrumbStyle_color"] = rgb;
        style["AlbMenuItem_color"] = rgb;
        style["AlbFicheItem_mainColor"] = rgb;
        style["AlbFicheTransport_color"] = rgb;
        style["AlbStopPointPopup_Color"] = rgb;
        style["Track_mainColor"] = rgb;
        style["Zone_mainColor"] = rgb;

        string textureName = $"created_{string.Concat(styleName.Split(Path.GetInvalidFileNameChars()))}.png";
        UtilsModule.CreatePinTextureForStopPoint(routeColor, textureName);

        style["Point_size"] = "(120,120)";
        style["Point_poi"] = textureName;
        style["Point_poi_selected"] = textureName;

        return style;
    }

    /// <summary>
    /// Downloads the feed zip into the media folder, unzips it into the per-node GTFS folder and
    /// parses its tables. If the download fails but a zip is already present at that path, that
    /// file is used; with neither, the coroutine stops without loading anything.
    /// </summary>
    IEnumerator DownloadGTFS(string url, string nodeName)
    {
        Debug.Log("Download gtfs : " + url);

        string GTFS_folder = Path.Combine(MediaManager.GetInstance().MediaFolder, nodeName + "_GTFS");
        if (!Directory.Exists(GTFS_folder))
        {
            Directory.CreateDirectory(GTFS_folder);
        }

        if (string.IsNullOrEmpty(url))
        {
            yield break;
        }

        string lPath = Path.Combine(MediaManager.GetInstance().MediaFolder, nodeName + "_GTFS.zip");
        
        using UnityWebRequest lrequest = new UnityWebRequest(url)
        {
            downloadHandler = new DownloadHandlerFile(lPath)
        };

        yield return lrequest.SendWebRequest();

        if (lrequest.result != UnityWebRequest.Result.Success)
        {
            if (!File.Exists(lPath))
            {
                yield break;
            }
        }

        // Unzip errors are only logged, so LoadFiles still parses whatever the folder holds.
        try
        {
            Unzip(lPath, GTFS_folder);
        }
        catch (System.Exception ex)
        {
            Debug.Log("Erreur au dézippage du gtfs : " + ex);
        }

        yield return LoadFiles(GTFS_folder);
    }

    /// <summary>
    /// Extracts every file entry flat into the folder by file name alone, overwriting existing
    /// files. It then deletes folder files not extracted from this archive, so LoadFiles sees only
    /// this archive's files. Two entries with the same name in different archive directories end
    /// with the later one's content.
    /// </summary>
    void Unzip(string pPath, string GTFS_folder)
    {
        List<string> extractedFilesName = new List<string>();
        using (var zipFile = File.OpenRead(pPath))
        using (var archive = new ZipFile(zipFile))
        {
            foreach (ZipEntry entry in archive)
            {
                var filename = Path.GetFileName(entry.Name);
                if (entry.IsFile)
                {
                    using (var stream = archive.GetInputStream(entry))
                    using (var fileStream = File.Create(Path.Combine(GTFS_folder, filename)))
                    {
                        stream.CopyTo(fileStream);
                        extractedFilesName.Add(filename);
                    }
                }
            }
        }
        List<string> filesToDelete = new List<string>();
        string[] getFilesFromFolder = Directory.GetFiles(GTFS_folder);
        foreach (string file in getFilesFromFolder)
        {
            if (!extractedFilesName.Contains(Path.GetFileName(file)))
            {
                filesToDelete.Add(file);
            }
        }
        for (int i = 0; i < filesToDelete.Count; i++)
        {
            File.Delete(filesToDelete[i]);
        }
    }

    /// <summary>
    /// Sends each file by exact name to its table builder, in directory listing order, and ignores
    /// other files. The order does not matter here because links between tables are resolved later,
    /// in the Init steps that Setup runs.
    /// </summary>
    IEnumerator LoadFiles(string GTFS_folder)
    {
        foreach (string file in Directory.GetFiles(GTFS_folder))
        {
            string filename = Path.GetFileName(file);
            Debug.Log("GTFS loading : " + filename);
            switch (filename)
            {
                case "agency.txt":
                    yield return Agency.BuildAllDataFromFile(file);
                    break;
                case "stops.txt":
                    yield return Stops.BuildAllDataFromFile(file);
                    break;
                case "routes.txt":
                    yield return Routes.BuildAllDataFromFile(file);
                    break;
                case "trips.txt":
                    yield return Trips.BuildAllDataFromFile(file);
                    break;
                case "stop_times.txt":
                    yield return StopTimes.BuildAllDataFromFile(file);
                    break;
                case "shapes.txt":
                    yield return Shapes.BuildAllDataFromFile(file);
                    break;
                case "calendar.txt":
                    yield return Calendar.BuildAllDataFromFile(file);
                    break;
                case "calendar_dates.txt":
                    yield return CalendarDates.BuildAllDataFromFile(file);
                    break;
                default:
                    break;
            }
            yield return null;
        }
    }

    #region IModule

    /// <summary>
    /// Style objects collected by CreateLineNode during Setup and written out as one JSON array.
    /// </summary>
    List<JSONNode> stylesNodes = new List<JSONNode>();

    public bool SetMode(int pMode)
    {
        return true;
    }

    public void UpdateModule()
    {
    }

    public void Activate()
    {
    }

    public void Deactivate()
    {
    }

    public void UpdateLanguage()
    {
    }
    #endregion
}
