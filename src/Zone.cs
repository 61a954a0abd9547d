using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using SimpleJSON;
using Button = UnityEngine.UI.Button;
using Slider = UnityEngine.UI.Slider;
using Image = UnityEngine.UI.Image;
using Random = System.Random;
using Stopwatch = System.Diagnostics.Stopwatch;
using Vector3 = UnityEngine.Vector3;

/// <summary>
/// Classe d'objet dédié à contenir l'ensemble des propriétés d'une zone et à en permettre
/// sa création et le traitement de l'objet dans la map/scène virtuelle
/// </summary>
public class Zone : MapObject
{
    public float minAltitude;
    public float maxAltitude;
    public int colorIndex;

    /// <summary>
    /// Permet d'obtenir la liste de points (latitude et longitude) permettant de décrire le contour
    /// de la zone
    /// </summary>
    public List<List<List<Vector3>>> PointsList { get; protected set; }

    /// <summary>
    /// A l'heure actuelle, la classe Zone ne permet pas de créer un GameObject, puisqu'elle n'a
    /// pas de rendu 3D dédié.
    /// </summary>
    /// <param name="pModule">Module qui a appelé le chargement/la création de la zone</param>
    /// <param name="pLanguage">Langue attendue pour le contenu texte</param>
    /// <returns>GameObject représentant la zone.Retourner null dans la cas actuel</returns>
    public override GameObject CreateGameObject(AMapModule pModule, string pLanguage = "fr")
    {
        RefModule = pModule;
        // Pour le moment la zone ne peux pas créer de GObject (pas de rendu de la zone)
        return null;
    }

    /// <summary>
    /// Méthode permettant de vérifier si les données dans le JSON correspondent à la Zone dans son
    /// ensemble.
    /// </summary>
    /// <param name="pRoot">Noeud JSON contenant la Zone à vérifier</param>
    /// <returns>True si les données correspondent à une zone, dans le cas contraire False</returns>
    public override bool JSONNodeIsValidToCreateInstance(JSONNode pRoot)
    {
        // Only the type tag is checked. Coordinates are not validated here, so a malformed array
        // fails later in ConvertAllPoint.
        return pRoot[cTypeTag].Value == "MultiPolygon" || pRoot[cTypeTag].Value == "Polygon";
    }

    /// <summary>
    /// Méthode permettant de charger les données spécifiques à une zone
    /// </summary>
    /// <param name="pRoot">Noeud JSON qui contient les données de la zone</param>
    public override void LoadObject(JSONNode pRoot)
    {
        PointsList = ConvertAllPoint(pRoot);
    }

    /// <summary>
    /// Méthode permettant de charger le tableau de Vector3 contenant les points GPS du contour de la zone 
    /// </summary>
    /// <param name="pRoot">Noeud JSON contenant le tableau de GPSCoords permettant de dessiner un contour</param>
    /// <returns></returns>
    protected List<List<List<Vector3>>> ConvertAllPoint(JSONNode pRoot)
    {
        var vFirstNode = pRoot[cCoordinatesTag];

        List<List<List<Vector3>>> ret = new List<List<List<Vector3>>>();

        // on vérifie si le fichier est un geoJSON d'une zone
        // s'il y a un nombre floatable dans la zone, alors pas de déclaration d'une nouvelle zone
        if (float.TryParse(vFirstNode[0][0][0][0], out float res))
        {
            // The first coordinate is four levels deep only for a MultiPolygon (polygons, rings,
            // points, values), so each polygon gets its own list of rings.
            for (int i = 0; i < vFirstNode.Count; i++)
            {
                ret.Add(new List<List<Vector3>>());
                for (int j = 0; j < vFirstNode[i].Count; j++)
                    ret[ret.Count - 1].Add(ConvertPoint(vFirstNode[i][j]));
            }
        }
        else
        {
            // A Polygon is wrapped as a single polygon, so callers always get polygons, then
            // rings, then points.
            ret.Add(new List<List<Vector3>>());
            for (int i = 0; i < vFirstNode.Count; i++)
                ret[0].Add(ConvertPoint(vFirstNode[i]));
        }
        return ret;
    }

