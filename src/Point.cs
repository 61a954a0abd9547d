/*
 * Loads a GeoJSON Point, bare or inside a Feature, converts its coordinates to world space and
 * drops the position onto the terrain. CreateGameObject builds the clickable marker: a box
 * collider plus a renderer whose texture SetMode switches between the normal and selected images.
 * The camera helpers give a viewing position, preferring one the POV module holds for a URL.
 */
using SimpleJSON;
using UnityEngine;

// Point d'intérêt : une position GeoJSON "Point" (Lambert-93) posée sur le terrain
public class Point : MapObject
{
    /// <summary>
    /// Used when the style gives no size; it is scaled the same way as a styled size.
    /// </summary>
    static readonly Vector2 cDefaultSize = new Vector2(60, 60);

    public override bool JSONNodeIsValidToCreateInstance(JSONNode pRoot)
    {
        return pRoot[cTypeTag].Value == cType_Point || (pRoot[cTypeTag].Value == cType_Feature && pRoot[cGeometryTag][cTypeTag].Value == cType_Point);
    }

    public override void LoadObject(JSONNode pRoot)
    {
        // A Feature keeps its coordinates under geometry, while a bare Point has them at the root.
        JSONNode lCoords = (pRoot[cTypeTag].Value == cType_Feature ? pRoot[cGeometryTag] : pRoot)[cCoordinatesTag];
        GPSCoord = new GPSCoords(lCoords[0].AsFloat, lCoords[1].AsFloat);
        BaseApplication lApp = BaseApplication.GetInstance();
        // Projection takes an array, so the single position is wrapped and the first result read
        // back.
        WorldCoordinates = lApp.WorldMng.VerticalProjectPositionsOnTerrain(new[] { lApp.CoordSystem.GPSToWorld(GPSCoord) })[0];
    }

    // Le repère : sa boîte de sélection se dresse au-dessus du point
    public override GameObject CreateGameObject(AMapModule pModule, string pLanguage = "fr")
    {
        RefModule = pModule;
        // With no size entry and a scale of 0.5, the marker is 30 by 30.
        Vector2 lSize = (mStyle != null && mStyle.InfoExist(PointStyle.size) ? mStyle.GetVec2(PointStyle.size) : cDefaultSize) * BaseApplication.GetInstance().CoordSystem.Scale;
        mGO = new GameObject(Data.Name);
        mGO.transform.position = WorldCoordinates;
        BoxCollider lBox = mGO.AddComponent<BoxCollider>();
        // Width is also used for depth, so the box is square when seen from above.
        lBox.size = new Vector3(lSize.x, lSize.y, lSize.x);
        // Raising the centre by half the height puts the box's base at the point.
        lBox.center = Vector3.up * lSize.y / 2;
        mGO.AddComponent<MeshRenderer>();
        mGO.AddComponent<PritetroSelectable>().mapObj = this;
        SetMode(Mode.normal);
        return mGO;
    }

    public override Vector3 GetCamPositionToViewObject(string url)
    {
        POVModule lPov;
        // An empty url skips the POV lookup; so does a missing module, or a url the module has no
        // position for.
        if (url != "" && BaseApplication.GetModule(out lPov) && lPov.GetPosForURL(url, out Vector3 lPos))
        {
            return lPos;
        }
        return GetCamPositionToViewObject();
    }

    public override Vector3 GetCamPositionToViewObject()
    {
        return BaseApplication.GetInstance().CameraMgr.CenteringCoordsOn(WorldCoordinates, Config.Camera.POVDist);
    }

    // 0 : normal, 1 : sélectionné (l'image du repère change)
    public override void SetMode(int mode)
    {
        // Does nothing before CreateGameObject, or without a style.
        if (mGO != null && mStyle != null)
        {
            // Any mode other than selected shows the normal image.
            mGO.GetComponent<MeshRenderer>().material.mainTexture = mStyle.GetTexture2D(mode == Mode.selected ? PointStyle.poi_selected : PointStyle.poi, FilterMode.Trilinear, TextureWrapMode.Clamp);
        }
    }
}
