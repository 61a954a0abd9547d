using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using System.IO;
using UnityEngine.Networking;
using System.Linq;
using System;
using Microsoft.Win32;
using System.Globalization;

public static class Config
{
    static string mJSonPath;
    static string JsonPath
    {
        get
        {
            if (string.IsNullOrEmpty(mJSonPath))
            {
                mJSonPath = Path.Combine(Application.streamingAssetsPath, @"config/config.json");
            }
            return mJSonPath;
        }

        set { mJSonPath = value; }
    }
    static JSONObject mConfig;

    static JSONObject config => mConfig ?? (mConfig = JSON.Parse(File.ReadAllText(JsonPath)).AsObject);

    public static IEnumerator DownloadNewVersion()
    {
        // Mode en ligne uniquement
        if (!UtilsProd.IsProduction())
            yield break;

        var urlAPIApps = @"https://api.config-service.example/install/{0}/apps";
        var configFileEP = @"https://api.config-service.example/install/{0}/app/{1}/config";
        var installKey = UtilsProd.GetKey(UtilsProd.RegistryKeys.InstallKey, @"Software\Evlarel\Kelmis");

        var url = string.Format(urlAPIApps, installKey);
        UnityWebRequest request = null;
        int cnt = 0;
        bool failedRequest = true;
        while (failedRequest && cnt < 3)
        {
            request = UnityWebRequest.Get(url);
            yield return request.SendWebRequest();

            failedRequest = request.result != UnityWebRequest.Result.Success;
            if(failedRequest)
            {
                Debug.LogError(request.error);
                request.Dispose();

                if (cnt < 2)
                {
                    Debug.LogWarning("Config.json n'a pas été téléchargé, nouvel essai dans " + Config.GetValue(ConfigInfos.configDownloadDelay) + " secondes.");
                    yield return new WaitForSeconds(Config.GetValue(ConfigInfos.configDownloadDelay));
                }
            }

            cnt++;
        }

        if (failedRequest)
        {
            Debug.LogError("Echec de la récupération en ligne de config.json. Poursuite avec le fichier local.");
            yield break;
        }

        var result = request.downloadHandler.text;

        JSONNode data;
        try
        {
            data = JSON.Parse(result)["data"];
        }
        catch { yield break; }  // abort


        if (data.Count >= 1 && data[0]["ApplicationBuild"]["version"].Value == UtilsProd.GetKey(UtilsProd.RegistryKeys.Version, @"Software\Evlarel\Kelmis"))
        {
            // telechargement de la derniere config

            var applicationBuildId = data[0]["id"].Value;

            var url2 = string.Format(configFileEP, installKey, applicationBuildId);
            url2 += "?ping=true";

            Debug.Log("Get config from :" + string.Format(configFileEP, "***", applicationBuildId) + "?ping=true");

            request = UnityWebRequest.Get(url2);
            yield return request.SendWebRequest();

            if (request.result != UnityWebRequest.Result.Success)
            {
                request.Dispose();
                yield break;
            }

#if !EDITOR
            try
            {
            result = request.downloadHandler.text;
            JSON.Parse(result); // check result is not corrupted
            File.WriteAllText(JsonPath, result);
            mConfig = JSON.Parse(result).AsObject;

            }
            catch (Exception e)
            {
            }
#endif
        }
    }

    public static List<string> Styles()
    {
        List<string> lStyles = new List<string>();

        JSONNode lNode = GetValue(ConfigInfos.style_custom);
        if (lNode != null)
        {
            for (int i = 0; i < lNode.Count; ++i)
            {
                lStyles.Add(lNode[i].Value.Replace("http:", "https:"));
            }
        }

        lNode = GetValue(ConfigInfos.style_urls);
        if (lNode == null)
        {
            Debug.LogError("No styles defined ! Obselete application config detected.");
        }
        else
        {
            for (int i = 0; i < lNode.Count; ++i)
            {
                lStyles.Add(lNode[i].Value.Replace("http:", "https:"));
            }
        }

        return lStyles;
    }

