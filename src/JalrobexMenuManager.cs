/*
 * Drives a Unity menu that moves between home, tab and popup views of a data tree. The tree has
 * two possible roots ("/" and "/office_dpt/"), each with a summer branch and a winter branch.
 * Every navigation goes through NavigateTo, which runs one NavigatingTo coroutine at a time. That
 * coroutine follows redirects, opens popups or updates the tabs, shows the home screen only at the
 * root, filters 3D objects and moves the camera. Setup builds one TabControl per qualifying child
 * node, per language, for both roots, then applies styles. Update resizes the panels every frame,
 * and a separate path animates the show/hide of the menu, the mobility panel and the compass.
 */
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class JalrobexMenuManager : MenuManager
{
    /// <summary>
    /// Filled once in Setup by InitTabs for both roots and all languages, so it holds tabs for
    /// every season, language and root at the same time. Callers filter it by AssociatedSeason,
    /// Language and the StartArbo prefix.
    /// </summary>
    private List<TabControl> mTabs = new List<TabControl>();

    /// <summary>
    /// Joined to StartArbo to form the summer branch URL. With the base root, "/" + "ete" gives
    /// "/ete". Setup and SwitchArbo overwrite this value and WinterNodeName.
    /// </summary>
    public string SummerNodeName = "ete";
    public string WinterNodeName = "hiver";

    public bool MinimizeMenu => false;

    /// <summary>
    /// Vertical space left for a tab panel: the screen height minus the navigation bar, the buttons
    /// zone (only while it is active) and the header. For example, 1080 - 80 - 60 - 100 = 840
    /// pixels.
    /// </summary>
    public float MaxHeightForPannel
    {
        get
        {
            float lResult = Screen.height;
            lResult -= navigation.GetComponent<RectTransform>().rect.height;

            if (ButtonsZone.gameObject.activeSelf)
                lResult -= ButtonsZone.rect.height;

            lResult -= header.GetComponent<RectTransform>().rect.height;

            return lResult;
        }
    }

    private GameObject header, home, tabs, navigation, menu;
    private RectTransform firstMenu;
    private Image startButton;
    private RectTransform partnersMask;
    private Transform partnersButton;
    private Image Logo;
    private UIOnOffToggle SeasonToggl;

    /// <summary>
    /// Set by NavigateTo and cleared on each exit path of NavigatingTo. While it is true, further
    /// NavigateTo calls are dropped, not queued, and SwitchArbo does nothing.
    /// </summary>
    private bool navigating = false;

    public RectTransform ButtonsZone;
    public RectTransform PanelZone;

    public RectTransform MenuGlobal;
    public RectTransform HomeRT;
    public RectTransform SwitchButton;

    /// <summary>
    /// Tracks whether the home and menu panels are slid in. ShowHideClicked flips it, and
    /// UpdateModulesPositions reads it to size the compass.
    /// </summary>
    private bool menuVisible = true;
    private UIAnim_Group mShowHideAnim = new UIAnim_Group();

    /// <summary>
    /// Base root and its season node names. The cDpt constants below are the alternative root;
    /// Setup picks one pair and SwitchArbo swaps between them.
    /// </summary>
    private const string cBaseStartArbo = "/";
    private const string cBaseSummer = "ete";
    private const string cBaseWinter = "hiver";

    private const string cDptStartArbo = "/office_dpt/";
    private const string cDptSummer = "ete_office";
    private const string cDptWinter = "hiver_office";

    private bool mobilityVisible = false;
    private Coroutine modulePosAnim;

    /// <summary>
    /// Maps each language button built in SetLanguageMenu to its language code, so LanguageClicked
    /// can tell SetLanguage which language to use.
    /// </summary>
    private Dictionary<Button, string> LanguageByButton = new Dictionary<Button, string>();
    private RectTransform LanguageMenu;
    private Button InvisibleButton;
    private Coroutine languageCoroutine;

    // ALWAYS PASS BY THIS FUNCTION TO NAVIGATE BETWEEN NODES
    public override void NavigateTo(string url)
    {
        // A request made while another navigation is running is discarded. Nested calls inside
        // NavigatingTo therefore reset navigating to false first, so they are not swallowed.
        if (!navigating)
        {
            navigating = true;
            StartCoroutine(NavigatingTo(url));
        }
    }

    // put this content in the enumerator to not have to use navagating boolean
    private IEnumerator NavigatingTo(string url)
    {
        // Any open media sheet is closed before navigating, so it does not stay over the new
        // content.
        if (FicheMedia.currentFiche != null)
            FicheMedia.currentFiche.Close();

        Debug.Log("Navigation vers : " + url);
        ///// HACK : still not find how to avoid this case happening
        if (url == StartArbo + SummerNodeName || url == StartArbo + WinterNodeName)
        {
            navigating = false;
            if (CurrentUrl != StartArbo)
                NavigateTo(StartArbo);
            yield break;
        }

        MobilityModule lMobilityModule;
        // Mobility URLs are handed to the mobility module when it is present. They leave
        // CurrentUrl, tabs and camera unchanged.
        if (BaseApplication.GetModule<MobilityModule>(out lMobilityModule) && url.StartsWith("/mobility"))
        {
            lMobilityModule.UpdateMenu(url);
            navigating = false;
        }
        else
        {
            // Captured before CurrentUrl can change, so the check near the end can tell a real
            // return to the root from staying at it.
            var old = CurrentUrl;

            // An empty URL means the root. GoBack relies on this: from "/" it produces "" and
            // lands back on StartArbo.
            if (string.IsNullOrEmpty(url)) url = StartArbo;
            StatisticModule sm;
            if (BaseApplication.GetModule<StatisticModule>(out sm))
                sm.RegisterConsultation(url);

            // Started without waiting, so the home/menu slide runs alongside the camera move and
            // the tab update below.
            StartCoroutine(HandleHome(url));

            MoveCameraToViewSelection(url);

            DataManager dataManager = DataManager.GetInstance();
            DataNode node = dataManager.GetNode(url);

            SnowModule snowModule;

            if (node != null)
            {
                // A node whose JSON has a non-empty "redirect" whose target node exists is
                // replaced by that target. If the target is missing, navigation goes on to the
                // original node.
                JSONNode redirect = node.JSONNode["redirect"];
                if (redirect != null && !string.IsNullOrEmpty(redirect.Value))
                {
                    DataNode dataRedirect = dataManager.GetNode(redirect.Value);
                    if (dataRedirect != null)
                    {
                        navigating = false;
                        NavigateTo(dataRedirect.Url);
                        yield break;

                    }
                }
            }



            BaseApplication app = BaseApplication.GetInstance();
            // A popup node opens a menu over the main canvas and leaves CurrentUrl and the tabs as
            // they were. Any other URL becomes current and is pushed to every tab.
            if (node != null && IsPopupMenu(node))
            {
                var menu = CreateMenu(node, app.MainCanvas.transform, "", "default");
                yield return StartCoroutine(menu.OnOpen());
            }
            else
            {
                CurrentUrl = url;
                yield return StartCoroutine(UpdateTabs(url));
            }

            // Only a node that carries the snow module entry changes the snow state. The value
            // counts as on only when it is "true", in any letter case.
            if (node != null &&
                BaseApplication.GetModule(out snowModule) &&
                node.ModulesNode[ModulesInfos.activateSnow.Value] != null)
            {
                snowModule.SwitchSnowFromMenu(node.ModulesNode[ModulesInfos.activateSnow.Value].Value.ToLower() == "true");
            }

            // Uses CurrentUrl rather than url, so after a popup the 3D filter still follows the
            // page underneath.
            Update3DObjectsVisibility(CurrentUrl);

            CameraManager camMg = app.CameraMgr;
            // Waits for the camera's GoTo move to finish before any re-centering, so the two moves
            // do not overlap.
            while (camMg.Mode == CamMode.GoTo)
                yield return null;

            YouAreHerePOI lYouAreHerePOI;
            // Runs only on arrival at the root from another URL, and only when the "you are here"
            // module exists. The camera is then centred on that point at mid altitude.
            if (url == StartArbo && old != StartArbo && BaseApplication.GetModule<YouAreHerePOI>(out lYouAreHerePOI))
            {
                // Midway between the minimum altitude above terrain and the maximum altitude. For
                // example, min 100 and max 500 give 100 + 400 * 0.5 = 300.
                float lAlt = (camMg.minAltitudeAboveTerrain + (camMg.maxAltitude - camMg.minAltitudeAboveTerrain) * 0.5f);
                Vector3 lPos = camMg.CenteringCoordsOn(lYouAreHerePOI.WorldCoordinates, lAlt);
                camMg.AbortRotAroundAnimation();
                camMg.GoTo(lPos, true, CamMode.Basic, true);
            }

            PagedListMenu.ClearSavePosition(url);
            navigating = false;
        }
    }

    /// <summary>
    /// Shows only the 3D data of tabs that are active or sticky, match the selected season and
    /// belong to the current root. Every other object is hidden, and at the root itself nothing is
    /// shown.
    /// </summary>
    private void Update3DObjectsVisibility(string url)
    {
        DataManager dManager = DataManager.GetInstance();
        DataNode node = dManager.GetNode(url);
        // A point node is displayed through its parent. For example, "/ete/ski/lift3" becomes
        // "/ete/ski", if that node exists.
        if (node != null && node.MapObject is Point)
        {
            DataNode parentNode = dManager.GetNode(url.Substring(0, url.LastIndexOf('/')));
            if (parentNode != null)
                url = parentNode.Url;
        }

        BaseApplication lApp = BaseApplication.GetInstance();
        List<DataNode> toShowNodes = new List<DataNode>();
        if (url != StartArbo)
            for (int i = 0; i < mTabs.Count; ++i)
                if (mTabs[i].NodeToShow != null &&
                    (mTabs[i].IsActive || mTabs[i].IsSticky) &&
                    mTabs[i].AssociatedSeason == Season.selectedSeason &&
                    mTabs[i].NodeToShow.Url.StartsWith(StartArbo))
                    toShowNodes.AddRange(lApp.Disp3D.GetShowData(mTabs[i].NodeToShow, true));

        lApp.Disp3D.HideAllExcept(toShowNodes, null);
        lApp.Disp3D.ShowData(toShowNodes, null);
    }

    /// <summary>
    /// Flies the camera to the node's map object. Webcam URLs and popup nodes keep the current
    /// view.
    /// </summary>
    private void MoveCameraToViewSelection(string url)
    {
        DataNode node = DataManager.GetInstance().GetNode(url);
        var cam = BaseApplication.GetInstance().CameraMgr;

        if (node != null && node.MapObject != null && !url.Contains("webcam") && !IsPopupMenu(node))
            cam.GoTo(node.MapObject.GetCamPositionToViewObject(), true, CamMode.Basic, false);
    }

    /// <summary>
    /// Swaps between the base root and the "/office_dpt/" root, together with their season node
    /// names and the button sprite. It then re-checks whether both seasons exist and navigates to
    /// the new root.
    /// </summary>
    private void SwitchArbo()
    {
        if (navigating) return;
        Style style = Style.GetStyle("JalrobexMenu");

        if (StartArbo == cBaseStartArbo)
        {
            StartArbo = cDptStartArbo;
            WinterNodeName = cDptWinter;
            SummerNodeName = cDptSummer;

            HomeRT.Find("DptBouton").GetComponent<Image>().sprite = style.GetSprite(JalrobexMenuStyle.DptMenuInfo_Dpt);
        }
        else
        {
            StartArbo = cBaseStartArbo;
            WinterNodeName = cBaseWinter;
            SummerNodeName = cBaseSummer;

            HomeRT.Find("DptBouton").GetComponent<Image>().sprite = style.GetSprite(JalrobexMenuStyle.DptMenuInfo_Office);
        }

        SetSeasonToggleActivation(StartArbo, WinterNodeName, SummerNodeName);
        // A hidden toggle means the new root lacks one season branch, so summer is forced.
        // Otherwise the toggle's state decides the season, with on meaning winter.
        if (!SeasonToggl.gameObject.activeSelf)
            Season.selectedSeason = SeasonEnum.SUMMER;
        else
            Season.selectedSeason = SeasonToggl.IsOn ? SeasonEnum.WINTER : SeasonEnum.SUMMER;

        NavigateTo(StartArbo);

    }

    /// <summary>
    /// The season is set before the snow or world mode change and the logo update, because both
    /// read Season.selectedSeason.
    /// </summary>
    private void SeasonToggl_ValueChanged(object sender, EventArgs e)
    {
        Season.selectedSeason = SeasonToggl.IsOn ? SeasonEnum.WINTER : SeasonEnum.SUMMER;

        SnowModule snowModule;
        // order : stop snow -> snow is off (logo off) -> change mode -> reset logo -> refresh menu
        if (BaseApplication.GetModule(out snowModule))
            snowModule.SwitchSnowFromMenu(SeasonToggl.IsOn);
        else
            BaseApplication.GetInstance().WorldMng.SetMode(SeasonToggl.IsOn ? 3 : 2);
        
        // Header and logo follow the new season before the menu reloads at the root.
        UpdateLogoWithSeason();

        NavigateTo(StartArbo);
    }

    /// <summary>
    /// Opens the first tab in mTabs that matches the current season, language and root. First
    /// requires at least one such tab, or it throws.
    /// </summary>
    private void OnStartClick()
    {
        TabControl tabControl = mTabs.First(tab => tab.AssociatedSeason == Season.selectedSeason && tab.Language == LanguageManager.CurrentLanguage && tab.RefData.Url.StartsWith(StartArbo));
        NavigateTo(tabControl.RefData.Url);
    }

    /// <summary>
    /// Drops the last path segment. For example, "/ete/ski/piste" becomes "/ete/ski", and "/ete"
    /// becomes "", which NavigatingTo turns into StartArbo.
    /// </summary>
    private void GoBack()
    {
        NavigateTo(CurrentUrl.Substring(0, CurrentUrl.LastIndexOf('/')));
    }

    #region home

    private IEnumerator HandleHome(string url)
    {
        // HACK : Fiche webcam are GameObject present in the hierarchy Menu/Menu. Their lifecycle isn't handled properly and some bugs occured
        //        this quick hack should be deleted if the bugs cannot be reproduced anymore.
        if (url.StartsWith("/webcam"))
            yield break;

        ImageAndTextPopup p;
        // A leftover image/text popup is destroyed on every navigation except webcam URLs.
        if (p = FindObjectOfType<ImageAndTextPopup>())
            Destroy(p.gameObject);

        var node = DataManager.GetInstance().GetNode(url);
        // Popup nodes leave the home and menu layers as they are. Every other URL decides here
        // which of the two is visible.
        if (node == null || !IsPopupMenu(node))
        {
            menu.SetActive(true);
            bool oldActive = home.activeSelf;
            // The home screen belongs only to the exact root URL. It is made active before its
            // slide-in, and a leaving home screen stays active during its slide-out.
            bool active = url == StartArbo;
            if (active)
            {
                home.SetActive(active);

                SimpleListMenu.ClearSavePosition();
            }
            // Slides the home panel only when its visibility changes. Entering runs from -width to
            // 0 and leaving from 0 to -width; for a 400-wide panel that is (-400,0,0) to (0,0,0)
            // and back.
            if (oldActive != active)
            {
                RectTransform lRT = home.GetComponent<RectTransform>();
                lRT.anchoredPosition3D = Vector3.zero;
                Vector3 lTargetPos = new Vector3(-lRT.rect.width, 0, 0);
                if (active)
                {
                    lRT.anchoredPosition3D = lTargetPos;
                    lTargetPos = Vector3.zero;
                }
                var lGoToPos = new UIAnim_GoToPosition(0.2f, lRT, lTargetPos);

                yield return StartCoroutine(lGoToPos.DoAnimation());
            }

            if (active)
                yield return StartCoroutine(SetFirstMenu());

            // The "HideMenu" setting hides both layers once the slide has finished.
            bool HideNavigation = Config.GetModuleActivation("HideMenu", false);

            home.SetActive(active && !HideNavigation);
            menu.SetActive(!active && !HideNavigation);
        }
    }

    #region custom home methods

    /// <summary>
    /// Rebuilds the home screen's first-level buttons from the children of the selected season's
    /// branch. Each item's OnOpen is awaited in turn, so items open one after another.
    /// </summary>
    private IEnumerator SetFirstMenu()
    {
        ClearFirstMenu();
        var modeUrl = StartArbo + SummerNodeName;
        if (Season.selectedSeason == SeasonEnum.WINTER) modeUrl = StartArbo + WinterNodeName;

        var dataWinterSummer = DataManager.GetInstance().GetNode(modeUrl);

        if (dataWinterSummer == null)
            yield break;

        foreach (var data in dataWinterSummer.Children)
        {
            string lTemplate = data.Behaviour.MenuItemTemplate;
            // SimpleMenuItem children use the FirstMenuItem template on the home screen. Other
            // templates pass through unchanged.
            if (lTemplate == "SimpleMenuItem")
                lTemplate = "FirstMenuItem";
            var lMenu = CreateFirstMenu(data, firstMenu, lTemplate, data.Behaviour.MenuItemStyle);
            if (lMenu != null)
                yield return StartCoroutine(lMenu.OnOpen());
        }
    }

    /// <summary>
    /// Children are first gathered into an array, then destroyed. Unity defers Destroy to the end
    /// of the frame, so the old items stay in the hierarchy for the rest of this frame.
    /// </summary>
    private void ClearFirstMenu()
    {
        GameObject[] toDelete = new GameObject[firstMenu.childCount];
        for (int i = 0; i < firstMenu.childCount; ++i)
            toDelete[i] = firstMenu.GetChild(i).gameObject;

        for (int i = 0; i < toDelete.Length; ++i)
            Destroy(toDelete[i]);
    }

    #endregion

    #endregion

    /// <summary>
    /// Pushes the URL to every tab, one after another.
    /// </summary>
    private IEnumerator UpdateTabs(string url)
    {
        // The second OrderByDescending becomes the primary key and the stable sort keeps the first
        // as a tie-breaker. Active tabs therefore come first, then tabs of the selected season.
        TabControl[] lTabs = mTabs.OrderByDescending(tab => tab.AssociatedSeason == Season.selectedSeason).OrderByDescending(tab => tab.IsActive).ToArray();
        for (int i = 0; i < lTabs.Length; ++i)
            yield return StartCoroutine(lTabs[i].UpdateData(url));

        SetSeasonToggleActivation(StartArbo, SummerNodeName, WinterNodeName); // update even if not exact, i.e. the node or parent node is in the other season branch
    }

    /// <summary>
    /// Creates a GameObject carrying a TabControl and binds it to its node, its language and this
    /// manager.
    /// </summary>
    private TabControl CreateTab(DataNode pNode, string pLanguage)
    {
        TabControl lTab = Utils.CreateObjectWithComponent<TabControl>("TabControl");
        lTab.Init(pNode, pLanguage, this);
        return lTab;
    }

    #region public methods for tabs

    /// <summary>
    /// Requires MenuMgr to be a JalrobexMenuManager with exactly one active tab, because Single
    /// throws otherwise.
    /// </summary>
    public static Transform GetActiveBreadcrumbZone()
    {
        return (BaseApplication.GetInstance().MenuMgr as JalrobexMenuManager).mTabs.Single(tab => tab.IsActive).BreadcrumbZone;
    }

    /// <summary>
    /// Allow to fake the back without reloading the tab
    /// </summary>
    public void FakeBack()
    {
        // For example, "/ete/ski" becomes "/ete". No tab reloads and no camera move happens.
        CurrentUrl = CurrentUrl.Substring(0, CurrentUrl.LastIndexOf('/'));
    }

    #endregion

    #region Unity API

    /// <summary>
    /// Caches the child objects by their hierarchy paths. Setup, SetStyles and HandleHome use these
    /// fields, so Awake must run before them.
    /// </summary>
    private void Awake()
    {
        home = transform.Find("Home").gameObject;
        tabs = transform.Find("Menu/Tabs").gameObject;
        header = transform.Find("Menu/Header").gameObject;
        navigation = transform.Find("Menu/NavigationButtons").gameObject;
        startButton = transform.Find("Home/Start").GetComponent<Image>();

        menu = transform.Find("Menu").gameObject;
        firstMenu = transform.Find("Home/FirstMenu").GetComponent<RectTransform>();

        partnersMask = transform.Find("Home/PartnersPart/PartnersMask").GetComponent<RectTransform>();
        partnersButton = transform.Find("Home/PartnersPart/PartnersButton");

        Logo = transform.Find("Home/LogoMask/Logo").GetComponent<Image>();
        SeasonToggl = transform.Find("Home/SeasonToggle").GetComponent<UIOnOffToggle>();
    }

    /// <summary>
    /// Starts on the base root, or on the office root when an "office_dpt" node exists. The
    /// department button is shown only in that second case.
    /// </summary>
    public override void Setup()
    {
        CurrentUrl = "";
        StartArbo = cBaseStartArbo;
        SummerNodeName = cBaseSummer;
        WinterNodeName = cBaseWinter;

        DataNode lDept = DataManager.GetInstance().GetNode("office_dpt");
        if (lDept != null)
        {
            StartArbo = cDptStartArbo;
            SummerNodeName = cDptSummer;
            WinterNodeName = cDptWinter;
        }

        MenuGlobal = (RectTransform)transform.Find("Menu");
        HomeRT = (RectTransform)transform.Find("Home");
        SwitchButton = (RectTransform)transform.Find("ShowHideButton");

        startButton.GetComponent<Button>().onClick.AddListener(() => { OnStartClick(); });
        navigation.transform.Find("HomeButton").GetComponent<Button>().onClick.AddListener(() => 
        { BaseApplication.GetInstance().MenuMgr.NavigateTo(StartArbo); });
        navigation.transform.Find("BackButton").GetComponent<Button>().onClick.AddListener(() => { GoBack(); });
        SeasonToggl.ValueChanged += SeasonToggl_ValueChanged;

        transform.Find("ShowHideButton").GetComponent<Button>().onClick.AddListener(ShowHideClicked);
        HomeRT.Find("DptBouton").GetComponent<Button>().onClick.AddListener(SwitchArbo);
        HomeRT.Find("DptBouton").gameObject.SetActive(lDept != null);

        // SetStyles calls UpdateLanguage at its end. CurrentUrl was just set to "", so that call
        // does not navigate.
        SetStyles();

        ButtonsZone = transform.Find("Menu/TabsButtons").GetComponent<RectTransform>();
        PanelZone = transform.Find("Menu/Tabs").GetComponent<RectTransform>();

        // Tabs for both roots are built now, so SwitchArbo never has to create tabs later.
        InitTabs(cBaseStartArbo, cBaseSummer, cBaseWinter);
        InitTabs(cDptStartArbo, cDptSummer, cDptWinter);

        Jalrobex_Mobility.OnHideShowMobility = MobilityShowHide;
    }

    /// <summary>
    /// For each language, one tab is made per child of the summer and winter branches, but only for
    /// children that have children of their own. For example, 2 languages with 3 qualifying
    /// children each give 6 tabs.
    /// </summary>
    private void InitTabs(string startArbo, string summerNode, string winterNode)
    {
        SetSeasonToggleActivation(startArbo, summerNode, winterNode);

        // A TABCONTROL, for each DataNode in the Summer or Winter node, for each language
        DataNode summer, winter;
        List<string> languages = Config.Flux.GetLanguages();

        for (int i = 0; i < languages.Count; ++i)
        {
            summer = DataManager.GetInstance().GetNode(startArbo + summerNode, languages[i]);
            winter = DataManager.GetInstance().GetNode(startArbo + winterNode, languages[i]);

            List<DataNode> lNodes = new List<DataNode>();
            if (summer != null)
                lNodes.AddRange(summer.Children);
            if (winter != null)
                lNodes.AddRange(winter.Children);

            for (int j = 0; j < lNodes.Count; ++j)
            {
                if (lNodes[j].Children.Count != 0)
                    mTabs.Add(CreateTab(lNodes[j], languages[i]));
            }
        }
    }

    /// <summary>
    /// Shows the season toggle only when both branches exist in the current language and each has
    /// at least one child. If either is missing or empty, the toggle is hidden.
    /// </summary>
    private void SetSeasonToggleActivation(string startArbo, string summerNode, string winterNode)
    {
        var summer = DataManager.GetInstance().GetNode(startArbo + summerNode, LanguageManager.CurrentLanguage);
        var winter = DataManager.GetInstance().GetNode(startArbo + winterNode, LanguageManager.CurrentLanguage);

        if (summer == null || summer.Children.Count == 0 ||
            winter == null || winter.Children.Count == 0)
        {
            SeasonToggl.gameObject.SetActive(false);
            return;
        }
        SeasonToggl.gameObject.SetActive(true);
    }

    /// <summary>
    /// Clicks during a running show/hide animation are ignored. Hiding slides home and menu 500
    /// units left and flips the arrow 180 degrees, and showing reverses both moves.
    /// </summary>
    private void ShowHideClicked()
    {
        if (mShowHideAnim.isAnimated)
            return;

        mShowHideAnim = new UIAnim_Group(false);

        if (menuVisible)
        {
            mShowHideAnim.AddAnimation(new UIAnim_GoToPosition(0.3f, HomeRT, new Vector3(-500, 0, 0)));
            mShowHideAnim.AddAnimation(new UIAnim_GoToPosition(0.3f, MenuGlobal, new Vector3(-500, 0, 0)));
            mShowHideAnim.AddAnimation(new UIAnim_GoToPosition(0.3f, SwitchButton, new Vector3(0, 0, 0)));
            mShowHideAnim.AddAnimation(new UIAnim_Rotation(0.3f, (RectTransform)SwitchButton.GetChild(0), new Vector3(0, 0, 180)));
        }
        else
        {
            mShowHideAnim.AddAnimation(new UIAnim_GoToPosition(0.3f, HomeRT, new Vector3(0, 0, 0)));
            mShowHideAnim.AddAnimation(new UIAnim_GoToPosition(0.3f, MenuGlobal, new Vector3(0, 0, 0)));
            mShowHideAnim.AddAnimation(new UIAnim_GoToPosition(0.3f, SwitchButton, new Vector3(500, 0, 0)));
            mShowHideAnim.AddAnimation(new UIAnim_Rotation(0.3f, (RectTransform)SwitchButton.GetChild(0), new Vector3(0, 0, 0)));
        }

        menuVisible = !menuVisible;
        // Modules are repositioned for the new menuVisible value at the same time as the menu
        // slides.
        UpdateModulesPositions();
        StartCoroutine(mShowHideAnim.DoAnimation());
    }

    /// <summary>
    /// Called by the mobility panel when it opens or closes. It stores the state and re-lays out
    /// the compass and the modules.
    /// </summary>
    private void MobilityShowHide(bool visible)
    {
        mobilityVisible = visible;
        UpdateModulesPositions();
    }

    #region positions

    /// <summary>
    /// With isFirst, the mobility state is read from config and also sets whether the show/hide
    /// button is visible. Any layout animation still running is stopped first, so two animations
    /// never move the same elements.
    /// </summary>
    public void UpdateModulesPositions(bool isFirst = false)
    {
        if (isFirst)
        {
            mobilityVisible = Config.GetModuleActivation("MobilityModule", false);
            SwitchButton.gameObject.SetActive(mobilityVisible);
        }
        if (modulePosAnim != null)
            StopCoroutine(modulePosAnim);

        UIAnim_Group lGrp = new UIAnim_Group(false);

        DynamicCompassModule lDynamicCompassModule;
        if (BaseApplication.GetModule<DynamicCompassModule>(out lDynamicCompassModule))
        {
            Rect lNewRect = lDynamicCompassModule.displayRect;
            // The compass strip fills the 1920-wide top band minus 500 for each visible side
            // panel. With both panels shown it is 1920 - 500 - 500 = 920 wide, starting at x =
            // 500.
            if (!menuVisible && !mobilityVisible)
                lNewRect = new Rect(0, 0, 1920, 75);
            else if (menuVisible && mobilityVisible)
                lNewRect = new Rect(500, 0, 920, 75);
            else if (menuVisible && !mobilityVisible)
                lNewRect = new Rect(500, 0, 1420, 75);
            else if (!menuVisible && mobilityVisible)
                lNewRect = new Rect(0, 0, 1420, 75);
            lGrp.AddAnimation(new UIAnim_CallCoroutine(SwitchCompass(lNewRect, 0.3f), false));
        }

        if (mobilityVisible)
        {
            lGrp.AddAnimation(new UIAnim_GoToPosition(0.3f, ModulesPart, new Vector3(-500, 0, 0)));
        }
        else
        {
            Vector3 lNewPos = Vector3.zero;

            lGrp.AddAnimation(new UIAnim_GoToPosition(0.3f, ModulesPart, lNewPos));
        }

        modulePosAnim = StartCoroutine(lGrp.DoAnimation());
    }

    /// <summary>
    /// Interpolates the compass rectangle from its current geometry to the target over animDuration
    /// seconds.
    /// </summary>
    private IEnumerator SwitchCompass(Rect target, float animDuration)
    {
        DynamicCompassModule lDynamicCompassModule;
        if (!BaseApplication.GetModule<DynamicCompassModule>(out lDynamicCompassModule))
            yield break;

        Rect lStart = lDynamicCompassModule.displayRect;

        float lTime = 0;
        float lStartTime = Time.time;
        // lTime is the elapsed fraction and can go past 1 on the last frame. Mathf.Lerp clamps it,
        // and the final SetGeometry sets the exact target.
        while (lTime <= 1)
        {
            lTime = (Time.time - lStartTime) / animDuration;

            lDynamicCompassModule.SetGeometry(
                new Rect(
                    Mathf.Lerp(lStart.x, target.x, lTime),
                    Mathf.Lerp(lStart.y, target.y, lTime),
                    Mathf.Lerp(lStart.width, target.width, lTime),
                    Mathf.Lerp(lStart.height, target.height, lTime)));
            yield return null;
        }
        lDynamicCompassModule.SetGeometry(target);
    }
    #endregion

    /// <summary>
    /// Runs every frame from Update.
    /// </summary>
    private void UpdateSizesAndVisibility()
    {
        int lNumActive = 0;
        for (int i = 0; i < ButtonsZone.childCount; ++i)
            lNumActive += ButtonsZone.GetChild(i).gameObject.activeSelf ? 1 : 0;

        // The tab buttons bar appears only when more than one button is active. With a single tab
        // it is hidden and frees its height for MaxHeightForPannel.
        ButtonsZone.gameObject.SetActive(lNumActive > 1);

        if (mTabs != null)
        {
            Transform lActive = null;
            // If several tab panels are active, the last one in sibling order sets the height of
            // the tabs container.
            for (int i = 0; i < tabs.transform.childCount; i++)
            {
                if (tabs.transform.GetChild(i).gameObject.activeSelf)
                    lActive = tabs.transform.GetChild(i);
            }

            if (lActive != null)
                tabs.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, lActive.GetComponent<RectTransform>().rect.height);
        }

        // Forces the menu layout to rebuild in the same frame, so the new sizes apply at once.
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform.Find("Menu").GetComponent<RectTransform>());
    }

    public override void UpdateLanguage()
    {
        transform.Find("Home/SeasonToggle/Summer").GetComponent<Text>().text = LanguageManager.GetValue("Main_Summer").ToUpper();
        transform.Find("Home/SeasonToggle/Winter").GetComponent<Text>().text = LanguageManager.GetValue("Main_Winter").ToUpper();
        transform.Find("Menu/NavigationButtons/HomeButton/Text").GetComponent<Text>().text = LanguageManager.GetValue("Main_Home");
        transform.Find("Menu/NavigationButtons/BackButton/Text").GetComponent<Text>().text = LanguageManager.GetValue("Main_Back");

        // Re-opens the current URL so its content reloads in the new language. It does nothing
        // before the first navigation, and it is dropped if another navigation is still running.
        if (!string.IsNullOrEmpty(CurrentUrl))
            NavigateTo(CurrentUrl);
    }

    /// <summary>
    /// Sizes are recomputed every frame, not on events.
    /// </summary>
    protected void Update()
    {
        UpdateSizesAndVisibility();
        UpdateTabControlSize();
    }

    /// <summary>
    /// When navigating, tabs sizes are delorated because datas aren't yet downloaded.
    /// When datas are downloaded, call UpdateSizes to update the tab sizes.
    /// </summary>
    private void UpdateTabControlSize()
    {
        // Only while a navigation is running, when data for the tabs may still be arriving.
        if (navigating)
        {
            for (int i = 0; i < mTabs.Count; ++i)
            {
                mTabs[i].UpdateSizes();
            }
        }
    }

    /// <summary>
    /// Builds the language selector under ModulesPart when there are at least two languages, and
    /// hides it otherwise. The template button is reused for the first language and cloned for each
    /// other one.
    /// </summary>
    private void SetLanguageMenu()
    {
        LanguageMenu = transform.Find("ModuleParts/LanguageSelector").GetComponent<RectTransform>();

        List<string> lLanguages = Config.Flux.GetLanguages();
        if (lLanguages.Count <= 1)
        {
            LanguageMenu.gameObject.SetActive(false);
        }
        else
        {
            LanguageMenu.gameObject.SetActive(true);

            LanguageMenu.gameObject.transform.SetParent(ModulesPart);

            Style currentButtonsStyle = Style.GetStyle("JalrobexMenu");

            LanguageMenu.anchoredPosition3D = currentButtonsStyle.GetVec2(JalrobexMenuStyle.LanguageBlocPosition);
            // The strip is 150 wide per language; for example, 3 languages give 450.
            LanguageMenu.Find("Languages").GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 150 * lLanguages.Count);
            InvisibleButton = LanguageMenu.Find("InvisibleButton").GetComponent<Button>();
            InvisibleButton.onClick.AddListener(OpenLanguageMenu);

            GameObject lFirstButton = LanguageMenu.Find("Languages/Button").gameObject;

            for (int i = 0; i < lLanguages.Count; i++)
            {
                GameObject lNew = lFirstButton;
                if (i != 0)
                {
                    lNew = Instantiate(lFirstButton);
                    lNew.transform.SetParent(lFirstButton.transform.parent);
                }

                // The flag sprite and label come from style keys made of a prefix and the language
                // code.
                string lFlagSprite = currentButtonsStyle.GetRaw(JalrobexMenuStyle.LanguageIcon.Value + lLanguages[i]);
                lNew.transform.Find("Icon").GetComponent<Image>().sprite = MediaManager.GetInstance().GetSprite(lFlagSprite, FilterMode.Trilinear, TextureWrapMode.Clamp);
                lNew.transform.Find("Language").GetComponent<Text>().text = currentButtonsStyle.GetRaw(JalrobexMenuStyle.LanguageName.Value + lLanguages[i]);

                LanguageByButton.Add(lNew.GetComponent<Button>(), lLanguages[i]);
                // lNew is declared inside the loop, so each lambda captures its own button rather
                // than the last one created.
                lNew.GetComponent<Button>().onClick.AddListener(() => { LanguageClicked(lNew.GetComponent<Button>()); });


            }
        }
    }

    /// <summary>
    /// Opens only while the camera is in Basic mode. The invisible button that opens the menu is
    /// disabled while the strip is open, and the strip widens to show all languages.
    /// </summary>
    private void OpenLanguageMenu()
    {
        if (BaseApplication.GetInstance().CameraMgr.Mode != CamMode.Basic)
        {
            return;
        }
        if (languageCoroutine != null)
        {
            StopCoroutine(languageCoroutine);
        }

        InvisibleButton.gameObject.SetActive(false);
        int lCount = Config.Flux.GetLanguages().Count;
        float lWidth = 150 * lCount;

        UIAnimation lAnim = new UIAnim_ChangeSize(0.3f, LanguageMenu, new Vector2(lWidth, 150), InterpolationType.Lerp, 0f, true, true);

        languageCoroutine = StartCoroutine(lAnim.DoAnimation());
    }

    /// <summary>
    /// The chosen button is moved to first sibling, and the strip shrinks almost at once to one
    /// 150x150 cell. The collapsed selector therefore shows the language just picked.
    /// </summary>
    private void LanguageClicked(Button pButt)
    {
        if (languageCoroutine != null)
        {
            StopCoroutine(languageCoroutine);
        }

        UIAnimation lAnim = new UIAnim_ChangeSize(0.00001f, LanguageMenu, new Vector2(150, 150), InterpolationType.Lerp, 0f, true, true);
        pButt.transform.SetAsFirstSibling();
        languageCoroutine = StartCoroutine(lAnim.DoAnimation());
        InvisibleButton.gameObject.SetActive(true);

        // Applies the language mapped to this button. The false argument is passed through to
        // SetLanguage unchanged.
        LanguageManager.GetInstance().SetLanguage(LanguageByButton[pButt], false);
    }

    /// <summary>
    /// Applies the "JalrobexMenu" style to every home and menu element. It must run after Awake has
    /// cached the objects, and before InitTabs.
    /// </summary>
    private void SetStyles()
    {
        SetLanguageMenu();

        Style lStyle = Style.GetStyle("JalrobexMenu");

        // first menu
        Vector2 lVal = lStyle.GetVec2(JalrobexMenuStyle.FirstMenuInfo);
        // In FirstMenuInfo and DptMenuInfo, x is used as the height and y as the anchored y
        // position.
        firstMenu.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, lVal.x);
        Vector2 lPos = firstMenu.anchoredPosition;
        lPos.y = lVal.y;
        firstMenu.anchoredPosition = lPos;

        // dpt button
        lVal = lStyle.GetVec2(JalrobexMenuStyle.DptMenuInfo);

        RectTransform lRTDpt = (RectTransform)HomeRT.Find("DptBouton");
        lRTDpt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, lVal.x);

        lPos = lRTDpt.anchoredPosition;
        lPos.y = lVal.y;
        lRTDpt.anchoredPosition = lPos;
        lRTDpt.GetComponent<Image>().sprite = lStyle.GetSprite(JalrobexMenuStyle.DptMenuInfo_Dpt);


        //background
        home.GetComponent<Image>().color = lStyle.GetColor(JalrobexMenuStyle.HomeBackgroundColor);

        // navigation
        navigation.GetComponent<Image>().color = lStyle.GetColor(JalrobexMenuStyle.navigationButtonBorderColor);

        // set home & back navigation buttons style
        Transform lHomeButton = navigation.transform.Find("HomeButton");
        Transform lBackButton = navigation.transform.Find("BackButton");
        lHomeButton.GetComponent<Image>().color = lStyle.GetColor(JalrobexMenuStyle.ButtonsBackgroundColor);
        lBackButton.GetComponent<Image>().color = lStyle.GetColor(JalrobexMenuStyle.ButtonsBackgroundColor);
        Style.ApplyOnText("HomeBackButton", lHomeButton.GetComponentInChildren<Text>());
        Style.ApplyOnText("HomeBackButton", lBackButton.GetComponentInChildren<Text>());

        // header
        if (lStyle.InfoExist(JalrobexMenuStyle.header))
        {
            header.GetComponent<Button>().onClick.AddListener(() => { BaseApplication.GetInstance().MenuMgr.NavigateTo(StartArbo); });
            Sprite lSprite = lStyle.GetSprite(JalrobexMenuStyle.header);
            header.transform.Find("Image").GetComponent<Image>().sprite = lSprite;
            float lImageHeight = 0;
            if (lStyle.InfoExistAndNotNullOrEmpty(JalrobexMenuStyle.header) && lSprite != null)
                lImageHeight = lSprite.texture.height;
            header.GetComponent<Image>().color = lStyle.GetColor(JalrobexMenuStyle.header_bgColor);

            // The header takes the sprite's texture height. Menu anchorMax.y becomes 1 minus that
            // share of the screen resolution; for example, 108 on 1080 gives 0.9, leaving the top
            // tenth for the header.
            Vector2 lHeaderMaxSize = new Vector2(GetComponent<RectTransform>().sizeDelta.x,
                lImageHeight);
            Vector2 lStartMinSize = new Vector2(0, 1f - (lImageHeight / Screen.currentResolution.height));


            header.GetComponent<RectTransform>().sizeDelta = lHeaderMaxSize;
            GetComponent<RectTransform>().anchorMax = lStartMinSize;
        }
        else
        {
            header.SetActive(false);
        }

        // logo
        Logo.sprite = lStyle.GetSprite(JalrobexMenuStyle.logo);

        // show hide button
        SwitchButton.GetComponent<Image>().sprite = lStyle.GetSprite(JalrobexMenuStyle.SwitchButton);
        SwitchButton.GetChild(0).GetComponent<Image>().sprite = lStyle.GetSprite(JalrobexMenuStyle.SwitchArrow);

        // partners
        if (lStyle.InfoExistAndNotNullOrEmpty(JalrobexMenuStyle.partners))
        {
            Sprite sp = lStyle.GetSprite(JalrobexMenuStyle.partners);
            partnersMask.GetChild(0).GetComponent<Image>().sprite = sp;

            // A taller sprite keeps the partners button, which opens the expanded panel.
            if (sp.texture.height <= 145) // <= one row
            {
                // hide show partners button
                partnersButton.gameObject.SetActive(false);
                transform.Find("Home/PartnersPart/Space").gameObject.SetActive(false);

                // expand the complete panel
                partnersMask.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 145f);
            }
            else
            {
                partnersButton.GetComponent<Button>().onClick.AddListener(() => { OnClickPartnersButton(); });
                partnersButton.GetComponent<Image>().color = lStyle.GetColor(JalrobexMenuStyle.partnersColor);
                partnersButton.GetComponentInChildren<Text>().color = lStyle.GetColor(JalrobexMenuStyle.partners_fgColor);
            }
        }
        else
        {
            partnersButton.gameObject.SetActive(false);
            transform.Find("Home/PartnersPart/Space").gameObject.SetActive(false);
            partnersMask.gameObject.SetActive(false);
        }
        transform.Find("Home/PartnersPart/ByEvlarel").GetComponent<Image>().sprite = lStyle.GetSprite(JalrobexMenuStyle.byEvlarel);

        // seasons
        SeasonToggl.OnColorTxt = lStyle.GetColor(JalrobexMenuStyle.toggleTextColor_unselected);
        SeasonToggl.OffColorTxt = lStyle.GetColor(JalrobexMenuStyle.toggleTextColor_selected);
        SeasonToggl.OnSprite = lStyle.GetSprite(JalrobexMenuStyle.toggleImage_winter);
        SeasonToggl.OffSprite = lStyle.GetSprite(JalrobexMenuStyle.toggleImage_summer);
        SeasonToggl.OnHandleColor = lStyle.GetColor(JalrobexMenuStyle.toggleColor_winter);
        SeasonToggl.OffHandleColor = lStyle.GetColor(JalrobexMenuStyle.toggleColor_summer);
        SeasonToggl.OnBackgroundColor = lStyle.GetColor(JalrobexMenuStyle.toggleBgColor_winter);
        SeasonToggl.OffBackgroundColor = lStyle.GetColor(JalrobexMenuStyle.toggleBgColor_summer);
        SeasonToggl.Init();

        // icons
        Image lImage = navigation.transform.Find("HomeButton/Image").GetComponent<Image>();
        lImage.sprite = lStyle.GetSprite(JalrobexMenuStyle.home);
        lImage.color = lStyle.GetColor(JalrobexMenuStyle.homeColor);
        if (lImage.sprite != null)
        {
            // The layout element's preferred size is the icon texture's pixel size.
            lImage.GetComponent<LayoutElement>().preferredHeight = lImage.sprite.texture.height;
            lImage.GetComponent<LayoutElement>().preferredWidth = lImage.sprite.texture.width;
        }

        lImage = navigation.transform.Find("BackButton/Image").GetComponent<Image>();
        lImage.sprite = lStyle.GetSprite(JalrobexMenuStyle.back);
        lImage.color = lStyle.GetColor(JalrobexMenuStyle.backColor);
        if (lImage.sprite)
        {
            lImage.GetComponent<LayoutElement>().preferredHeight = lImage.sprite.texture.height;
            lImage.GetComponent<LayoutElement>().preferredWidth = lImage.sprite.texture.width;
        }

        UpdateLanguage();
    }

    #region partners button

    /// <summary>
    /// All listeners are removed first, so a second click cannot start another expand while this
    /// one runs.
    /// </summary>
    private void OnClickPartnersButton()
    {
        partnersButton.GetComponent<Button>().onClick.RemoveAllListeners();
        StartCoroutine(DisplayPartners());
    }

    /// <summary>
    /// The close handlers are bound only after the 0.2 second expand to 500x530 finishes.
    /// </summary>
    private IEnumerator DisplayPartners()
    {
        // parole: expand UI
        UIAnimation lAnim = new UIAnim_ChangeSize(0.2f, partnersMask, new Vector2(500, 530));
        yield return StartCoroutine(lAnim.DoAnimation());

        // to close  the expanded UI, either click on the panel or on the hide button
        partnersMask.GetComponentInChildren<Button>().onClick.AddListener(() => { OnClosePartners(); });
        partnersButton.GetComponent<Button>().onClick.AddListener(() => { OnClosePartners(); });
    }

    /// <summary>
    /// Both close handlers are cleared before the shrink, so a second close cannot start another
    /// collapse.
    /// </summary>
    private void OnClosePartners()
    {
        // listeners of the active button are removed and also the listeners of the complete panel
        partnersMask.GetComponentInChildren<Button>().onClick.RemoveAllListeners();
        partnersButton.GetComponent<Button>().onClick.RemoveAllListeners();

        StartCoroutine(HidePartners());
    }

    /// <summary>
    /// After the collapse to 500x100, the open handler is bound again, completing the open and
    /// close cycle.
    /// </summary>
    private IEnumerator HidePartners()
    {
        // hide partners
        UIAnimation lAnim = new UIAnim_ChangeSize(0.2f, partnersMask, new Vector2(500, 100));
        yield return StartCoroutine(lAnim.DoAnimation());

        // rebind open partners
        partnersButton.GetComponent<Button>().onClick.AddListener(() => { OnClickPartnersButton(); });
    }

    #endregion

    /// <summary>
    /// Swaps the header and logo to the selected season's sprites. A season whose style entry is
    /// missing or empty keeps the sprite already shown.
    /// </summary>
    private void UpdateLogoWithSeason()
    {
        Style lStyle = Style.GetStyle("JalrobexMenu");

        switch (Season.selectedSeason)
        {
            case SeasonEnum.SUMMER:
                if (lStyle.InfoExist(JalrobexMenuStyle.header) && !string.IsNullOrEmpty(lStyle.GetString(JalrobexMenuStyle.header)))
                    header.transform.Find("Image").GetComponent<Image>().sprite = lStyle.GetSprite(JalrobexMenuStyle.header);

                if (lStyle.InfoExist(JalrobexMenuStyle.logo) && !string.IsNullOrEmpty(lStyle.GetString(JalrobexMenuStyle.logo)))
                    Logo.sprite = lStyle.GetSprite(JalrobexMenuStyle.logo);
                break;
            case SeasonEnum.WINTER:
                if (lStyle.InfoExist(JalrobexMenuStyle.header_winter) && !string.IsNullOrEmpty(lStyle.GetString(JalrobexMenuStyle.header_winter)))
                    header.transform.Find("Image").GetComponent<Image>().sprite = lStyle.GetSprite(JalrobexMenuStyle.header_winter);

                if (lStyle.InfoExist(JalrobexMenuStyle.logo_winter) && !string.IsNullOrEmpty(lStyle.GetString(JalrobexMenuStyle.logo_winter)))
                    Logo.sprite = lStyle.GetSprite(JalrobexMenuStyle.logo_winter);
                break;
        }
    }

    #endregion
}
