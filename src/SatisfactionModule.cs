/*
 * Loads survey questions from the "satisfaction" data node into QuestionsById. When at least one
 * question exists, it creates the template's satisfaction menu, places it last under the menu's
 * modules area and passes itself to the menu's Init. Without the node or any questions, no menu is
 * created.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class SatisfactionModule : MonoBehaviour, IModule
{
    public Style currentStyle;
    public Dictionary<string, string> QuestionsById = new Dictionary<string, string>();

    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        DataNode data = DataManager.GetInstance().GetNode("satisfaction");
        if (data == null)
        {
            yield break;
        }
        InitQuestions(data);
        if (QuestionsById.Count == 0)
        {
            yield break;
        }

        currentStyle = pStyle;

        // Looked up by the configured template name plus "_Satisfaction"; the object must
        // implement IStatisfactionMenu.
        IStatisfactionMenu menu = (IStatisfactionMenu)Utils.CreateObjectWithInterface(Config.Other.Template + "_Satisfaction", typeof(IStatisfactionMenu), out GameObject go);
        if (menu != null)
        {
            go.transform.SetParent(BaseApplication.GetInstance().MenuMgr.ModulesPart);
            go.transform.SetAsLastSibling();
            IsShowAll = false;
            menu.Init(this);
            yield break;
        }
    }

    void InitQuestions(DataNode pNode)
    {
        // Ids must be unique, because Dictionary.Add throws on a repeated id.
        for (int i = 0; i < pNode.JSONNode["questions"].Count; i++)
        {
            JSONNode item = pNode.JSONNode["questions"][i];
            QuestionsById.Add(item["id"], item["question"]);
        }
    }
    public bool IsShowAll { get; private set; }

    public void Update()
    {
    }

    public void UpdateModule()
    {
    }

    public void UpdateLanguage()
    {
    }

    public void Activate()
    {
        gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public bool SetMode(int pMode)
    {
        return true;
    }
}
