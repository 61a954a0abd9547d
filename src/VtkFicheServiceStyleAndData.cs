using System;

#pragma warning disable 0414 //disable warning in 'unused var'

/// <summary>
/// Each public static field below is one style entry for the VtkFicheService ref. Its first
/// argument is the style key, always prefixed "VtkFicheService_". Renaming a key changes which
/// stored style it refers to, so edit the field name rather than the string. The constructor always
/// passes a null parent, so style entries are never nested, unlike VtkFicheServiceData.
/// </summary>
[Serializable]
/**
 *\~french
 * @brief Cette Enumeration définie la valeur des styles pour le ref VtkFicheService
 */
public class VtkFicheServiceStyle : InfosEnum
{
    /**
     * @cond DOXYGEN_SHOW_PROTECTED
     */
    public override EnumerationType GetEnumType()
    {
        // This return value is what separates these entries from VtkFicheServiceData. Both classes
        // otherwise report the same ref class name and menu type. Changing it to Data would make
        // the two classes indistinguishable by kind.
        return EnumerationType.Style;
    }
    /**
     * @endcond
     */
    /**
     * @cond DOXYGEN_SHOW_PROTECTED
     */
    public override string GetRefClassName()
    {
        // Must stay identical to the string returned by VtkFicheServiceData.GetRefClassName. The
        // styles and the data are linked to the same ref through this value. A typo here would
        // attach the styles to a ref of a different name.
        return "VtkFicheService";
    }
    /**
     * @endcond
     */
    /**
     * @cond DOXYGEN_SHOW_PROTECTED
     */
    public override MenuType GetMenuType()
    {
        // Both the style and data enumerations for this ref return Main. Keep them in step if one
        // is moved to another menu.
        return MenuType.Main;
    }
    /**
     * @endcond
     */
#pragma warning restore 0414

