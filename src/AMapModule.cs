using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Module qui porte sur la carte les objets d'un type de noeud (points, traces, zones) : les montre, les cache et
// les sélectionne. Ses objets restent en place quand le module est désactivé.
public abstract class AMapModule : MonoBehaviour, IModule
{
    public abstract IEnumerator Setup(Style pStyle, List<DataNode> pNodes = null, string pLanguage = "fr");

    public abstract bool Select(DataNode pNode);
    public abstract bool Unselect(DataNode pNode);
    public abstract bool Show(DataNode pNode);
    public abstract bool Hide(DataNode pNode);
    public abstract bool ShowAll(List<DataNode> pAllNode = null);
    public abstract bool HideAll(List<DataNode> pAllNode = null);
    public abstract bool HideAllExcept(List<DataNode> pAllNode);
    public abstract bool SetMode(int pMode);

    public virtual bool UnselectAll(List<DataNode> pAllNode = null)
    {
        pAllNode?.ForEach(n => Unselect(n));
        return true;
    }

    public virtual void Activate() { }
    public virtual void Deactivate() { }
    public virtual void UpdateModule() { }
    public virtual void UpdateLanguage() { }
}
