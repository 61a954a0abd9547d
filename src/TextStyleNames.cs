/// <summary>
/// Holds string constants naming text styles, grouped by prefix into three sets marked by the
/// comments inside. Some values are shared across groups: the HomeBackButton value appears in the
/// second and third groups, and Fiche_Title, Fiche_TabButton and Fiche_TabButtonSelected appear in
/// both the first and third, so a value alone cannot tell which group it came from. Because the
/// members are const, their values are compiled into every caller that uses them.
/// </summary>
public class TextStyleNames
{
    //Valvovo
    public const string Valvovo_OfficeTxt = "OfficeTxt";
    public const string Valvovo_ImageMenuMenu_Title = "ImageMenuMenu_Title";
    public const string Valvovo_PromoteItem = "PromoteItem_Title";
    public const string Valvovo_FicheItem_Title = "FicheItem_Title";
    public const string Valvovo_FicheItem_keys = "FicheItem_keys";
    public const string Valvovo_FicheItem_dispo = "FicheItem_dispo";
    public const string Valvovo_FicheList_buttons = "FicheList_buttons";
    public const string Valvovo_FicheList_Results = "FicheList_Results";
    public const string Valvovo_Fiche_Title = "Fiche_Title";
    public const string Valvovo_Fiche_City = "Fiche_City";
    public const string Valvovo_Fiche_Type = "Fiche_Type";
    public const string Valvovo_Fiche_Dispo = "Fiche_Dispo";
    public const string Valvovo_Fiche_InfosRando = "Fiche_InfosRando";
    public const string Valvovo_Fiche_Infos = "Fiche_Infos";
    public const string Valvovo_Fiche_InfosTitle = "Fiche_InfosTitle";
    public const string Valvovo_Fiche_TabButtonSelected = "Fiche_TabButtonSelected";
    public const string Valvovo_Fiche_TabButton = "Fiche_TabButton";

    public const string Valvovo_Fiche_ServiceEquipementTitle = "Fiche_ServiceEquipementTitle";
    public const string Valvovo_Fiche_ServiceEquipement = "Fiche_ServiceEquipement";

    //Jalrobex
    //ImageAndText menuItem
    public const string Jalrobex_FirstMenuItem = "FirstMenuItem";
    public const string Jalrobex_HomeBackButton = "HomeBackButton";
    public const string Jalrobex_Breadcrumb = "BreadcrumbTitle";
    public const string Jalrobex_TabControl = "TabControl";
    public const string Jalrobex_TabControl_selected = "TabControl_selected";
    public const string Jalrobex_ItemTxt = "ItemTxt";

    public const string Jalrobex_FicheTitle = "FicheTitle";
    public const string Jalrobex_FicheType = "FicheType";
    public const string Jalrobex_FicheTitleCategory = "FicheTitleCateg";
    public const string Jalrobex_FicheTextBase = "FicheTextBase";
    public const string Jalrobex_FicheBlocTitle = "FicheBlocTitle";
    public const string Jalrobex_FicheBlocText = "FicheBlocText";

    public const string Jalrobex_ImageAndText = "ImageAndTextMenuItemText";
    public const string Jalrobex_FicheDomaineTitle = "FicheDomaineTitle";


    //departementales 
    // ---HomeMenuItem
    public const string Dpt_HomeTxt = "HomeTxt";

    public const string Dpt_HomeBack = "HomeBackButton";
    public const string Dpt_FirstItem = "FirstItem";
    public const string Dpt_Breadcrumb = "Breadcrumb";
    public const string Dpt_MenuItemTitle = "MenuItemTitle";
    public const string Dpt_FicheItemTitle = "FicheItemTitle";
    public const string Dpt_Fiche_TabButtonSelected = "Fiche_TabButtonSelected";
    public const string Dpt_Fiche_TabButton = "Fiche_TabButton";
    public const string Dpt_Fiche_Title = "Fiche_Title";
    public const string Dpt_Fiche_SubTitle = "Fiche_SubTitle";
    public const string Dpt_Fiche_Text = "Fiche_Text";
    public const string Dpt_Fiche_Text2 = "Fiche_Text2";
    public const string Dpt_Fiche_ServicesItem = "Fiche_ServicesItem";

    public const string Dpt_Fiche_ClickableButton = "Fiche_ClickableButton";
    public const string Dpt_Fiche_GotoValue = "Fiche_GotoValue";
}
