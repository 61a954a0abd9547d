/*
 * Computes routes from a default center to a data node's location for a transport profile and
 * turns them into hidden track GameObjects. GetTrackFromDefaultCenter first looks for a JSON file
 * named after the node id and profile; if one exists, the journey is rebuilt from it, otherwise a
 * direction is requested through ORS with that file path and then built. CreateJourney projects
 * the route's Lambert-93 path into world space, onto the terrain, and builds a track with the
 * given style or the module's own. Results go to a callback, and failures deliver a default
 * Journey.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ORS;
using UnityEngine;
using UnityEngine.Events;

public class JourneyModule : MonoBehaviour, IModule
{

    /// <summary>
    /// A default Journey, as returned on failure, has null gameObject, Points and Direction;
    /// Distance and Duration then report 0.
    /// </summary>
    public struct Journey
    {
        public readonly GameObject gameObject;
        public readonly Vector3[] Points;
        public readonly ORS.Direction Direction;

        public float Distance
        {
            get
            {
                if (Direction == null)
                {
                    return 0.0f;
                }

                return Direction.Distance;
            }
        }
        
        public float Duration
        {
            get
            {
                if (Direction == null)
                {
                    return 0.0f;
                }

                return Direction.Duration;
            }
        }

        public Journey(GameObject go, Vector3[] points, ORS.Direction direction)
        {
            gameObject = go;
            Points = points;
            Direction = direction;
        }
    }

    private Style currentStyle;

    public void Activate()
    {
        gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public bool SetMode(int pMode)
    {
        return true;
    }

    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        currentStyle = pStyle;
        yield break;
    }

    public void UpdateModule()
    {
    }

    public void UpdateLanguage()
    {
    }

    /// <summary>
    /// Path is &lt;media&gt;/journeys/&lt;node id&gt;_&lt;profile&gt;.json. The folder is created
    /// on every call, so callers need not prepare it.
    /// </summary>
    public string GetJourneyFilepath(DataNode pNode, ORS.TransportProfile pProfile)
    {
        var lFolderPath = Path.Combine(MediaManager.GetInstance().MediaFolder, "journeys");
        Directory.CreateDirectory(lFolderPath);
        return Path.Combine(lFolderPath, pNode.Id+ "_" + ORS.EnumToString.Convert(pProfile) + ".json");
    }

    /// <summary>
    /// Returns true only when the cache file exists and a track could be built from it. Each
    /// successful call creates a new GameObject.
    /// </summary>
    public bool JourneyAlreadyCalculated(DataNode pNode, ORS.TransportProfile pProfile, out Journey oJourney, Style pStyle = null)
    {
        var lFilePath = GetJourneyFilepath(pNode, pProfile);
        
        if (File.Exists(lFilePath))
        {
            ORS.Direction lDir = new ORS.Direction(lFilePath);
            
            var journey = CreateJourney(lDir, pStyle);

            if (journey.HasValue)
            {
                oJourney = journey.Value;
                return true;
            }
            
            oJourney = new Journey();
            return false;
        }

        oJourney = new Journey();
        return false;
    }

    /// <summary>
    /// Returns null when TrackBuilder throws, after logging the error. The projection runs outside
    /// the try, so exceptions there reach the caller.
    /// </summary>
    private Journey? CreateJourney(ORS.Direction lDir, Style pStyle = null)
    {
        var coordSystem = BaseApplication.GetInstance().CoordSystem;
        var points = BaseApplication.GetInstance().WorldMng.VerticalProjectPositionsOnTerrain(coordSystem.GPSToWorld(lDir.DirectionPath_Lambert93.ToArray()));
        try
        {
            var lTrack = TrackBuilder.CreateTrack(points, (pStyle != null) ? pStyle : currentStyle , "_");
            // The track starts hidden; the caller decides when to show it.
            lTrack.SetActive(false);
            return new Journey(lTrack, points, lDir);
        }
        catch (Exception e)
        {
            Debug.LogError("Échec de la création du trajet : " + e);
        }

        return null;
    }

    /// <summary>
    /// Order: cache lookup, center resolution, map-object check, endpoint, ORS request, then track
    /// creation. The callback is invoked on every path, with a default Journey on failure.
    /// </summary>
    public IEnumerator GetTrackFromDefaultCenter(DataNode pNode, ORS.TransportProfile pProfile, UnityAction<Journey> pCallback, Style pStyle = null)
    {
        Debug.Log("start get journey");
        //first, check if the journey has already been computed
        Journey lCachedJourney;
        if (JourneyAlreadyCalculated(pNode, pProfile, out lCachedJourney, pStyle))
        {
            pCallback?.Invoke(lCachedJourney);
            yield break;
        }

        GPSCoords DefaultCenter;
        // The configured journey center, or the scenario center, is Lambert-93 and is converted to
        // WGS84 for the request.
        if(!Config.Modules.DefaultCenterForJourneyCoord(out DefaultCenter))
            DefaultCenter = Config.Other.TabCoord;  // center of scenario

        DefaultCenter = Conversion.Lambert93ToWGS84(DefaultCenter);

        var isPoint = pNode.MapObject is Point;
        var isTrack = pNode.MapObject is Track;

        // Only Point and Track map objects have an endpoint; anything else ends with an empty
        // Journey.
        if (pNode.MapObject == null || (!isPoint && !isTrack))
        {
            Debug.Log("not a point or a track!");
            pCallback?.Invoke(new Journey());
            yield break;
        }

        GPSCoords EndPointGPS;
        if (pNode.MapObject is Point)
        {
            EndPointGPS = (pNode.MapObject as Point).GPSCoord;
        }
        else
        {
            // For a Track the route goes to its first point, converted from world space back to
            // GPS.
            EndPointGPS = BaseApplication.GetInstance().CoordSystem.WorldToGPS((pNode.MapObject as Track).Points[0]);
        }
        EndPointGPS = Conversion.Lambert93ToWGS84(EndPointGPS);

        var filepath = GetJourneyFilepath(pNode, pProfile);

        var points = new List<Vector2>() {DefaultCenter.ToVector2(), EndPointGPS.ToVector2()};
        // Asks for directions in French with the Recommended preference, passing the cache path
        // for this node and profile.
        var lDir = new ORS.Direction(filepath, pProfile, points, false, "fr", ORS.DirectionJourneyPreference.Recommended);
        yield return lDir.GetDirection();

        var journey = CreateJourney(lDir, pStyle);
        
        pCallback?.Invoke(journey.HasValue ? journey.Value : new Journey());
    }
}
