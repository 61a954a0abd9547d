/*
 * Declares the two image style keys for the previous and next arrow buttons used in paging. It is
 * registered under the VtkPaging class name with MenuType.Other.
 */
using UnityEngine;
using UnityEngine.UI;

public class VtkPagingStyle : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    public override string GetRefClassName() { return "VtkPaging"; }
    public override MenuType GetMenuType() { return MenuType.Other; }

    public VtkPagingStyle(string name, InfosType type, string desc) :
        base(name, type, desc, Template.Valvovo)
    { }

    public static VtkPagingStyle PreviousButton = new VtkPagingStyle("VtkPaging_previousIcon", InfosType.Image, "(50x50) Flèche du bouton précédent quand on a de la pagination");
    public static VtkPagingStyle NextButton = new VtkPagingStyle("VtkPaging_nextIcon", InfosType.Image, "(50x50) Flèche du bouton suivant quand on a de la pagination");
}