    public static void ChangeConfiguration(string configPath)
    {
        mConfig = null;
        JsonPath = configPath;
        Camera.ClearLimits();
    }

    private static JSONNode GetValue(ConfigInfos key, string suffixe="")
    {
        if (ContainsKey(key.Value + suffixe))
        {
            return config[key.Value + suffixe];
        }
        return null;
    }

    public static bool IsDemoMachine()
    {
        bool isDemo = false;

        RegistryKey localMachineRegistry = Registry.CurrentUser;
        try
        {
            RegistryKey key = localMachineRegistry.OpenSubKey(@"Software\Evlarel\Kelmis", false);
            isDemo = key.GetValue("IsDemo").ToString() == "1";
            key.Close();
        }
        catch { }
        finally
        {
            localMachineRegistry.Close();
        }

        return isDemo;
    }

    private static bool ContainsKey(string key)
    {
        return config[key] != null;
    }

    public static bool GetModuleActivation(string key, bool defaultValueReturned = true)
    {
        if (ContainsKey(key))
        {
            return config[key].AsBool;
        }

        return defaultValueReturned;
    }

    static List<List<Vector3>> ConvertAllPoint(JSONNode lCoordNode)
    {
        List<List<Vector3>> lVecZones = new List<List<Vector3>>();

        for (int i = 0; i < lCoordNode.Count; ++i)
        {
            lVecZones.Add(ConvertPoint(lCoordNode[i]));
        }
        return lVecZones;
    }
    static List<Vector3> ConvertPoint(JSONNode lCoordNode)
    {
        ICoordinatesSystem lCoordSystem = BaseApplication.GetInstance().CoordSystem;
        GPSCoords[] lVecZone = new GPSCoords[lCoordNode.Count];

        for (int j = 0; j < lCoordNode.Count; ++j)
        {
            lVecZone[j] = new GPSCoords(lCoordNode[j][0].AsFloat, lCoordNode[j][1].AsFloat);
        }

        return lCoordSystem.GPSToWorld(lVecZone).ToList();
    }

    public static List<string> GetURLs()
    {
        List<string> lUrls = new List<string>();


        for (int i = 0; i < config.Count;++i) {
            if (config[i].Value.StartsWith("http") && !config[i].Value.EndsWith(".json"))
            {
                var replaceURL = config[i].Value.Replace("http:", "https:");
                lUrls.Add(replaceURL);
            }
        }

        return lUrls;
    }

    #region CLASSES
    public static class Terrain
    {
        static bool isInit;

