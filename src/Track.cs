using SimpleJSON;
using UnityEngine;

// Trace (sentier, remontée) : une ligne GeoJSON "LineString" (Lambert-93) posée sur le terrain
public class Track : MapObject
{
    public Color normalColor;
    public Color selectedColor;

    public Vector3[] Points { get; protected set; }

    // Longueur en mètres
    public float Distance { get; protected set; }

    public bool Simulable { get; protected set; } = true;

    public override bool JSONNodeIsValidToCreateInstance(JSONNode pRoot)
    {
        return pRoot[cTypeTag].Value == "LineString";
    }

    public override void LoadObject(JSONNode pRoot)
    {
        Points = ConvertLine(pRoot[cCoordinatesTag]);
    }

    protected Vector3[] ConvertLine(JSONNode pCoords)
    {
        GPSCoords[] lCoords = new GPSCoords[pCoords.Count];
        for (int i = 0; i < lCoords.Length; i++)
        {
            lCoords[i] = new GPSCoords(pCoords[i][0].AsFloat, pCoords[i][2].AsFloat, pCoords[i][1].AsFloat);
        }
        BaseApplication lApp = BaseApplication.GetInstance();
        // Une ligne qui donne ses altitudes (3e coordonnée GeoJSON) les garde, une autre est posée sur le terrain
        Vector3[] lLine = lApp.CoordSystem.GPSToWorld(lCoords);
        if (pCoords[0].Count < 3)
        {
            lLine = lApp.WorldMng.VerticalProjectPositionsOnTerrain(lLine);
        }
        for (int i = 1; i < lLine.Length; i++)
        {
            Distance += Vector3.Distance(lLine[i - 1], lLine[i]) / lApp.CoordSystem.Scale / 1000f; // en km, comme FicheDomaine la lit
        }
        return lLine;
    }

    public override GameObject CreateGameObject(AMapModule pModule, string pLanguage = "fr")
    {
        RefModule = pModule;
        mGO = TrackBuilder.CreateTrack(this, mStyle);
        return mGO;
    }

    public override Vector3 GetCamPositionToViewObject(string url)
    {
        POVModule lPov;
        if (url != "" && BaseApplication.GetModule(out lPov) && lPov.GetPosForURL(url, out Vector3 lPos))
        {
            return lPos;
        }
        return GetCamPositionToViewObject();
    }

    public override Vector3 GetCamPositionToViewObject()
    {
        return BaseApplication.GetInstance().CameraMgr.CenteringCoordsOn(Points);
    }

    // Normal ou sélectionné / en simulation (couleur de sélection), ou caché
    public override void SetMode(int mode)
    {
        if (mGO == null)
        {
            return;
        }
        foreach (Renderer lRenderer in mGO.GetComponentsInChildren<Renderer>(true))
        {
            lRenderer.enabled = mode != Mode.Hidden;
            lRenderer.material.color = mode == Mode.normal || mode == Mode.Hidden ? normalColor : selectedColor;
        }
    }
}
