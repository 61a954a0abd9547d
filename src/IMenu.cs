using System.Collections;
using UnityEngine;

// Menu, fiche, popup ou élément de liste créé depuis le template d'un nœud.
// Covariant : tous les menus sont manipulés comme IMenu<InfosEnum, InfosEnum>.
public interface IMenu<out S, out D> where S : InfosEnum where D : InfosEnum
{
    RectTransform RectTr { get; set; }
    DataNode CurrentData { get; set; }
    bool IsSelected { get; set; }
    bool IsPopup { get; }

    void Init(DataNode pNode, Transform pParent, Style pStyle);
    IEnumerator OnOpen();
    IEnumerator OnClose();
    void Select(DataNode pNode);
    void Deselect(DataNode pNode);
}
