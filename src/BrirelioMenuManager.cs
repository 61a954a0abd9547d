/*
 * Drives page navigation. NavigateTo refuses repeated or overlapping requests and starts
 * NavigatingTo, which resolves Back, root and redirect urls. It then either replaces the page
 * menus (ClassicNav) or opens a popup next to its parent (PopupNav). The returned animations run
 * as one group with the language menu slide and the breadcrumb rebuild. Afterwards every open menu
 * is told the selected node, and the nav bar color and logo follow the node's side under home. The
 * lists of open menus, history, 3D secondary nodes and breadcrumbs are shared by these steps, and
 * a static instance set in Setup exposes them to other code.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class BrirelioMenuManager : MenuManager
{

    /// <summary>
    /// Urls pushed by ClassicNav. The top entry is the page currently shown, which is why Back pops
    /// twice.
    /// </summary>
    private readonly Stack<string> _navigationHistory = new Stack<string>();
    /// <summary>
    /// Every menu open now, meaning the page menu plus any popups. ClassicNav and PopupNav close
    /// the menus they remove from this list.
    /// </summary>
    private readonly List<IMenu<InfosEnum, InfosEnum>> _currentMenus = new List<IMenu<InfosEnum, InfosEnum>>();
    /// <summary>
    /// Nodes shown on the 3D map because the current node's parent lists them in its
    /// menusToDisplayOnMap module.
    /// </summary>
    private readonly List<DataNode> _secondaryDisplay = new List<DataNode>();

    /// <summary>
    /// Live breadcrumbs, with ancestors kept before newly created descendants. AnimateBreadcrumbs
    /// lays them out left to right in this order.
    /// </summary>
    private readonly List<IMenu<InfosEnum, InfosEnum>> _breadcrumbs = new List<IMenu<InfosEnum, InfosEnum>>();
    /// <summary>
    /// Filled by PrepareBreadcrumb with crumbs that no longer lie on the new url, and emptied of
    /// life by AnimateBreadcrumbs, which slides them down and closes them.
    /// </summary>
    private readonly List<IMenu<InfosEnum, InfosEnum>> _breadcrumbToClose = new List<IMenu<InfosEnum, InfosEnum>>();

    public Image NavBar;


    public Image LogoImage;
    public Button Back;
    public Button Home;

    public RectTransform MenuPart;

    public RectTransform BreadcrumbPart;

    /// <summary>
    /// Set while a NavigatingTo coroutine runs. NavigateTo ignores requests until it is cleared at
    /// the end or on an early exit.
    /// </summary>
    private bool _isNavigating;
    /// <summary>
    /// Set in Setup. The static helpers below read it, so the simulation helpers need Setup to have
    /// run.
    /// </summary>
    private static BrirelioMenuManager _instance;

    private Style _currentStyle;

    //language part
    public RectTransform   LanguageMenu;

    private RectTransform LanguageMask;
    private Button InvisibleButton;

    

    private Dictionary<Button, string> LanguageByButton = new Dictionary<Button, string>();
    private Coroutine languageCoroutine;

    /// <summary>
    /// Returns true when no manager exists yet. Otherwise it returns true when the node is a
    /// secondary map node, is a child of one, or when any open menu is an AlbAroundMe.
    /// </summary>
    public static bool IsSecondaryElement(DataNode lNode)
    {
        if (_instance == null)
            return true;

        
        bool lIsSecondary = _instance._secondaryDisplay.Contains(lNode);
        for (int i = 0; i < _instance._secondaryDisplay.Count; i++)
        {
            lIsSecondary |= _instance._secondaryDisplay[i].Children.Contains(lNode);
        }

        for (int i = 0; i < _instance._currentMenus.Count; i++)
        {
            if(_instance._currentMenus[i] is AlbAroundMe)
                lIsSecondary = true;
        }

        return lIsSecondary;
    }

    /// <summary>
    /// Stops tracking a menu that closed itself, so the next navigation does not try to close it
    /// again.
    /// </summary>
    public static void MenuCloseWithoutNavigation(IMenu<InfosEnum, InfosEnum> menu)
    {
        if (_instance != null && _instance._currentMenus != null)
        {
            _instance._currentMenus.Remove(menu);
        }
    }

    /// <summary>
    /// Builds, but does not start, a 0.3 s group that slides the breadcrumbs to y -58, the menu to
    /// y -270, the logo to y -320 and the nav buttons to x -90.
    /// </summary>
    public static UIAnimation HideElementsForSimulation()
    {
        UIAnim_Group lGroup = new UIAnim_Group(false, 0);
        float lTime = 0.3f;

        lGroup.AddAnimation(new UIAnim_GoToPosition(lTime, _instance.BreadcrumbPart, new Vector3(240, -58, 0), InterpolationType.Lerp, 0));
        lGroup.AddAnimation(new UIAnim_GoToPosition(lTime, _instance.MenuPart, new Vector3(240, -270), InterpolationType.Lerp, 0));
        lGroup.AddAnimation(new UIAnim_GoToPosition(lTime, _instance.LogoImage.rectTransform, new Vector3(0, -320), InterpolationType.Lerp, 0));
        lGroup.AddAnimation(new UIAnim_GoToPosition(lTime, _instance.transform.Find("NavButtons") as RectTransform, new Vector3(-90, 0, 0), InterpolationType.Lerp, 0));

        return lGroup;
    }
    /// <summary>
    /// Builds the reverse group, restoring the breadcrumbs to y 270, the menu and logo to y 0 and
    /// the nav buttons to x 0.
    /// </summary>
    public static UIAnimation ShowElementsForSimulation()
    {
        UIAnim_Group lGroup = new UIAnim_Group(false, 0);
        float lTime = 0.3f;

        lGroup.AddAnimation(new UIAnim_GoToPosition(lTime, _instance.BreadcrumbPart, new Vector3(240, 270, 0), InterpolationType.Lerp, 0));
        lGroup.AddAnimation(new UIAnim_GoToPosition(lTime, _instance.MenuPart, new Vector3(240, 0), InterpolationType.Lerp, 0));
        lGroup.AddAnimation(new UIAnim_GoToPosition(lTime, _instance.LogoImage.rectTransform, new Vector3(0, 0), InterpolationType.Lerp, 0));
        lGroup.AddAnimation(new UIAnim_GoToPosition(lTime, _instance.transform.Find("NavButtons") as RectTransform, new Vector3(0, 0), InterpolationType.Lerp, 0));

        return lGroup;
    }

    /// <summary>
    /// Walks up the parents until it reaches home, then returns the index among home's children of
    /// the branch that holds the node. Example: for /home/a/b, where a is home's first child, the
    /// walk moves from b to a, finds home as a's parent and returns 0. If the walk runs out of
    /// parents first, it returns -1.
    /// </summary>
    public static int GetSideIndex(DataNode data)
    {
        DataManager lData = DataManager.GetInstance();
        DataNode lHome = lData.GetNode("home");

        DataNode lPreviousData = lData.GetParentNode(data);
        int lIndex = -1;
        while (lPreviousData != null)
        {
            if (lPreviousData == lHome)
            {
                lIndex = lHome.Children.IndexOf(data);
                break;
            }
            data = lPreviousData;
            lPreviousData = lData.GetParentNode(data);
        }
            
        return lIndex;
    }

    public static int GetSideIndex(string url)
    {
        return GetSideIndex(DataManager.GetInstance().GetNode(url));
    }

    public override void Setup()
    {
        _instance = this;
        // An empty CurrentUrl lets the first navigation pass the same-url guard in NavigateTo.
        CurrentUrl = "";
        HomeArbo = "/home";

        SetButtons();

        _currentStyle = Style.GetStyle("BrirelioMenu");

        SetLanguageMenu();
    }




    public override void NavigateTo(string url)
    {
        // Requests made while a navigation runs, or for the page already current, are dropped
        // rather than queued.
        if (_isNavigating || url == CurrentUrl)
        {
            Debug.Log("Navigtation en cours");
            return;
        }
        _isNavigating = true;
        StartCoroutine(NavigatingTo(url));
    }

    IEnumerator NavigatingTo(string url)
    {
        FakeKeyboard.Instance.Hide();
        
        // The first Pop removes the current page. The second Pop yields the previous page, which
        // ClassicNav pushes again. With only one entry in the history, Back goes to the root.
        if (url == "Back" && _navigationHistory.Count > 0)
        {
            _navigationHistory.Pop();
            url = _navigationHistory.Count > 0 ? _navigationHistory.Pop() : "/";
        }

        Vector3 lHiddenPosition = Vector3.zero;
        var lBase = BaseApplication.GetInstance();

        // Root navigation resets to /home. It clears the history, unloads unused assets, hides all
        // 3D data and recenters the camera on the user's position when that module exists.
        if (url == "/")
        {
            url = "/home";
            _navigationHistory.Clear();
            Resources.UnloadUnusedAssets();
            lBase.Disp3D.HideAll();

            CameraManager lCam = lBase.CameraMgr;
            if (BaseApplication.GetModule(out YouAreHerePOI lUserPOI))
            {
                // The camera goes to the middle of its altitude range. Example: a minimum of 100
                // and a maximum of 500 give 100 + 400 / 2 = 300.
                float lYPosCam = lCam.minAltitudeAboveTerrain + (lCam.maxAltitude - lCam.minAltitudeAboveTerrain) / 2;
                Vector3 lPosCam = lCam.CenteringCoordsOn(lUserPOI.WorldCoordinates, lYPosCam);
                lCam.GoTo(lPosCam, true, CamMode.Basic, true);
            }
        }
        else if (url != "/home")
        {
            // On any page other than home, the language menu slides down 100 px out of view; on
            // home and root it returns to y 0.
            lHiddenPosition = new Vector3(0, -100, 0);
        }
        

        Debug.Log("Navigate to : " + url);

        // A consultation is counted only when the last user interaction lies within the configured
        // timeout.
        if (BaseApplication.GetModule(out StatisticModule lStats) && Time.time - lastInteractionTime <= Config.Other.Timeout)
        {
            lStats.RegisterConsultation(url);
        }

        NextUrl = url;
        DataManager lData = DataManager.GetInstance();

        //redirect si node contient redirect donc renvoie
        var lNode = lData.GetNode(url);
        if (lNode == null)
        {
            _isNavigating = false;
            yield break;
        }

        if (lNode != null && !string.IsNullOrEmpty(lNode.ModulesNode["redirect"]))
        {
            string lRedirectTarget = lNode.ModulesNode["redirect"];
            var lTargetNode = lData.GetNode(lRedirectTarget);
            if (lTargetNode != null)
            {
                // The flag is cleared before redirecting, because NavigateTo(string) rejects calls
                // while it is set.
                _isNavigating = false;
                NavigateTo(lTargetNode);
                yield break;
            }
        }

        UIAnim_Group lGlobalAnimation = new UIAnim_Group(false, 0);
        lGlobalAnimation.AddAnimation(new UIAnim_GoToPosition(0.2f, LanguageMenu, lHiddenPosition, InterpolationType.Lerp));

        // Popup nodes open next to their parent's menu. Other nodes replace the page menus and
        // push to the history.
        if (IsPopupMenu(lNode))
        {
            lGlobalAnimation.AddAnimation(PopupNav(lNode));
        } else
        {
            lGlobalAnimation.AddAnimation(ClassicNav(lNode));
        }

        LanguageMenu.SetAsLastSibling();

        // ClassicNav sets CurrentUrl to the node's url, so breadcrumbs are rebuilt only for
        // classic navigation to this url. PrepareBreadcrumb runs before the group plays, so new
        // crumbs exist when their positions are animated.
        if (CurrentUrl == url)
        {
            yield return PrepareBreadcrumb(url);
            lGlobalAnimation.AddAnimation(AnimateBreadcrumbs());
        }

        // While an itinerary sheet is open, both the breadcrumbs and the menu panel are hidden;
        // otherwise both are shown again.
        bool lHasItineraryMenu = false;
        for (int j = 0; j < _currentMenus.Count; j++)
        {
            lHasItineraryMenu =  lHasItineraryMenu || _currentMenus[j] is AlbFicheItinerary;
        }
        if (lHasItineraryMenu)
        {
            BreadcrumbPart.gameObject.SetActive(false);
            MenuPart.gameObject.SetActive(false);
        }
        else
        {
            BreadcrumbPart.gameObject.SetActive(true);
            MenuPart.gameObject.SetActive(true);
        }

        

        Debug.Log("start animation globale");
        // All closing, opening, language and breadcrumb animations in the group run together, and
        // the coroutine waits for them to finish.
        yield return lGlobalAnimation.DoAnimation();
        // Runs after the animation, so menus created during this navigation also receive the
        // selection.
        for (int i = 0; i < _currentMenus.Count; i++)
        {
            _currentMenus[i].Select(lNode);
        }
        // Raised again so the language menu stays above elements added while the animation ran.
        LanguageMenu.SetAsLastSibling();
        Debug.Log("fin de navigation");
        _isNavigating = false;

        UpdateStyle(lNode);
    }

    private void UpdateStyle(DataNode pNode)
    {
        // Side index 0 selects the mobility color and logo. Every other index, including -1 for
        // nodes outside home, selects the tourism ones.
        int index = GetSideIndex(pNode);
        if (index == 0)
        {
            NavBar.color = _currentStyle.GetColor(BrirelioMenuStyle.MobiliteColor);
            LogoImage.sprite = _currentStyle.GetSprite(BrirelioMenuStyle.MobiliteLogo);
        } else
        {
            NavBar.color = _currentStyle.GetColor(BrirelioMenuStyle.TourismeColor);
            LogoImage.sprite = _currentStyle.GetSprite(BrirelioMenuStyle.TourismeLogo);
        }
    }

    private UIAnimation ClassicNav(DataNode node)
    {
        Debug.Log("Add : " + node.Url);
        // The page is pushed before its menu is built, so the history top always matches the last
        // classic page.
        _navigationHistory.Push(node.Url);
        ManageSecondaryDisplay3D(node);
        UIAnim_Group lAnimation = new UIAnim_Group(false, 0);
            
        List<IMenu<InfosEnum, InfosEnum>> lMenuToRemove = new List<IMenu<InfosEnum, InfosEnum>>();

        bool isAlreadyCreated = false;
        // Every open menu that does not show this node is closed, including popups. Their close
        // coroutines join the same group as the new menu's open. Removal is collected first so the
        // list is not changed while it is being looped over.
        for (int j = 0; j < _currentMenus.Count; j++)
        {
            if (_currentMenus[j].CurrentData != node)
            {
                lAnimation.AddAnimation(new UIAnim_CallCoroutine(_currentMenus[j].OnClose()));

                lMenuToRemove.Add(_currentMenus[j]);
            }
            else
            {
                isAlreadyCreated = true;
            }
        }

        for (int i = 0; i < lMenuToRemove.Count; i++)
        {
            _currentMenus.Remove(lMenuToRemove[i]);
        }

        // A new menu is created only when none already shows the node. CreateMenu may return null,
        // in which case nothing opens.
        if (node != null && !isAlreadyCreated)
        {
            IMenu<InfosEnum, InfosEnum> lNewMenu = CreateMenu(node, MenuPart, "");
            if (lNewMenu != null)
            {
                _currentMenus.Add(lNewMenu);
                lAnimation.AddAnimation(new UIAnim_CallCoroutine(lNewMenu.OnOpen()));
            }
        }

        CurrentUrl = node.Url;
        return lAnimation;
    }

    private void ManageSecondaryDisplay3D(DataNode node)
    {
        
        var lDisplayer = BaseApplication.GetInstance().Disp3D;
        // Nodes shown for the previous page are hidden and the list is emptied before the new set
        // is shown.
        foreach (var lNode in _secondaryDisplay)
        {
            lDisplayer.HideData(lNode);
        }
        _secondaryDisplay.Clear();

        DataManager lData = DataManager.GetInstance();
        // The map nodes come from the parent's module data, not from the node itself. A node
        // without a parent leaves the map with no secondary nodes.
        node = lData.GetParentNode(node);

        if (node == null)
            return;

        JSONNode lMenuNodetosDisplay = node.ModulesNode[ModulesInfos.menusToDisplayOnMap.Value];
        if (lMenuNodetosDisplay != null)
        {
            for (int i = 0; i < lMenuNodetosDisplay.Count; i++)
            {
                // Indexing by i works because the list was emptied above. Example: a parent
                // listing two urls adds and shows entries 0 and 1.
                _secondaryDisplay.Add(lData.GetNode((string) lMenuNodetosDisplay[i]));
                lDisplayer.ShowData(_secondaryDisplay[i]);
            }
        }
    }

    private UIAnimation PopupNav(DataNode node)
    {
        DataNode lParentNode = DataManager.GetInstance().GetParentNode(node);
        UIAnim_Group lAnimation = new UIAnim_Group(false, 0);

        IMenu<InfosEnum, InfosEnum> lActualMenu = null;
        bool lHasARMenu = false;

        // One pass does three things: it stops early if the popup is already open, finds the menu
        // showing the parent, and notes whether an AlbAroundMe menu is open.
        for (int i = 0; i < _currentMenus.Count; i++)
        {
            if (_currentMenus[i].CurrentData == node)
            {
                return lAnimation;
            }

            if (_currentMenus[i].CurrentData == lParentNode)
            {
                lActualMenu = _currentMenus[i];
            }

            lHasARMenu = lHasARMenu || _currentMenus[i] is AlbAroundMe;
        }

        // S'il existe un parent en non popup.
        if (lParentNode != null && CurrentUrl != lParentNode.Url &&
            !_secondaryDisplay.Contains(lParentNode) && !IsPopupMenu(lParentNode) &&
            !lHasARMenu)
        {
            // ClassicNav opens the parent page first and closes the other menus, so the popup
            // appears over its own parent.
            lAnimation.AddAnimation(ClassicNav(lParentNode));
        }
        else
        {
            // When the parent is not opened as a page, the map set is refreshed from the popup's
            // parent, unless that parent is itself a secondary node.
            if (!_secondaryDisplay.Contains(lParentNode))
            {
                ManageSecondaryDisplay3D(node);
            }
        }

        // Selection is deferred into the animation, so the parent menu highlights the node when
        // the group plays.
        if (lActualMenu != null)
        {
            lAnimation.AddAnimation(new UIAnim_CallAction(() => lActualMenu.Select(node)));
        }

        if (node != null)
        {
            // On regarde si l'on doit détruire un menu complètement ou si on est un menu composant un le tryptique en full screen 3d
            
            if (!_secondaryDisplay.Contains(lParentNode))
            {
                // Any open popup for a sibling of this node, meaning a menu showing another child
                // of the same parent, is closed. Example: with popup A open under P, opening B
                // closes A. lIndexPopup only records whether any sibling matched, and RemoveAll
                // then drops all of them.
                int lIndexPopup = -1;
                for (int i = 0; i < _currentMenus.Count; i++)
                {
                    if (lParentNode.Children.Contains(_currentMenus[i].CurrentData))
                    {
                        lIndexPopup = i;
                        lAnimation.AddAnimation(new UIAnim_CallCoroutine(_currentMenus[lIndexPopup].OnClose()));
                    }
                }
                if (lIndexPopup != -1) _currentMenus.RemoveAll((m) => lParentNode.Children.Contains(m.CurrentData));
            }

            IMenu<InfosEnum, InfosEnum> lNewPopup = CreateMenu(node, MenuPart, "");
            if (lNewPopup != null)
            {
                _currentMenus.Add(lNewPopup);
                lAnimation.AddAnimation(new UIAnim_CallCoroutine(lNewPopup.OnOpen()));
            }
        }

        return lAnimation;
    }



    private IEnumerator PrepareBreadcrumb(string url)
    {
        // The close list is reset on every call, so AnimateBreadcrumbs only animates crumbs
        // removed by this rebuild.
        _breadcrumbToClose.Clear();
        // The root url destroys every crumb at once without animating them.
        if (url == "/")
        {
            for (int i = 0; i < _breadcrumbs.Count; i++)
            {
                Destroy(_breadcrumbs[i].RectTr.gameObject);
            }
            _breadcrumbs.Clear();
            yield break;
        }

        
        List<DataNode> nodesInUrl = new List<DataNode>();

        List<DataNode> alreadyCreated = new List<DataNode>();

        {
            string u = url;

            // Collects the url and each of its prefixes. Example: /home/a/b checks /home/a/b, then
            // /home/a, then /home, then stops at the empty string. Urls without a node are
            // skipped, and the reversed list runs from the root down.
            while (u.Contains("/"))
            {
                DataNode node = DataManager.GetInstance().GetNode(u);
                if (node != null)
                {
                    nodesInUrl.Add(node);
                }

                u = u.Substring(0, u.LastIndexOf('/'));
            }

            nodesInUrl.Reverse();
        }
        
        
        // A crumb is kept when its url occurs in the new url; every other crumb is queued to be
        // closed.
        for (int i = 0; i < _breadcrumbs.Count; i++)
        {
            if (!url.Contains(_breadcrumbs[i].CurrentData.Url))
            {
                _breadcrumbToClose.Add(_breadcrumbs[i]);
            }
            else
            {
                alreadyCreated.Add(_breadcrumbs[i].CurrentData);
            }
        }

        _breadcrumbs.RemoveAll((b) => _breadcrumbToClose.Contains(b));

        // Kept crumbs are reopened so their colors and padding follow the new current url. Missing
        // ancestors get a new crumb built from their breadcrumb template, except those marked
        // "NoBreadcrumb".
        for (int i = 0; i < nodesInUrl.Count; i++)
        {
            if (alreadyCreated.Contains(nodesInUrl[i]))
            {
                for (int j = 0; j < _breadcrumbs.Count; j++)
                {
                    if (_breadcrumbs[j].CurrentData == nodesInUrl[i])
                    {
                        yield return _breadcrumbs[j].OnOpen();
                    }
                }
            } else if (nodesInUrl[i].Behaviour.BreadcrumbTemplate != "NoBreadcrumb")
            {
               IMenu<InfosEnum, InfosEnum> breadcrumb = CreateMenu(nodesInUrl[i], BreadcrumbPart,
                    nodesInUrl[i].Behaviour.BreadcrumbTemplate);
               if (breadcrumb != null)
               {
                   _breadcrumbs.Add(breadcrumb);
                   yield return breadcrumb.OnOpen();
               }
            }
            
        }
        
    }


    private UIAnimation AnimateBreadcrumbs()
    {
        UIAnim_Sequence lSeq = new UIAnim_Sequence(false, 0);
        UIAnim_Group lSubGroup = new UIAnim_Group(false, 0);

        // Each removed crumb slides down to y -100 and is then closed. All removed crumbs do this
        // in parallel, before the remaining crumbs move.
        for (int i = 0; i < _breadcrumbToClose.Count; i++)
        {
            UIAnim_Sequence lCloseSeq = new UIAnim_Sequence(false, 0);
            lCloseSeq.AddAnimation(new UIAnim_GoToPosition(0.2f, _breadcrumbToClose[i].RectTr, new Vector3(_breadcrumbToClose[i].RectTr.anchoredPosition.x, -100), InterpolationType.Lerp));
            lCloseSeq.AddAnimation(new UIAnim_CallCoroutine(_breadcrumbToClose[i].OnClose()));

            lSubGroup.AddAnimation(lCloseSeq);
        }
        lSeq.AddAnimation(lSubGroup);
        // Each crumb in turn becomes the first sibling, so the final sibling order is the reverse
        // of the list. The root crumb ends last and draws on top of the crumbs that overlap it.
        lSeq.AddAnimation(new UIAnim_CallAction(() =>
        {
            for (int i = 0; i < _breadcrumbs.Count; i++)
            {
                _breadcrumbs[i].RectTr.SetAsFirstSibling();
            }
        }));

        // Each crumb starts at the sum of the widths before it, minus 90 px of overlap per crumb.
        // Example: widths 200 and 250 put the crumbs at x 0, 110 and 270.
        int lPosX = 0;
        UIAnim_Group lMainGroup = new UIAnim_Group(false, 0);
        for (int i = 0; i < _breadcrumbs.Count; i++)
        {
            lMainGroup.AddAnimation(new UIAnim_GoToPosition(0.2f, _breadcrumbs[i].RectTr, new Vector3(lPosX, 0), InterpolationType.Lerp));
            lPosX += (int)_breadcrumbs[i].RectTr.rect.width;
            lPosX -= 90;
            Debug.Log(lPosX);
        }

        lSeq.AddAnimation(lMainGroup);

        return lSeq;
    }

    // PART LANGUAGE STUFF

    public override void UpdateLanguage() { NavigateTo("/"); }

    // ------- BUTTON SETTERS --------

    private void SetButtons()
    {
        Back.onClick.AddListener(() => NavigateTo("Back"));
        Home.onClick.AddListener(() => NavigateTo("/"));
    }
    
    private void SetLanguageMenu()
    {
        // With one language or none, the language menu stays hidden and no buttons are built.
        List<string> languages = Config.Flux.GetLanguages();
        if (languages.Count <= 1)
        {
            LanguageMenu.gameObject.SetActive(false);
            return;
        }
        
        LanguageMenu.gameObject.SetActive(true);
        // The menu is moved under ModulesPart. The collapsed mask is 50 px wide, which shows one
        // flag.
        LanguageMenu.gameObject.transform.SetParent(ModulesPart);
        Style lStyle = Style.GetStyle("BrirelioMenu");

        LanguageMask = (RectTransform)LanguageMenu.Find("Languages");
        LanguageMask.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 50);
        InvisibleButton = LanguageMenu.Find("InvisibleButton").GetComponent<Button>();
        InvisibleButton.onClick.AddListener(OpenLanguageMenu);

        // The first button in the prefab is reused for language 0, and clones are added beside it
        // for the others.
        GameObject lFirstLangButt = LanguageMenu.Find("Languages/Button").gameObject;
        for (int i = 0; i < languages.Count; i++)
        {
            GameObject lLanguage = lFirstLangButt;
            if (i != 0)
            {
                lLanguage = Instantiate(lFirstLangButt);
                lLanguage.transform.SetParent(lFirstLangButt.transform.parent);
            }

            
            // The icon url is read from the style key made of the LanguageIcon prefix followed by
            // the language code.
            string lUrlIcon =lStyle.GetRaw(BrirelioMenuStyle.LanguageIcon.Value + languages[i]);
            lLanguage.transform.Find("Icon").GetComponent<Image>().sprite = MediaManager.GetInstance().GetSprite(lUrlIcon, FilterMode.Trilinear, TextureWrapMode.Clamp);
            
            LanguageByButton.Add(lLanguage.GetComponent<Button>(), languages[i]);
            // lLanguage is declared inside the loop, so each listener captures its own button.
            lLanguage.GetComponent<Button>().onClick.AddListener(() => LanguageClicked(lLanguage.GetComponent<Button>()));
        }
    }

    private void OpenLanguageMenu()
    {
        // The picker opens only while the camera is in Basic mode.
        if(BaseApplication.GetInstance().CameraMgr.Mode != CamMode.Basic)
        {
            return;
        }

        if (languageCoroutine != null)
            StopCoroutine(languageCoroutine);

        // The invisible button covers the collapsed picker. Hiding it lets taps reach the flag
        // buttons while the picker is expanded.
        InvisibleButton.gameObject.SetActive(false);

        //appel de l'anim
        int lSize = 50 * Config.Flux.GetLanguages().Count;
        // The picker widens by 50 px per language; for example, three languages give 150 px. A
        // running open or close animation is stopped first, so the two never compete.
        UIAnim_Group lGroup = new UIAnim_Group(false, 0);
        lGroup.AddAnimation(new UIAnim_ChangeSize(0.3f, LanguageMenu, new Vector2(lSize, 50), InterpolationType.Lerp));
        lGroup.AddAnimation(new UIAnim_ChangeSize(0.3f, LanguageMask, new Vector2(lSize, 75), InterpolationType.Lerp));


        languageCoroutine = StartCoroutine(lGroup.DoAnimation());
    }

    private void LanguageClicked(Button pButt)
    {
        if (languageCoroutine != null)
            StopCoroutine(languageCoroutine);

        UIAnim_Group lGroup = new UIAnim_Group(false, 0);
        // Collapsing the mask to 50 px leaves only the first sibling visible.
        lGroup.AddAnimation(new UIAnim_ChangeSize(0.1f, LanguageMenu, new Vector2(0, 75), InterpolationType.Lerp));
        lGroup.AddAnimation(new UIAnim_ChangeSize(0.1f, LanguageMask, new Vector2(50, 75), InterpolationType.Lerp));

        UIAnim_Sequence lSeq = new UIAnim_Sequence(false, 0);
        lSeq.AddAnimation(lGroup);
        // The chosen flag moves to first sibling, so it becomes the visible one, and the invisible
        // button returns to catch the next open tap.
        lSeq.AddAnimation(new UIAnim_CallAction(() =>
        {
            pButt.transform.SetAsFirstSibling();
            InvisibleButton.gameObject.SetActive(true);
        }));
        languageCoroutine = StartCoroutine(lSeq.DoAnimation());

        // The language changes immediately, without waiting for the collapse animation.
        LanguageManager.GetInstance().SetLanguage(LanguageByButton[pButt]);
    }
}
