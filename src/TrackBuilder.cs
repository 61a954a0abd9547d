/*
 * Turns a route's point list and its style into one static scene object. The style is first read
 * into TrackInfos: its lineCount chooses between cloned segment prefabs, a triangular tube mesh
 * and two LineRenderer cables, and it loads optional start, end, middle and moving decoration
 * templates. Every builder then runs the same order: geometry, a bounding BoxCollider with a
 * selectable component, decorations cloned from the templates, and a MeshRenderer using the
 * "tracks" shader. It finally destroys the templates through Clean.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;

public static class TrackBuilder
{
    /// <summary>
    /// Describes one decoration prefab and how it is spread along a track. Placing reads placement
    /// and typeCircuit, speed decides whether instances move, and deltaHeight lifts every instance.
    /// </summary>
    public class Track_Object
    {
        public GameObject Object;
        public float deltaHeight;
        public float deltaWidth;
        public float speed;
        public float distance = 1;
        public int nbPoints = 1;
        public string placement = "regular";
        public string typeCircuit = "loop";

        public float lod = 2000;

        /// <summary>
        /// distance is multiplied by the coordinate scale here, so the spacing that Placing divides
        /// the track length by is in world units; the other values are taken as the style gives
        /// them.
        /// </summary>
        public Track_Object(Style pTrackObjStyle)
        {
            Object = Style.Get3DObjectFromCompleteStyle(pTrackObjStyle);
            deltaHeight = pTrackObjStyle.GetFloat(Track_ObjectStyle.deltaHeight);
            deltaWidth = pTrackObjStyle.GetFloat(Track_ObjectStyle.deltaWidth);
            speed = pTrackObjStyle.GetFloat(Track_ObjectStyle.speed);
            placement = pTrackObjStyle.GetString(Track_ObjectStyle.placement);
            distance = pTrackObjStyle.GetFloat(Track_ObjectStyle.distance) * BaseApplication.GetInstance().CoordSystem.Scale; 
            nbPoints = pTrackObjStyle.GetInteger(Track_ObjectStyle.nbObjs);
            typeCircuit = pTrackObjStyle.GetString(Track_ObjectStyle.typeCircuit);

            lod = pTrackObjStyle.GetFloat(Track_ObjectStyle.LOD);
        }

        /// <summary>
        /// Wraps an already loaded object with neutral values: no height offset, no motion since
        /// speed is 0, and one point. The generic start and end flags built by TrackInfos use this
        /// form.
        /// </summary>
        public Track_Object(GameObject obj)
        {
            Object = obj;
            deltaHeight = 0;
            deltaWidth = 0;
            speed = 0;
            placement = "regular";
            distance = 0;
            nbPoints = 1;
            typeCircuit = "";
            lod = 5000;
        }

        public void Clean()
        {
            UnityEngine.Object.Destroy(Object);
        }
    }

    public static Texture2D normalTex = null;
    public static Texture2D highlightTexMulti = null;

    //tout ca pour gérer le cas ou la trace est complètement dehors du pylone
    private static System.Text.RegularExpressions.Regex rex = new System.Text.RegularExpressions.Regex(@"^A(\d\d?)$");

    //Crée une trace multitrace
    public static GameObject CreateMutiTrack(Vector3[] Points, Style pStyle, MultiTrack multiTrack)
    {
        // Fewer than two points cannot form a segment, and SetupDecoration reads points[1] and
        // points[Length - 2]. Such input therefore returns null, here without logging.
        if (Points == null || Points.Length <= 1)
        {
            return null;
        }

        TrackInfos trackInfo = new TrackInfos(pStyle);

        GameObject newTrackObj = new GameObject(multiTrack.Data.Url);

        SetupTrackGeometry_Line(newTrackObj, Points, trackInfo);

        // multiTrack is stored on the selectable component, so picking the collider leads back to
        // it.
        SetupTrackCollision(newTrackObj, Points, multiTrack);

        SetupDecoration(newTrackObj, Points, trackInfo);

        SetupTrackMaterial(newTrackObj, trackInfo.mainColor);

        newTrackObj.isStatic = true;

        // The selected color is the main color at 40% opacity; for example, opaque red becomes red
        // with alpha 0.4.
        multiTrack.normalColor = trackInfo.mainColor;
        multiTrack.selectedColor = trackInfo.mainColor;
        multiTrack.selectedColor.a = 0.4f;

        // This must follow SetupDecoration, because Clean destroys the templates that the
        // decorations are cloned from.
        trackInfo.Clean();

        return newTrackObj;
    }

    public static GameObject CreateTrack(Track track, Style pStyle)
    {
        TrackInfos trackInfo = new TrackInfos(pStyle);

        return CreateTrack(track, trackInfo);
    }

    /// <summary>
    /// Every builder cleans the TrackInfos it is given at the end, so a caller passing its own
    /// instance should not expect its templates to survive the call.
    /// </summary>
    public static GameObject CreateTrack(Track track, TrackInfos infos)
    {
        // A null array is logged as an error and an array of zero or one point as a warning; both
        // return null without creating an object.
        if (track.Points == null)
        {
            Debug.LogError("L’objet « " + track.Data.Name + " », a une trace de points nul.");
            return null;
        }
        else if (track.Points.Length <= 1)
        {
            Debug.LogWarning("L’objet « " + track.Data.Name + " », a une trace de points vide.");
            return null;
        }

        GameObject newTrackObj = new GameObject(track.Data.Url);

        SetupTrackGeometry_Line(newTrackObj, track.Points, infos);

        SetupTrackCollision(newTrackObj, track.Points, track);

        SetupDecoration(newTrackObj, track.Points, infos);

        SetupTrackMaterial(newTrackObj, infos.mainColor);

        newTrackObj.isStatic = true;

        track.normalColor = infos.mainColor;
        track.selectedColor = track.normalColor;
        track.selectedColor.a = 0.4f;

        infos.Clean();

        return newTrackObj;
    }

    public static GameObject CreateTrack(Vector3[] trackPoints, Style pStyle, string objName)
    {
        TrackInfos trackInfo = new TrackInfos(pStyle);

        return CreateTrack(trackPoints, trackInfo, objName);
    }
    public static GameObject CreateTrack(Vector3[] trackPoints, TrackInfos infos, string objName)
    {
        if (trackPoints == null)
        {
            Debug.LogError("L’objet « " + objName + " », a une trace de points nul.");
            return null;
        }
        else if (trackPoints.Length <= 1)
        {
            Debug.LogWarning("L’objet « " + objName + " », a une trace de points vide.");
            return null;
        }

        GameObject newTrackObj = new GameObject(objName);

        SetupTrackGeometry_Line(newTrackObj, trackPoints, infos);

        SetupTrackCollision(newTrackObj, trackPoints, null);

        SetupDecoration(newTrackObj, trackPoints, infos);

        SetupTrackMaterial(newTrackObj, infos.mainColor);

        newTrackObj.isStatic = true;

        infos.Clean();

        return newTrackObj;
    }

    static void SetupTrackMaterial(GameObject trackGameObject, Color baseColor)
    {
        // Reading mr.material makes a material instance owned by this renderer, so the shader and
        // color set below affect this track only.
        MeshRenderer mr = trackGameObject.AddComponent<MeshRenderer>();
        mr.material.shader = Shader.Find("tracks");
        var app = BaseApplication.GetInstance();
        // _Radius is set to 20 only when the application or its world manager is missing or
        // HasForest returns false; otherwise the shader's own value is kept.
        if (app == null || app.WorldMng == null || !app.WorldMng.HasForest())
        {
            mr.material.SetFloat("_Radius", 20);
        }
        mr.material.color = baseColor;
    }

    static void SetupTrackCollision(GameObject trackGameObject, Vector3[] points, Track pTrack)
    {
        Vector3 min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        for (int i = 0; i < points.Length; i++)
        {
            if (points[i].x < min.x)
            {
                min.x = points[i].x;
            }
            if (points[i].y < min.y)
            {
                min.y = points[i].y;
            }
            if (points[i].z < min.z)
            {
                min.z = points[i].z;
            }
            if (points[i].x > max.x)
            {
                max.x = points[i].x;
            }
            if (points[i].y > max.y)
            {
                max.y = points[i].y;
            }
            if (points[i].z > max.z)
            {
                max.z = points[i].z;
            }
        }

        BoxCollider boxCollider = trackGameObject.AddComponent<BoxCollider>();
        // Example: points (0,0,0) and (10,5,-4) give min (0,0,-4) and max (10,5,0), hence a size
        // of (10,5,4) centred on (5,2.5,-2). The track object is new and unparented, so its local
        // and world coordinates match here.
        Vector3 p0 = trackGameObject.transform.InverseTransformPoint(min);
        Vector3 p1 = trackGameObject.transform.InverseTransformPoint(max);
        boxCollider.size = (p1 - p0);
        boxCollider.center = p0 + (p1 - p0) / 2.0f;

        trackGameObject.AddComponent<PritetroSelectable>().mapObj = pTrack;
    }

    static void SetupDecoration(GameObject trackGameObject, Vector3[] points, TrackInfos v)
    {
        // The start decoration sits on the first point facing the second. The end decoration sits
        // on the last point facing the one before it, so it faces back along the last segment.
        AddObjectOnTrack(trackGameObject, points, points[0], points[1], v.StartObj);
        AddObjectOnTrack(trackGameObject, points, points[points.Length - 1], points[points.Length - 2], v.EndObj);

        Placing(trackGameObject, points, v, v.MiddleObj);
        Placing(trackGameObject, points, v, v.MoveableObj);
    }

    static void Placing(GameObject trackGameObject, Vector3[] points, TrackInfos v, Track_Object trackObject)
    {
        if (trackObject == null)
        {
            return;
        }

        float scale = BaseApplication.GetInstance().CoordSystem.Scale;
        // Example: A, B, C becomes A, B, C, C, B, A. The turn point appears twice, which gives one
        // zero-length step, and everything below, including MoveOnTrack, uses the doubled path.
        if (trackObject.typeCircuit == "aller_retour")
        {
            //on deroule le parcours aller retour pour le faire parcourir en une seule fois.
            List<Vector3> pList = new List<Vector3>();
            pList.AddRange(points);


            for (int i = points.Length - 1; i >= 0; i--)
            {
                pList.Add(points[i]);
            }

            points = pList.ToArray();
        }

        TrackUtils u = new TrackUtils(points);
        int nbToPlace = 0;
        // With "points" or any unrecognised value, one object goes on each interior vertex, facing
        // the next vertex. nbToPlace stays 0, so the loop below places nothing more.
        switch (trackObject.placement)
        {
            case "points":
            default:
                for (int i = 1; i < points.Length - 1; i++)
                {
                    AddObjectOnTrack(trackGameObject, points, points[i], points[i + 1], trackObject);
                }
                break;
            case "regular":
                // Example: a total length of 1000 and a distance of 150 give floor(6.67) = 6. The
                // loop then places five objects at fractions 1/6 to 5/6 passed to GetPosOnTrack.
                nbToPlace = Mathf.FloorToInt(u.TotalLength / trackObject.distance);
                break;
            case "auto":
                // Adding one to nbPoints makes the loop place exactly nbPoints objects; nbPoints 3
                // gives fractions 0.25, 0.5 and 0.75.
                nbToPlace = trackObject.nbPoints + 1;
                break;
        }

        for (int i = 1; i < nbToPlace; i++)
        {
            Vector3 tangent;
            Vector3 position = u.GetPosOnTrack((float)(i) / nbToPlace, out tangent);
            // Objects past the middle get isSecond. With nbToPlace 6, integer division gives 6 / 2
            // = 3, so i = 4 and i = 5 are second. movePercent passes the same fraction i /
            // nbToPlace that is used for the position.
            AddObjectOnTrack(trackGameObject, points, position, position + tangent, trackObject, i > (nbToPlace / 2), (float)i / nbToPlace);
            // Each placed object raises nbPoints on the shared Track_Object, so after this call it
            // no longer holds the count read from the style.
            trackObject.nbPoints++;
        }

    }

    static void AddObjectOnTrack(GameObject trackGameObject, Vector3[] points, Vector3 position, Vector3 lookAtPoint, Track_Object track_Object, bool isSecond = false, float movePercent = 0.0f)
    {
        if (track_Object == null || track_Object.Object == null)
        {
            return;
        }

        // The height offset, scaled like the rest of the scene, also moves the look target, so the
        // object keeps the orientation of the track direction.
        Vector3 vOffset = Vector3.up * track_Object.deltaHeight * BaseApplication.GetInstance().CoordSystem.Scale;
        position +=vOffset;
        lookAtPoint +=vOffset;

        Transform t = GameObject.Instantiate(track_Object.Object, position, Quaternion.identity).transform;
        t.LookAt(lookAtPoint);
        t.localScale *= BaseApplication.GetInstance().CoordSystem.Scale;
        t.SetParent(trackGameObject.transform);

        // Objects with a nonzero speed get a MoveOnTrack. It is added once if the prefab lacks it
        // and then given the full point list, which Placing may have doubled for aller_retour.
        if (track_Object.speed != 0)
        {
            if (t.GetComponent<MoveOnTrack>() == null)
            {
                t.gameObject.AddComponent<MoveOnTrack>();
            }

            t.GetComponent<MoveOnTrack>().Init(points, track_Object, isSecond, movePercent);
        }
    }

    static void SetupTrackGeometry_Line(GameObject trackGameObject, Vector3[] points, TrackInfos v)
    {
        // A lineCount outside 0 to 2 builds no geometry at all, though the caller still adds
        // collision, decorations and material.
        switch (v.lineCount)
        {
            case 0:
                SetupNoLineTrackGeometry(trackGameObject, points, v.deltaHeight, v.lPrefab);
                break;
            case 1:
                SetupOneLineTrackGeometry(trackGameObject, points, v.deltaHeight);
                break;
            case 2:
                SetupDoubleLineTrackGeometry(trackGameObject, points, v);
                break;
        }
    }

    static void SetupNoLineTrackGeometry(GameObject trackGameObject, Vector3[] points, float deltaHeight, GameObject obj)
    {
        //create each segment of the line
        for (int i = 0; i < points.Length - 1; i++)
        {
            Vector3 p1 = points[i];
            Vector3 p2 = points[i + 1];

            float dist = (p2 - p1).magnitude;
            float coordScale = BaseApplication.GetInstance().CoordSystem.Scale;

            // Each segment gets one prefab copy, placed at its start and rotated to point at its
            // end.
            GameObject newSegment = GameObject.Instantiate(obj, p1, Quaternion.LookRotation(p2 - p1));
            newSegment.transform.SetParent(trackGameObject.transform);
            // The local z scale is lowered by the segment length and then left unmultiplied, while
            // x and y are multiplied by the coordinate scale.
            newSegment.transform.localScale -= Vector3.forward * dist;
            newSegment.transform.localScale = new Vector3(newSegment.transform.localScale.x * coordScale, newSegment.transform.localScale.y * coordScale, newSegment.transform.localScale.z);
        }
    }


    /// <summary>
    /// Crée la geometrie de la trace en fonction de la trace de base
    /// </summary>
    /// <param name="trackGameObject"></param>
    /// <param name="points"></param>
    /// <param name="deltaHeight"></param>
    static void SetupOneLineTrackGeometry(GameObject trackGameObject, Vector3[] points, float deltaHeight)
    {
        MeshFilter mf = trackGameObject.AddComponent<MeshFilter>();
        mf.mesh.Clear();
        // Three vertices per point form a triangular cross-section around it, so N points give 3N
        // vertices.
        Vector3[] vertices = new Vector3[points.Length * 3];

        Vector2[] uvs = new Vector2[points.Length * 3];
        Vector2[] outDatas = new Vector2[points.Length * 3];
        Vector4[] tangents = new Vector4[points.Length * 3];

        // Only the y range of this box is used. It is written into uv2 on every vertex, so the
        // shader gets the track's lowest and highest heights.
        Vector3 min, max;
        min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
        max = new Vector3(float.MinValue, float.MinValue, float.MinValue);
        for (int i = 0; i < points.Length; i++)
        {
            if (points[i].x < min.x)
            {
                min.x = points[i].x;
            }
            if (points[i].y < min.y)
            {
                min.y = points[i].y;
            }
            if (points[i].z < min.z)
            {
                min.z = points[i].z;
            }
            if (points[i].x > max.x)
            {
                max.x = points[i].x;
            }
            if (points[i].y > max.y)
            {
                max.y = points[i].y;
            }
            if (points[i].z > max.z)
            {
                max.z = points[i].z;
            }
        }

        int index = 0;
        float uv = 0.0f;
        for (int i = 0; i < vertices.Length; i += 3)
        {
            Vector3 tangent;

            // Interior points use the average of the horizontal normals of the incoming and
            // outgoing segments, while the first and last points use their single segment.
            // Cross(up, d) is horizontal and perpendicular to d; for example, it is +x for a
            // segment heading +z.
            if (i != 0 && i < vertices.Length - 3)
            {
                Vector3 prevTan = Vector3.Cross(Vector3.up, (points[index] - points[index - 1]).normalized);
                Vector3 nextTan = Vector3.Cross(Vector3.up, (points[index + 1] - points[index]).normalized);
                tangent = (prevTan + nextTan) * 0.5f;
            }
            else if (i == 0)
            {
                tangent = Vector3.Cross(Vector3.up, (points[index + 1] - points[index]).normalized);
            }
            else
            {
                tangent = Vector3.Cross(Vector3.up, (points[index] - points[index - 1]).normalized);
            }

            // u advances by one point's share of the track. With 4 points, vertices.Length is 12,
            // and i = 0, 3, 6, 9 give u = 0, 0.25, 0.5, 0.75; v runs 0, 0.5, 1 across the three
            // corners.
            float partialCircuitProportion = 1.0f / vertices.Length;
            uvs[i] = new Vector2(uv + i * partialCircuitProportion, 0.0f);
            uvs[i + 1] = new Vector2(uv + i * partialCircuitProportion, 0.5f);
            uvs[i + 2] = new Vector2(uv + i * partialCircuitProportion, 1.0f);

            outDatas[i] = new Vector2(min.y, max.y);
            outDatas[i + 1] = new Vector2(min.y, max.y);
            outDatas[i + 2] = new Vector2(min.y, max.y);

            float s = 40.0f * BaseApplication.GetInstance().CoordSystem.Scale;
            // With scale 1 and a point at the origin heading +z, s = 40 gives corners (-40,40,0)
            // and (40,40,0) above and (0,-40,0) below.
            vertices[i] = points[index] + Vector3.up * s + tangent * -s;
            vertices[i + 1] = points[index] + Vector3.up * s + tangent * s;
            vertices[i + 2] = points[index] + Vector3.down * s;

            tangents[i] = vertices[i] - points[index];
            tangents[i + 1] = vertices[i + 1] - points[index];
            tangents[i + 2] = vertices[i + 2] - points[index];

            index++;
        }

        mf.mesh.vertices = vertices;
        mf.mesh.uv = uvs;
        mf.mesh.tangents = tangents;
        mf.mesh.uv2 = outDatas;
        mf.mesh.UploadMeshData(false);

        int numberOfVertices = vertices.Length;
        // Each of the N - 1 gaps between rings needs three quad sides of two triangles each, which
        // is 18 indices, plus 6 for the two end caps. With 4 points: 12 * 6 - 18 + 6 = 60 = 3 * 18
        // + 6.
        int[] triangles = new int[numberOfVertices * 6 - 18 + 6];
        int indexToUse = 0;
        for (int i = 0; i < triangles.Length - 6; i += 18)
        {
            // Ring k uses indexToUse to indexToUse + 2, and ring k + 1 uses the next three. In
            // those relative indices, the six triangles cover the top face (0,1,3,4), the side
            // from 1 to 2 (1,2,4,5) and the side from 0 to 2 (0,2,3,5).
            triangles[i] = indexToUse + 1;
            triangles[i + 1] = indexToUse;
            triangles[i + 2] = indexToUse + 4;
            triangles[i + 3] = indexToUse + 4;
            triangles[i + 4] = indexToUse;
            triangles[i + 5] = indexToUse + 3;
            triangles[i + 6] = indexToUse + 1;
            triangles[i + 7] = indexToUse + 4;
            triangles[i + 8] = indexToUse + 5;
            triangles[i + 9] = indexToUse + 1;
            triangles[i + 10] = indexToUse + 5;
            triangles[i + 11] = indexToUse + 2;
            triangles[i + 12] = indexToUse + 3;
            triangles[i + 13] = indexToUse;
            triangles[i + 14] = indexToUse + 2;
            triangles[i + 15] = indexToUse + 3;
            triangles[i + 16] = indexToUse + 2;
            triangles[i + 17] = indexToUse + 5;
            indexToUse += 3;
        }

        //fermeture de la trace
        triangles[triangles.Length - 6] = 0;
        // The caps close each end: the first ring as 0, 1, 2 and the last ring listed in reverse
        // order, so its winding is opposite to the first cap's.
        triangles[triangles.Length - 5] = 1;
        triangles[triangles.Length - 4] = 2;
        triangles[triangles.Length - 3] = numberOfVertices - 1;
        triangles[triangles.Length - 2] = numberOfVertices - 2;
        triangles[triangles.Length - 1] = numberOfVertices - 3;


        mf.mesh.triangles = triangles;
        mf.mesh.RecalculateNormals();

    }

    static void SetupDoubleLineTrackGeometry(GameObject trackGameObject, Vector3[] points, TrackInfos trackInfo)
    {
        Vector3[] leftDatas = new Vector3[points.Length];
        Vector3[] rightDatas = new Vector3[points.Length];

        GameObject lineLeft = new GameObject("LineLeft");
        lineLeft.transform.SetParent(trackGameObject.transform);
        LineRenderer lrLeft = lineLeft.AddComponent<LineRenderer>();
        lrLeft.positionCount = leftDatas.Length;
        lrLeft.material = new Material(Resources.Load<Material>("ChairliftLineMat"));
        lineLeft.transform.localPosition = Vector3.zero;
        ChairliftLineSize lls = lineLeft.AddComponent<ChairliftLineSize>();
        lls.cam = BaseApplication.GetInstance().CameraMgr.transform;
        lls.Points = points;

        GameObject lineRight = new GameObject("LineRight");
        lineRight.transform.SetParent(trackGameObject.transform);
        LineRenderer lrRight = lineRight.AddComponent<LineRenderer>();
        lrRight.positionCount = rightDatas.Length;
        lrRight.material = new Material(Resources.Load<Material>("ChairliftLineMat"));
        lineRight.transform.localPosition = Vector3.zero;
        ChairliftLineSize lls2 = lineRight.AddComponent<ChairliftLineSize>();
        lls2.cam = BaseApplication.GetInstance().CameraMgr.transform;
        lls2.Points = points;

        // Each cable sits half the width away on either side of the centre line; deltaWidth 8 at
        // scale 1 puts them 4 units to the left and right.
        float dw2 = trackInfo.deltaWidth / 2;
        float coordscale = BaseApplication.GetInstance().CoordSystem.Scale;
        for (int i = 0; i < points.Length; i++)
        {
            Vector3 pTan = Vector3.zero;
            Vector3 nTan = Vector3.zero;

            if (i != 0)
            {
                pTan = Vector3.Cross(Vector3.up, (points[i] - points[i - 1]).normalized);
            }

            if (i != leftDatas.Length - 1)
            {
                nTan = Vector3.Cross(Vector3.up, (points[i + 1] - points[i]).normalized);
            }

            Vector3 tangent;
            // At the ends one of pTan and nTan is still zero, so the sum is just the single
            // segment's normal; at interior points the two are averaged.
            if (i != 0 && i != leftDatas.Length - 1)
            {
                tangent = (pTan + nTan) * 0.5f;
            }
            else
            {
                tangent = (pTan + nTan);
            }

            // The first and last points use the start and end decorations' own height and width
            // when those exist, so the cables meet them. All other points use the track's
            // deltaHeight and deltaWidth.
            if (i == 0 && trackInfo.StartObj != null)
            {
                leftDatas[i] = points[i] + Vector3.up * trackInfo.StartObj.deltaHeight * coordscale - tangent * (trackInfo.StartObj.deltaWidth / 2) * coordscale;
                rightDatas[i] = points[i] + Vector3.up * trackInfo.StartObj.deltaHeight * coordscale + tangent * (trackInfo.StartObj.deltaWidth / 2) * coordscale;
            }
            else if (i == points.Length - 1 && trackInfo.EndObj != null)
            {
                leftDatas[i] = points[i] + Vector3.up * trackInfo.EndObj.deltaHeight * coordscale - tangent * (trackInfo.EndObj.deltaWidth / 2) * coordscale;
                rightDatas[i] = points[i] + Vector3.up * trackInfo.EndObj.deltaHeight * coordscale + tangent * (trackInfo.EndObj.deltaWidth / 2) * coordscale;
            }
            else
            {
                leftDatas[i] = points[i] + Vector3.up * trackInfo.deltaHeight * coordscale - tangent * dw2 * coordscale;
                rightDatas[i] = points[i] + Vector3.up * trackInfo.deltaHeight * coordscale + tangent * dw2 * coordscale;
            }
        }

        for (int i = 0; i < points.Length; i++)
        {
            lrLeft.SetPosition(i, leftDatas[i]);
            lrRight.SetPosition(i, rightDatas[i]);
        }
    }

    /// <summary>
    /// Holds everything read from a track style, including template objects that the builder clones
    /// and then destroys through Clean.
    /// </summary>
    public class TrackInfos
    {
        public GameObject lPrefab = null;

        //trace
        public float deltaHeight = 0.0f;
        public float deltaWidth = 0.0f;

        //decorations
        public Track_Object StartObj = null;
        public Track_Object EndObj = null;
        public Track_Object MiddleObj = null;
        public Track_Object MoveableObj = null;

        //style de base
        public Color mainColor = Color.black;
        public Color highlightColor = Color.white;

        public int lineCount = 1;

        public TrackInfos(Style pStyle)
        {
            mainColor = pStyle.GetColor(TrackStyle.mainColor);
            if (TrackBuilder.normalTex == null)
            {
                TrackBuilder.normalTex = Resources.Load<Texture2D>("track_emptyTex");
            }
            lineCount = pStyle.GetInteger(TrackStyle.lineCount);
            deltaHeight = pStyle.GetFloat(TrackStyle.deltaHeight);
            deltaWidth = pStyle.GetFloat(TrackStyle.deltaWidth);
            if (lineCount == 0)
            {
                lPrefab = Style.Get3DObjectFromCompleteStyle(pStyle);
            }

            // A decoration named by the style takes priority. Only without one is the generic flag
            // considered, and only if the start-flag module is enabled.
            if (pStyle.InfoExistAndNotNullOrEmpty(TrackStyle.startObj))
            {
                StartObj = new Track_Object(Style.GetStyle(pStyle.GetString(TrackStyle.startObj)));
            }
            else if (Config.GetModuleActivation(ConfigInfos.module_flags_start.Value, false))
            {
                // Any failure while loading or tinting the flag is logged and leaves StartObj
                // null, so the track is built without it.
                try
                {
                    GameObject obj = MediaManager.GetInstance().GetGameObjectFromAssetBundle("genericflags", "GenericFlag");
                    // The flag cloth is tinted with the track's main color; the end flag below is
                    // used untinted.
                    Material m = obj.transform.Find("Weaving Flag/Flag_Rigged").GetComponent<SkinnedMeshRenderer>().material;
                    m.color = mainColor;
                    StartObj = new Track_Object(obj);
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e.Message);
                }
            }

            if (pStyle.InfoExistAndNotNullOrEmpty(TrackStyle.endObj))
            {
                EndObj = new Track_Object(Style.GetStyle(pStyle.GetString(TrackStyle.endObj)));
            }
            else if (Config.GetModuleActivation(ConfigInfos.module_flags_end.Value, false))
            {
                try
                {
                    GameObject obj = MediaManager.GetInstance().GetGameObjectFromAssetBundle("genericflags", "FinalFlag");
                    EndObj = new Track_Object(obj);
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e.Message);
                }
            }

            if (pStyle.InfoExistAndNotNullOrEmpty(TrackStyle.middleObj))
            {
                MiddleObj = new Track_Object(Style.GetStyle(pStyle.GetString(TrackStyle.middleObj)));
            }

            if (pStyle.InfoExistAndNotNullOrEmpty(TrackStyle.moveableObj))
            {
                MoveableObj = new Track_Object(Style.GetStyle(pStyle.GetString(TrackStyle.moveableObj)));
            }
        }

        /// <summary>
        /// Destroys every template this instance created or loaded, including the generic flags;
        /// clones that were already placed are not affected.
        /// </summary>
        public void Clean()
        {
            if (StartObj != null)
            {
                StartObj.Clean();
            }
            if (EndObj != null)
            {
                EndObj.Clean();
            }
            if (MiddleObj != null)
            {
                MiddleObj.Clean();
            }
            if (MoveableObj != null)
            {
                MoveableObj.Clean();
            }
            if (lPrefab != null)
            {
                UnityEngine.Object.Destroy(lPrefab);
            }
        }
    }
}