        public static string GetFolderPath()
        {
            if(!isInit)
                ReadTerrainData();
            return Directory.GetParent(mntDataPath).FullName;
        }
        public static void ReadTerrainData()
        {
            if (isInit) return;

            forestConfigPath = "";
            waterConfigPath = "";
            dataFilePath = "";
            var filePath = Path.Combine(Application.streamingAssetsPath, @"config/terrainData.txt");
            try
            {
                if (!File.Exists(filePath))
                {
                    Debug.LogError("No terrainData.txt defined ! ");
                    Debug.Break();
                }
                using (StreamReader streamReader = new StreamReader(filePath))
                {
                    string line;
                    var contents = streamReader.ReadToEnd();
                    string[] contentsPerLine = contents.Split('\n');
                    for (int i = 0; i < contentsPerLine.Length; ++i)
                    {
                        line = contentsPerLine[i];
                        if (line.Length > 0 && line[0] != '#')
                        {
                            string[] splittedLine = contentsPerLine[i].Trim().Split('=');
                            if (splittedLine.Length == 2)
                            {
                                switch (splittedLine[0].Trim())
                                {
                                    case "mnt_data_path":
                                        mntDataPath = Path.GetFullPath(splittedLine[1].Trim());
                                        break;
                                    case "rgb_data_path":
                                        rgbDataPath = Path.GetFullPath(splittedLine[1].Trim());
                                        break;
                                    case "tag_data_path":
                                        tagDataPath = Path.GetFullPath(splittedLine[1].Trim());
                                        break;
                                    case "mnt_nodata_file_path":
                                        mntNodataFilePath = Path.GetFullPath(splittedLine[1].Trim());
                                        break;
                                    case "rgb_nodata_file_path":
                                        rgbNodataFilePath = Path.GetFullPath(splittedLine[1].Trim());
                                        break;
                                    case "minmax_file_path":
                                        minmaxfilepath = string.IsNullOrEmpty(splittedLine[1].Trim()) ? "" : Path.GetFullPath(splittedLine[1].Trim());
                                        break;
                                    case "boundaries_file_path":
                                        if (string.IsNullOrEmpty(splittedLine[1].Trim()))
                                            break;
                                        boundariesFilePath = Path.GetFullPath(splittedLine[1].Trim());
                                        break;
                                    case "forestConfigPath":
                                        forestConfigPath = Path.GetFullPath(splittedLine[1].Trim());
                                        break;
                                    case "waterConfigPath":
                                        waterConfigPath = Path.GetFullPath(splittedLine[1].Trim());
                                        break;
                                    case "dataFilePath":
                                        dataFilePath = Path.GetFullPath(splittedLine[1].Trim());
                                        break;
                                    case "detail":
                                        if (int.TryParse(splittedLine[1].Trim(), out int detailValue))
                                        {
                                            maxTileNbrToLoadPerFrame = detailValue;
                                        }
                                        else
                                        {
                                            Debug.LogError(filePath +": 'detail' field could not be parsed");
                                            maxTileNbrToLoadPerFrame = 120f;
                                        }
                                        break;
                                    case "finest_LOD_range[1-4]":
                                        if (float.TryParse(splittedLine[1].Trim(), out float rangeValue))
                                        {
                                            rangeForFinestLOD = Mathf.Clamp(rangeValue, 1f, 4f);
                                        }
                                        else
                                        {
                                            Debug.LogError(filePath + ": 'finest_LOD_range' field could not be parsed, leaving default value (2)");
                                            rangeForFinestLOD = 2f;
                                        }
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else if (!string.IsNullOrEmpty(contentsPerLine[i].Trim()))
                            {
                                Debug.LogError("Syntax error in " + filePath + ": " + contentsPerLine[i]);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError(filePath + " could not be read:");
                Debug.LogError(e.Message);
            }

            isInit = true;
        }
        public static string mntDataPath
        {
            get; private set;
        }
        public static string rgbDataPath
        {
            get; private set;
        }
        public static string tagDataPath
        {
            get; private set;
        }
        public static string mntNodataFilePath
        {
            get; private set;
        }
        public static string rgbNodataFilePath
        {
            get; private set;
        }
        public static string minmaxfilepath
        {
            get; private set;
        }
        public static string boundariesFilePath
        {
            get; private set;
        }
        public static float maxTileNbrToLoadPerFrame
        {
            get; private set;
        }
        public static float rangeForFinestLOD
        {
            get; private set;
        }
        public static string forestConfigPath
        {
            get; private set;
        }
        public static string waterConfigPath
        {
            get; private set;
        }
        public static string dataFilePath
        {
            get; private set;
        }

        // For terrain shader properties
        public static float? GetSnowGradientLength()
        {
            JSONNode node = Config.GetValue(ConfigInfos.terrain_snowGradientLength);
            if(node == null)
                return null;
            if (node.Value == null)
            {
                Debug.LogError("snowGradientLength node in config.json has a null Value => using shader default value...");
                return null;
            }

            if (float.TryParse(node.Value.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
                return value;
            else
                Debug.LogError("fields snowGradientLength in config.json was not successfully parsed => using shader default value...");
            return null;
        }

        public static float? GetSnowHeightThreshold()
        {
            JSONNode node = Config.GetValue(ConfigInfos.terrain_snowHeightThreshold);
            if (node == null)
                return null;
            if (node.Value == null)
            {
                Debug.LogError("snowHeightThreshold node in config.json has a null Value => using shader default value...");
                return null;
            }

            if (float.TryParse(node.Value.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
                return value;
            else
                Debug.LogError("fields snowHeightThreshold in config.json was not successfully parsed => using shader default value...");
            return null;
        }

        public static float? GetSnowDarkness()
        {
            JSONNode node = Config.GetValue(ConfigInfos.terrain_snowDarkness);
            if (node == null)
                return null;
            if (node.Value == null)
            {
                Debug.LogError("snowDarkness node in config.json has a null Value => using shader default value...");
                return null;
            }

            if (float.TryParse(node.Value.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
                return value;
            else
                Debug.LogError("fields snowDarkness in config.json was not successfully parsed => using shader default value...");
            return null;
        }

        public static bool GetSnowDefaultActivationState()
        {
            JSONNode node = Config.GetValue(ConfigInfos.activate_snow_by_default);
            if (node == null || node.Value == null)
                return false;

            if (bool.TryParse(node.Value, out bool defaultActivation))
                return defaultActivation;
            else
                Debug.LogError("fields activate_snow_by_default in config.json was not successfully parsed => using false value by default");
            return false;
        }

        public static string TerrainFormat
        {
            get { return Config.GetValue(ConfigInfos.terrain_format); }
        }

        public static Vector2 TerrainOffset
        {
            get
            {
                JSONNode lCoords = Config.GetValue(ConfigInfos.terrain_offset);
                return new Vector2(lCoords[0].AsFloat, lCoords[1].AsFloat);
            }
        }

        public static Vector4 TerrainLimits
        {
            get
            {
                var lNode = Config.GetValue(ConfigInfos.terrain_limits);
                if (lNode != null && lNode.Count >= 4)
                    return new Vector4(lNode[0].AsFloat, lNode[1].AsFloat, lNode[2].AsFloat, lNode[3].AsFloat);
                return new Vector4(-500, -500, 500, 500);

            }
        }

        public static TerrainBoundaries? TerrainBoundaries
        {
            get { return Terrain_AutoDDS.WorldModule.ReadTerrainBoundariesData(boundariesFilePath); }
        }
    }

    public static class Flux
    {
        public static List<string> GetDataUrl(string language)
        {
            List<string> lUrls = new List<string>();

            // Case from old confis
            var langNode = Config.GetValue(ConfigInfos.flux_urls, language);
            for (int i = 0; langNode != null && i < langNode.Count; ++i)
            {
                lUrls.Add(langNode[i].Value.Replace("http:", "https:"));
            }

            // Case for custom urls
            langNode = Config.GetValue(ConfigInfos.flux_custom);
            if (langNode != null && langNode.Count > 0)
            {
                for (int i = 0; i < langNode.Count; ++i)
                {
                    lUrls.Add(langNode[i].Value.Replace("http:", "https:"));
                }
            }

            return lUrls;
        }

        public static List<string> GetOpenCloseUrl()
        {
            List<string> lUrls = new List<string>();

            var lNode = Config.GetValue(ConfigInfos.flux_openclose_urls);
            if(lNode != null)
            {
                for (int i = 0; i < lNode.Count; ++i)
                {
                    lUrls.Add(lNode[i].Value.Replace("http:", "https:"));
                }
            }

            return lUrls;
        }

        public static List<string> GetLanguages()
        {
            List<string> lUrls = new List<string>();

            var lNode = Config.GetValue(ConfigInfos.flux_languages);
            if(lNode != null)
            {
                for (int i = 0; i < lNode.Count; ++i)
                {
                    lUrls.Add(lNode[i]);
                }
            }
            else
            {
                lUrls.Add("fr");
            }
            
            return lUrls;
        }
    }

    public static class Camera
    {
        public static float POVDist
        {
            get { return Config.GetValue(ConfigInfos.camera_povDistance).AsFloat * BaseApplication.GetInstance().CoordSystem.Scale; }
        }

        public static float FarPlane
        {
            get { return float.Parse(Config.GetValue(ConfigInfos.camera_far).Value.Replace(",", "."), CultureInfo.InvariantCulture); }
        }

        public static float NearPlane
        {
            get { return float.Parse(Config.GetValue(ConfigInfos.camera_near).Value.Replace(",", "."), CultureInfo.InvariantCulture); }
        }

        public static float MinAltAboveTerrain
        {
            get { return Config.GetValue(ConfigInfos.camera_minAltitudeAboveTerrain).AsFloat; }
        }

        public static float MaxAltAboveTerrain
        {
            get { return Config.GetValue(ConfigInfos.camera_maxAltitudeAboveTerrain).AsFloat; }
        }

        public static Vector3 InitialRotation
        {
            get
            {
                Vector3 initialRotation = Vector3.zero;
                if (Config.ContainsKey(ConfigInfos.camera_rotation.Value))
                {
                    initialRotation = Utils.Str2Vec3(Config.GetValue(ConfigInfos.camera_rotation));
                }
                if (initialRotation == Vector3.zero)
                    initialRotation = new Vector3(30f, 0f, 0f);

                return initialRotation;
            }
        }

        static List<List<Vector3>> mLimits;

        public static List<List<Vector3>> Limits
        {
            get
            {
                if (mLimits != null)
                    return mLimits;

                // Test limit
                var lTerrainLimits = Config.Terrain.TerrainBoundaries;
                var lZoneLimits = new List<Vector3>();
                if (lTerrainLimits.HasValue && !BaseApplication.GetInstance().useTestTerrain)
                {
                    var lCoordSystem = BaseApplication.GetInstance().CoordSystem;
                    lZoneLimits.Add(lCoordSystem.GPSToWorld(new GPSCoords(lTerrainLimits.Value.xmin, 0, lTerrainLimits.Value.ymin)));
                    lZoneLimits.Add(lCoordSystem.GPSToWorld(new GPSCoords(lTerrainLimits.Value.xmin, 0, lTerrainLimits.Value.ymax)));
                    lZoneLimits.Add(lCoordSystem.GPSToWorld(new GPSCoords(lTerrainLimits.Value.xmax, 0, lTerrainLimits.Value.ymax)));
                    lZoneLimits.Add(lCoordSystem.GPSToWorld(new GPSCoords(lTerrainLimits.Value.xmax, 0, lTerrainLimits.Value.ymin)));
                    lZoneLimits.Add(lCoordSystem.GPSToWorld(new GPSCoords(lTerrainLimits.Value.xmin, 0, lTerrainLimits.Value.ymin)));
                }
                else
                {
                    lZoneLimits.Add(new Vector3(-5000.0f, 0, -5000.0f));
                    lZoneLimits.Add(new Vector3(5000.0f, 0, -5000.0f));
                    lZoneLimits.Add(new Vector3(5000.0f, 0, 5000.0f));
                    lZoneLimits.Add(new Vector3(-5000.0f, 0, 5000.0f));
                    lZoneLimits.Add(new Vector3(-5000.0f, 0, -5000.0f));
                }

                if (lZoneLimits.Count == 0)
                {
                    try
                    {

                        mLimits = Config.ConvertAllPoint(Config.GetValue(ConfigInfos.camera_limit));
                    }
                    catch
                    {
                        lZoneLimits.Clear();
                        lZoneLimits.Add(new Vector3(-5000.0f, 0, -5000.0f));
                        lZoneLimits.Add(new Vector3(5000.0f, 0, -5000.0f));
                        lZoneLimits.Add(new Vector3(5000.0f, 0, 5000.0f));
                        lZoneLimits.Add(new Vector3(-5000.0f, 0, 5000.0f));
                        lZoneLimits.Add(new Vector3(-5000.0f, 0, -5000.0f));

                        mLimits = new List<List<Vector3>>() { lZoneLimits };
                    }
                }
                else
                {
                    mLimits = new List<List<Vector3>>() { lZoneLimits };
                }

                return mLimits;
            }
        }

        internal static void ClearLimits()
        {
            mLimits = null;
        }
    }

    public static class Other
    {
        public static string Template
        {
            get
            {
                var lNode = Config.GetValue(ConfigInfos.template);
                if (!lNode)
                    return "Jalrobex";
                return lNode.Value;
            }
        }

        public static string Theme
        {
            get
            {
                var node = Config.GetValue(ConfigInfos.theme);
                if (node != null)
                {
                    if (node.Value == "default")
                        return "base";
                    return node.Value;
                }

                return "base";
            }
        }

        public static GPSCoords TabCoord
        {
            get
            {
                var lNodeUser = Config.GetValue(ConfigInfos.coord);
                if (lNodeUser == null)
                    return new GPSCoords(0,0);
                else
                {
                    var lNodeUserArray = lNodeUser.AsArray;
                    return new GPSCoords(lNodeUserArray[0].AsInt, lNodeUserArray[1].AsInt);
                }
            }
        }

        public static float Timeout
        {
            get
            {
                var lNode = Config.GetValue(ConfigInfos.timeout);
                if (!lNode)
                    return 15;

                return lNode.AsFloat;
            }
        }

        public static Vector2Int ScreenResolution
        {
            get
            {
                Vector2 res = Utils.Str2Vec2(Config.GetValue(ConfigInfos.screenResolution));
                return new Vector2Int((int)res.x, (int)res.y);
            }
        }

        public static bool UseCumulativeHeight
        {
            get
            {
                JSONNode useCumulativeHeightNode = Config.GetValue(ConfigInfos.use_cumulative_height);
                return useCumulativeHeightNode != null && useCumulativeHeightNode.AsBool;
            }
        }

        public static float ISStopArea_Distance
        {
            get
            {
                JSONNode lNode = Config.GetValue(ConfigInfos.ISStopAreas_Distance);
                if (lNode != null)
                {
                    return lNode.AsFloat;
                }
                return 400;
            }
        }

        public static float AroundMeDistance
        {
            get
            {
                JSONNode lNode = Config.GetValue(ConfigInfos.AroundMeDistance);
                if (lNode != null)
                {
                    return lNode.AsFloat;
                }
                return 500;
            }
        }
    }

    public static class Modules
    {
        public static SearchAdressInfo GetMobilityHere()
        {
            SearchAdressInfo lHere = null;
            try
            {
                string strData = Config.GetValue(ConfigInfos.mobility_Here);
                var geoCoord = strData.Split(';');
                string name = geoCoord[0];
                string rue = geoCoord[1];
                string ville = geoCoord[2];
                string[] cp = geoCoord[3].Split(',');
                Vector2 lPos = Utils.Str2Vec2(geoCoord[4]);
                lHere = new SearchAdressInfo(name, rue, ville, cp, lPos, "ADDRESS");
            }
            catch
            {
                lHere = null;
            }
            return lHere;
        }

        public static string OfficeMail
        {
            get { return Config.GetValue(ConfigInfos.office_mail); }
        }

        public static string Smtp
        {
            get { return Config.GetValue(ConfigInfos.smtp); }
        }

        public static string[] GetDptLandmarks()
        {
            JSONNode lIds = Config.GetValue(ConfigInfos.dpt_landmarks);
            if (lIds != null)
            {
                string[] toReturn = new string[lIds.Count];
                for (int i = 0; i < lIds.Count; ++i)
                {
                    toReturn[i] = lIds[i].Value;
                }
                return toReturn;
            }
            return new string[0];
        }

        public static string LandmarksUrl
        {
            get { return ((string)Config.GetValue(ConfigInfos.landmarks_url))?.Replace("http:", "https:"); }
        }

        public static string[] GetSnowMenuIds()
        {
            JSONNode lIds = Config.GetValue(ConfigInfos.snow_menus);
            if(lIds != null)
            {
                string[] toReturn = new string[lIds.Count];
                for (int i = 0; i < lIds.Count; ++i)
                {
                    toReturn[i] = lIds[i].Value;
                }
                return toReturn;
            }
            return new string[0];
        }

        public static GPSCoords WGSWeather
        {
            get
            {
                JSONNode latlon = Config.GetValue(ConfigInfos.coordWeatherWGS);
                if (latlon == null)
                    return new GPSCoords(0, 0);
                else
                {
                    var latLonArray = latlon.AsArray;
                    return new GPSCoords(latLonArray[0].AsFloat, latLonArray[1].AsFloat);
                }
            }
        }

        public static string ORS_Url
        {
            get { return Config.GetValue(ConfigInfos.ors_url); }
        }

        public static bool IsoCoord(out GPSCoords result)
        {
            JSONNode coord = Config.GetValue(ConfigInfos.iso_coord);
            if (coord == null)
            {
                result = new GPSCoords();
                return false;
            }
            else
            {
                var arrayCoord = coord.AsArray;
                result = new GPSCoords(arrayCoord[0].AsInt, arrayCoord[1].AsInt);
            }
            return true;
        }

        public static bool DefaultCenterForJourneyCoord(out GPSCoords result)
        {
            JSONNode coord = Config.GetValue(ConfigInfos.centerForJourney_coord);
            if (coord == null)
            {
                result = new GPSCoords();
                return false;
            }
            else
            {
                var arrayCoord = coord.AsArray;
                result = new GPSCoords(arrayCoord[0].AsInt, arrayCoord[1].AsInt);
            }
            return true;
        }

        public static class PDFMap2D
        {
            public static string Pdf
            {
                get { return Config.GetValue(ConfigInfos.PdfMap2D_pdf); }
            }

            public static string Button
            {
                get { return Config.GetValue(ConfigInfos.PdfMap2D_pdfButton); }
            }

            public static string ButtonPadding
            {
                get { return Config.GetValue(ConfigInfos.PdfMap2D_pdfButtonPadding); }
            }
        }

        public static class WeatherModule
        {
            public static string BlocPosition
            {
                get { return Config.GetValue(ConfigInfos.Weather_Position); }
            }

            public static string OverrideCity
            {
                get { return Config.GetValue(ConfigInfos.Weather_OverrrideCityName); }
            }

            public static string Url
            {
                get { return ((string)Config.GetValue(ConfigInfos.Weather_Url) ?? "").Replace("http:", "https:"); }
            }
        }

        public static class MiniMap
        {
            public static TerrainBoundaries Boundaries
            {
                get
                {
                    Vector4 data = Utils.Str2Vec4(Config.GetValue(ConfigInfos.Minimap_boundaries));
                    return new TerrainBoundaries((int)data.x, (int)data.y, (int)data.z, (int)data.w, 0, 0);
                }
            }

            public static string BlocPosition
            {
                get { return Config.GetValue(ConfigInfos.Minimap_Position); }
            }

            public static string Image
            {
                get { return Config.GetValue(ConfigInfos.Minimap_image); }
            }
        }

        public static class Satisfaction
        {
            public static string BlocPosition
            {
                get { return Config.GetValue(ConfigInfos.Satisfaction_Position); }
            }

            public static int TimeBeforeHighlight
            {
                get
                {
                    if (int.TryParse(Config.GetValue(ConfigInfos.Satisfaction_TimeBeforeHighlight), out int value))
                        return value;

                    return 30;
                }
            }
        }

        public static class Mobility
        {
            public static SearchAdressInfo GetMobilityHere()
            {
                SearchAdressInfo lHere = null;
                try
                {
                    string strData = Config.GetValue(ConfigInfos.mobility_Here);
                    var geoCoord = strData.Split(';');
                    string name = geoCoord[0];
                    string rue = geoCoord[1];
                    string ville = geoCoord[2];
                    string[] cp = geoCoord[3].Split(',');
                    Vector2 lPos = Utils.Str2Vec2(geoCoord[4]);
                    lHere = new SearchAdressInfo(name, rue, ville, cp, lPos, "ADDRESS");
                }
                catch
                {
                    lHere = null;
                }

                return lHere;
            }

            public static string Mobility_IS_Url { get { return Config.GetValue(ConfigInfos.mobility_IS_URL); } }

            public static string Mobility_IS_Key { get { return Config.GetValue(ConfigInfos.mobility_IS_Key); } }
        }
    }
        #endregion
    }
