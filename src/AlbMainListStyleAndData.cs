/*
 * Declares the setting keys of the AlbMainList menu: style keys for an optional fake map
 * background and its image, and data keys read from each node's content. Each key is a static
 * InfosEnum instance built with the Brirelio template, reporting AlbMainList as its ref class and
 * Main as its menu type. Medias_URL, Medias_Type and Medias_Credits pass Medias as their parent
 * entry, so they describe fields inside each media node.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AlbMainListStyle : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "AlbMainList";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    public AlbMainListStyle(string name, InfosType type, string desc)
        : base(name, type, desc, Template.Brirelio)
    {
    }

    public static AlbMainListStyle bgImage = new AlbMainListStyle("AlbMainList_background", InfosType.Image, "(1920x1080) Image de fond si useFakeMap est vrai");
    /// <summary>
    /// AlbMainList.SetFakeMap lower-cases this key's string value and compares it with true.
    /// </summary>
    public static AlbMainListStyle useFakeMap = new AlbMainListStyle("AlbMainList_useFakeMap", InfosType.Boolean, "Si vrai affiche l'image de fond à la place de la carte");
}

public class AlbMainListData : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }

    public override string GetRefClassName()
    {
        return "AlbMainList";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    /// <summary>
    /// parent is optional and defaults to null for top-level keys.
    /// </summary>
    public AlbMainListData(string name, InfosType type, string desc, InfosEnum parent = null)
        : base(name, type, desc, Template.Brirelio, parent)
    {
    }

    /// <summary>
    /// Media keys are declared here, while SetMenuInfo reads media through
    /// AlbFicheRandoData.Medias.
    /// </summary>
    public static AlbMainListData Medias = new AlbMainListData("medias", InfosType.NodeArray, "Listes des médias liés au poi, seule la première image est affiché pour le moment", null);
    public static AlbMainListData Medias_URL = new AlbMainListData("url", InfosType.String, "url du media, doit se terminé par l'extension du fichier", Medias);
    public static AlbMainListData Medias_Type = new AlbMainListData("type", InfosType.String, "type de media, pas utilisé côté application pour le moment", Medias);
    public static AlbMainListData Medias_Credits = new AlbMainListData("credits", InfosType.String, "Credits liés au média. Pas encore affichés dans l'application.", Medias);
    /// <summary>
    /// The key named title backs subTitle and description backs text; SetMenuInfo reads node
    /// content through their Value.
    /// </summary>
    public static AlbMainListData subTitle = new AlbMainListData("title", InfosType.String, "Titre principal", null);
    public static AlbMainListData text = new AlbMainListData("description", InfosType.String, "Text de description", null);
}
