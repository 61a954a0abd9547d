/*
 * Drives the menus of the Valvovo template. NavigateTo runs one navigation coroutine at a time.
 * That coroutine closes popups, resolves "Back" and the home url, and then does one of three
 * things: opens a popup over the main canvas, rebuilds the home items, or replaces the menu in
 * MenuPart. Setup must run first, because it wires the Back and Home buttons, applies the style's
 * sprites and colors and builds one button per configured language. Every exit of NavigatingTo
 * clears mIsNavigating; if one did not, every later NavigateTo would be ignored.
 * SwitchMapNavigation animates the menu height between the two sizes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ValvovoMenuManager : MenuManager
{
    #region Attributs
    // Hauteur de la zone de menu : avec la carte visible au-dessus, ou en plein écran
    public static Vector2 sizeWithMap = new Vector2(1080, 800);
    public static Vector2 sizeWithoutMap = new Vector2(1080, 1380);

    /// <summary>
    /// Height the menu area takes. Setup and the home page set it to full screen, and only
    /// SwitchMapNavigation toggles it.
    /// </summary>
    public Vector2 CurrentSize { get; private set; }

    public RectTransform MenuPart;
    public RectTransform HomePart;
    public RectTransform HomeMenu;
    public Button Back;
    public Button Home;
    public Image Background;
    public Image Logo;
    public Image Partners;
    public RectTransform LanguageMenu;

    /// <summary>
    /// Menu shown in MenuPart. It is null on the home page and when CreateMenu returns nothing.
    /// </summary>
    private IMenu<InfosEnum, InfosEnum> mCurrentMenu;
    /// <summary>
    /// Popups opened since the last page change. The next navigation closes them in order and
    /// clears the list.
    /// </summary>
    private readonly List<IMenu<InfosEnum, InfosEnum>> mPopups = new List<IMenu<InfosEnum, InfosEnum>>();
    /// <summary>
    /// True while NavigatingTo runs. NavigateTo drops calls during that time rather than queueing
    /// them.
    /// </summary>
    private bool mIsNavigating;
    #endregion

    #region Setup
    public override void Setup()
    {
        // An empty CurrentUrl keeps UpdateLanguage from navigating before the first page is shown.
        CurrentUrl = "";
        HomeArbo = "/home";
        CurrentSize = sizeWithoutMap;

        // "Back" is not a url: NavigatingTo turns it into the parent of CurrentUrl.
        Back.onClick.AddListener(() => NavigateTo("Back"));
        Home.onClick.AddListener(() => NavigateTo(StartArbo));

        Style lStyle = Style.GetStyle("Valvovo");
        Background.sprite = lStyle.GetSprite(ValvovoMenuStyle.backgroundImage);
        MenuPart.GetComponent<Image>().sprite = lStyle.GetSprite(ValvovoMenuStyle.backgroundMenu);
        Logo.sprite = lStyle.GetSprite(ValvovoMenuStyle.logo);
        Partners.sprite = lStyle.GetSprite(ValvovoMenuStyle.partners);
        Back.image.sprite = lStyle.GetSprite(ValvovoMenuStyle.BackButton);
        Back.image.color = lStyle.GetColor(ValvovoMenuStyle.mainColor);
        Home.image.color = lStyle.GetColor(ValvovoMenuStyle.mainColor);

        SetLanguageMenu(lStyle);
    }

    private void SetLanguageMenu(Style pStyle)
    {
        List<string> lLanguages = Config.Flux.GetLanguages();
        LanguageMenu.gameObject.SetActive(lLanguages.Count > 1);
        // The language buttons are moved under ModulesPart.
        LanguageMenu.SetParent(ModulesPart);

        // The child named Button is reused as the first language's button and cloned for the
        // others. With no languages it stays unconfigured, and the menu is hidden whenever there
        // are fewer than two.
        GameObject lFirst = LanguageMenu.Find("Button").gameObject;
        for (int i = 0; i < lLanguages.Count; i++)
        {
            GameObject lButton = i == 0 ? lFirst : Instantiate(lFirst, LanguageMenu);
            // A local variable declared inside the loop, so each listener captures its own
            // language rather than a shared loop variable.
            string lLanguage = lLanguages[i];
            lButton.name = lLanguage;
            // The style key is LanguageIcon's value followed by the language code.
            string lIcon = pStyle.GetRaw(ValvovoMenuStyle.LanguageIcon.Value + lLanguage);
            lButton.transform.Find("Icon").GetComponent<Image>().sprite = MediaManager.GetInstance().GetSprite(lIcon, FilterMode.Trilinear, TextureWrapMode.Clamp);
            lButton.GetComponent<Button>().onClick.AddListener(() => LanguageManager.GetInstance().SetLanguage(lLanguage));
        }
    }
    #endregion

    #region Navigation
    public override void NavigateTo(string url)
    {
        // A click during a navigation is lost, not deferred.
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
        // Les popups se ferment à chaque navigation ; un retour ne fait alors que les fermer
        bool lHadPopup = mPopups.Count > 0;
        // Each popup's OnClose is awaited before the next one starts to close.
        for (int i = 0; i < mPopups.Count; i++)
        {
            yield return mPopups[i].OnClose();
        }
        mPopups.Clear();

        if (pUrl == "Back")
        {
            if (lHadPopup)
            {
                mIsNavigating = false;
                yield break;
            }
            // For example, "/home/a/b" becomes "/home/a". A url with no slash, or whose only slash
            // is first, becomes "", which leads to StartArbo below.
            pUrl = CurrentUrl.Substring(0, Mathf.Max(CurrentUrl.LastIndexOf('/'), 0));
        }
        // HomeArbo and an empty url both mean the home page, which is identified by StartArbo from
        // here on.
        if (string.IsNullOrEmpty(pUrl) || pUrl == HomeArbo)
        {
            pUrl = StartArbo;
        }
        Debug.Log("Navigation vers : " + pUrl);
        NextUrl = pUrl;

        // The consultation is recorded before the node lookup, so urls without a node are counted
        // too.
        if (BaseApplication.GetModule(out StatisticModule lStats))
        {
            lStats.RegisterConsultation(pUrl);
        }

        bool lIsHome = pUrl == StartArbo;
        // The home page reads the node at HomeArbo, whatever StartArbo is.
        DataNode lNode = DataManager.GetInstance().GetNode(lIsHome ? HomeArbo : pUrl);
        // Home still goes ahead with a null node: SetHomeMenu then only clears the old items.
        if (lNode == null && !lIsHome)
        {
            Debug.LogWarning("Aucun nœud pour l'url " + pUrl);
            mIsNavigating = false;
            yield break;
        }

        // A popup leaves the current menu and CurrentUrl as they are. The next navigation closes
        // the popup, and a Back at that point only closes it.
        if (!lIsHome && IsPopupMenu(lNode))
        {
            IMenu<InfosEnum, InfosEnum> lPopup = CreateMenu(lNode, BaseApplication.GetInstance().MainCanvas.transform);
            if (lPopup != null)
            {
                mPopups.Add(lPopup);
                yield return lPopup.OnOpen();
            }
            // Le menu ouvert montre ce qu'il a du nœud choisi (l'horaire d'un arrêt de ligne)
            mCurrentMenu?.Select(lNode);
            mIsNavigating = false;
            yield break;
        }

        // The old menu finishes closing before CurrentUrl changes or the new page is shown.
        if (mCurrentMenu != null)
        {
            yield return mCurrentMenu.OnClose();
            mCurrentMenu = null;
        }
        CurrentUrl = pUrl;
        VtkFicheList.ResetSavePage(pUrl);

        HomePart.gameObject.SetActive(lIsHome);
        MenuPart.gameObject.SetActive(!lIsHome);
        if (lIsHome)
        {
            CurrentSize = sizeWithoutMap;
            // Only the height comes from CurrentSize. Returning home always restores the
            // full-screen height.
            MenuPart.sizeDelta = new Vector2(0, CurrentSize.y);
            BaseApplication.GetInstance().Disp3D.HideAll();
            yield return SetHomeMenu(lNode);
        }
        else
        {
            mCurrentMenu = CreateMenu(lNode, MenuPart);
            if (mCurrentMenu != null)
            {
                yield return mCurrentMenu.OnOpen();
            }
        }
        mIsNavigating = false;
    }

    // Page d'accueil : un item par enfant du nœud d'accueil, selon son template d'item
    private IEnumerator SetHomeMenu(DataNode pHome)
    {
        // Destroy takes effect at the end of the frame, so the old items still count as children
        // during this loop.
        for (int i = HomeMenu.childCount - 1; i >= 0; i--)
        {
            Destroy(HomeMenu.GetChild(i).gameObject);
        }
        if (pHome == null)
        {
            yield break;
        }
        foreach (DataNode lChild in pHome.Children)
        {
            // Each child is shown with the item template and item style taken from its own
            // Behaviour.
            IMenu<InfosEnum, InfosEnum> lItem = CreateFirstMenu(lChild, HomeMenu, lChild.Behaviour.MenuItemTemplate, lChild.Behaviour.MenuItemStyle);
            if (lItem != null)
            {
                yield return lItem.OnOpen();
            }
        }
    }

    /// <summary>
    /// Reloads the current page so it is rebuilt in the new language. This is ignored if a
    /// navigation is already running.
    /// </summary>
    public override void UpdateLanguage()
    {
        if (!string.IsNullOrEmpty(CurrentUrl))
        {
            NavigateTo(CurrentUrl);
        }
    }
    #endregion

    #region Carte
    // Bascule entre la liste en plein écran et la liste réduite sous la carte
    public void SwitchMapNavigation()
    {
        // Any size other than sizeWithMap switches to sizeWithMap. From the home page's
        // full-screen size, the first call therefore shrinks the menu.
        CurrentSize = CurrentSize == sizeWithMap ? sizeWithoutMap : sizeWithMap;

        UIAnim_Group lGroup = new UIAnim_Group(false);
        lGroup.AddAnimation(new UIAnim_ChangeSize(0.3f, MenuPart, new Vector2(0, CurrentSize.y)));
        if (mCurrentMenu is IResizable lResizable)
        {
            // Only a menu that implements IResizable adapts its content; others keep their layout
            // while MenuPart changes height.
            lGroup.AddAnimation(new UIAnim_CallCoroutine(lResizable.Resize(CurrentSize, 0.3f)));
        }
        StartCoroutine(lGroup.DoAnimation());
    }

    public static void CenteringCamera(DataNode pNode)
    {
        // A null node, or one without a map object, leaves the camera where it is.
        if (pNode != null && pNode.MapObject != null)
        {
            BaseApplication.GetInstance().CameraMgr.GoTo(pNode.MapObject.GetCamPositionToViewObject(), true, CamMode.Basic, false);
        }
    }
    #endregion
}
