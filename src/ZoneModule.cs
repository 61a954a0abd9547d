/*
 * Draws map zones as colored overlays. Each zone's footprint polygons are extruded into closed
 * prism meshes and composited onto the scene image through an offscreen stencil camera. Setup runs
 * as a coroutine: it loads every zone node, gives each a palette index and a sequential ident
 * equal to its list position, and builds one hidden source mesh plus one empty pool object per
 * zone before SetupCameraRig creates the cameras, render textures and materials. Show and Hide
 * calls edit activeZonesIdents and set needBatching, so the next rendering Update regroups the
 * active zones by color into pool meshes. Update then blends each color group in turn into
 * finalRT, which OnRenderImage copies to the screen.
 */
using EarcutNet;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Debug = UnityEngine.Debug;

public class ZoneModule : AMapModule, INodeUpdateListener
{
    /// <summary>
    /// Distinct colors actually in use, built in Setup; a zone's colorIndex and its
    /// baseZoneColorsIdxArray entry both index this list, and BatchZones groups zones by those
    /// indices.
    /// </summary>
    List<Color> allColors = new List<Color>();
    /// <summary>
    /// Fixed palette addressed by a zone's colorIndex style value; entry 0 is the fallback when a
    /// zone has neither a colorIndex nor a zoneColor style.
    /// </summary>
    private Color[] oldColors = new Color[] { new Color(0.957f, 0.212f, 0.298f), new Color(1f, 0.75f, 0.75f), new Color(1f, 0.625f, 0.625f), new Color(0.941f, 0.325f, 0.141f), new Color(1f, 0.375f, 0.375f), new Color(1f, 0.25f, 0.25f), new Color(1f, 0.125f, 0.125f), new Color(1f, 0f, 0f), new Color(0.875f, 0f, 0f), new Color(0.75f, 0f, 0f), new Color(0.625f, 0f, 0f), new Color(0.5f, 0f, 0f), new Color(0.375f, 0f, 0f), new Color(0.25f, 0f, 0f), new Color(0.125f, 0f, 0f), new Color(0f, 0f, 0f), new Color(1f, 0.922f, 0.875f), new Color(1f, 0.844f, 0.75f), new Color(1f, 0.766f, 0.625f), new Color(1f, 0.688f, 0.5f), new Color(1f, 0.609f, 0.375f), new Color(1f, 0.531f, 0.25f), new Color(1f, 0.453f, 0.125f), new Color(1f, 0.375f, 0f), new Color(0.875f, 0.328f, 0f), new Color(0.75f, 0.281f, 0f), new Color(0.625f, 0.234f, 0f), new Color(0.5f, 0.188f, 0f), new Color(0.375f, 0.141f, 0f), new Color(0.25f, 0.094f, 0f), new Color(0.125f, 0.047f, 0f), new Color(0f, 0f, 0f), new Color(1f, 0.969f, 0.875f), new Color(1f, 0.938f, 0.75f), new Color(1f, 0.906f, 0.625f), new Color(1f, 0.875f, 0.5f), new Color(1f, 0.844f, 0.375f), new Color(1f, 0.813f, 0.25f), new Color(1f, 0.781f, 0.125f), new Color(1f, 0.75f, 0f), new Color(0.875f, 0.656f, 0f), new Color(0.75f, 0.563f, 0f), new Color(0.625f, 0.469f, 0f), new Color(0.5f, 0.375f, 0f), new Color(0.375f, 0.281f, 0f), new Color(0.25f, 0.188f, 0f), new Color(0.125f, 0.094f, 0f), new Color(0f, 0f, 0f), new Color(0.984f, 1f, 0.875f), new Color(0.969f, 1f, 0.75f), new Color(0.953f, 1f, 0.625f), new Color(0.938f, 1f, 0.5f), new Color(0.922f, 1f, 0.375f), new Color(0.906f, 1f, 0.25f), new Color(0.891f, 1f, 0.125f), new Color(0.875f, 1f, 0f), new Color(0.766f, 0.875f, 0f), new Color(0.656f, 0.75f, 0f), new Color(0.547f, 0.625f, 0f), new Color(0.438f, 0.5f, 0f), new Color(0.328f, 0.375f, 0f), new Color(0.219f, 0.25f, 0f), new Color(0.109f, 0.125f, 0f), new Color(0f, 0f, 0f), new Color(0.938f, 1f, 0.875f), new Color(0.875f, 1f, 0.75f), new Color(0.813f, 1f, 0.625f), new Color(0.75f, 1f, 0.5f), new Color(0.349f, 0.658f, 0.04f), new Color(0.625f, 1f, 0.25f), new Color(0.563f, 1f, 0.125f), new Color(0.5f, 1f, 0f), new Color(0.438f, 0.875f, 0f), new Color(0.375f, 0.75f, 0f), new Color(0.313f, 0.625f, 0f), new Color(0.25f, 0.5f, 0f), new Color(0.188f, 0.375f, 0f), new Color(0.125f, 0.25f, 0f), new Color(0.063f, 0.125f, 0f), new Color(0f, 0f, 0f), new Color(0.891f, 1f, 0.875f), new Color(0.781f, 1f, 0.75f), new Color(0.672f, 1f, 0.625f), new Color(0.563f, 1f, 0.5f), new Color(0.453f, 1f, 0.375f), new Color(0.344f, 1f, 0.25f), new Color(0.234f, 1f, 0.125f), new Color(0.125f, 1f, 0f), new Color(0.109f, 0.875f, 0f), new Color(0.094f, 0.75f, 0f), new Color(0.078f, 0.625f, 0f), new Color(0.063f, 0.5f, 0f), new Color(0.047f, 0.375f, 0f), new Color(0.031f, 0.25f, 0f), new Color(0.016f, 0.125f, 0f), new Color(0f, 0f, 0f), new Color(0.875f, 1f, 0.906f), new Color(0.75f, 1f, 0.813f), new Color(0.625f, 1f, 0.719f), new Color(0.5f, 1f, 0.625f), new Color(0.375f, 1f, 0.531f), new Color(0.25f, 1f, 0.438f), new Color(0.125f, 1f, 0.344f), new Color(0f, 1f, 0.25f), new Color(0f, 0.875f, 0.219f), new Color(0f, 0.75f, 0.188f), new Color(0f, 0.625f, 0.156f), new Color(0f, 0.5f, 0.125f), new Color(0f, 0.375f, 0.094f), new Color(0f, 0.25f, 0.063f), new Color(0f, 0.125f, 0.031f), new Color(0f, 0f, 0f), new Color(0.875f, 1f, 0.953f), new Color(0.75f, 1f, 0.906f), new Color(0.625f, 1f, 0.859f), new Color(0.5f, 1f, 0.813f), new Color(0.375f, 1f, 0.766f), new Color(0.25f, 1f, 0.719f), new Color(0.125f, 1f, 0.672f), new Color(0f, 1f, 0.625f), new Color(0f, 0.875f, 0.547f), new Color(0f, 0.75f, 0.469f), new Color(0f, 0.625f, 0.391f), new Color(0f, 0.5f, 0.313f), new Color(0f, 0.375f, 0.234f), new Color(0f, 0.25f, 0.156f), new Color(0f, 0.125f, 0.078f), new Color(0f, 0f, 0f), new Color(0.875f, 1f, 1f), new Color(0.75f, 1f, 1f), new Color(0.625f, 1f, 1f), new Color(0.5f, 1f, 1f), new Color(0.375f, 1f, 1f), new Color(0.25f, 1f, 1f), new Color(0.125f, 1f, 1f), new Color(0f, 1f, 1f), new Color(0f, 0.875f, 0.875f), new Color(0f, 0.75f, 0.75f), new Color(0f, 0.625f, 0.625f), new Color(0f, 0.5f, 0.5f), new Color(0f, 0.375f, 0.375f), new Color(0f, 0.25f, 0.25f), new Color(0f, 0.125f, 0.125f), new Color(0f, 0f, 0f), new Color(0.875f, 0.953f, 1f), new Color(0.75f, 0.906f, 1f), new Color(0.625f, 0.859f, 1f), new Color(0.055f, 0.447f, 0.545f), new Color(0.375f, 0.766f, 1f), new Color(0.25f, 0.719f, 1f), new Color(0.125f, 0.672f, 1f), new Color(0f, 0.625f, 1f), new Color(0f, 0.547f, 0.875f), new Color(0f, 0.469f, 0.75f), new Color(0f, 0.391f, 0.625f), new Color(0f, 0.313f, 0.5f), new Color(0f, 0.234f, 0.375f), new Color(0f, 0.156f, 0.25f), new Color(0f, 0.078f, 0.125f), new Color(0f, 0f, 0f), new Color(0.875f, 0.906f, 1f), new Color(0.75f, 0.813f, 1f), new Color(0.625f, 0.719f, 1f), new Color(0.5f, 0.625f, 1f), new Color(0.375f, 0.531f, 1f), new Color(0.25f, 0.438f, 1f), new Color(0.125f, 0.344f, 1f), new Color(0f, 0.25f, 1f), new Color(0f, 0.219f, 0.875f), new Color(0f, 0.188f, 0.75f), new Color(0f, 0.156f, 0.625f), new Color(0f, 0.125f, 0.5f), new Color(0f, 0.094f, 0.375f), new Color(0f, 0.063f, 0.25f), new Color(0f, 0.031f, 0.125f), new Color(0f, 0f, 0f), new Color(0.891f, 0.875f, 1f), new Color(0.781f, 0.75f, 1f), new Color(0.672f, 0.625f, 1f), new Color(0.563f, 0.5f, 1f), new Color(0.453f, 0.375f, 1f), new Color(0.344f, 0.25f, 1f), new Color(0.234f, 0.125f, 1f), new Color(0.125f, 0f, 1f), new Color(0.109f, 0f, 0.875f), new Color(0.094f, 0f, 0.75f), new Color(0.078f, 0f, 0.625f), new Color(0.063f, 0f, 0.5f), new Color(0.047f, 0f, 0.375f), new Color(0.031f, 0f, 0.25f), new Color(0.016f, 0f, 0.125f), new Color(0f, 0f, 0f), new Color(0.938f, 0.875f, 1f), new Color(0.875f, 0.75f, 1f), new Color(0.813f, 0.625f, 1f), new Color(0.75f, 0.5f, 1f), new Color(0.688f, 0.375f, 1f), new Color(0.625f, 0.25f, 1f), new Color(0.563f, 0.125f, 1f), new Color(0.5f, 0f, 1f), new Color(0.438f, 0f, 0.875f), new Color(0.375f, 0f, 0.75f), new Color(0.313f, 0f, 0.625f), new Color(0.25f, 0f, 0.5f), new Color(0.188f, 0f, 0.375f), new Color(0.125f, 0f, 0.25f), new Color(0.063f, 0f, 0.125f), new Color(0f, 0f, 0f), new Color(0.984f, 0.875f, 1f), new Color(0.969f, 0.75f, 1f), new Color(0.953f, 0.625f, 1f), new Color(0.938f, 0.5f, 1f), new Color(0.922f, 0.375f, 1f), new Color(0.906f, 0.25f, 1f), new Color(0.891f, 0.125f, 1f), new Color(0.875f, 0f, 1f), new Color(0.766f, 0f, 0.875f), new Color(0.656f, 0f, 0.75f), new Color(0.547f, 0f, 0.625f), new Color(0.438f, 0f, 0.5f), new Color(0.328f, 0f, 0.375f), new Color(0.219f, 0f, 0.25f), new Color(0.109f, 0f, 0.125f), new Color(0f, 0f, 0f), new Color(1f, 0.875f, 0.969f), new Color(1f, 0.75f, 0.938f), new Color(1f, 0.625f, 0.906f), new Color(1f, 0.5f, 0.875f), new Color(1f, 0.375f, 0.844f), new Color(1f, 0.25f, 0.813f), new Color(1f, 0.125f, 0.781f), new Color(1f, 0f, 0.75f), new Color(0.875f, 0f, 0.656f), new Color(0.75f, 0f, 0.563f), new Color(0.625f, 0f, 0.469f), new Color(0.5f, 0f, 0.375f), new Color(0.375f, 0f, 0.281f), new Color(0.25f, 0f, 0.188f), new Color(0.125f, 0f, 0.094f), new Color(0f, 0f, 0f), new Color(1f, 0.875f, 0.922f), new Color(1f, 0.75f, 0.844f), new Color(1f, 0.625f, 0.766f), new Color(1f, 0.5f, 0.688f), new Color(1f, 0.375f, 0.609f), new Color(1f, 0.25f, 0.531f), new Color(1f, 0.125f, 0.453f), new Color(1f, 0f, 0.375f), new Color(0.875f, 0f, 0.328f), new Color(0.75f, 0f, 0.281f), new Color(0.625f, 0f, 0.234f), new Color(0.5f, 0f, 0.188f), new Color(0.375f, 0f, 0.141f), new Color(0.25f, 0f, 0.094f), new Color(0.125f, 0f, 0.047f), new Color(0f, 0f, 0f) };

