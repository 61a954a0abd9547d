/*
 * Projects coordinates between WGS84 degrees and Lambert-93 metres. The static constructor derives
 * the cone constants once, and both conversions share them. A GPSCoords also carries the projected
 * pair, with longitude holding x and latitude holding y; altitude is passed through as given.
 * GetGeoQRCode treats the output of WorldToGPS as Lambert-93 metres.
 */
using System;
using System.Globalization;

// Conversions entre Lambert-93 (RGF93, conique conforme sécante) et WGS84, sur l'ellipsoïde GRS80
public static class Conversion
{
    #region Lambert-93
    /// <summary>
    /// GRS80 semi-major axis in metres and first eccentricity. 3° east is the central meridian, and
    /// cX0/cY0 are the false easting and northing added to every projected point.
    /// </summary>
    const double cA = 6378137.0;
    const double cE = 0.0818191910428158;
    const double cLon0 = 3.0 * Math.PI / 180.0;
    const double cX0 = 700000.0;
    const double cY0 = 6600000.0;

    /// <summary>
    /// Cone constant n, scale factor F and radius rho0 at the 46.5° origin latitude.
    /// </summary>
    static readonly double mN, mF, mRho0;

    static Conversion()
    {
        double lPhi1 = 44.0 * Math.PI / 180.0, lPhi2 = 49.0 * Math.PI / 180.0, lPhi0 = 46.5 * Math.PI / 180.0;
        // n comes from the two standard parallels, 44° and 49°, where the projection keeps true
        // scale.
        mN = Math.Log(M(lPhi1) / M(lPhi2)) / Math.Log(T(lPhi1) / T(lPhi2));
        mF = M(lPhi1) / (mN * Math.Pow(T(lPhi1), mN));
        mRho0 = cA * mF * Math.Pow(T(lPhi0), mN);
    }

    /// <summary>
    /// m(phi) is the radius of the parallel divided by the semi-major axis, on the ellipsoid.
    /// </summary>
    static double M(double pPhi)
    {
        return Math.Cos(pPhi) / Math.Sqrt(1 - cE * cE * Math.Sin(pPhi) * Math.Sin(pPhi));
    }

    /// <summary>
    /// t(phi) shrinks toward 0 near the pole, so rho = a·F·t^n falls as latitude grows.
    /// </summary>
    static double T(double pPhi)
    {
        double lSin = cE * Math.Sin(pPhi);
        return Math.Tan(Math.PI / 4 - pPhi / 2) / Math.Pow((1 - lSin) / (1 + lSin), cE / 2);
    }
    #endregion

    #region Conversions
    // longitude/latitude en degrés -> x/y en mètres
    public static GPSCoords WGS84ToLambert93(GPSCoords pCoords)
    {
        double lRho = cA * mF * Math.Pow(T(pCoords.latitude * Math.PI / 180.0), mN);
        double lTheta = mN * (pCoords.longitude * Math.PI / 180.0 - cLon0);
        return new GPSCoords((float)(cX0 + lRho * Math.Sin(lTheta)), pCoords.altitude, (float)(cY0 + mRho0 - lRho * Math.Cos(lTheta)));
    }

    // x/y en mètres -> longitude/latitude en degrés
    public static GPSCoords Lambert93ToWGS84(GPSCoords pCoords)
    {
        double lDx = pCoords.longitude - cX0, lDy = mRho0 - (pCoords.latitude - cY0);
        double lT = Math.Pow(Math.Sqrt(lDx * lDx + lDy * lDy) / (cA * mF), 1 / mN);
        double lPhi = Math.PI / 2 - 2 * Math.Atan(lT);
        // Latitude has no closed form. Starting from the spherical value, each of the ten passes
        // refines phi using the eccentricity term.
        for (int i = 0; i < 10; i++)
        {
            double lSin = cE * Math.Sin(lPhi);
            lPhi = Math.PI / 2 - 2 * Math.Atan(lT * Math.Pow((1 - lSin) / (1 + lSin), cE / 2));
        }
        // Atan2(dx, dy) is the angle from the central meridian; dividing by n turns it back into
        // longitude.
        double lLon = Math.Atan2(lDx, lDy) / mN + cLon0;
        return new GPSCoords((float)(lLon * 180.0 / Math.PI), pCoords.altitude, (float)(lPhi * 180.0 / Math.PI));
    }

    // Lien "geo:latitude,longitude" de l'objet du noeud sur la carte, vide s'il n'en a pas
    public static string GetGeoQRCode(DataNode pNode)
    {
        MapObject lObject = pNode?.MapObject;
        if (!(lObject is Point) && !(lObject is Track))
        {
            return "";
        }
        UnityEngine.Vector3 lPosition = lObject is Point ? lObject.WorldCoordinates : (lObject as Track).Points[0];
        GPSCoords lWgs = Lambert93ToWGS84(BaseApplication.GetInstance().CoordSystem.WorldToGPS(lPosition));
        // InvariantCulture keeps the dot as decimal separator, so a French locale cannot write
        // "45,1" and blur the comma between latitude and longitude.
        return "geo:" + lWgs.latitude.ToString(CultureInfo.InvariantCulture) + "," + lWgs.longitude.ToString(CultureInfo.InvariantCulture);
    }
    #endregion
}
