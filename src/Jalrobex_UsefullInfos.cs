/*
 * Defines the style keys of a toggle button and the button that uses them. Three keys give the off
 * icon, the on icon and the screen position, and each is resolved through the module's current
 * style. Each click reads the module's IsShowAll flag, swaps the icon and asks the module to hide
 * or show its data.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// class pour le menu style info
/// </summary>
public class UsefullInfoStyle : InfosEnum {

    public UsefullInfoStyle(string name, InfosType type, string description) : base(name, type, description, Template.All)
    {
    }

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "UsefullInfoModule";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Module;
    }

    public static UsefullInfoStyle off = new UsefullInfoStyle("UsefullInfoModule_imageOff", 
                                                                    InfosType.Image, 
                                                                    "Image quand les poi utiles sont désactivés");

    public static UsefullInfoStyle on = new UsefullInfoStyle("UsefullInfoModule_imageOn",
                                                                    InfosType.Image, 
                                                                    "Image quand les poi utiles sont activés");

    public static UsefullInfoStyle position = new UsefullInfoStyle("UsefullInfoModule_position",
                                                                        InfosType.Vector2,
                                                                        "Position du bouton dans l'écran (réf : top right");
}

public class Jalrobex_UsefullInfos : MonoBehaviour, IUsefullMenu {

    UsefullInfoModule refMod;
    Image icon;

    /// <summary>
    /// Must run before any click, because it caches the module and the "Icon" image that OnClick
    /// uses. It starts on the off sprite, wires the first child Button and places this object from
    /// the position key.
    /// </summary>
    public void Init(UsefullInfoModule refModule){
        refMod = refModule;
        icon = transform.Find("Icon").GetComponent<Image>();
        icon.sprite = refMod.currentStyle.GetSprite(UsefullInfoStyle.off);
        GetComponentInChildren<Button>().onClick.AddListener(OnClick);

        GetComponent<RectTransform>().anchoredPosition3D = refMod.currentStyle.GetVec2(UsefullInfoStyle.position);
    }

    void OnClick(){
        // The state is read from the module rather than kept here, so the icon follows the module
        // even if its data was shown or hidden elsewhere.
        if(refMod.IsShowAll){
            icon.sprite = refMod.currentStyle.GetSprite(UsefullInfoStyle.off);
            refMod.HideData();
            return;
        }
        icon.sprite = refMod.currentStyle.GetSprite(UsefullInfoStyle.on);
        refMod.ShowData();
    }
}
