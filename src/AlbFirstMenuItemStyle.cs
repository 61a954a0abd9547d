/*
 * Declares the two style keys of the first-menu item: a background image and an integer minimum
 * width, listed as menu-item styles under the Brirelio template.
 */
using UnityEngine;

public class AlbFirstMenuItemStyle : InfosEnum
{
    public static AlbFirstMenuItemStyle bgImage = new AlbFirstMenuItemStyle("AlbFirstMenuItem_backgroundImage", InfosType.Image, "(960x1080) Image du bouton");
    
    /// <summary>
    /// Per the description, paired widths such as 1280 and 640 share the screen two thirds to one
    /// third when the main menu has two items.
    /// </summary>
    public static AlbFirstMenuItemStyle minWidth = new AlbFirstMenuItemStyle("AlbFirstMenuItem_minWidth", InfosType.Integer, "L'item prendra au minimum la taille spécifié. Permet d'agrandir un élément, mettre à 1280 si on veut que l'élement prenne 2 tiers de l'écran s'il y a 2 items sur le menu principal, et l'autre élément doit avoir pour valeur 640)");

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "AlbFirstMenuItem";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.MenuItem;
    }

    public AlbFirstMenuItemStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Brirelio) { }
}