    /// <summary>
    /// Ident sets filled by Setup and SetZoneSelected; the rendering path reads neither, since
    /// BatchZones works from activeZonesIdents.
    /// </summary>
    private HashSet<ushort> mActiveZonesIdents = new HashSet<ushort>();
    private HashSet<ushort> mZoneSelected = new HashSet<ushort>();

    Dictionary<string, int[]> perTileHeaderAddress = new Dictionary<string, int[]>();

    public int headersBufferLen;
    public int dataBufferLen;

    /// <summary>
    /// Per ident, the centroid and maximum radius that Geometry.GetCentroidAndMaxRadius computes
    /// from the terrain-projected zone points.
    /// </summary>
    Dictionary<ushort, Vector3[]> perZoneCentroidsAndRadii = new Dictionary<ushort, Vector3[]>();
    /// <summary>
    /// Two-way map between zone nodes and idents. Idents are handed out from 0 in the same loop
    /// that walks zones, so an ident also equals the zone's index in zones and baseZoneGoArray.
    /// </summary>
    private Dictionary<DataNode, ushort> IdByDataNode = new Dictionary<DataNode, ushort>();
    private Dictionary<ushort, DataNode> DataNodeById = new Dictionary<ushort, DataNode>();

    public ushort[] allZonesIdents;

