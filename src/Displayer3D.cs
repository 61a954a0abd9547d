/*
 * Tracks which nodes' map objects should be visible through named sets of nodes plus one filter
 * set. Every change ends with Refresh on each affected node, which sets Show3D and calls Show or
 * Hide on its MapObject. Nodes without a MapObject are skipped. Hiding a node from one group
 * leaves it visible while any other group still holds it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Montre et cache les objets de la carte des noeuds. Chaque groupe (null : le groupe par défaut) tient les noeuds
// qu'il montre ; un noeud est visible tant qu'un groupe le montre et qu'il n'est pas filtré.
public class Displayer3D
{
    Dictionary<string, HashSet<DataNode>> mGroups = new Dictionary<string, HashSet<DataNode>>();
    HashSet<DataNode> mFiltered = new HashSet<DataNode>();

    #region Show
    // Le noeud et, si demandé, ses enfants
    public IEnumerable<DataNode> GetShowData(DataNode pNode, bool pWithChildren)
    {
        // Only direct children are added, not their own children.
        List<DataNode> lNodes = new List<DataNode> { pNode };
        if (pWithChildren && pNode.Children != null)
        {
            lNodes.AddRange(pNode.Children);
        }
        return lNodes;
    }

    public void ShowData(DataNode pNode, bool pWithChildren = true, bool pAnimate = false, string pGroup = null)
    {
        ShowData(GetShowData(pNode, pWithChildren).ToList(), pGroup);
    }

    public void ShowData(List<DataNode> pNodes, string pGroup = null)
    {
        foreach (DataNode lNode in pNodes)
        {
            Group(pGroup).Add(lNode);
            Refresh(lNode);
        }
    }

    public void ShowAll()
    {
        ShowData(DataManager.GetInstance().GetAllNode());
    }
    #endregion

    #region Hide
    // Le noeud et ses enfants ; rien n'est animé
    public void HideData(DataNode pNode, bool animate = true, string pGroup = null)
    {
        HideData(GetShowData(pNode, true).ToList(), pGroup);
    }

    public void HideData(List<DataNode> pNodes, string pGroup = null)
    {
        foreach (DataNode lNode in pNodes)
        {
            Group(pGroup).Remove(lNode);
            Refresh(lNode);
        }
    }

    public void HideAllExcept(List<DataNode> pNodes, string pGroup = null)
    {
        // The group minus pNodes is copied with ToList before hiding, because HideData removes
        // from that same set and changing a HashSet while enumerating it throws.
        HideData(Group(pGroup).Except(pNodes).ToList(), pGroup);
    }

    public void HideGroup(string pGroup)
    {
        // Copied for the same reason: HideData removes each node from this set.
        HideData(Group(pGroup).ToList(), pGroup);
    }

    public void HideAll()
    {
        // Clears the filter as well, so nodes hidden by SetDataVisible are no longer filtered
        // after a later ShowData.
        mGroups.Clear();
        mFiltered.Clear();
        foreach (DataNode lNode in DataManager.GetInstance().GetAllNode())
        {
            Refresh(lNode);
        }
    }

    // Filtre : un noeud non visible reste caché même montré
    public void SetDataVisible(DataNode pNode, bool pVisible)
    {
        if (pVisible)
        {
            mFiltered.Remove(pNode);
        }
        else
        {
            mFiltered.Add(pNode);
        }
        Refresh(pNode);
    }
    #endregion

    #region Groups
    public void AddGroup(string pGroup, List<DataNode> pNodes)
    {
        // Creates the set even when pNodes is empty.
        Group(pGroup);
        ShowData(pNodes, pGroup);
    }

    public void RemoveGroup(string pGroup, List<DataNode> pNodes)
    {
        HideData(pNodes, pGroup);
        // A node also held by another group stays visible, because Refresh already ran while this
        // group was still in the dictionary.
        mGroups.Remove(pGroup);
    }

    HashSet<DataNode> Group(string pGroup)
    {
        // Null and the empty string share the same set.
        string lKey = pGroup ?? "";
        if (!mGroups.TryGetValue(lKey, out HashSet<DataNode> lGroup))
        {
            mGroups[lKey] = lGroup = new HashSet<DataNode>();
        }
        return lGroup;
    }

    void Refresh(DataNode pNode)
    {
        MapObject lObject = pNode?.MapObject;
        if (lObject == null)
        {
            return;
        }
        // Example: a node in group "a" and in mFiltered gets false; after SetDataVisible(node,
        // true), the same node gets true.
        lObject.Show3D = !mFiltered.Contains(pNode) && mGroups.Values.Any(g => g.Contains(pNode));
        if (lObject.Show3D)
        {
            // Updated on every refresh that leaves the object visible, not only when it first
            // appears.
            lObject.LastTimeShow = Time.time;
            lObject.Show();
        }
        else
        {
            lObject.Hide();
        }
    }
    #endregion
}
