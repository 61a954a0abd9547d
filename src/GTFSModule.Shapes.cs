/*
 * Loads GTFS shape points and assembles them into coordinate tracks. BuildAllData turns each valid
 * CSV row into one Shapes point in All. GetTracks, used by Routes.InitRoute, groups the points by
 * shape id through a lazily built index and sorts each group by sequence number. It then converts
 * each group from WGS84 latitude and longitude to Lambert 93 unless told not to.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using System.Linq;

public partial class GTFSModule
{
    public class Shapes
    {
        public static List<Shapes> All = new List<Shapes>();
        /// <summary>
        /// Built once from All on the first GetTracks call; points added to All afterwards are not
        /// indexed.
        /// </summary>
        static Dictionary<string, List<Shapes>> shapesById = new Dictionary<string, List<Shapes>>();
        public readonly string Id;
        public readonly float PtLat;
        public readonly float PtLon;
        public readonly int PtSequence;
        /// <summary>
        /// -1 when the shape_dist_traveled column is absent, and 0 when it is present but
        /// unparseable, because TryParse writes 0 on failure.
        /// </summary>
        public readonly float DistTraveled;

        public Shapes(string id, float ptLat, float ptLon, int ptSequence, float distTraveled)
        {
            Id = id;
            PtLat = ptLat;
            PtLon = ptLon;
            PtSequence = ptSequence;
            DistTraveled = distTraveled;
            All.Add(this);
        }

        public static IEnumerator BuildAllData(List<List<string>> csvTable)
        {
            List<string> labels = csvTable[0];
            float lastYieldStartTime = UnityEngine.Time.realtimeSinceStartup;
            for (int i = 1; i < csvTable.Count; i++)
            {
                Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
                for (int j = 0; j < labels.Count; j++)
                {
                    string label = labels[j];
                    string value = csvTable[i][j];
                    keyValuePairs[label] = value;
                }
                float ptLat = 0;
                // NumberStyles.Any with the invariant culture reads a dot as the decimal separator
                // whatever the device locale; a row that fails latitude, longitude or sequence
                // parsing is dropped with a warning.
                if (!float.TryParse(keyValuePairs["shape_pt_lat"], NumberStyles.Any, CultureInfo.InvariantCulture, out ptLat))
                {
                    UnityEngine.Debug.LogWarning("Valeur non interprétable en 'float' pour 'shape_pt_lat'. Abandon de ce point de la trace.");
                    continue;
                }
                float ptLon = 0;
                if (!float.TryParse(keyValuePairs["shape_pt_lon"], NumberStyles.Any, CultureInfo.InvariantCulture, out ptLon))
                {
                    UnityEngine.Debug.LogWarning("Valeur non interprétable en 'float' pour 'shape_pt_lno'. Abandon de ce point de la trace.");
                    continue;
                }
                int ptSequence = -1;
                if (!int.TryParse(keyValuePairs["shape_pt_sequence"], out ptSequence))
                {
                    UnityEngine.Debug.LogWarning("Valeur non interprétable en 'int' pour 'shape_pt_sequence'. Abandon de ce point de la trace.");
                    continue;

                }
                float dist_traveled = -1f;
                if (keyValuePairs.ContainsKey("shape_dist_traveled"))
                {
                    float.TryParse(keyValuePairs["shape_dist_traveled"], NumberStyles.Any, CultureInfo.InvariantCulture, out dist_traveled);
                }
                // Rows reaching here have a sequence, latitude and longitude; shape_id itself is
                // required and throws if the column is missing.
                _ = new Shapes(keyValuePairs["shape_id"], ptLat, ptLon, ptSequence, dist_traveled);

                if (UnityEngine.Time.realtimeSinceStartup - lastYieldStartTime > GTFSModule.maxYieldDuration)
                {
                    lastYieldStartTime = UnityEngine.Time.realtimeSinceStartup;
                    yield return null;
                }
            }
            yield return null;
        }

        public static IEnumerator BuildAllDataFromFile(string csvFilePath)
        {
            List<List<string>> csvTable = SimpleCSV.ParseFile(csvFilePath, GTFSModule.csvSeparator);
            yield return BuildAllData(csvTable);
        }

        /// <summary>
        /// Overload for a single shape id; the result has one entry, or none when the id is
        /// unknown.
        /// </summary>
        public static Dictionary<string,List<GPSCoords>> GetTracks(string shapesId, bool convertToLambert = true)
        {
            return GetTracks(new List<string> { shapesId }, convertToLambert);
        }

        public static Dictionary<string, List<GPSCoords>> GetTracks(List<string> shapesId, bool convertToLambert = true)
        {
            InitShapesById();
            Dictionary<string, List<GPSCoords>> dic = new Dictionary<string, List<GPSCoords>>();
            // Walks the whole index and tests each key against shapesId, so the cost grows with
            // the number of shapes; requested ids with no points are simply absent from the
            // result.
            foreach(var v in shapesById)
            {
                if (shapesId.Contains(v.Key))
                {
                    List<GPSCoords> waypoints = new List<GPSCoords>();
                    dic.Add(v.Key, new List<GPSCoords>());
                    List<Shapes> shapePts = v.Value;
                    try
                    {
                        // Points are stored in file order, so sorting by shape_pt_sequence is what
                        // puts the track in travel order; on failure the unsorted order is kept.
                        shapePts = shapePts.OrderBy(sh => sh.PtSequence).ToList();
                    }
                    catch
                    {
                        Debug.LogError("Error to order point of shapes " + v.Key + ", the shape_pt_sequence may be null or not an integer");
                    }

                    for (int i = 0; i < shapePts.Count; i++)
                    {
                        GPSCoords coords = new GPSCoords
                        {
                            longitude = shapePts[i].PtLon,
                            latitude = shapePts[i].PtLat
                        };
                        // Conversion happens point by point; with convertToLambert false the list
                        // holds raw longitude and latitude in degrees.
                        if (convertToLambert)
                        {
                            coords = Conversion.WGS84ToLambert93(coords);
                        }
                        waypoints.Add(coords);
                    }
                    _ = BaseApplication.GetInstance().WorldMng;
                    _ = BaseApplication.GetInstance().CoordSystem;

                    for(int i = 0; i < waypoints.Count; i ++)
                    {
                        dic[v.Key].Add(waypoints[i]);
                    }
                }
            }
            return dic;
        }

        /// <summary>
        /// Groups All by shape id and keeps file order within each group; a non-empty index makes
        /// it return at once.
        /// </summary>
        static void InitShapesById()
        {
            if(shapesById.Count != 0)
            {
                return;
            }
            for (int i = 0; i < All.Count; i++)
            {
                string shapeId = All[i].Id;
                if (!shapesById.ContainsKey(shapeId))
                {
                    shapesById.Add(shapeId, new List<Shapes>());
                }
                shapesById[shapeId].Add(All[i]);
            }
        }

    }
}