    private List<DataNode> mAllZones = new List<DataNode>();
    /// <summary>
    /// Node to index in zones; SetActiveZones looks nodes up here, so only nodes registered during
    /// Setup can be shown or hidden.
    /// </summary>
    private Dictionary<DataNode, int> zoneIdxByDataNode = new Dictionary<DataNode, int>();

    /// <summary>
    /// Indices of the zones currently drawn, in the order they were shown; BatchZones and
    /// GetHorizontallyNearestZoneFromWorldPoint read it. Duplicates are kept out by a linear
    /// Contains check before each add.
    /// </summary>
    private List<int> activeZonesIdents = new List<int>();

    private IWorldManager world;
    private ICoordinatesSystem coordSys;

    private List<Zone> zones;

    private string[] tileNames;

    /// <summary>
    /// Index of the zone drawn with a pulsing color, or -1 for none; BatchZones compares it with
    /// baseZoneGoArray indices.
    /// </summary>
    public int highlightedZoneIdent = -1;

    /// <summary>
    /// Set whenever the drawn set or the highlight changes so the next rendering Update rebuilds
    /// the pool meshes; it starts true so the first rendering frame batches.
    /// </summary>
    private bool needBatching = true;

    /// <summary>
    /// Selection through the base interface does nothing here and reports success; highlighting is
    /// driven by AddZoneSelected and RemoveZoneSelected.
    /// </summary>
    public override bool Select(DataNode pNode)
    {
        return true;
    }

    public override bool UnselectAll(List<DataNode> pAllNode = null)
    {
        return true;
    }

    public override bool Unselect(DataNode pNode)
    {
        return true;
    }

    public override bool Hide(DataNode pNode)
    {
        SetActiveZone(pNode, false);
        return true;
    }

    /// <summary>
    /// Empties the drawn set through SetActiveZones and also clears the ident set that
    /// SetZoneSelected fills.
    /// </summary>
    public override bool HideAll(List<DataNode> pAllNode = null)
    {
        SetActiveZones(mAllZones, false);
        mActiveZonesIdents.Clear();

        return true;
    }

    /// <summary>
    /// Hides every zone not in pAllNode one by one; zones in the list keep their current state, so
    /// this never shows anything.
    /// </summary>
    public override bool HideAllExcept(List<DataNode> pAllNode)
    {
        foreach (DataNode node in mAllZones.Except(pAllNode))
        {
            Hide(node);
        }

        return true;
    }

    public override bool Show(DataNode pNode)
    {
        SetActiveZone(pNode, true);
        return true;
    }

    /// <summary>
    /// A null list means every zone loaded in Setup; otherwise the given nodes are added to those
    /// already drawn.
    /// </summary>
    public override bool ShowAll(List<DataNode> pAllNode = null)
    {
        if (pAllNode == null)
            SetActiveZones(mAllZones, true);
        else
            SetActiveZones(pAllNode, true);
        return true;
    }

    public override bool SetMode(int pMode)
    {
        return true;
    }

    public void SetActiveZone(DataNode pNode, bool add)
    {
        List<DataNode> temp = new List<DataNode>();
            temp.Add(pNode);

        SetActiveZones(temp, add);
    }

    /// <summary>
    /// Adds or removes zone indices in activeZonesIdents and flags a rebatch; the visible change
    /// appears on the next Update that renders. A node not registered in Setup makes the dictionary
    /// indexer throw KeyNotFoundException.
    /// </summary>
    public void SetActiveZones(List<DataNode> pNodes, bool add)
    {
        if (add)
        {
            for (int i = 0; i < pNodes.Count; i++)
            {
                int zoneIdx = zoneIdxByDataNode[pNodes[i]];
                
                // Indices already drawn are skipped so a zone shown twice is batched only once.
                if (!activeZonesIdents.Contains(zoneIdx))
                {
                    activeZonesIdents.Add(zoneIdx);
                }
            }
        }
        else
        {
            for (int i = 0; i < pNodes.Count; i++)
            {
                // List.Remove does nothing for an index that is absent, so hiding an already
                // hidden zone has no effect.
                activeZonesIdents.Remove(zoneIdxByDataNode[pNodes[i]]);
            }
        }

        needBatching = true;
    }