    /// <summary>
    /// Méthode permettant de convertir une node JSON contenant une liste de coordonées GPS en liste de points sur le terrain
    /// </summary>
    /// <param name="lCoordNode">La node JSON contenant les points GPS</param>
    /// <returns>La liste de point représentant les points sur le terrain</returns>
    protected List<Vector3> ConvertPoint(JSONNode lCoordNode)
    {
        ICoordinatesSystem vCoord = BaseApplication.GetInstance().CoordSystem;
        IWorldManager vWorldMng = BaseApplication.GetInstance().WorldMng;

        GPSCoords[] vWorldPos = new GPSCoords[lCoordNode.Count];

        // Element 0 of each position is passed first and element 1 second; any further value, such
        // as an altitude, is ignored.
        for (int i = 0; i < lCoordNode.Count; i++)
            vWorldPos[i] = new GPSCoords(lCoordNode[i][0].AsFloat, lCoordNode[i][1].AsFloat);

        // Only rings with more than three points are closed. The test compares projected
        // positions, so two different GPS points that land on the same spot count as already
        // closed.
        List <Vector3> vRet = vWorldMng.VerticalProjectPositionsOnTerrain(vCoord.GPSToWorld(vWorldPos)).ToList();

        // Si le premier point et le dernier sont différents on duplique le premier pour fermer la zone
        if (vRet.Count > 3 && vRet[0] != vRet[vRet.Count - 1])
            vRet.Add(vRet[0]);

        return vRet;
    }

    /// <summary>
    /// Méthode permettant de de changer le mode d'affichage de la zone sur la carte. Voir valeurs attendues ci-dessous
    /// </summary>
    /// <param name="mode">
    /// 0: Le mode par défault correspondant à ne pas ajouter la zone à la liste de zones à dessiner 
    /// 1: Le mode de séléction d'éléments: correspond à dessiner uniquement la zone de séléction
    /// </param>
    public override void SetMode(int mode)
    {
        // RefModule is only set in CreateGameObject, so that call must come first. If RefModule is
        // not a ZoneModule, vModule is null and modes 0 and 1 throw. Any other mode does nothing.
        ZoneModule vModule = RefModule as ZoneModule;
        switch (mode)
        {
            case 0:
                vModule.RemoveZoneSelected(Data);
                break;
            case 1:
                vModule.AddZoneSelected(Data);
                break;
        }
    }

    /// <summary>
    /// Méthode permettant de récupérer la position de la caméra pour focus la zone sur laquelle la caméra va se positionner
    /// lorsque l'utilisateur veut visionner la zone
    /// </summary>
    /// <returns> Le vecteur contenant la position de la caméra </returns>
    public override Vector3 GetCamPositionToViewObject(string url)
    {
        // An empty url, or one with no POV position, falls back to framing every point of the
        // zone.
        if (url != "")
        {
            POVModule povModule;
            BaseApplication.GetModule(out povModule);

            Vector3 pos;
            if (povModule.GetPosForURL(url, out pos))
                return BaseApplication.GetInstance().CameraMgr.CenteringCoordsOn(pos, Config.Camera.POVDist);
        }

        return GetCamPositionToViewObject();
    }

    /// <summary>
    /// Méthode permettant de récupérer la position de la caméra pour focus la zone sur laquelle la caméra va se positionner
    /// lorsque l'utilisateur veut visionner la zone
    /// </summary>
    /// <returns> Le vecteur contenant la position de la caméra </returns>
    public override Vector3 GetCamPositionToViewObject()
    {
        List<Vector3> points = new List<Vector3>();
        for (int i = 0; i < PointsList.Count; i++)
            for (int j = 0; j < PointsList[i].Count; j++)
                points.AddRange(PointsList[i][j]);

        return BaseApplication.GetInstance().CameraMgr.CenteringCoordsOn(points);
    }
}

/// <summary>
/// Structure permettant d'envoyer les données des sommets d'une zone dans le bon format
/// pour faire un maillage
/// </summary>
public struct EarcutDataFormat
{
    public double[] vertices;
    public int[] holeIndices;
    public EarcutDataFormat(List<double> verticesList, List<int> holeIndicesList)
    {
        // ToArray copies, so changes to the lists after construction are not seen here.
        vertices = verticesList.ToArray();
        holeIndices = holeIndicesList.ToArray();
    }
}
