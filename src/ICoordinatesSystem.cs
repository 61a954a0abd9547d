using UnityEngine;

// Passage des coordonnées Lambert-93 aux positions du monde 3D
public interface ICoordinatesSystem
{
    // Unités du monde par mètre
    float Scale { get; }

    Vector3 GPSToWorld(GPSCoords pCoords);
    Vector3[] GPSToWorld(GPSCoords[] pCoords);

    GPSCoords WorldToGPS(Vector3 pPosition);
    GPSCoords[] WorldToGPS(Vector3[] pPositions);
}