    public void UpdateActiveNodes(List<string> activeTiles)
    {
    }

    /// <summary>
    /// With remove false, the idents are unioned into the selection and append is ignored. With
    /// remove true and append false, the selection becomes exactly the given idents. With both
    /// true, each given ident is removed. The selection is then merged into mActiveZonesIdents,
    /// which only grows here, and the world manager is asked to refresh its tiles.
    /// </summary>
    public void SetZoneSelected(ushort[] zonesToPreview, bool append, bool remove = false)
    {
        if (!remove)
        {
            mZoneSelected.UnionWith(zonesToPreview);
        }
        else if (append == false)
        {
            mZoneSelected = new HashSet<ushort>(zonesToPreview);
        }
        else
        {
            for (int i = 0; i < zonesToPreview.Length; i++)
            { 
                mZoneSelected.Remove(zonesToPreview[i]);
            }
        }

        mActiveZonesIdents.UnionWith(mZoneSelected);

        BaseApplication.GetInstance().WorldMng.ForceUpdateTile();
    }

    /// <summary>
    /// Selects and highlights one zone, ignoring unknown nodes. Because an ident equals the zone's
    /// index, storing it in highlightedZoneIdent lets BatchZones match it against its loop index.
    /// </summary>
    public void AddZoneSelected(DataNode pNode)
    {
        if (IdByDataNode.ContainsKey(pNode))
        {
            SetZoneSelected(new ushort[] { IdByDataNode[pNode] }, true, false);
            highlightedZoneIdent = IdByDataNode[pNode];
            needBatching = true;
        }
    }

    public void RemoveZoneSelected(DataNode pNode)
    {
        if (IdByDataNode.ContainsKey(pNode))
        {
            SetZoneSelected(new ushort[] { IdByDataNode[pNode] }, true, true);
        }

        // The highlight is cleared even for an unknown node. Only one zone can be highlighted at a
        // time, so removing any zone drops the current highlight.
        highlightedZoneIdent = -1;
        needBatching = true;
    }

    /// <summary>
    /// Flattens each polygon into the layout Earcut expects: a flat list of x,z pairs plus the
    /// starting vertex index of each hole ring. The y coordinate is dropped, so triangulation
    /// happens on the horizontal plane.
    /// </summary>
    EarcutDataFormat[] MultiPolygonToEarcutDataFormat(List<List<List<Vector3>>> zoneMultiPolygon)
    {
        EarcutDataFormat[] result = new EarcutDataFormat[zoneMultiPolygon.Count];

        for (int i = 0; i < zoneMultiPolygon.Count; i++) // the earcut for each sub polygon
        {
            List<double> vertices = new List<double>();
            List<int> holeIndices = new List<int>();

            for (int j = 0; j < zoneMultiPolygon[i].Count; j++) // actual vertices of this sub polygon
            {
                // Ring 0 is the outer boundary, and each later ring is a hole starting at the
                // current vertex count. An outer ring of 4 points fills 8 doubles, so the first
                // hole starts at vertex 4.
                if (j > 0) // jth group is indication of hole 
                {
                    holeIndices.Add(vertices.Count / 2);
                }

                for (int k = 0; k < zoneMultiPolygon[i][j].Count; k++)
                {
                    Vector3 p = zoneMultiPolygon[i][j][k];
                    vertices.Add(p.x);
                    vertices.Add(p.z);
                }
            }

            result[i] = new EarcutDataFormat(vertices, holeIndices);
        }

        return result;
    }

