/*
 * Declares the data keys a SearchItem reads in the Departemental template: a media node array,
 * each media's url field, and an array of image URLs. Each entry gives its JSON key, its InfosType
 * and a description.
 */
using SimpleJSON;

public class SearchItemData : InfosEnum
{
    public static SearchItemData Medias =
        new SearchItemData("medias", InfosType.NodeArray,
            "Listes des médias liés au poi, seule la première image est affiché pour le moment");

    public static SearchItemData Medias_URL =
        new SearchItemData("url", InfosType.String,
            "url du media, doit se terminé par l'extension du fichier");

    public static SearchItemData Images =
        new SearchItemData("images", InfosType.ImageArray, "Urls des images");

    #region Constructor

    /// <summary>
    /// These entries are classed as data keys, bound to the SearchItem class and the menu item
    /// category.
    /// </summary>
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }

    public override string GetRefClassName()
    {
        return "SearchItem";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.MenuItem;
    }

    /// <summary>
    /// Every entry is registered for the Departemental template.
    /// </summary>
    public SearchItemData(string name, InfosType type, string desc) : base(name, type, desc, Template.Departemental, null)
    {
    }
    #endregion
}
