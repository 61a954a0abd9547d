using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Module mis en place au démarrage (BaseApplication.Start) que rien d'autre ne lit : les membres d'IModule
public class GMapsModule : MonoBehaviour, IModule
{
    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        yield break;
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