    /// <summary>
    /// Builds a closed prism per polygon: a floor cap at y = 0, a roof cap at meshHeight and
    /// vertical walls along every boundary edge, all merged into one mesh at the end. Input y
    /// values are ignored, so the prism stands on the local x,z plane whatever the terrain height.
    /// </summary>
    Mesh ZoneMultiPolygonToMesh(List<List<List<Vector3>>> zoneMultiPolygon, float meshHeight = 1f, int z = -1)
    {
        List<List<List<Vector3>>> zoneMultiPolygonWithoutDuplicates = new List<List<List<Vector3>>>(zoneMultiPolygon.Count);
        List<Vector3> unitedList = new List<Vector3>();
        for (int i = 0; i < zoneMultiPolygon.Count; i++)
        {
            zoneMultiPolygonWithoutDuplicates.Add(new List<List<Vector3>>());
            for (int j = 0; j < zoneMultiPolygon[i].Count; j++)
            {
                unitedList.Clear();

                // Drops consecutive duplicate points, then keeps the last point only if it differs
                // from the first, which removes a repeated closing point. For A, A, B, C, A the
                // loop keeps A, B, C, and the final A matches the first, giving A, B, C. Unity's
                // Vector3 comparison is approximate, so nearly coincident points also merge.
                for (int k = 0; k < zoneMultiPolygon[i][j].Count - 1; k++)
                {
                    if (zoneMultiPolygon[i][j][k] != zoneMultiPolygon[i][j][k + 1])
                    {
                        unitedList.Add(zoneMultiPolygon[i][j][k]);
                    }

                }
                if (zoneMultiPolygon[i][j].Count > 0 && zoneMultiPolygon[i][j][zoneMultiPolygon[i][j].Count - 1] != zoneMultiPolygon[i][j][0])
                {
                    unitedList.Add(zoneMultiPolygon[i][j][zoneMultiPolygon[i][j].Count - 1]);
                }
                    
                // A copy is stored because unitedList is cleared and reused for the next ring.
                zoneMultiPolygonWithoutDuplicates[i].Add(new List<Vector3>(unitedList));
            }
        }

        EarcutDataFormat[] outputEarcutDataFormatArray = MultiPolygonToEarcutDataFormat(zoneMultiPolygonWithoutDuplicates);

        Mesh[] unChamferedMeshes = new Mesh[outputEarcutDataFormatArray.Length];

        for (int i = 0; i < outputEarcutDataFormatArray.Length; i++)
        {
            double[] vertices = outputEarcutDataFormatArray[i].vertices;
            int[] holes = outputEarcutDataFormatArray[i].holeIndices;

            // Earcut returns the floor triangles as index triples into the flattened vertex list,
            // so index v refers to coordinates 2v and 2v + 1.
            List<int> indices = Earcut.Tessellate(vertices, holes);

            // Vertices 0..n-1 form the floor at y = 0, and n..2n-1 are the same points raised to
            // meshHeight. Adding n = rearangedVertices.Count / 2 to a floor index therefore gives
            // the matching roof index.
            List<Vector3> rearangedVertices = new List<Vector3>(vertices.Length);
            for (int j = 0; j < vertices.Length / 2; j++)
            {
                rearangedVertices.Add(new Vector3((float)vertices[j * 2 + 0], 0, (float)vertices[j * 2 + 1]));
            }
            for (int j = 0; j < vertices.Length / 2; j++)
            {
                rearangedVertices.Add(new Vector3((float)vertices[j * 2 + 0], meshHeight, (float)vertices[j * 2 + 1]));
            }


            // The roof copies every floor triangle shifted by n with its first two corners
            // swapped, which reverses the winding so the roof faces the opposite way from the
            // floor. Floor triangle (0, 1, 2) with n = 4 becomes (5, 4, 6).
            List<int> flippedIndices = new List<int>(indices);
            for (int j = 0; j < flippedIndices.Count; j += 3)
            {
                flippedIndices[j + 2] = indices[j + 2] + rearangedVertices.Count / 2;
                flippedIndices[j + 1] = indices[j + 0] + rearangedVertices.Count / 2;
                flippedIndices[j + 0] = indices[j + 1] + rearangedVertices.Count / 2;
            }
            indices.AddRange(flippedIndices);

            // Add sidewall alignment

            int cachedIndicesCount = indices.Count;
            // Walks only the floor triangles, which are the first half of the list before any
            // walls are added. An edge i1→i2 is interior when another triangle holds the reversed
            // pair i2→i1 in its cyclic order; otherwise it lies on an outer or hole boundary and
            // gets a wall. In a square split by a diagonal only the diagonal is found reversed, so
            // the four outer edges get eight wall triangles. Every search scans the whole growing
            // list, so cost rises with the square of the triangle count.
            for (int j = 0; j < cachedIndicesCount / 2; j+= 3)
            {
                int i1 = indices[j]; int i2 = indices[j + 1]; int i3 = indices[j + 2];
                Vector3 v1 = rearangedVertices[i1];
                Vector3 v2 = rearangedVertices[i2];
                Vector3 v3 = rearangedVertices[i3];

                bool found1 = false;
                for (int k = 0; k < indices.Count / 1; k += 3)
                {
                    // j and k both step in threes from 0, so j == k is the triangle under test,
                    // which is skipped.
                    if (j == k) continue;

                    if ((indices[k] == i2 && indices[k + 1] == i1) ||
                        (indices[k + 1] == i2 && indices[k +2] == i1) ||
                        (indices[k + 2] == i2 && indices[k] == i1))
                    { 
                        found1 = true;
                        break;
                    }
                }

                bool found2 = false;
                for (int k = 0; k < indices.Count / 1; k+=3)
                {
                    if (j == k) continue;

                    if ((indices[k] == i3 && indices[k+1] == i2) ||
                        (indices[k+1] == i3 && indices[k+2] == i2) ||
                        (indices[k+2] == i3 && indices[k] == i2))
                    {
                        found2 = true;
                        break;
                    }
                }
                    
                bool found3 = false;
                for (int k = 0; k < indices.Count / 1; k+=3)
                {
                    if (j == k) continue;

                    if ((indices[k] == i1 && indices[k + 1] == i3) ||
                        (indices[k + 1] == i1 && indices[k + 2] == i3) ||
                        (indices[k+2] == i1 && indices[k] == i3))
                    {
                        found3 = true;
                        break;
                    }
                }

                // A boundary edge gets a quad of two triangles joining floor vertices i1, i2 to
                // roof vertices i1 + n, i2 + n, wound starting from the reversed pair i2, i1.
                if (found1 == false)
                {
                    indices.Add(i2);
                    indices.Add(i1);
                    indices.Add(i1 + rearangedVertices.Count / 2);
                    indices.Add(i2 + rearangedVertices.Count / 2);
                    indices.Add(i2);
                    indices.Add(i1 + rearangedVertices.Count / 2);
                }

                if (found2 == false)
                {
                    indices.Add(i3);
                    indices.Add(i2);
                    indices.Add(i2 + rearangedVertices.Count / 2);
                    indices.Add(i3 + rearangedVertices.Count / 2);
                    indices.Add(i3);
                    indices.Add(i2 + rearangedVertices.Count / 2);
                }

                if (found3 == false)
                {
                    indices.Add(i1);
                    indices.Add(i3);
                    indices.Add(i3 + rearangedVertices.Count / 2);
                    indices.Add(i1 + rearangedVertices.Count / 2);
                    indices.Add(i1);
                    indices.Add(i3 + rearangedVertices.Count / 2);
                }
            }

            unChamferedMeshes[i] = new Mesh();
            unChamferedMeshes[i].vertices = rearangedVertices.ToArray();
            unChamferedMeshes[i].triangles = indices.ToArray();
        }

        CombineInstance[] combine = new CombineInstance[outputEarcutDataFormatArray.Length];
        for (int i = 0; i < outputEarcutDataFormatArray.Length; i++)
        {
            combine[i].mesh = unChamferedMeshes[i];
        }
            

        Mesh combinedMesh = new Mesh();

        // mergeSubMeshes true yields a single submesh; useMatrices false leaves the positions as
        // built, since the CombineInstance transforms are never set here.
        combinedMesh.CombineMeshes(combine, true, false);

        return combinedMesh;
    }

    Camera stencilCamera;
    /// <summary>
    /// freshRT receives the stencil camera's renders; wipRT holds the image composited so far;
    /// finalRT receives each compositing pass and is what OnRenderImage shows; nonTerrainObjsMaskRT
    /// holds the replacement-shader mask.
    /// </summary>
    RenderTexture freshRT;
    RenderTexture nonTerrainObjsMaskRT;
    RenderTexture wipRT;
    RenderTexture finalRT;
    GameObject quad;
    /// <summary>
    /// One source object per zone holding its prism. They are deactivated once the rig is ready and
    /// serve BatchZones only as mesh and transform sources.
    /// </summary>
    GameObject[] baseZoneGoArray;

