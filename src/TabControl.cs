using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// Onglet du menu Jalrobex : un par nœud d'une branche de saison (été/hiver) et par langue.
// Son bouton va dans la zone des boutons d'onglets, son panneau (fil d'Ariane et menu du nœud affiché) dans la
// zone des onglets ; seuls les onglets de la langue, de l'arborescence et de la saison courantes sont visibles.
public class TabControl : MonoBehaviour
{
    #region Attributs
    // Les branches d'hiver : "hiver" et "hiver_office" (JalrobexMenuManager)
    private const string cWinterBranch = "hiver";

    public DataNode RefData { get; private set; }
    public DataNode NodeToShow { get; private set; }
    public bool IsActive { get; private set; }
    public bool IsSticky { get; private set; }
    public SeasonEnum AssociatedSeason { get; private set; }
    public string Language { get; private set; }
    public Transform BreadcrumbZone { get; private set; }

    private JalrobexMenuManager mMenuMgr;
    private string mBranchUrl;
    private Button mButton;
    private Text mButtonText;
    private Text mBreadcrumb;
    private RectTransform mContent;
    private IMenu<InfosEnum, InfosEnum> mMenu;
    #endregion

    #region Setup
    public void Init(DataNode pNode, string pLanguage, JalrobexMenuManager pMenuMgr)
    {
        RefData = pNode;
        Language = pLanguage;
        mMenuMgr = pMenuMgr;
        mBranchUrl = pNode.Url.Substring(0, pNode.Url.LastIndexOf('/'));
        AssociatedSeason = mBranchUrl.Substring(mBranchUrl.LastIndexOf('/') + 1).StartsWith(cWinterBranch) ? SeasonEnum.WINTER : SeasonEnum.SUMMER;
        // Un onglet "sticky" garde ses objets 3D affichés quand un autre onglet est actif
        IsSticky = pNode.ModulesNode["sticky"] != null && pNode.ModulesNode["sticky"].AsBool;

        name = "TabControl_" + pNode.Id + "_" + pLanguage;
        mButton = transform.Find("TabButton").GetComponent<Button>();
        mButton.name = pNode.Name;
        mButtonText = mButton.GetComponentInChildren<Text>();
        mButtonText.text = pNode.Name;
        mButton.onClick.AddListener(() => { mMenuMgr.NavigateTo((NodeToShow ?? RefData).Url); });
        mButton.transform.SetParent(pMenuMgr.ButtonsZone, false);

        BreadcrumbZone = transform.Find("Breadcrumb");
        mBreadcrumb = BreadcrumbZone.Find("Title").GetComponent<Text>();
        Style.ApplyOnText(TextStyleNames.Jalrobex_Breadcrumb, mBreadcrumb);
        mContent = (RectTransform)transform.Find("Scroll View/Viewport/Content");

        transform.SetParent(pMenuMgr.PanelZone, false);
        mButton.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }
    #endregion

    #region Navigation
    // Affiche le menu du nœud de l'url quand elle est dans cet onglet ; sinon l'onglet reste tel quel, inactif.
    public IEnumerator UpdateData(string pUrl)
    {
        string lBranch = mMenuMgr.StartArbo + (Season.selectedSeason == SeasonEnum.WINTER ? mMenuMgr.WinterNodeName : mMenuMgr.SummerNodeName);
        bool lVisible = Language == LanguageManager.CurrentLanguage && mBranchUrl == lBranch;
        IsActive = lVisible && (pUrl == RefData.Url || pUrl.StartsWith(RefData.Url + "/"));

        mButton.gameObject.SetActive(lVisible);
        Style.ApplyOnText(IsActive ? TextStyleNames.Jalrobex_TabControl_selected : TextStyleNames.Jalrobex_TabControl, mButtonText);
        gameObject.SetActive(IsActive);
        if (!IsActive)
        {
            yield break;
        }

        DataNode lNode = DataManager.GetInstance().GetNode(pUrl, Language);
        if (lNode == NodeToShow && mMenu != null)
        {
            yield break;
        }
        if (mMenu != null)
        {
            yield return mMenu.OnClose();
            mMenu = null;
        }

        NodeToShow = lNode;
        mBreadcrumb.text = lNode.Name;
        mMenu = mMenuMgr.CreateMenu(lNode, mContent);
        UpdateSizes();
        if (mMenu != null)
        {
            yield return mMenu.OnOpen();
        }
    }

    // La hauteur du panneau : ce qui reste sous l'en-tête, la navigation et les boutons d'onglets
    public void UpdateSizes()
    {
        ((RectTransform)transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, mMenuMgr.MaxHeightForPannel);
    }
    #endregion
}
