/*
 * Computes isochrone zones once per process around a configured point, or the scenario center, for
 * three transport profiles and two range kinds, and keeps them in a static table shared by every
 * instance. Each isochrone is requested through the ORS classes with a JSON file path built from
 * the coordinates, range kind and profile. Afterwards GetSmallestZoneValue tests a point against
 * the zones in order and returns the first threshold that contains it, and
 * GetStringOfSmallesZoneValue turns that value into a French phrase. Setup must complete before
 * either query runs, since both index the static table directly.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

using System.Text;
using System.Linq;

public class IsochroneModule : MonoBehaviour, IModule
{

    /// <summary>
    /// Thresholds per range kind and profile: metres for Distance and seconds for Time, as the
    /// formatting below reads them. Each list is ascending, because the "A plus de" text takes
    /// Last() as the largest threshold.
    /// </summary>
    private static Dictionary<ORS.IsochroneRangeType, Dictionary<ORS.TransportProfile, List<int>>> rangesByTypeAndProfile =
        new Dictionary<ORS.IsochroneRangeType, Dictionary<ORS.TransportProfile, List<int>>>()
    {
        {   ORS.IsochroneRangeType.Distance,
            new Dictionary<ORS.TransportProfile, List<int> >()
            {
                { ORS.TransportProfile.DrivingCar, new List<int>(){ 1000,5000, 10000, 25000, 50000, 75000, 100000,120000} },
                { ORS.TransportProfile.CyclingRegular, new List<int>(){ 500, 1000, 2500, 5000, 10000, 20000, 25000, 35000, 50000, 80000} },
                { ORS.TransportProfile.FootWalking, new List<int>(){ 100, 200, 500, 1000, 2000, 5000, 10000, 30000} }
            }
        },
        {   ORS.IsochroneRangeType.Time,
            new Dictionary<ORS.TransportProfile, List<int> >()
            {
                { ORS.TransportProfile.DrivingCar, new List<int>(){ 300, 600, 900, 1500, 3600 } },
                { ORS.TransportProfile.CyclingRegular, new List<int>(){ 300, 600, 900, 1500, 3600, 4500} },
                { ORS.TransportProfile.FootWalking, new List<int>(){ 300, 600, 900, 1500, 3600, 4500} }
            }
        }
    };

    /// <summary>
    /// Null until the first GenerateAllIsochrones runs, then never reset, so later Setup calls
    /// reuse the zones computed for the first center.
    /// </summary>
    private static Dictionary<ORS.IsochroneRangeType, Dictionary<ORS.TransportProfile, ORS.Isochrone>> IsoByRangeAndProfile = null;

    private Style currentStyle;

    public void Activate()
    {
        gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The mode is ignored; the call always reports success.
    /// </summary>
    public bool SetMode(int pMode)
    {
        return true;
    }

    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        currentStyle = pStyle;
        // Setup does not finish until all six isochrones have been requested and stored.
        yield return GenerateAllIsochrones();
    }

    IEnumerator GenerateAllIsochrones()
    {
        // A second Setup, from this or another instance, skips the work once the table exists.
        if (IsoByRangeAndProfile != null) yield break;

        // The table is assigned before any request completes, so a Setup that starts during
        // generation returns at once while entries are still being added.
        IsoByRangeAndProfile = new Dictionary<ORS.IsochroneRangeType, Dictionary<ORS.TransportProfile, ORS.Isochrone>>();
        IsoByRangeAndProfile.Add(ORS.IsochroneRangeType.Distance, new Dictionary<ORS.TransportProfile, ORS.Isochrone>());
        IsoByRangeAndProfile.Add(ORS.IsochroneRangeType.Time, new Dictionary<ORS.TransportProfile, ORS.Isochrone>());


        GPSCoords GPS;
        // IsoCoord supplies a Lambert-93 point when configured; otherwise the scenario center is
        // used. The request itself needs WGS84.
        if (!Config.Modules.IsoCoord(out GPS))
            GPS = Config.Other.TabCoord;  // center of scenario
        GPSCoords GPSWgs = Conversion.Lambert93ToWGS84(GPS);

        var DirPath = Path.Combine(MediaManager.GetInstance().MediaFolder, "Isochrones");
        Directory.CreateDirectory(DirPath);
        // The cache name uses the Lambert-93 coordinates, not the WGS84 ones, giving paths like
        // Isochrones/<lon>_<lat>_<range>_<profile>.json.
        var baseFilename = Path.Combine(DirPath, GPS.longitude.ToString() + "_" + GPS.latitude.ToString());
         
        // distance range
        yield return GenerateIsochrone(baseFilename, GPSWgs, ORS.IsochroneRangeType.Distance, ORS.TransportProfile.DrivingCar);
        // Requests run one after another; each waits for the previous one to finish.
        yield return GenerateIsochrone(baseFilename, GPSWgs, ORS.IsochroneRangeType.Distance, ORS.TransportProfile.CyclingRegular);
        yield return GenerateIsochrone(baseFilename, GPSWgs, ORS.IsochroneRangeType.Distance, ORS.TransportProfile.FootWalking);

        // time range
        yield return GenerateIsochrone(baseFilename, GPSWgs, ORS.IsochroneRangeType.Time, ORS.TransportProfile.DrivingCar);
        yield return GenerateIsochrone(baseFilename, GPSWgs, ORS.IsochroneRangeType.Time, ORS.TransportProfile.CyclingRegular);
        yield return GenerateIsochrone(baseFilename, GPSWgs, ORS.IsochroneRangeType.Time, ORS.TransportProfile.FootWalking);
    }

    /// <summary>
    /// Builds one isochrone for a range/profile pair, waits for its zones, then registers it. Add
    /// would throw on a repeated pair, which the guard in GenerateAllIsochrones prevents.
    /// </summary>
    IEnumerator GenerateIsochrone(string baseFilename, GPSCoords wgs, ORS.IsochroneRangeType range, ORS.TransportProfile trProfile)
    {
        var GPSVec = new Vector2(wgs.longitude, wgs.latitude);
        var rangeName = ORS.EnumToString.Convert(range);
        var profileName = ORS.EnumToString.Convert(trProfile);
        string filePath = baseFilename + "_" + rangeName + "_" + profileName + ".json";
        // The center is passed as a one-point list in (longitude, latitude) order, together with
        // the thresholds for this pair.
        ORS.Isochrone lIso = new ORS.Isochrone(filePath, trProfile, new List<Vector2>() { GPSVec }, rangesByTypeAndProfile[range][trProfile], range);
        yield return lIso.GetIsochrones();
        IsoByRangeAndProfile[range].Add(trProfile, lIso);
    }

    /// <summary>
    /// Returns the first threshold, in iso.range order, whose zone contains the node's point, or
    /// int.MaxValue when none does or the node is not a Point.
    /// </summary>
    public int GetSmallestZoneValue(DataNode pData, ORS.IsochroneRangeType range, ORS.TransportProfile trProfile)
    {
        var iso = IsoByRangeAndProfile[range][trProfile];
        if (pData.MapObject != null && pData.MapObject is Point)
        {
            Vector3 position = (pData.MapObject as Point).GPSCoord.ToVector3();
            for (int i = 0; i < iso.range.Count; i++)
            {
                // A zone may hold several rings. Each Lambert-93 ring is lifted onto the y = 0
                // plane (x stays x, y becomes z) so Geometry.InsideShape can test it against the
                // 3D position.
                List<List<Vector3>> zone = new List<List<Vector3>>();
                var zoneVec2 = iso.IsoZonesLambert93[iso.range[i]];
                for (int k = 0; k < zoneVec2.Count; k++)
                {
                    List<Vector3> tmp = new List<Vector3>();
                    for (int n = 0; n < zoneVec2[k].Count; n++)
                    {
                        tmp.Add(new Vector3(zoneVec2[k][n].x, 0, zoneVec2[k][n].y));
                    }
                    zone.Add(tmp);
                }
                if (Geometry.InsideShape(position, zone))
                {
                    return iso.range[i];
                }
            }
        }
        // Sentinel meaning outside every zone or not a Point; GetStringOfSmallesZoneValue checks
        // for it.
        return int.MaxValue;
    }

    /// <summary>
    /// Builds "A moins de &lt;value&gt;" for a matched zone or "A plus de &lt;largest
    /// threshold&gt;" otherwise, optionally followed by the transport mode. Example: a walking time
    /// of 900 gives "A moins de 15min à pied", while a car distance with no match gives "A plus de
    /// 120km en voiture".
    /// </summary>
    public string GetStringOfSmallesZoneValue(DataNode pData, ORS.IsochroneRangeType range, ORS.TransportProfile trProfile, bool specifyTransport)
    {
        StringBuilder sb = new StringBuilder();
        var val = GetSmallestZoneValue(pData, range, trProfile);
        if (val != int.MaxValue)
        {
            sb.Append("A moins de");
            if (range == ORS.IsochroneRangeType.Time)
            {
                // Seconds become hours and minutes, e.g. 3600 gives " 1h00" and 900 gives "
                // 15min". Only the Hours component is read, which is enough because every
                // threshold is below one day.
                TimeSpan ts = new TimeSpan(0, 0, val);
                if (ts.Hours != 0)
                    sb.Append(" " + ts.Hours + "h" + ts.Minutes.ToString("00"));
                else
                    sb.Append(" " + ts.Minutes + "min");
            }
            else if (range == ORS.IsochroneRangeType.Distance)
            {
                // Below 1000 the value prints in metres; otherwise it is divided as a float, e.g.
                // 2500 gives "2.5km", with the decimal separator taken from the current culture.
                if (val < 1000)
                    sb.Append(" " + val.ToString() + "m");
                else
                    sb.Append(" " + (val / 1000f).ToString() + "km");
            }
        }
        else
        {
            sb.Append("A plus de");
            var maxRange = rangesByTypeAndProfile[range][trProfile].Last();
            if (range == ORS.IsochroneRangeType.Time)
            {
                // The largest time always uses the h format, e.g. 4500 gives " 1h15".
                TimeSpan ts = new TimeSpan(0, 0, maxRange);
                sb.Append(" " + ts.Hours + "h" + ts.Minutes.ToString("00"));
            }
            else if (range == ORS.IsochroneRangeType.Distance)
            {
                // Integer division truncates, e.g. 120000 gives "120km".
                sb.Append(" " + (maxRange / 1000).ToString() + "km");
            }
        }

        // Profiles outside the three listed get no suffix.
        if (specifyTransport)
        {
            switch (trProfile)
            {
                case ORS.TransportProfile.CyclingRegular:
                    sb.Append(" à vélo");
                    break;
                case ORS.TransportProfile.DrivingCar:
                    sb.Append(" en voiture");
                    break;
                case ORS.TransportProfile.FootWalking:
                    sb.Append(" à pied");
                    break;
                default: break;
            }
        }

        return sb.ToString();
    }


    public void UpdateModule()
    {
    }

    public void UpdateLanguage()
    {
    }

}
