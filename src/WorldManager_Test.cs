/*
 * Provides a flat test terrain and its coordinate system. The ground is the plane y = 0, which
 * subclasses can change through GroundHeight. GPS coordinates become world positions by
 * subtracting the configured offset and multiplying by Scale, with longitude on x, altitude on y
 * and latitude on z. Setup must run before any conversion, because it reads that offset.
 */
using System;
using UnityEngine;

// Terrain de test : un sol plat à l'altitude 0, en mètres, centré sur l'offset Lambert-93 de la configuration
public class WorldManager_Test : MonoBehaviour, IWorldManager, ICoordinatesSystem
{
    protected Vector2 mOffset;

    public virtual float Scale { get { return 1; } }

    #region IWorldManager
    public virtual void Setup(Style pStyle)
    {
        mOffset = Config.Terrain.TerrainOffset;
    }

    public void Activate() { }

    public bool IsReady()
    {
        return true;
    }

    public void SetNoDataTile(Texture2D pTexture = null) { }
    public void SetTree() { }
    public void SetWater() { }
    public void SetCubeMap() { }
    public virtual void SetMode(int pMode) { }
    public void ForceUpdateTile() { }

    public bool HasForest()
    {
        return false;
    }

    // Altitude du sol sous une position du monde, en unités du monde
    protected virtual float GroundHeight(Vector3 pPosition)
    {
        return 0;
    }

    public float[] GetTerrainAltitudeUnder(Vector3[] pPositions)
    {
        // Heights are divided by Scale, turning world units back into the altitude unit of the
        // coordinates.
        return Array.ConvertAll(pPositions, p => GroundHeight(p) / Scale);
    }

    public Vector3[] VerticalProjectPositionsOnTerrain(Vector3[] pPositions)
    {
        // Keeps x and z and replaces only the height with the ground's.
        return Array.ConvertAll(pPositions, p => new Vector3(p.x, GroundHeight(p), p.z));
    }

    public bool RaycastOnTerrain(Ray pRay, out Vector3 pPoint)
    {
        return RaycastOnTerrain(pRay, out pPoint, out GameObject _);
    }

    public virtual bool RaycastOnTerrain(Ray pRay, out Vector3 pPoint, out GameObject pHit)
    {
        pPoint = Vector3.zero;
        pHit = null;
        // A ray that is horizontal or points upward never meets the ground plane.
        if (pRay.direction.y >= 0)
        {
            return false;
        }
        // Intersects the plane y = 0. For example, origin (0,10,0) with direction (0,-1,1) gives a
        // factor of -10, so the point is (0,0,10). This ignores any GroundHeight override.
        pPoint = pRay.origin - pRay.direction * (pRay.origin.y / pRay.direction.y);
        pHit = gameObject;
        return true;
    }
    #endregion

    #region ICoordinatesSystem
    public Vector3 GPSToWorld(GPSCoords pCoords)
    {
        // For example, with Scale 1 and offset (1000,2000), longitude 1010 and latitude 2005 map
        // to (10, altitude, 5).
        return new Vector3(pCoords.longitude - mOffset.x, pCoords.altitude, pCoords.latitude - mOffset.y) * Scale;
    }

    public Vector3[] GPSToWorld(GPSCoords[] pCoords)
    {
        return Array.ConvertAll(pCoords, GPSToWorld);
    }

    public GPSCoords WorldToGPS(Vector3 pPosition)
    {
        // The exact inverse of GPSToWorld: divide by Scale, then add the offset back.
        return new GPSCoords(pPosition.x / Scale + mOffset.x, pPosition.y / Scale, pPosition.z / Scale + mOffset.y);
    }

    public GPSCoords[] WorldToGPS(Vector3[] pPositions)
    {
        return Array.ConvertAll(pPositions, WorldToGPS);
    }
    #endregion
}
