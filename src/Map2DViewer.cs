using System;
using System.Collections.Generic;
using UnityEngine;

// La carte 2D IGN (prefab "IGNMapViewer") : une grille de tuiles en Lambert-93 vue par une caméra orthographique.
// La grille ("MapOrg/Grid") porte les tuiles dans son plan XZ ; tournée de -90° autour de X, elle fait face à la
// caméra ("MapOrg/Map Camera") qui regarde vers +Z. Une tuile mesure cTileSize unités de la grille ; ses mètres
// dépendent du niveau de zoom (256 px, résolution divisée par deux à chaque niveau).
public class Map2DViewer : MonoBehaviour
{
    const float cTileSize = 100f;
    const int cTilesAround = 2;
    const double cResolutionZoom0 = 156543.03392804097;

    public Transform grid;
    public int currentZoom = 13;

    // Coin bas-gauche (Lambert-93) de la tuile d'origine de la grille
    double mOriginX, mOriginY;
    List<Tile> mTiles = new List<Tile>();

    #region Zoom
    // Taille d'une tuile en mètres au niveau de zoom
    public static double TileSizeInMeters(int pZoom)
    {
        return 256 * cResolutionZoom0 / Math.Pow(2, pZoom);
    }

    // Recharge les tuiles autour du point Lambert-93 (pLon, pLat) et centre la caméra dessus
    public void ChangeZoom(int pZoom, float pLon, float pLat)
    {
        currentZoom = pZoom;
        double lTileMeters = TileSizeInMeters(pZoom);
        int lTileX = (int)Math.Floor(pLon / lTileMeters);
        int lTileY = (int)Math.Floor(pLat / lTileMeters);
        mOriginX = lTileX * lTileMeters;
        mOriginY = lTileY * lTileMeters;

        foreach (Tile lTile in mTiles)
        {
            Destroy(lTile.go);
        }
        mTiles.Clear();
        for (int i = -cTilesAround; i <= cTilesAround; i++)
        {
            for (int j = -cTilesAround; j <= cTilesAround; j++)
            {
                // Les tuiles sont des images : des textures vides à défaut
                string lName = pZoom + "/" + (lTileX + i) + "/" + (lTileY + j);
                Tile lTile = new Tile(grid, (int)(cTileSize * (i + 0.5f)), (int)(cTileSize * (j + 0.5f)), lName);
                lTile.transform.localScale = Vector3.one * cTileSize;
                lTile.go.GetComponent<MeshRenderer>().material.mainTexture = Resources.Load<Texture2D>("IGNTiles/" + lName);
                lTile.wCoords = new WorldCoords(mOriginX + i * lTileMeters, mOriginY + j * lTileMeters);
                mTiles.Add(lTile);
            }
        }

        Camera lCamera = GetComponentInChildren<Camera>(true);
        lCamera.orthographicSize = cTileSize;
        Vector3 lCenter = WorldCoordsToScene(new GPSCoords(pLon, pLat), pZoom, Vector3.zero);
        lCamera.transform.localPosition = new Vector3(grid.localPosition.x + lCenter.x, grid.localPosition.y + lCenter.z, lCamera.transform.localPosition.z);
    }
    #endregion

    #region Conversions
    // Position dans la carte (x, y du plan de la caméra) vers Lambert-93
    public WorldCoords SceneLocalCoordsToLambert93Coords(Vector3 pPosition, int pZoom)
    {
        double lMetersPerUnit = TileSizeInMeters(pZoom) / cTileSize;
        return new WorldCoords(mOriginX + (pPosition.x - grid.localPosition.x) * lMetersPerUnit,
                               mOriginY + (pPosition.y - grid.localPosition.y) * lMetersPerUnit);
    }

    // Lambert-93 vers la place du point dans le plan de la grille (x, z), ajoutée à la position pGridPosition de la grille
    public Vector3 WorldCoordsToScene(GPSCoords pCoords, int pZoom, Vector3 pGridPosition)
    {
        double lUnitsPerMeter = cTileSize / TileSizeInMeters(pZoom);
        return pGridPosition + new Vector3((float)((pCoords.longitude - mOriginX) * lUnitsPerMeter), 0, (float)((pCoords.latitude - mOriginY) * lUnitsPerMeter));
    }
    #endregion
}
