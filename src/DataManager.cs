/*
 * Builds and queries the node tree read from the flux files. Setup clears everything, then merges
 * each downloaded file of each configured language into that language's tree; module files go
 * through the same LoadFile. Every node lands in three per-language indexes, all filled by AddNode
 * alone: a list in load order, a map by url and a map by id.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;

// L'arbre des nœuds du flux, une racine "/" par langue, avec l'accès aux nœuds par url ("/a/b") ou par id.
public class DataManager
{
    static DataManager mInstance;

    public static DataManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new DataManager();
        }
        return mInstance;
    }

    /// <summary>
    /// Keyed by language code. AddNode creates a language's entry in all three maps at once.
    /// </summary>
    Dictionary<string, List<DataNode>> mNodesByLanguage = new Dictionary<string, List<DataNode>>();
    Dictionary<string, Dictionary<string, DataNode>> mNodesByUrl = new Dictionary<string, Dictionary<string, DataNode>>();
    Dictionary<string, Dictionary<string, DataNode>> mNodesById = new Dictionary<string, Dictionary<string, DataNode>>();

    #region Setup
    public IEnumerator Setup()
    {
        Reset();
        List<string> lLanguages = Config.Flux.GetLanguages();
        for (int i = 0; i < lLanguages.Count; i++)
        {
            foreach (string lFile in DataDownloader.GetFluxFiles(lLanguages[i]))
            {
                LoadFile(lFile, lLanguages[i]);
            }
            Debug.Log("Flux " + lLanguages[i] + " : " + GetAllNode(lLanguages[i]).Count + " nœuds");
            LoadingManager.SetSecondCompletion((i + 1) / (float)lLanguages.Count);
            yield return null;
        }
    }

    public void Reset()
    {
        mNodesByLanguage.Clear();
        mNodesByUrl.Clear();
        mNodesById.Clear();
    }

    // Fichiers écrits par les modules (GTFS, Citiz) : la chaîne des parents { id, name, menu } puis les nouveaux nœuds.
    public IEnumerator LoadFileFromModule(string pPath, string pLanguage)
    {
        LoadFile(pPath, pLanguage);
        yield return null;
    }

    void LoadFile(string pPath, string pLanguage)
    {
        JSONNode lFlux;
        try
        {
            lFlux = JSON.Parse(File.ReadAllText(pPath));
        }
        catch (System.Exception e)
        {
            Debug.LogError("Lecture du flux impossible : " + pPath + " : " + e.Message);
            return;
        }

        // The first file of a language creates the root from its whole JSON at "/". Later files
        // reuse that root and only merge their "menu" entries.
        DataNode lRoot = GetNode("/", pLanguage) ?? AddNode(lFlux, "/", pLanguage);
        AddChildren(lRoot, lFlux["menu"], pLanguage);
    }

    // Un enfant déjà présent (même id) reçoit les nouveaux enfants, sinon il est créé.
    void AddChildren(DataNode pParent, JSONNode pMenu, string pLanguage)
    {
        for (int i = 0; i < pMenu.Count; i++)
        {
            string lId = pMenu[i]["id"];
            // Matching by id merges files: a parent chain repeated in a module file lands on the
            // existing nodes instead of duplicating them.
            DataNode lChild = pParent.Children.Find(c => c.Id == lId);
            if (lChild == null)
            {
                // Child urls join the parent url and the id. Under "/", id "a" gives "/a" (TrimEnd
                // avoids "//"), and under "/a", id "b" gives "/a/b".
                lChild = AddNode(pMenu[i], pParent.Url.TrimEnd('/') + "/" + lId, pLanguage);
                pParent.Children.Add(lChild);
            }
            AddChildren(lChild, pMenu[i]["menu"], pLanguage);
        }
    }

    DataNode AddNode(JSONNode pNode, string pUrl, string pLanguage)
    {
        if (!mNodesByLanguage.ContainsKey(pLanguage))
        {
            mNodesByLanguage.Add(pLanguage, new List<DataNode>());
            mNodesByUrl.Add(pLanguage, new Dictionary<string, DataNode>());
            mNodesById.Add(pLanguage, new Dictionary<string, DataNode>());
        }

        DataNode lNode = new DataNode(pNode, pUrl);
        mNodesByLanguage[pLanguage].Add(lNode);
        // A later node with the same url replaces the earlier one in this map, while both stay in
        // the list.
        mNodesByUrl[pLanguage][pUrl] = lNode;
        // For ids the first node wins, and a node without an id is reachable only by url.
        if (!string.IsNullOrEmpty(lNode.Id) && !mNodesById[pLanguage].ContainsKey(lNode.Id))
        {
            mNodesById[pLanguage].Add(lNode.Id, lNode);
        }
        return lNode;
    }
    #endregion

    #region Getters
    public List<DataNode> GetAllNode(string pLanguage = null)
    {
        mNodesByLanguage.TryGetValue(pLanguage ?? LanguageManager.CurrentLanguage, out List<DataNode> lNodes);
        // Returns a new list, so callers may change it freely; an unknown language gives an empty
        // list.
        return new List<DataNode>(lNodes ?? new List<DataNode>());
    }

    // Par url si elle commence par "/", sinon par id ; null si le nœud n'existe pas dans la langue.
    public DataNode GetNode(string pUrlOrId, string pLanguage = null)
    {
        // A leading "/" picks the url map, so "/a/b" is found by url and "b" by id. A null key is
        // searched as "" by id.
        var lNodes = (pUrlOrId ?? "").StartsWith("/") ? mNodesByUrl : mNodesById;
        DataNode lNode = null;
        if (lNodes.TryGetValue(pLanguage ?? LanguageManager.CurrentLanguage, out Dictionary<string, DataNode> lLanguageNodes))
        {
            lLanguageNodes.TryGetValue(pUrlOrId ?? "", out lNode);
        }
        return lNode;
    }

    // Le parent dans la langue du nœud ; null pour la racine et ses enfants directs, et sans nœud.
    public DataNode GetParentNode(DataNode pNode)
    {
        if (pNode == null)
        {
            return null;
        }
        // The node's language is found by checking which url map holds this very instance under
        // its url.
        foreach (KeyValuePair<string, Dictionary<string, DataNode>> lLanguage in mNodesByUrl)
        {
            if (lLanguage.Value.TryGetValue(pNode.Url, out DataNode lNode) && lNode == pNode)
            {
                // Cutting at the last "/" gives the parent: "/a/b" gives "/a", while "/a" and "/"
                // give "", hence null.
                string lParentUrl = pNode.Url.Substring(0, pNode.Url.LastIndexOf('/'));
                return lParentUrl == "" ? null : GetNode(lParentUrl, lLanguage.Key);
            }
        }
        return null;
    }

    public List<DataNode> GetNodeAndChildren(string pUrlOrId)
    {
        List<DataNode> lNodes = new List<DataNode>();
        // Uses the current language. The node comes first, then its descendants depth-first in
        // child order.
        DataNode lNode = GetNode(pUrlOrId);
        if (lNode != null)
        {
            AddWithChildren(lNode, lNodes);
        }
        return lNodes;
    }

    void AddWithChildren(DataNode pNode, List<DataNode> pNodes)
    {
        pNodes.Add(pNode);
        foreach (DataNode lChild in pNode.Children)
        {
            AddWithChildren(lChild, pNodes);
        }
    }

    /// <summary>
    /// Scans the current language only, keyed by node url.
    /// </summary>
    public Dictionary<string, DataNode> GetAllNodeByMapObjectType<T>() where T : MapObject
    {
        Dictionary<string, DataNode> lNodes = new Dictionary<string, DataNode>();
        foreach (DataNode lNode in GetAllNode())
        {
            if (lNode.MapObject is T)
            {
                lNodes[lNode.Url] = lNode;
            }
        }
        return lNodes;
    }
    #endregion
}
