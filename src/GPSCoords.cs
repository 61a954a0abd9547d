using UnityEngine;

// Coordonnées géographiques : Lambert-93 (x, y en mètres) dans le monde, WGS84 (degrés) après conversion
public struct GPSCoords
{
    public float longitude;
    public float latitude;
    public float altitude;

    public GPSCoords(float pX, float pY)
    {
        longitude = pX;
        latitude = pY;
        altitude = 0;
    }

    public GPSCoords(float pX, float pAltitude, float pY)
    {
        longitude = pX;
        latitude = pY;
        altitude = pAltitude;
    }

    public Vector2 ToVector2()
    {
        return new Vector2(longitude, latitude);
    }

    public Vector3 ToVector3()
    {
        return new Vector3(longitude, altitude, latitude);
    }
}
