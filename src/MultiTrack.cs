/*
 * Loads a GeoJSON MultiLineString into one array of world points per part, then builds one track
 * object per part under a shared parent. Points puts all parts end to end, so code reading Points
 * sees a single line where the last point of one part is followed directly by the first point of
 * the next.
 */
using System.Linq;
using SimpleJSON;
using UnityEngine;

// Trace en plusieurs morceaux : GeoJSON "MultiLineString" ; Points les met bout à bout
public class MultiTrack : Track
{
    public Vector3[][] Lines { get; private set; }

    public MultiTrack()
    {
        Simulable = false;
    }

    public override bool JSONNodeIsValidToCreateInstance(JSONNode pRoot)
    {
        return pRoot[cTypeTag].Value == "MultiLineString";
    }

    public override void LoadObject(JSONNode pRoot)
    {
        JSONNode lLines = pRoot[cCoordinatesTag];
        Lines = new Vector3[lLines.Count][];
        for (int i = 0; i < Lines.Length; i++)
        {
            Lines[i] = ConvertLine(lLines[i]);
        }
        // Parts keep the order of the coordinates array.
        Points = Lines.SelectMany(l => l).ToArray();
    }

    public override GameObject CreateGameObject(AMapModule pModule, string pLanguage = "fr")
    {
        RefModule = pModule;
        mGO = new GameObject(Data.Url);
        foreach (Vector3[] lLine in Lines)
        {
            // The null-conditional skips any part for which the builder returns null, so that part
            // is left out.
            TrackBuilder.CreateMutiTrack(lLine, mStyle, this)?.transform.SetParent(mGO.transform);
        }
        return mGO;
    }
}
