using System.Collections.Generic;
using SimpleJSON;

// Un nœud du flux : { "id", "name", "behaviour", "content", "modules", "menu": [ enfants ] }.
// Son url est celle de son parent suivie de "/" et de son id ("/" pour la racine du flux).
public class DataNode
{
    public string Id;
    public string Name;
    public string Url;
    public string SnapId;
    public JSONNode JSONNode;
    public JSONNode ContentNode;
    public JSONNode ModulesNode;
    public NodeBehaviour Behaviour;
    public MapObject MapObject;
    public List<DataNode> Children = new List<DataNode>();

    public DataNode(JSONNode pNode, string pUrl)
    {
        JSONNode = pNode;
        Id = pNode["id"];
        Name = pNode["name"].Value;
        Url = pUrl;
        SnapId = pNode["snapId"];
        ContentNode = pNode["content"];
        ModulesNode = pNode["modules"];
        Behaviour = new NodeBehaviour(pNode["behaviour"], ModulesNode);
        MapObject = MapObject.CreateMapObject(pNode["behaviour"]["world"]["geometry"], this, Behaviour.WorldStyle);
    }
}
