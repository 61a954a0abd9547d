/*
 * Declares the terrain contract. It covers setup from a style, activation and a readiness check,
 * scenery toggles for trees, water and cubemap, a display mode, tile refresh, and altitude and
 * raycast queries against the terrain.
 */
using UnityEngine;

// Le terrain 3D : chargement, altitudes et lancers de rayons
public interface IWorldManager
{
    float Scale { get; }

    void Setup(Style pStyle);
    void Activate();
    bool IsReady();

    void SetNoDataTile(Texture2D pTexture = null);
    void SetTree();
    void SetWater();
    void SetCubeMap();
    bool HasForest();

    // 2 : normal, 3 : neige
    void SetMode(int pMode);
    void ForceUpdateTile();

    float[] GetTerrainAltitudeUnder(Vector3[] pPositions);
    Vector3[] VerticalProjectPositionsOnTerrain(Vector3[] pPositions);

    bool RaycastOnTerrain(Ray pRay, out Vector3 pPoint);
    bool RaycastOnTerrain(Ray pRay, out Vector3 pPoint, out GameObject pHit);
}
