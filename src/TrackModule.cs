/*
 * Manages the scene objects of the Track nodes in a map. Setup builds one object per Track node,
 * parents it under this module and records it in mAllTracks keyed by node. It spreads this work
 * over frames while reporting progress, then hides everything. Show, Hide and their bulk forms act
 * only on nodes present in that dictionary, and selection state is pushed to each node's MapObject
 * through SetMode.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

public class TrackModule : AMapModule
{
    public Dictionary<DataNode, GameObject> mAllTracks;

    public override bool Select(DataNode pNode)
    {
        if (pNode.MapObject as Track != null)
        {
            pNode.MapObject.SetMode(MapObject.Mode.selected);
        }

        return true;
    }

    public override bool UnselectAll(List<DataNode> pAllNode = null)
    {
        // When a list is given, only the base implementation handles it; when none is given, every
        // track node is also set back to normal mode.
        base.UnselectAll(pAllNode);
        if (pAllNode == null)
        {
            foreach (DataNode node in mAllTracks.Keys)
            {
                Unselect(node);
            }
        }

        return true;
    }

    public override bool Unselect(DataNode pNode)
    {
        pNode.MapObject.SetMode(MapObject.Mode.normal);
        return true;
    }

    public override bool SetMode(int pMode)
    {
        return false;
    }

    public override IEnumerator Setup(Style pStyle, List<DataNode> pNodes, string pLanguage = "fr")
    {
        mAllTracks = new Dictionary<DataNode, GameObject>();

        LoadingManager.SetSecondCompletion(0.0f);
        for (int i = 0; i < pNodes.Count; i++)
        {
            if (pNodes[i].MapObject != null && pNodes[i].MapObject as Track != null)
            {
                GameObject newObj = (pNodes[i].MapObject as Track).CreateGameObject(this, pLanguage);

                // A null result is replaced by an empty object, so every Track node still gets an
                // entry that Show and Hide can toggle.
                if (newObj == null)
                {
                    newObj = new GameObject();
                }
                newObj.transform.SetParent(transform);

                mAllTracks.Add(pNodes[i], newObj);

                Unselect(pNodes[i]);
            
                // Progress counts every node, Track or not, so with 4 nodes the last reported
                // value is at most 0.75. One frame is yielded per track built.
                LoadingManager.SetSecondCompletion((float)i / pNodes.Count);
                yield return null;
            }
        }

        HideAll();
    }

    public override bool Show(DataNode pNode)
    {
        if (mAllTracks.ContainsKey(pNode))
        {
            mAllTracks[pNode].SetActive(true);
            return true;
        }
        return false;
    }

    public override bool Hide(DataNode pNode)
    {
        if (mAllTracks.ContainsKey(pNode))
        {
            // A node whose alwaysDisplay entry is true stays visible and Hide returns false for
            // it, so the HideAll call in Setup leaves such tracks shown.
            if (pNode.ModulesNode[ModulesInfos.alwaysDisplay.Value] == null || pNode.ModulesNode[ModulesInfos.alwaysDisplay.Value].AsBool == false)
            { 
                mAllTracks[pNode].SetActive(false);

                if (pNode != null && pNode.MapObject != null)
                {
                    pNode.MapObject.SetMode(MapObject.Mode.normal);
                }

                return true;
            }
        }
        return false;
    }

    public override bool HideAll(List<DataNode> pAllNode = null)
    {
        IEnumerable<DataNode> listToHide = pAllNode;

        if (pAllNode == null)
        {
            listToHide = mAllTracks.Keys;
        }

        foreach (DataNode node in listToHide)
        {
            Hide(node);
        }

        return true;
    }

    public override bool HideAllExcept(List<DataNode> pAllNode)
    {
        // Tracks whose node is not in pAllNode are hidden; the listed ones are left as they are
        // rather than shown.
        foreach (DataNode node in mAllTracks.Keys.Except(pAllNode))
        {
            Hide(node);
        }

        return true;
    }

    public override bool ShowAll(List<DataNode> pAllNode = null)
    {
        IEnumerable<DataNode> listToShow = pAllNode;

        if (pAllNode == null)
        {
            listToShow = mAllTracks.Keys;
        }

        foreach (DataNode node in listToShow)
        {
            Show(node);
        }

        return true;
    }

}