    /// <summary>
    /// One pool object per zone, so there are always enough slots, because no more color groups can
    /// exist than zones. BatchZones fills slots from 0 in group order, and meshRendererPool[i] is
    /// goPool[i]'s renderer.
    /// </summary>
    private GameObject[] goPool;
    private MeshRenderer[] meshRendererPool;

    public int[] baseZoneColorsIdxArray;
    /// <summary>
    /// Color key of each filled pool slot in the order BatchZones filled them, so entry i here,
    /// goPool[i] and meshRendererPool[i] describe the same group.
    /// </summary>
    public List<int> combinedZoneColorsIdxArray = new List<int>();

    /// <summary>
    /// Active zones grouped by color index. A negative key -c-1 marks the group holding the
    /// highlighted zone of color c, so it never merges with other zones of that color.
    /// </summary>
    Dictionary<int, List<CombineInstance>> colorToCombinedZone   = new Dictionary<int, List<CombineInstance>>();


    /// <summary>
    /// Set at the end of SetupCameraRig; Update renders nothing before then.
    /// </summary>
    bool cameraRigReady = false;
    Material stencilTesterMat;
    Material compositorMat;

    /// <summary>
    /// CombineInstance is a struct, so each Add in BatchZones stores a copy and reusing this field
    /// does not make entries share data.
    /// </summary>
    CombineInstance instance;
    DataNode[] allDataNodes;

    private Transform zoneObjectTransformsFolder;

    Material mirrorMat;
    bool setupDone = false;

    /// <summary>
    /// Moves this module under the root object named CameraManager with zero local offset and adds
    /// a camera here that shows the composited image. It disables the CameraManager's own camera so
    /// only this one draws to the screen. Must run after Setup has filled baseZoneGoArray, which it
    /// deactivates at the end.
    /// </summary>
    void SetupCameraRig()
    {
        Camera camera = gameObject.AddComponent<Camera>();

        Transform cameraRig = transform.Find("/CameraManager");
        transform.SetParent(cameraRig);
        transform.localPosition = Vector3.zero;
        transform.localEulerAngles = Vector3.zero;

        Camera refCameraComponent = cameraRig.gameObject.GetComponent<Camera>();
        refCameraComponent.enabled = false;



        // Offscreen camera that follows the display camera. Its GameObject stays inactive so it
        // draws only when Update calls Render or RenderWithShader.
        GameObject stencilCameraGo = new GameObject("stencilCamera");
        stencilCameraGo.SetActive(false);
        stencilCamera = stencilCameraGo.AddComponent<Camera>();
        stencilCamera.cullingMask = LayerMask.NameToLayer("Everything");
        stencilCamera.clearFlags = CameraClearFlags.Skybox;
        stencilCamera.farClipPlane = 5000;
        stencilCamera.backgroundColor = Color.white;
        stencilCamera.transform.SetParent(transform);
        stencilCamera.transform.localPosition = Vector3.zero;
        stencilCamera.transform.localEulerAngles = Vector3.zero;
        stencilCamera.allowMSAA = false;


        camera.pixelRect = refCameraComponent.pixelRect;

        // All four targets match the reference camera's pixel size and have a 24-bit depth buffer,
        // so pixels line up across the compositing blits.
        freshRT = new RenderTexture(refCameraComponent.pixelWidth, refCameraComponent.pixelHeight, 24);
        nonTerrainObjsMaskRT = new RenderTexture(refCameraComponent.pixelWidth, refCameraComponent.pixelHeight, 24);
        wipRT = new RenderTexture(refCameraComponent.pixelWidth, refCameraComponent.pixelHeight, 24);
        finalRT = new RenderTexture(refCameraComponent.pixelWidth, refCameraComponent.pixelHeight, 24);

        stencilCamera.targetTexture = freshRT;



        // Quad half a unit in front of the camera, scaled to fill the view; it carries the color
        // of the group being drawn.
        quad = GameObject.CreatePrimitive(PrimitiveType.Quad);
        quad.layer = LayerMask.NameToLayer("TransparentFX");
        quad.transform.SetParent(transform);
        quad.transform.localPosition = Vector3.forward * 0.5f;
        quad.transform.localEulerAngles = Vector3.zero;
        quad.transform.localScale = Vector3.one * 10;



        stencilTesterMat = new Material(Shader.Find("Unlit/ZfailZonesCamera"));
        // Queue 2051 makes the quad draw after the zone meshes, which use 2050, within the same
        // camera pass.
        stencilTesterMat.renderQueue = 2051;
        quad.GetComponent<MeshRenderer>().material = stencilTesterMat;

        // CreatePrimitive adds a MeshCollider; removing it keeps the quad out of physics and
        // raycasts.
        Destroy(quad.GetComponent<MeshCollider>());



        compositorMat = new Material(Shader.Find("Hidden/Compositor"));
        // The material keeps a reference to wipRT, so each blit reads whatever wipRT holds at that
        // moment; the mask texture is attached per frame in Update.
        compositorMat.SetTexture("wipRT", wipRT);

        cameraRigReady = true;

        for (int i = 0; i < baseZoneGoArray.Length; i++)
        {
            baseZoneGoArray[i].SetActive(false);
        }
    }

    /// <summary>
    /// Clears both color, to transparent black, and depth on the given target, then restores the
    /// previously active render texture so later drawing is not redirected.
    /// </summary>
    public void ClearOutRenderTexture(RenderTexture renderTexture)
    {
        RenderTexture rt = RenderTexture.active;
        RenderTexture.active = renderTexture;
        GL.Clear(true, true, Color.clear);
        RenderTexture.active = rt;
    }

