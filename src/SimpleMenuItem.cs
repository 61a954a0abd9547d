using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// Élément de liste Jalrobex (templates "SimpleMenuItem", et "FirstMenuItem" sur l'accueil) : le nom du nœud ;
// le bouton de sa racine ouvre le nœud (BaseListBehavior.CreateItem, MenuManager.CreateFirstMenu).
public class SimpleMenuItem : MonoBehaviour, IMenu<InfosEnum, InfosEnum>
{
    #region IMenu
    public RectTransform RectTr { get; set; }
    public DataNode CurrentData { get; set; }
    public bool IsSelected { get; set; }
    public bool IsPopup { get { return false; } }

    public void Init(DataNode pNode, Transform pParent, Style pStyle)
    {
        CurrentData = pNode;
        RectTr = GetComponent<RectTransform>();
        RectTr.SetParent(pParent, false);
        Text lText = transform.Find("Text").GetComponent<Text>();
        lText.text = pNode.Name;
        Style.ApplyOnText(TextStyleNames.Jalrobex_ItemTxt, lText);
    }

    public IEnumerator OnOpen()
    {
        yield break;
    }

    public IEnumerator OnClose()
    {
        Destroy(gameObject);
        yield break;
    }

    public void Select(DataNode pNode)
    {
        IsSelected = pNode == CurrentData;
    }

    public void Deselect(DataNode pNode)
    {
        IsSelected = false;
    }
    #endregion
}