    /**
     * @cond DOXYGEN_SHOW_PROTECTED
     */
    public VtkFicheServiceStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Valvovo, null) { }
    /**
     * @endcond
     */
    /**
     * @~french
     *\brief Style pour la couleur principale utilisée pour les fiches service
     */
    public static VtkFicheServiceStyle mainColor = new VtkFicheServiceStyle("VtkFicheService_color", InfosType.Color, "Couleur principale utilisée (separateur, item, etc.)");
    /**
     * @~french
     *\brief Style pour la couleur secondaire utilisée pour les fiches service
     */
    public static VtkFicheServiceStyle secondaryColor = new VtkFicheServiceStyle("VtkFicheService_secondaryColor", InfosType.Color, "Couleur secondaire");
    /**
     * @~french
     *\brief Style pour l'image du bouton de localisation ville sur la page description
     */
    public static VtkFicheServiceStyle cityIcon = new VtkFicheServiceStyle("VtkFicheService_cityIcon", InfosType.Image, "(25x25) Icone de l'adresse dans l'onglet 'Comment s'y rendre'");
    /**
     * @~french
     *\brief Style pour l'icone de téléphone sur la page description
     */
    public static VtkFicheServiceStyle description_phone = new VtkFicheServiceStyle("VtkFicheService_description_phone", InfosType.Image, "(50x50)Icone de téléphone dans l'onglet 'Description'");
    /**
     * @~french
     *\brief Style pour l'image du site internet sur la page description
     */
    public static VtkFicheServiceStyle description_web = new VtkFicheServiceStyle("VtkFicheService_description_web", InfosType.Image, "(50x50)Icone du site internet dans l'onglet 'Description'");
    /**
     * @~french
     *\brief Style pour l'icone des ouvertures sur la page description
     */
    public static VtkFicheServiceStyle description_opening = new VtkFicheServiceStyle("VtkFicheService_description_opening", InfosType.Image, "(50x50)Icone des ouvertures dans l'onglet 'Description'");
    /**
     * @~french
     *\brief Style pour l'icone des prix sur la page description
     */
    public static VtkFicheServiceStyle description_prices = new VtkFicheServiceStyle("VtkFicheService_description_prices", InfosType.Image, "(50x50)Icone des tarifs dans l'onglet 'Description'");
    /**
     * @~french
     *\brief Style pour l'image des langues 
     */
    public static VtkFicheServiceStyle description_language = new VtkFicheServiceStyle("VtkFicheService_description_language", InfosType.Image, "(50x50)Icone des langues dans l'onglet 'Description'");
    /**
    * @~french
    *\brief Style pour l'image de fond du bouton voir le site 
    */
    public static VtkFicheServiceStyle description_webBg = new VtkFicheServiceStyle("VtkFicheService_description_webBg", InfosType.Image, "(130x35) Image de fond du bouton voir le site dans l'onglet 'Description'");
    /**
     * @~french
     *\brief Style pour l'image de la disponibilité 
     */
    public static VtkFicheServiceStyle dispoIcon = new VtkFicheServiceStyle("VtkFicheService_DispoIcon", InfosType.Image, "(30x30) Icone de dispo");
    /**
     * @~french
     *\brief Style pour l'image du bouton de switch carto 
     */
    public static VtkFicheServiceStyle switchMapIcon = new VtkFicheServiceStyle("VtkFicheService_SwitchMapIcon", InfosType.Image, "(30x30) Icone de switch carto");

    /**
     * @~french
     *\brief Style pour la couleur du texte de disponibilité lorsque que le service est ouvert
     */
    public static VtkFicheServiceStyle availabilityColorOpen = new VtkFicheServiceStyle("VtkFicheService_openAvailablity", InfosType.Color, "Couleur de la dispo quand ouvert");
    /**
     * @~french
     *\brief Style pour la couleur du texte de disponibilité lorsque que le service est fermé
     */
    public static VtkFicheServiceStyle availabilityColorClose = new VtkFicheServiceStyle("VtkFicheService_closeAvailablity", InfosType.Color, "Couleur de la dispo quand fermé");
    /**
    * @~french
    *\brief Style pour l'image affichée quand aucun media n'est proposé sur la fiche services
    */
    public static VtkFicheServiceStyle noMediaImage = new VtkFicheServiceStyle("VtkFicheService_noMedia", InfosType.Image, "(1080x540) Image affichée quand aucun media n'existe pour la fiche services");

    /// <summary>
    /// Unlike its neighbours this entry has no brief, but it follows the same convention. The size
    /// in parentheses at the start of the description, here 34x140, gives the expected image
    /// dimensions in the same form as the other image styles, such as (50x50) or (1080x540).
    /// </summary>
    public static VtkFicheServiceStyle dlAndGotoBg  = new VtkFicheServiceStyle("VtkFicheService_dlAndGotoBg", InfosType.Image, "(34x140) Image de fond");
    /**
    * @~french
    *\brief Style pour l'icone de téléchargement 
    */
    public static VtkFicheServiceStyle dlIcon = new VtkFicheServiceStyle("VtkFicheService_downloadIcon", InfosType.Image, "(50x50) Icon pour le bouton de download");
    /**
    * @~french
    *\brief Style pour l'icone du bouton 'Y aller' 
    */
    public static VtkFicheServiceStyle gotoIcon = new VtkFicheServiceStyle("VtkFicheService_gotoIcon", InfosType.Image, "(50x50) Icon pour le bouton 'Y aller'");



}


/**
 * @cond DOXYGEN_SHOW_PROTECTED
 */
[Serializable]
/**
 *\~french 
 * * @brief Cette Enumeration définie la valeur des Datas pour le ref VtkFicheService
 */
public class VtkFicheServiceData : InfosEnum
{
    /**
     * @cond DOXYGEN_SHOW_PROTECTED
     */
    public override EnumerationType GetEnumType()
    {
        // Data entries name the keys read from the ref's content. Their first constructor argument
        // is the bare key ("description", "city", ...) without the "VtkFicheService_" prefix used
        // by the styles. Renaming one breaks the match with that key. The optional parent argument
        // lets a data entry be nested under another InfosEnum, which styles cannot do.
        return EnumerationType.Data;
    }
    /**
     * @endcond
     */

    /**
     * @cond DOXYGEN_SHOW_PROTECTED
     */
    public override string GetRefClassName()
    {
        // Kept equal to VtkFicheServiceStyle.GetRefClassName so data and styles describe the same
        // ref.
        return "VtkFicheService";
    }
    /**
     * @endcond
     */

