/*
 * Drives the departemental menu panel. NavigateTo allows one navigation at a time and runs a
 * coroutine that does these steps in order: normalise the url, record a consultation, find the
 * node, wait for the open menu to close, reset the fiche list's saved page and position, then
 * build and open the node's menu. Setup sizes the panel and wires Back and Home. The search
 * methods swap the menu area for the results area.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class DepartementalMenuManager : MenuManager
{
    #region Attributs
    // Échelle de l'interface : ses tailles sont données pour un écran de 1080 pixels de haut
    public static float ScreenScale = 1;

    // Zone des menus (1000x840 à l'échelle 1) et zone des résultats de recherche qui prend sa place
    public RectTransform MenuPart;
    public RectTransform SearchPart;
    public Button Back;
    public Button Home;

    private IMenu<InfosEnum, InfosEnum> mCurrentMenu;
    /// <summary>
    /// True from NavigateTo until the coroutine ends, on every path; requests made meanwhile are
    /// dropped, not queued.
    /// </summary>
    private bool mIsNavigating;
    #endregion

    #region Setup
    public override void Setup()
    {
        // Example: a 720-pixel-high screen gives 0.667, so the menu area becomes about 667x560.
        ScreenScale = Screen.height / 1080f;
        CurrentUrl = "";
        HomeArbo = "/home";
        MenuPart.sizeDelta = new Vector2(1000, 840) * ScreenScale;

        Back.onClick.AddListener(() => NavigateTo("Back"));
        Home.onClick.AddListener(() => NavigateTo(StartArbo));

        Color lColor = Style.GetStyle("DepartementalMenu").GetColor(DptMenuStyle.mainColor);
        Back.image.color = lColor;
        Home.image.color = lColor;
    }
    #endregion

    #region Navigation
    public override void NavigateTo(string url)
    {
        if (mIsNavigating)
        {
            Debug.Log("Navigation en cours");
            return;
        }
        mIsNavigating = true;
        StartCoroutine(NavigatingTo(url));
    }

    private IEnumerator NavigatingTo(string pUrl)
    {
        // Une navigation pendant la recherche la referme
        if (SearchPart.gameObject.activeSelf)
        {
            FindObjectOfType<SearchEngineController>().OnClickOnItem();
        }

        if (pUrl == "Back")
        {
            // Drops the last segment: "/home/a/b" gives "/home/a". "/home", or a url with no "/",
            // gives "", which the next test turns into StartArbo.
            pUrl = CurrentUrl.Substring(0, Mathf.Max(CurrentUrl.LastIndexOf('/'), 0));
        }
        if (string.IsNullOrEmpty(pUrl) || pUrl == HomeArbo)
        {
            pUrl = StartArbo;
        }
        Debug.Log("Navigation vers : " + pUrl);
        NextUrl = pUrl;

        if (BaseApplication.GetModule(out StatisticModule lStats))
        {
            lStats.RegisterConsultation(pUrl);
        }

        // The start tree is looked up under HomeArbo ("/home"), while CurrentUrl keeps StartArbo.
        DataNode lNode = DataManager.GetInstance().GetNode(pUrl == StartArbo ? HomeArbo : pUrl);
        if (lNode == null)
        {
            Debug.LogWarning("Aucun nœud pour l'url " + pUrl);
            // The flag must be cleared here as well, or every later NavigateTo would be refused.
            mIsNavigating = false;
            yield break;
        }

        if (mCurrentMenu != null)
        {
            // The old menu finishes closing before CurrentUrl changes and the new menu is created.
            yield return mCurrentMenu.OnClose();
            mCurrentMenu = null;
        }
        CurrentUrl = pUrl;
        DptFicheList.ResetSavePage(pUrl);
        DptFicheList.ClearSavePosition(lNode.Url);

        if (pUrl == StartArbo)
        {
            BaseApplication.GetInstance().Disp3D.HideAll();
        }
        mCurrentMenu = CreateMenu(lNode, MenuPart);
        if (mCurrentMenu != null)
        {
            yield return mCurrentMenu.OnOpen();
        }
        mIsNavigating = false;
    }

    /// <summary>
    /// Rebuilds the current menu in the new language by navigating to the same url; if a navigation
    /// is already running, this call is dropped.
    /// </summary>
    public override void UpdateLanguage()
    {
        if (!string.IsNullOrEmpty(CurrentUrl))
        {
            NavigateTo(CurrentUrl);
        }
    }
    #endregion

    #region Recherche
    // Passe en recherche : le module cherche, ses résultats prennent la place du menu
    public void SwitchSearch()
    {
        if (BaseApplication.GetModule(out SearchEngineModule lSearch))
        {
            lSearch.Activate();
        }
        MenuPart.gameObject.SetActive(false);
        SearchPart.gameObject.SetActive(true);
    }

    // Quitte la recherche : le menu revient pour la navigation qui suit
    public void SwitchOnNavigateAfterSearch()
    {
        if (BaseApplication.GetModule(out SearchEngineModule lSearch))
        {
            lSearch.Deactivate();
        }
        SearchPart.gameObject.SetActive(false);
        MenuPart.gameObject.SetActive(true);
    }
    #endregion
}
