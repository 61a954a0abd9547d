/*
 * Loads the nodes of the usefullInfos group, registers them with the 3D display as a hidden group,
 * and creates a template-specific menu implementing IUsefullMenu that is handed this module.
 * ShowData and HideData toggle the group's visibility in the 3D display and keep IsShowAll in
 * step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UsefullInfoModule : MonoBehaviour, IModule
{
    private string idGrp = "usefullInfos";

    public Style currentStyle;
    private List<DataNode> poisNodes;
    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        currentStyle = pStyle;
        poisNodes = DataManager.GetInstance().GetNodeAndChildren(idGrp);

        // With no nodes in the group, no group is registered and no menu is created.
        if (poisNodes.Count == 0)
            yield break;

        BaseApplication.GetInstance().Disp3D.AddGroup(idGrp, poisNodes);
        BaseApplication.GetInstance().Disp3D.HideData(poisNodes, idGrp);

        GameObject go = null;
        // The prefab name is the configured template followed by _UsefullInfos.
        IUsefullMenu ui = (IUsefullMenu)Utils.CreateObjectWithInterface(Config.Other.Template + "_UsefullInfos", typeof(IUsefullMenu), out go);

        go.transform.SetParent(BaseApplication.GetInstance().MenuMgr.ModulesPart);
        go.transform.SetAsLastSibling();
        IsShowAll = false;
        ui.Init(this);

        yield break;
    }

    public bool IsShowAll { get; private set; }
    public void ShowData()
    {
        BaseApplication.GetInstance().Disp3D.ShowData(poisNodes, idGrp);
        IsShowAll = true;
    }

    public void HideData()
    {
        BaseApplication.GetInstance().Disp3D.HideData(poisNodes, idGrp);
        IsShowAll = false;
    }

    public void UpdateModule()
    {

    }

    public void UpdateLanguage()
    {
    }

    public void Activate()
    {
        this.gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        this.gameObject.SetActive(false);
    }

    public bool SetMode(int pMode)
    {
        return true;
    }
}
