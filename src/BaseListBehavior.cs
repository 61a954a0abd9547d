using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

// Base des menus en liste : choisit, trie et regroupe les enfants d'un nœud, puis crée leurs éléments.
// Réglages lus dans les modules du comportement du nœud parent :
//  "sort" : champ du contenu des enfants qui les ordonne ("name" pour leur nom) ; sans lui, l'ordre du flux ;
//  "pack" : champ du contenu qui les regroupe sous des séparateurs ; les enfants sans valeur vont dans "nopack".
public class BaseListBehavior : MonoBehaviour
{
    const string cNoPack = "nopack";

    // Éléments retirés, gardés inactifs pour être réutilisés, par template
    static Dictionary<string, List<IMenu<InfosEnum, InfosEnum>>> mStock = new Dictionary<string, List<IMenu<InfosEnum, InfosEnum>>>();
    static Dictionary<IMenu<InfosEnum, InfosEnum>, string> mTemplateByItem = new Dictionary<IMenu<InfosEnum, InfosEnum>, string>();

    // Valeur du champ de regroupement par libellé de séparateur
    Dictionary<string, string> mValueByPack = new Dictionary<string, string>();

    #region Items
    // Crée l'élément de liste du nœud depuis son template d'élément (ou pOverrideTemplate) et son style d'élément.
    public IMenu<InfosEnum, InfosEnum> CreateItem(DataNode pNode, Transform pParent, string pOverrideTemplate = "", Style pStyle = null)
    {
        string lTemplate = string.IsNullOrEmpty(pOverrideTemplate) ? pNode.Behaviour.MenuItemTemplate : pOverrideTemplate;
        IMenu<InfosEnum, InfosEnum> lItem = null;
        if (mStock.TryGetValue(lTemplate ?? "", out List<IMenu<InfosEnum, InfosEnum>> lStocked))
        {
            lStocked.RemoveAll(i => i.RectTr == null);
            if (lStocked.Count > 0)
            {
                lItem = lStocked[lStocked.Count - 1];
                lStocked.RemoveAt(lStocked.Count - 1);
                lItem.RectTr.gameObject.SetActive(true);
            }
        }
        if (lItem == null)
        {
            lItem = (IMenu<InfosEnum, InfosEnum>)Utils.CreateObjectWithInterface(lTemplate, typeof(IMenu<InfosEnum, InfosEnum>), out _);
            if (lItem == null)
            {
                Debug.LogWarning("Échec de la création de l'élément " + lTemplate + " pour le nœud " + pNode.Name + "(id:" + pNode.Id + ")");
                return null;
            }
            mTemplateByItem[lItem] = lTemplate;
        }
        lItem.Init(pNode, pParent, pStyle ?? pNode.Behaviour.MenuItemStyle);
        return lItem;
    }

    // Retire l'élément de la liste et le garde pour une prochaine création.
    public void RemoveItem(IMenu<InfosEnum, InfosEnum> pItem)
    {
        if (pItem == null || pItem.RectTr == null)
        {
            return;
        }
        pItem.CurrentData = null;
        pItem.IsSelected = false;
        pItem.RectTr.gameObject.SetActive(false);
        BaseApplication lApp = BaseApplication.GetInstance();
        pItem.RectTr.SetParent(lApp != null && lApp.MenuMgr != null ? lApp.MenuMgr.Trash : null, false);
        string lTemplate = mTemplateByItem.TryGetValue(pItem, out string lName) ? lName : "";
        if (!mStock.ContainsKey(lTemplate))
        {
            mStock.Add(lTemplate, new List<IMenu<InfosEnum, InfosEnum>>());
        }
        mStock[lTemplate].Add(pItem);
    }

    public static void ClearStock()
    {
        foreach (List<IMenu<InfosEnum, InfosEnum>> lItems in mStock.Values)
        {
            foreach (IMenu<InfosEnum, InfosEnum> lItem in lItems)
            {
                if (lItem.RectTr != null)
                {
                    Destroy(lItem.RectTr.gameObject);
                }
            }
        }
        mStock.Clear();
        mTemplateByItem.Clear();
    }
    #endregion

    #region Filter, sort and pack
    public List<DataNode> FilterAndSortChildren(DataNode pNode)
    {
        return SortNodes(FilterNodes(pNode.Children), pNode);
    }

    public Dictionary<string, List<DataNode>> FilterSortAndPackChildren(DataNode pNode)
    {
        return FilterSortAndPack(pNode.Children, pNode);
    }

    public Dictionary<string, List<DataNode>> FilterSortAndPack(List<DataNode> pNodes, DataNode pParent)
    {
        return PackNodes(SortNodes(FilterNodes(pNodes), pParent), pParent);
    }

    // Les nœuds qui ont un élément de liste
    protected virtual List<DataNode> FilterNodes(List<DataNode> pNodes)
    {
        return pNodes.Where(n => n.Behaviour.MenuItemTemplate != "NoMenuItem").ToList();
    }

    public List<DataNode> SortNodes(List<DataNode> pNodes, DataNode pParent)
    {
        string lField = GetSetting(pParent, "sort");
        if (string.IsNullOrEmpty(lField))
        {
            return new List<DataNode>(pNodes);
        }
        return pNodes.OrderBy(n => GetField(n, lField), Comparer<string>.Create(CompareValues)).ToList();
    }

    public Dictionary<string, List<DataNode>> PackNodes(List<DataNode> pNodes, DataNode pParent)
    {
        Dictionary<string, List<DataNode>> lPacks = new Dictionary<string, List<DataNode>>();
        string lField = GetSetting(pParent, "pack");
        mValueByPack.Clear();
        foreach (DataNode lNode in pNodes)
        {
            string lValue = string.IsNullOrEmpty(lField) ? "" : GetField(lNode, lField);
            string lPack = cNoPack;
            if (!string.IsNullOrEmpty(lValue))
            {
                // Libellé traduit quand Traductions.csv connaît la valeur
                string lLabel = LanguageManager.GetValue(lValue);
                lPack = string.IsNullOrEmpty(lLabel) ? lValue : lLabel;
                mValueByPack[lPack] = lValue;
            }
            if (!lPacks.ContainsKey(lPack))
            {
                lPacks.Add(lPack, new List<DataNode>());
            }
            lPacks[lPack].Add(lNode);
        }
        return lPacks;
    }

    // La valeur du champ de regroupement d'un libellé de séparateur
    public string GetValuePack(string pPack)
    {
        return mValueByPack.TryGetValue(pPack, out string lValue) ? lValue : pPack;
    }

    static string GetSetting(DataNode pNode, string pKey)
    {
        return pNode.Behaviour.ModulesNode?[pKey]?.Value;
    }

    static string GetField(DataNode pNode, string pField)
    {
        return pField == "name" ? pNode.Name : pNode.ContentNode?[pField]?.Value ?? "";
    }

    // Numérique quand les deux valeurs sont des nombres, alphabétique sinon
    static int CompareValues(string pA, string pB)
    {
        if (double.TryParse(pA, NumberStyles.Float, CultureInfo.InvariantCulture, out double lA) && double.TryParse(pB, NumberStyles.Float, CultureInfo.InvariantCulture, out double lB))
        {
            return lA.CompareTo(lB);
        }
        return string.Compare(pA, pB, CultureInfo.CurrentCulture, CompareOptions.IgnoreCase);
    }
    #endregion
}
