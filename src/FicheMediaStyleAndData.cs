/*
 * Declares the style and data entry types for the media popup. Both report FicheMedia as their
 * reference class and the Main menu, and they differ only in being Style or Data entries. The
 * single data entry, medias, names the node array that FicheMedia.SetMedia reads.
 */
using UnityEngine;

public class FicheMediaStyle : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return nameof(FicheMedia);
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    public FicheMediaStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Jalrobex) { }
}

public class FicheMediaData : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }

    public override string GetRefClassName()
    {
        return nameof(FicheMedia);
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    public FicheMediaData(string name, InfosType type, string desc) : base(name, type, desc, Template.Jalrobex) { }

    public static FicheMediaData Medias = new FicheMediaData("medias", InfosType.NodeArray, "Listes des médias (images & videos) liées à afficher");
}