    /// <summary>
    /// Rebuilds the pool meshes from activeZonesIdents. Each active zone's source mesh, with its
    /// world matrix, goes into the list for its color key, and each list is merged into the next
    /// free pool mesh. A single enumeration of the dictionary both fills combinedZoneColorsIdxArray
    /// and picks the pool slots, which keeps key i paired with slot i for Update. For example,
    /// active zones 0, 1, 2 with colors 0, 1, 0 and zone 2 highlighted give keys 0, 1 and -1.
    /// </summary>
    private void BatchZones()
    {
        colorToCombinedZone.Clear();

        for (int i = 0; i < baseZoneGoArray.Length; i++)
        {
            if (activeZonesIdents.Contains(i))
            {
                instance.mesh = baseZoneGoArray[i].GetComponent<MeshFilter>().sharedMesh;
                instance.transform = baseZoneGoArray[i].transform.localToWorldMatrix;

                int key = baseZoneColorsIdxArray[i];
                if (highlightedZoneIdent == i)
                {
                    // Maps color c to -c-1 so even color 0 gets a distinct negative key: 0 becomes
                    // -1, and 3 becomes -4.
                    key = -key - 1;
                }

                if (colorToCombinedZone.ContainsKey(key) == false)
                {
                    colorToCombinedZone.Add(key, new List<CombineInstance>());
                }

                colorToCombinedZone[key].Add(instance);
            }
        }

        combinedZoneColorsIdxArray.Clear();

        int addressCounter = 0;
        foreach (var element in colorToCombinedZone)
        {
            combinedZoneColorsIdxArray.Add(element.Key);

            MeshFilter f = goPool[addressCounter].GetComponent<MeshFilter>();
            // Reading f.mesh gives this filter its own mesh instance, which receives the merged
            // group with world matrices baked in. Bounds are recalculated so culling uses the new
            // extent.
            f.mesh.CombineMeshes(element.Value.ToArray());
            f.mesh.RecalculateBounds();

            addressCounter++;
        }

        needBatching = false;
    }

    /// <summary>
    /// Render every Nth frame. The value must be at least 1, because 0 makes the modulo throw
    /// DivideByZeroException. With 3, frameCounter cycles 1, 2, 0 and rendering happens on every
    /// third frame.
    /// </summary>
    public int zoneRenderFreqencyInFrames = 1;

    int frameCounter;

    /// <summary>
    /// Each rendering frame does one plain scene render into freshRT, then one render and one
    /// compositor blit per color group. The number of camera renders therefore grows with the
    /// number of distinct active colors.
    /// </summary>
    private void Update()
    {
        frameCounter = (frameCounter + 1) % zoneRenderFreqencyInFrames;

        if (cameraRigReady && frameCounter == 0)
        {
            ClearOutRenderTexture(wipRT);
            ClearOutRenderTexture(finalRT);
            // The quad is hidden while the plain scene is captured, so freshRT holds the scene
            // without zone color.
            quad.SetActive(false);
            stencilCamera.Render();
            quad.SetActive(true);

            if (needBatching)
            { 
                BatchZones();
            }


            // With no active zones, the plain scene becomes the final image and compositing is
            // skipped.
            if (colorToCombinedZone.Count == 0)
            {
                Graphics.Blit(freshRT, finalRT);
                return;
            }


            // Render New base zone + town square
            stencilCamera.targetTexture = nonTerrainObjsMaskRT;
            // Mask pass: the stencil camera renders with a replacement shader into
            // nonTerrainObjsMaskRT, which the compositor receives as its mask. The target is then
            // set back so later renders go to freshRT again.
            stencilCamera.RenderWithShader(Shader.Find("Unlit/TrackAndBuildingMasking"), "RenderType");
            compositorMat.SetTexture("mask", nonTerrainObjsMaskRT);
            stencilCamera.targetTexture = freshRT;



            // wipRT starts as the plain scene, and each group's pass builds on it.
            Graphics.Blit(freshRT, wipRT);
            for (int i = 0; i < colorToCombinedZone.Count; i++)
            {
                int key = combinedZoneColorsIdxArray[i];
                if (key < 0)
                {
                    // The highlighted group pulses between its color and white. The lerp weight
                    // 0.5 + 0.5·sin(2t) swings over 0..1 with a period of π seconds and reaches
                    // white whenever sin(2t) = 1.
                    stencilTesterMat.color = Color.Lerp(allColors[-key - 1], Color.white, 0.5f + 0.5f*Mathf.Sin(Time.time*2));
                }
                else
                {
                    stencilTesterMat.color = allColors[key];
                }
                

                // Only this group's pool renderer is on during the render, so freshRT shows the
                // scene with just this group's zones. The compositor then combines it with wipRT
                // into finalRT.
                meshRendererPool[i].enabled = true;
                stencilCamera.Render();
                meshRendererPool[i].enabled = false;
                Graphics.Blit(freshRT, finalRT, compositorMat);

                // Copying finalRT back to wipRT carries the accumulated result into the next
                // group; after the last group, finalRT already holds the final image.
                if (i < colorToCombinedZone.Count - 1)
                {
                    Graphics.Blit(finalRT, wipRT);
                }
            }
        }
    }

    /// <summary>
    /// Before Setup finishes, finalRT does not exist and nothing is blitted; afterwards the
    /// composited image reaches the screen through mirrorMat.
    /// </summary>
    private void OnRenderImage(RenderTexture src, RenderTexture dest)
    {
        if(setupDone)
            Graphics.Blit(finalRT, dest, mirrorMat);
    }

