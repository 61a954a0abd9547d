using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Base des menus en liste : choisit, trie et regroupe les enfants d'un nœud, puis crée leurs éléments.
// Réglages lus dans les modules du comportement du nœud parent :
//  "sort" : champ du contenu des enfants qui les ordonne ("name" pour leur nom) ; sans lui, l'ordre du flux ;
//  "pack" : champ du contenu qui les regroupe sous des séparateurs ; les enfants sans valeur vont dans "nopack".
public class BaseListBehavior : MonoBehaviour
{
    protected const string cNoPack = "nopack";

    // Valeur du champ de regroupement par libellé de séparateur
    Dictionary<string, string> mValueByPack = new Dictionary<string, string>();

    #region Items
    // Crée l'élément de liste du nœud depuis son template d'élément (ou pOverrideTemplate) et son style d'élément.
    public IMenu<InfosEnum, InfosEnum> CreateItem(DataNode pNode, Transform pParent, string pOverrideTemplate = "", Style pStyle = null)
    {
        // A null or empty override falls back to the node's own item template.
        string lTemplate = string.IsNullOrEmpty(pOverrideTemplate) ? pNode.Behaviour.MenuItemTemplate : pOverrideTemplate;
        IMenu<InfosEnum, InfosEnum> lItem = (IMenu<InfosEnum, InfosEnum>)Utils.CreateObjectWithInterface(lTemplate, typeof(IMenu<InfosEnum, InfosEnum>), out _);
        // Callers must accept null when the template cannot be built.
        if (lItem == null)
        {
            Debug.LogWarning("Échec de la création de l'élément " + lTemplate + " pour le nœud " + pNode.Name + "(id:" + pNode.Id + ")");
            return null;
        }
        lItem.Init(pNode, pParent, pStyle ?? pNode.Behaviour.MenuItemStyle);
        // Comme pour les premiers menus : toucher l'élément ouvre son nœud.
        if (lItem.RectTr.TryGetComponent<Button>(out Button lButton))
        {
            // The lambda captures pNode, so each button opens the node it was created for.
            lButton.onClick.AddListener(() => { BaseApplication.GetInstance().MenuMgr.NavigateTo(pNode.Url); });
        }
        return lItem;
    }

    // Retire l'élément de la liste. Il est détruit plutôt que gardé pour une prochaine création :
    // l'Init d'un élément peut en retirer des parties (VtkImageMenuItem sans image de fond) et ne se refait pas.
    public void RemoveItem(IMenu<InfosEnum, InfosEnum> pItem)
    {
        if (pItem != null && pItem.RectTr != null)
        {
            Destroy(pItem.RectTr.gameObject);
        }
    }

    // Appelé au changement de template : les éléments retirés étant détruits, il n'y a pas de stock à vider.
    public static void ClearStock()
    {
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
        // Children whose template is "NoMenuItem" get no list element and are left out of sorting
        // and packing.
        return pNodes.Where(n => n.Behaviour.MenuItemTemplate != "NoMenuItem").ToList();
    }

    public List<DataNode> SortNodes(List<DataNode> pNodes, DataNode pParent)
    {
        string lField = GetSetting(pParent, "sort");
        if (string.IsNullOrEmpty(lField))
        {
            // Returns a copy, so callers can change the list without touching pNode.Children.
            return new List<DataNode>(pNodes);
        }
        // OrderBy is stable: children with equal values keep their feed order.
        return pNodes.OrderBy(n => GetField(n, lField), Comparer<string>.Create(CompareValues)).ToList();
    }

    public Dictionary<string, List<DataNode>> PackNodes(List<DataNode> pNodes, DataNode pParent)
    {
        Dictionary<string, List<DataNode>> lPacks = new Dictionary<string, List<DataNode>>();
        string lField = GetSetting(pParent, "pack");
        // Cleared on every pack, so GetValuePack only answers for the last PackNodes call.
        mValueByPack.Clear();
        foreach (DataNode lNode in pNodes)
        {
            string lValue = string.IsNullOrEmpty(lField) ? "" : GetField(lNode, lField);
            string lPack = cNoPack;
            if (!string.IsNullOrEmpty(lValue))
            {
                // Libellé traduit quand Traductions.csv connaît la valeur
                string lLabel = LanguageManager.GetValue(lValue);
                // Two values with the same translated label share one pack, and that label keeps
                // the last value seen.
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
        // Unknown labels, such as "nopack", come back unchanged.
        return mValueByPack.TryGetValue(pPack, out string lValue) ? lValue : pPack;
    }

    static string GetSetting(DataNode pNode, string pKey)
    {
        return pNode.Behaviour.ModulesNode?[pKey]?.Value;
    }

    static string GetField(DataNode pNode, string pField)
    {
        // A missing field sorts and packs as the empty string.
        return pField == "name" ? pNode.Name : pNode.ContentNode?[pField]?.Value ?? "";
    }

    // Numérique quand les deux valeurs sont des nombres, alphabétique sinon
    static int CompareValues(string pA, string pB)
    {
        // Both values must parse to get a numeric order: "9" comes before "10", but "9" against
        // "abc" compares as text.
        if (double.TryParse(pA, NumberStyles.Float, CultureInfo.InvariantCulture, out double lA) && double.TryParse(pB, NumberStyles.Float, CultureInfo.InvariantCulture, out double lB))
        {
            return lA.CompareTo(lB);
        }
        return string.Compare(pA, pB, CultureInfo.CurrentCulture, CompareOptions.IgnoreCase);
    }
    #endregion
}
