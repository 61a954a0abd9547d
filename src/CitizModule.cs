/*
 * For every data node that has a "citiz" module entry, downloads a station list and turns each
 * station into a menu item with a point geometry. The items are nested under a copy of the node's
 * ancestor chain. The result is written to the media folder as created_<node name>_<language>.json
 * and then loaded through DataManager. Nodes are handled one after another, because Setup yields
 * on each CreateJSon coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using SimpleJSON;


public class CitizModule : MonoBehaviour, IModule
{
    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
	{
		// A null node list makes the loop do nothing.
		for (int i = 0; pNode != null && i < pNode.Count; i++)
		{
			var citiz = pNode[i].ModulesNode["citiz"];
			if (citiz != null)
			{
				var jsonFile = Path.Combine(MediaManager.GetInstance().MediaFolder, "created_" + pNode[i].Name + "_" + pLanguage + ".json");
				yield return CreateJSon(pNode[i], citiz, pLanguage, jsonFile);
				yield return null;

			}
		}
	}

	IEnumerator CreateJSon(DataNode pNode, JSONNode citiz, string language, string jsonFilepath)
	{
		JSONNode nodeMenu;
		// nodeMenu comes back as the object that stands for pNode itself, so the stations become
		// children of the node that declared the module.
		var lRoot = CreateParentStructure(pNode, out nodeMenu);
        var bhv = citiz["childBhv"];
		var url = (string)citiz["url_stations"];
		using var request = new UnityWebRequest(url);

		//download
		request.downloadHandler = new DownloadHandlerBuffer();
		request.SetRequestHeader("accept", "application/json");
		yield return request.SendWebRequest();

		// On failure only the error is logged; no file is written or loaded for this node.
		if (request.result != UnityWebRequest.Result.Success)
		{
			Debug.LogError($"fail to download {url} => {request.result} : {request.error}");
			yield break;
		}

		var json = JSON.Parse(request.downloadHandler.text);
		for (int i = 0;i<json.Count;i++)
		{
			var station = json[i];
			var wgs = new GPSCoords(station["gpsLongitude"].AsFloat, station["gpsLatitude"].AsFloat);
			var content = new Dictionary<string, string>();
			content.Add("stationId", station["stationId"]);
			content.Add("city", station["city"]);
			content.Add("description", station["externalRemark"]);

            // The station name is used as both id and name, so two stations with the same name get
            // the same id.
            nodeMenu["menu"].Add(CreateJSonNode(station["name"],bhv, wgs, content));

		}
		File.WriteAllText(jsonFilepath, lRoot.ToString(), Encoding.UTF8);
		// Loading starts only after the file is fully written, so the loader reads the complete
		// station list.
		yield return DataManager.GetInstance().LoadFileFromModule(jsonFilepath, language);
        
	}

    JSONNode CreateJSonNode(string name, JSONNode bhv, GPSCoords wgs, Dictionary<string, string> content = null)
    {
		var node = new JSONObject();
		node["id"] = name;
		node["name"] = name;
		node["behaviour"] = new JSONObject();
        // Every station copies the same four behaviour entries from the node's childBhv object.
        node["behaviour"]["main"] = bhv["main"];
        node["behaviour"]["menu_item"] = bhv["menu_item"];
        node["behaviour"]["breadcrumb"] = bhv["breadcrumb"];
        node["behaviour"]["style"] = bhv["style"];




        node["behaviour"]["world"] = new JSONObject();
        node["behaviour"]["world"]["geometry"] = new JSONObject() {
            ["type"] = "Point",
            ["coordinates"] = new JSONArray(),
        };
        // Coordinates are stored as converted Lambert 93 values, longitude field first, each
        // formatted as a string with "0", which rounds to whole units.
        var lambertPos = Conversion.WGS84ToLambert93(wgs);
        node["behaviour"]["world"]["geometry"]["coordinates"].Add(lambertPos.longitude.ToString("0"));
        node["behaviour"]["world"]["geometry"]["coordinates"].Add(lambertPos.latitude.ToString("0"));

        node["content"] = new JSONObject();

        if (content != null)
		{
			foreach(var c in content)
			{
				node["content"][c.Key] = c.Value;
			}
		}

		return node;

    }

	/// <summary>
	/// Walks up with GetParentNode until it returns null, then rebuilds the chain top-down as
	/// nested menu objects. For Root &gt; City &gt; Stations the result is {menu:[{Root,
	/// menu:[{City, menu:[{Stations, menu:[]}]}]}]}, and lastMenu is the Stations object.
	/// </summary>
	JSONNode CreateParentStructure(DataNode pNode, out JSONNode lastMenu)
	{
        var root = new JSONObject();
        root["menu"] = new JSONArray();
        lastMenu = root;

        //liste des noeuds parents
        var parentNodeList = new List<DataNode>();
		var parentNode = pNode;
		while(parentNode != null)
		{
			parentNodeList.Add(parentNode);
			parentNode = DataManager.GetInstance().GetParentNode(parentNode);
		}
        //reverse, on part du parent vers l'enfant
        parentNodeList.Reverse();

        for (int i =0;i< parentNodeList.Count;i++)
        {
			var node = parentNodeList[i];
            var tmpNode = new JSONObject();
            tmpNode["id"] = node.Id;
            tmpNode["name"] = node.Name;
            tmpNode["menu"] = new JSONArray();
            lastMenu["menu"].Add(tmpNode);
            lastMenu = tmpNode;

        }

        return root;

	}

    public void Activate()
    {
        
    }

    public void Deactivate()
    {
       
    }

    public bool SetMode(int pMode)
    {

        return true;
    }

    public void UpdateLanguage()
    {
        
    }

    public void UpdateModule()
    {
        
    }
}