    /**
     * @cond DOXYGEN_SHOW_PROTECTED
     */
    public override MenuType GetMenuType()
    {
        // Same menu as the style enumeration for this ref.
        return MenuType.Main;
    }
    /**
     * @endcond
     */

    /**
     * @cond DOXYGEN_SHOW_PROTECTED
     */
    public VtkFicheServiceData(string name, InfosType type, string desc, InfosEnum parent = null) : base(name, type, desc, Template.Valvovo, parent) { }
    /**
     * @endcond
     */

    /**
     * @~french
     *\brief Valeur de la key 'description' pour le ref VtkFicheServices
     */
    public static VtkFicheServiceData DescriptionCard = new VtkFicheServiceData("description", InfosType.String, "Description du parcours");
    /**
     * @~french
     *\brief Valeur de la key 'city' pour le ref VtkFicheServices
     */
    public static VtkFicheServiceData city = new VtkFicheServiceData("city", InfosType.String, "Ville du service");
    /**
     * @~french
     *\brief Valeur de la key 'postal' pour le ref VtkFicheServices
     */
    public static VtkFicheServiceData postal = new VtkFicheServiceData("postal", InfosType.String, "Code postale de la ville du service");
    /**
     * @~french
     *\brief Valeur de la key 'address' pour le ref VtkFicheServices
     */
    public static VtkFicheServiceData address = new VtkFicheServiceData("address", InfosType.String, "Adresse du service, complète si les champs 'city' et 'postal' sont remplis, numéro et rue sinon"); //If city and postal aren't fill, this is the full address, otherwise it's number and street
    /**
     * @~french
     *\brief Valeur de la key 'type' pour le ref VtkFicheServices
     */
    public static VtkFicheServiceData TypeCard = new VtkFicheServiceData("type", InfosType.String, "Type de service, affiché sous le nom et la ville");
    /**
     * @~french
     *\brief Valeur de la key 'web' pour le ref VtkFicheServices
     */
    public static VtkFicheServiceData web = new VtkFicheServiceData("web", InfosType.String, "Url du site web lié au service");
    /**
     * @~french
     *\brief Valeur de la key 'phone' pour le ref VtkFicheServices
     */
    public static VtkFicheServiceData phone = new VtkFicheServiceData("phone", InfosType.String, "Numéro(s) de téléphone lié au service");
    /**
     * @~french
     *\brief Valeur de la key 'opening' pour le ref VtkFicheServices
     */
    public static VtkFicheServiceData opening = new VtkFicheServiceData("opening", InfosType.String, "Ouverture du service");
    /**
     * @~french
     *\brief Valeur de la key 'prices' pour le ref VtkFicheServices
     */
    public static VtkFicheServiceData prices = new VtkFicheServiceData("prices", InfosType.String, "Prix du service");
    /**
     * @~french
     *\brief Valeur de la key 'languages' pour le ref VtkFicheServices
     */
    public static VtkFicheServiceData languages = new VtkFicheServiceData("languages", InfosType.StringArray, "Langues parlées");
    /**
     * @~french
     *\brief Valeur de la key 'service' pour le ref VtkFicheServices
     */
    public static VtkFicheServiceData service = new VtkFicheServiceData("service", InfosType.StringArray, "Services");
    /**
     * @~french
     *\brief Valeur de la key 'equipment' pour le ref VtkFicheServices
     */
    public static VtkFicheServiceData equipment = new VtkFicheServiceData("equipment", InfosType.StringArray, "Equipements");
    /**
     * @~french
     *\brief Valeur de la key 'images' pour le ref VtkFicheServices
     */
    public static VtkFicheServiceData Images = new VtkFicheServiceData("images", InfosType.ImageArray, "Urls des images");
    /**
     * @~french
     *\brief Valeur de la key 'medias' pour le ref VtkFicheServices
     */
    public static VtkFicheServiceData Medias = new VtkFicheServiceData("medias", InfosType.NodeArray, "Listes des médias liés au poi, seule la première image est affiché pour le moment");
    /**
     * @~french
     *\brief Valeur de la key 'notation' pour le ref VtkFicheServices
     */
    public static VtkFicheServiceData notation = new VtkFicheServiceData("notation", InfosType.Integer, "Notation du service (les étoiles pour un hôtel par exemple)");
}
