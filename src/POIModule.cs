/*
 * Creates one selectable marker per Point node during Setup, keeps it in mAllPoints keyed by node,
 * and hides them all at the end. Show and Hide toggle a marker and record visible nodes in mShown,
 * which derived modules read. The list variants apply the same to several nodes at once. Select
 * and Unselect switch the map object's mode.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Les points d'intérêt sur la carte : un repère cliquable par noeud Point, caché jusqu'à ce qu'on le montre
public class POIModule : AMapModule
{
    /// <summary>
    /// Filled only by Setup, so only point nodes appear here.
    /// </summary>
    protected Dictionary<DataNode, GameObject> mAllPoints = new Dictionary<DataNode, GameObject>();
    protected HashSet<DataNode> mShown = new HashSet<DataNode>();

    public override IEnumerator Setup(Style pStyle, List<DataNode> pNodes = null, string pLanguage = "fr")
    {
        // A null list counts as empty, and nodes that are not points are dropped.
        List<DataNode> lPoints = (pNodes ?? new List<DataNode>()).FindAll(n => n.MapObject is Point);
        LoadingManager.SetSecondCompletion(0.0f);
        for (int i = 0; i < lPoints.Count; i++)
        {
            GameObject lObject = lPoints[i].MapObject.CreateGameObject(this, pLanguage);
            lObject.transform.SetParent(transform);
            mAllPoints[lPoints[i]] = lObject;
            // Reports i / count, so it reaches (n-1)/n, not 1; for 100 points the last report is
            // 0.99.
            LoadingManager.SetSecondCompletion((float)i / lPoints.Count);
            // Yields a frame after every 50 markers, that is after indexes 49, 99 and so on.
            if (i % 50 == 49)
            {
                yield return null;
            }
        }
        // Every created marker starts hidden and out of mShown.
        HideAll();
    }

    public override bool Select(DataNode pNode)
    {
        pNode.MapObject.SetMode(MapObject.Mode.selected);
        return true;
    }

    public override bool Unselect(DataNode pNode)
    {
        pNode.MapObject.SetMode(MapObject.Mode.normal);
        return true;
    }

    public override bool Show(DataNode pNode)
    {
        return SetVisible(pNode, true);
    }

    public override bool Hide(DataNode pNode)
    {
        return SetVisible(pNode, false);
    }

    bool SetVisible(DataNode pNode, bool pVisible)
    {
        // Nodes without a marker are refused with false, and mShown is left unchanged.
        if (!mAllPoints.ContainsKey(pNode))
        {
            return false;
        }
        if (pVisible)
        {
            mShown.Add(pNode);
        }
        else
        {
            mShown.Remove(pNode);
        }
        mAllPoints[pNode].SetActive(pVisible);
        return true;
    }

    public override bool ShowAll(List<DataNode> pAllNode = null)
    {
        (pAllNode ?? mAllPoints.Keys.ToList()).ForEach(n => Show(n));
        return true;
    }

    public override bool HideAll(List<DataNode> pAllNode = null)
    {
        (pAllNode ?? mAllPoints.Keys.ToList()).ForEach(n => Hide(n));
        return true;
    }

    public override bool HideAllExcept(List<DataNode> pAllNode)
    {
        // Hides every marked node not in pAllNode; nodes in the list are left as they are, not
        // shown.
        return HideAll(mAllPoints.Keys.Except(pAllNode).ToList());
    }

    /// <summary>
    /// Returns false for every mode.
    /// </summary>
    public override bool SetMode(int pMode)
    {
        return false;
    }
}