    /// <summary>
    /// Coroutine that yields once per zone while creating game objects and again per zone while
    /// building meshes, spreading the work across frames. It rebuilds the state that Update and the
    /// Show and Hide methods rely on, and it creates the camera rig only after every zone is
    /// processed.
    /// </summary>
    public override IEnumerator Setup(Style pStyle, List<DataNode> pData = null, string pLanguage = "fr")
    {
        world = BaseApplication.GetInstance().WorldMng;
        coordSys = BaseApplication.GetInstance().CoordSystem;

        mirrorMat = new Material(Shader.Find("Hidden/fx"));
        mirrorMat.SetFloat("_Flip", 0);

        Dictionary<string, DataNode> nodes = DataManager.GetInstance().GetAllNodeByMapObjectType<Zone>();
        zones = new List<Zone>();
        mAllZones = new List<DataNode>();
        foreach (DataNode n in nodes.Values)
        {
            n.MapObject.CreateGameObject(this, "fr");
            zones.Add(n.MapObject as Zone);
            mAllZones.Add(n);

            yield return null;
        }

        mActiveZonesIdents = new HashSet<ushort>();
        mZoneSelected = new HashSet<ushort>();
        perZoneCentroidsAndRadii = new Dictionary<ushort, Vector3[]>();

        ushort zoneidentNumber = 0;
        allZonesIdents = new ushort[zones.Count];

        IdByDataNode = new Dictionary<DataNode, ushort>();
        DataNodeById = new Dictionary<ushort, DataNode>();

        baseZoneGoArray = new GameObject[zones.Count];
        goPool = new GameObject[zones.Count];
        meshRendererPool = new MeshRenderer[zones.Count];

        baseZoneColorsIdxArray = new int[zones.Count];
        combinedZoneColorsIdxArray = new List<int>();

        colorToCombinedZone = new Dictionary<int, List<CombineInstance>>();

        zoneObjectTransformsFolder = new GameObject("zoneObjects").transform;
        for (int i = 0; i < zones.Count; i++)
        {
            // Color choice: the palette entry named by colorIndex, else entry 0; a zoneColor style
            // overrides both with a color read from MainStyle.
            Color color = oldColors[0];

            if (zones[i].Data.Behaviour.WorldStyle.InfoExist(ZoneStyle.colorIndex))
            {
                color = oldColors[zones[i].Data.Behaviour.WorldStyle.GetInteger(ZoneStyle.colorIndex)];
            }

            // Override the First Style we found with the Custom One
            if (zones[i].Data.Behaviour.WorldStyle.InfoExist(ZoneStyle.zoneColor))
            {
                color = zones[i].Data.Behaviour.MainStyle.GetColor(ZoneStyle.zoneColor);
            }

            // Identical colors share one allColors index, which is what lets BatchZones merge
            // them. Colors red, blue, red give allColors [red, blue] and indices 0, 1, 0.
            if(allColors.Contains(color) == false)
            {
                allColors.Add(color);
            }
            zones[i].colorIndex = allColors.IndexOf(color);
            baseZoneColorsIdxArray[i] = zones[i].colorIndex;

            allZonesIdents[i] = zoneidentNumber;
            zoneIdxByDataNode.Add(zones[i].Data, i);

            float minZ = float.MaxValue, maxZ = float.MinValue;
            mActiveZonesIdents.Add(zoneidentNumber);

            List<Vector3> allZonePoints = new List<Vector3>();

            // Points are projected onto the terrain by the world manager and gathered here to
            // compute the centroid and radius stored for this ident.
            List<List<List<Vector3>>> pointsListSet = zones[i].PointsList;
            for (int j = 0; j < pointsListSet.Count; j++)
            {
                for (int k = 0; k < pointsListSet[j].Count; k++)
                {
                    Vector3[] zonePoints = world.VerticalProjectPositionsOnTerrain(pointsListSet[j][k].ToArray());

                    for (int l = 0; l < zonePoints.Length; l++)
                    {
                        float z = zonePoints[l].y / coordSys.Scale;

                        if (l == 0 && k == 0)
                        {
                            minZ = z;
                            maxZ = z;
                        }
                        else
                        {
                            minZ = Mathf.Min(minZ, z);
                            maxZ = Mathf.Max(maxZ, z);
                        }
                    }

                    allZonePoints.AddRange(new List<Vector3>(zonePoints));
                }
            }

            float visualHeight = 9000;
            // Prism height is visualHeight times world.Scale; the unprojected PointsList is passed
            // in, and its y values play no part in the mesh.
            Mesh mesh = ZoneMultiPolygonToMesh(zones[i].PointsList, visualHeight*world.Scale, i);

            GameObject clonedZoneObject = new GameObject("OriginalZone " + i.ToString() + " - " + zones[i].Data.Name);
            MeshFilter meshFilter = clonedZoneObject.AddComponent<MeshFilter>();
            meshFilter.mesh = mesh;
            meshFilter.mesh.RecalculateBounds();

            MeshRenderer meshRenderer = clonedZoneObject.AddComponent<MeshRenderer>();
            meshRenderer.material = new Material(Shader.Find("Unlit/stencil_zfail_zones"));
            meshRenderer.material.renderQueue = 2050;

            // Lowers the source object half a unit below the prism's local base.
            clonedZoneObject.transform.position -= Vector3.up * 0.5f;
            clonedZoneObject.transform.SetParent(zoneObjectTransformsFolder);

            baseZoneGoArray[i] = clonedZoneObject;



            // Empty pool slot with its own renderer on the TransparentFX layer, filled later by
            // BatchZones. Its transform offsets and stretches the merged mesh vertically, on top
            // of the world matrices already baked in.
            goPool[i] = new GameObject(zones[i].Data.Name);
            goPool[i].AddComponent<MeshFilter>();
            MeshRenderer meshRendererPoolItem = goPool[i].AddComponent<MeshRenderer>();
            meshRendererPoolItem.material = new Material(Shader.Find("Unlit/stencil_zfail_zones"));
            meshRendererPoolItem.material.renderQueue = 2050;
            meshRendererPool[i] = meshRendererPoolItem;

            goPool[i].transform.position -= Vector3.up * 5f;
            goPool[i].transform.localScale += Vector3.up * 5000/128;
            goPool[i].transform.SetParent(zoneObjectTransformsFolder);
            goPool[i].layer = LayerMask.NameToLayer("TransparentFX");

            Vector3[] centroidMaxRadius = Geometry.GetCentroidAndMaxRadius(allZonePoints);
            perZoneCentroidsAndRadii.Add(zoneidentNumber, centroidMaxRadius);

            DataNodeById.Add(zoneidentNumber, zones[i].Data);
            IdByDataNode.Add(zones[i].Data, zoneidentNumber);
            zoneidentNumber++;

            yield return null;
        }

        SetupCameraRig();

        setupDone = true;
    }

    /// <summary>
    /// Returns, as a one-element array, the first active zone in activation order that has a
    /// polygon Geometry.InsideShape reports p to be inside; hidden zones are never considered. An
    /// empty array means no active zone matched.
    /// </summary>
    public DataNode[] GetHorizontallyNearestZoneFromWorldPoint(Vector3 p)
    {
        foreach (int zoneIdx in activeZonesIdents)
        {
            List<List<List<Vector3>>> pointsListSet = zones[zoneIdx].PointsList;
            for (int i = 0; i < pointsListSet.Count; i++)
            {
                if (Geometry.InsideShape(p, pointsListSet[i], false))
                {
                    return new DataNode[] { zones[zoneIdx].Data };
                }
            }
        }

        return new DataNode[0];
    }
}
