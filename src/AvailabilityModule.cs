/*
 * Fetches availability statuses over HTTP and caches them per DataNode. Setup reads each node's
 * list of URLs from its module settings under the "dispos" key and starts a fetch for each one.
 * GetInfo downloads a JSON document and builds an AvailableInfos (the creation time plus a status
 * per date key) for every node the document names. It stores these in allInfos, waits an hour and
 * then starts itself again. GetAvailablity reads from that cache, and UpdateLanguage clears it and
 * starts new fetches for every stored URL.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using UnityEngine.Networking;

public class AvailabilityModule : MonoBehaviour, IModule
{
    /// <summary>
    /// Every URL that Setup started polling, kept so that UpdateLanguage can fetch them again after
    /// it clears the cache.
    /// </summary>
    private List<string> urls = new List<string>();

    public enum Status
    {
        Open,
        Close,
        Unknown
    }

    /// <summary>
    /// One fetch result for a node: the response's createdAt time and one status per date key, as
    /// received. A refresh replaces the whole object rather than merging dates into it.
    /// </summary>
    public class AvailableInfos
    {
        public DateTime createdTime;
        public Dictionary<string, Status> statusByDate;
        public AvailableInfos(DateTime time)
        {
            this.createdTime = time;
            this.statusByDate = new Dictionary<string, Status>();
        }
    }

    /// <summary>
    /// Delay in seconds between the end of one fetch of a URL and the start of the next, which is
    /// one hour.
    /// </summary>
    private const int secondsBetweenUpdate = 3600;

    public const string jsonKeyForAvailabilityModule = "dispos";

    private Dictionary<DataNode, AvailableInfos> allInfos = new Dictionary<DataNode, AvailableInfos>();

    public IEnumerator Setup(Style pStyle, List<DataNode> nodes = null, string pLanguage = "fr")
    {
        Debug.Log("setup availablity");
        // A null node list counts as empty, and the null-conditional chain skips nodes that have
        // no behaviour or modules node.
        foreach (DataNode node in nodes ?? new List<DataNode>())
        {
            JSONNode behaviourArray = node?.Behaviour?.ModulesNode?[jsonKeyForAvailabilityModule];
            if (behaviourArray != null)
            {
                foreach (KeyValuePair<string, JSONNode> refURL in behaviourArray)
                {
                    // Each entry's value is one URL, and its fetch starts at once on the shared
                    // coroutine host rather than on this component.
                    CoroutineObject.GetInstance().StartCoroutine(GetInfo(refURL.Value, 0f));
                    urls.Add(refURL.Value);
                }
                // Pauses 0.01 s after each node that has URLs, which spreads the startup requests
                // over several frames.
                yield return new WaitForSeconds(0.01f);
            }
        }
    }


    private Status ParseStatus(string value)
    {
        // Enum.TryParse matches member names case-sensitively and also accepts numeric text. So
        // "Open" gives Open, "1" gives Close, and "open" or an empty string gives Unknown.
        if (Enum.TryParse(value, out Status status))
        {
            return status;
        }
        return Status.Unknown;
    }

    private IEnumerator GetInfo(string refURL, float delaySeconds = 0)
    {
        // Waits frame by frame until the request completes. On failure the error is logged, and
        // the response text still goes through the parsing below.
        UnityWebRequest lWWW = UnityWebRequest.Get(refURL);
        UnityWebRequestAsyncOperation waiter = lWWW.SendWebRequest();
        
        while (!waiter.isDone)
        {
            yield return null;
        }
        if (lWWW.result != UnityWebRequest.Result.Success)
        {
            Debug.LogError("Erreur lors du chargement du fichier de disponibilité " + refURL + " : " + lWWW.error);
        }
        var messageJson = JSON.Parse(lWWW.downloadHandler.text);
        var jsonData = messageJson?["data"];
        try
        {
            // Expected shape: data.createdAt, a date string for DateTime.Parse, and data.dispos,
            // an object keyed by node reference whose values map a date key to a status name. A
            // response without createdAt leaves the cache as it is.
            if (jsonData != null && !String.IsNullOrEmpty(jsonData["createdAt"]))
            {
                DateTime time = DateTime.Parse(jsonData["createdAt"]);

                Debug.Log(refURL + " createdTime : " + time.ToString());
                JSONNode availabilityJsonNode = jsonData[jsonKeyForAvailabilityModule];
                foreach (KeyValuePair<string, JSONNode> node in availabilityJsonNode)
                {
                    // Keys that DataManager cannot resolve to a node are ignored.
                    DataNode currentDataNode = DataManager.GetInstance().GetNode(node.Key);
                    if (currentDataNode != null)
                    {
                        AvailableInfos availableInfos = new AvailableInfos(time);
                        foreach (KeyValuePair<string, JSONNode> child in node.Value)
                        {
                            string date = child.Key;
                            Status status =  ParseStatus(child.Value);
                            availableInfos.statusByDate.Add(date, status);
                        }
                        // Assigning by key replaces any previous entry for this node.
                        allInfos[currentDataNode] = availableInfos;
                    }
                }
            }

        }
        catch (Exception e)
        {
            // Any exception, such as an unparsable createdAt, stops processing of the rest of this
            // response. Entries already stored stay, and polling continues below.
            Debug.LogError(e.ToString() + " :  " + e.Message);
        }
        // Schedules the next fetch through the coroutine host, so each URL is polled about once an
        // hour plus the request time.
        yield return new WaitForSeconds(secondsBetweenUpdate);
        CoroutineObject.GetInstance().StartCoroutine(GetInfo(refURL, 0f));
    }

    public AvailableInfos GetAvailablity(DataNode pNode)
    {
        // Returns null for a null node or for a node that has no fetched data yet.
        if(pNode == null || allInfos == null|| !allInfos.ContainsKey(pNode))
        {
            return null;
        }
        return allInfos[pNode];
    }

    public void UpdateLanguage()
    {
        // Until a new response arrives for a node, GetAvailablity returns null for it.
        allInfos.Clear();
        for (int i = 0; i < urls.Count; i++)
        {
            CoroutineObject.GetInstance().StartCoroutine(GetInfo(urls[i], i / 100f));
        }
    }

    public void UpdateModule()
    {
    }

    public void Activate()
    {
        base.gameObject.SetActive(value: true);
    }

    public void Deactivate()
    {
        base.gameObject.SetActive(value: false);
    }

    public bool SetMode(int pMode)
    {
        return true;
    }

    public bool FatherHaveAvailbity(DataNode currentData)
    {
        // The parent URL is the node URL cut before its last '/', so "a/b/c" gives "a/b"; a URL
        // without '/' makes Substring throw. The method returns true only when the parent node
        // exists and its dispos entry has at least one element.
        var fatherUrl = currentData.Url.Substring(0, currentData.Url.LastIndexOf('/'));
        DataNode father = DataManager.GetInstance().GetNode(fatherUrl);
        return father != null && father.Behaviour.ModulesNode != null && father.Behaviour.ModulesNode[jsonKeyForAvailabilityModule].Count >0;
    }

}
