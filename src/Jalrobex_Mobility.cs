/*
 * A Unity panel that drives a mobility menu from path strings. UpdateMenu matches the path's
 * prefix to a MenuState, then closes the old IState and creates a new one that fills MenuZone. It
 * also plays the home-to-menu or menu-to-home layout animation built in InitializeAnimation. Init
 * must run first: it sizes the panel, wires the buttons, builds both animation groups, applies
 * styles and plays MenuToHome. Shared flags keep transitions in order. The animated flag rejects
 * navigation while a transition runs, isHome records which layout is showing, and lastSearchType
 * lets Back return from a result to the search screen that produced it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Jalrobex_Mobility : MonoBehaviour, IMobilityMenu
{
    /// <summary>
    /// Each method is a coroutine yielded by UpdatingMenus. Init runs on entering a state,
    /// UpdateState runs when the path changes but the state does not, and Closing runs before the
    /// state is replaced.
    /// </summary>
    public interface IState
    {
        IEnumerator Init(RectTransform menuSpace, string url);
        IEnumerator UpdateState(string url);
        IEnumerator Closing();
    }

    public RectTransform RectTr { get; private set; }

    /// <summary>
    /// Set by UpdateMenu before its transition runs, and read by BackClick to work out the parent
    /// path.
    /// </summary>
    public string CurrentUrl { get; set; }

    enum MenuState
    {
        NetworkView,
        SelectSearchMode,
        SearchItinerary,
        SearchItineraryByMap,
        ItineraryResult,
        None
    }

    /// <summary>
    /// Updated only at the end of UpdatingMenus, after the new state's Init has finished.
    /// </summary>
    MenuState currentState = MenuState.None;

    public bool mobIsVisible { get; private set; } = true;
    /// <summary>
    /// Starts as a group so that ShowHideClicked can read isAnimated on the very first click.
    /// </summary>
    UIAnim_Group mShowHideAnim = new UIAnim_Group(false, 0);

    UIAnim_Group HomeToMenu;
    UIAnim_Group MenuToHome;

    /// <summary>
    /// Starts true because Init plays MenuToHome, so the first non-home path triggers HomeToMenu.
    /// </summary>
    bool isHome = true;
    /// <summary>
    /// Holds only SearchItinerary or SearchItineraryByMap once set; BackClick reads it when leaving
    /// a result.
    /// </summary>
    MenuState lastSearchType = MenuState.None;

    /// <summary>
    /// States are chosen by StartsWith on these prefixes, so "/mobility/mobility_lines/x" still
    /// maps to NetworkView.
    /// </summary>
    public const string cNetworkStartUrl = "/mobility/mobility_lines";
    public const string cSelectUrl = "/mobility/select_search";
    public const string cMapSearchUrl = "/mobility/itinerary_map";
    public const string cItinerarySearchUrl = "/mobility/search_itinerary";
    public const string cResultItinerary = "/mobility/result_itinerary";

    IState currentMenu;

    RectTransform MenuZone;

    /// <summary>
    /// Static, so every listener hears the new visibility of any instance when a slide starts.
    /// </summary>
    public static System.Action<bool> OnHideShowMobility;

    public void Init()
    {
        RectTr = transform as RectTransform;
        RectTr.anchoredPosition = Vector3.zero;


        // The panel takes the full screen size at init time; later resolution changes are not
        // applied here.
        RectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Screen.width);
        RectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Screen.height);

        // Passed to each state's Init as the area it builds into.
        MenuZone = transform.Find("Background/MenuZone") as RectTransform;

        InitializeClickEvents();
        InitializeAnimation();

        SetStyles();

        StartCoroutine(MenuToHome.DoAnimation());

        // appel de la désactivation des tags première fois au chargement de l'appli
        BaseApplication.GetInstance().Disp3D.HideGroup("mobility");
    }

    #region animations
    /// <summary>
    /// Set by UpdateMenu and cleared at the end of UpdatingMenus; while it is true, navigation
    /// requests are dropped rather than queued.
    /// </summary>
    bool animated = false;

    void InitializeClickEvents()
    {
        transform.Find("Background/BackAndHomeButton/HomeButton").GetComponent<Button>().onClick.AddListener(HomeClick);
        transform.Find("Background/BackAndHomeButton/BackButton").GetComponent<Button>().onClick.AddListener(BackClick);

        transform.Find("Background/MainButtons/ItineraryButton").GetComponent<Button>().onClick.AddListener(ItineraryClick);
        transform.Find("Background/MainButtons/NetworkButton").GetComponent<Button>().onClick.AddListener(NetworkClick);

        transform.Find("ShowHideButton").GetComponent<Button>().onClick.AddListener(ShowHideClicked);

    }

    void ShowHideClicked()
    {
        // A click during a running slide is ignored; otherwise a fresh group is built for each
        // slide.
        if (mShowHideAnim.isAnimated)
            return;
        mShowHideAnim = new UIAnim_Group(false);

        if (mobIsVisible) // il faut mettre le ménu "hors champ"
        {
            // Hiding slides the panel 500 units right and turns the arrow to 0 degrees; showing
            // returns to the origin with the arrow at 180.
            mShowHideAnim.AddAnimation(new UIAnim_GoToPosition(0.3f, RectTr, new Vector3(500, 0, 0), InterpolationType.Lerp, 0));
            mShowHideAnim.AddAnimation(new UIAnim_Rotation(0.3f, transform.Find("ShowHideButton/Arrow") as RectTransform, new Vector3(0, 0,0), InterpolationType.Lerp, 0));
        }
        else // sinon on le remet normalement
        {
            mShowHideAnim.AddAnimation(new UIAnim_GoToPosition(0.3f, RectTr, new Vector3(0, 0, 0), InterpolationType.Lerp, 0));
            mShowHideAnim.AddAnimation(new UIAnim_Rotation(0.3f, transform.Find("ShowHideButton/Arrow") as RectTransform, new Vector3(0, 0, 180), InterpolationType.Lerp, 0));
        }

        // The flag flips and listeners are told as the animation starts, not when it ends.
        mobIsVisible = !mobIsVisible;
        OnHideShowMobility?.Invoke(mobIsVisible);
        StartCoroutine(mShowHideAnim.DoAnimation());
    }


    void BackClick()
    {
        // Drops the last path segment, e.g. "/mobility/mobility_lines/a/b" becomes
        // "/mobility/mobility_lines/a"; from "/" the result is an empty string.
        string url = CurrentUrl.Remove(CurrentUrl.LastIndexOf('/'));

        if (url.StartsWith(cNetworkStartUrl))
        {
            // fix for review about "Recusive Menu View"
            if (url.Count(c => c == '/') == 4)
            {
                // A network path left with four slashes is cut once more. For example,
                // "/mobility/mobility_lines/a/b/c" becomes "/mobility/mobility_lines/a/b" and then
                // "/mobility/mobility_lines/a", so Back skips that depth.
                url = url.Remove(url.LastIndexOf('/'));
            }
        }

        // From a result, Back ignores the computed parent and returns to the text search only if
        // that produced it; any other lastSearchType goes to the map search.
        if (CurrentUrl.StartsWith(cResultItinerary))
        {
            if (lastSearchType == MenuState.SearchItinerary)
            {
                url = cItinerarySearchUrl;
            }
            else
            {
                url = cMapSearchUrl;
            }
        }
        else
        {
            // Leaving any other screen clears the saved endpoints, so a search reopened later
            // starts empty.
            ItinerarySearch.DepartureSave = null;
            ItinerarySearch.DestinationSave = null;
        }

        // Back goes through the menu manager rather than calling UpdateMenu directly.
        BaseApplication.GetInstance().MenuMgr.NavigateTo(url);
    }

    void HomeClick()
    {
        // "/" matches no prefix, so it resolves to MenuState.None and plays the return-to-home
        // layout.
        UpdateMenu("/");
    }

    void ItineraryClick()
    {
        UpdateMenu(cSelectUrl);
    }

    void NetworkClick()
    {
        UpdateMenu(cNetworkStartUrl);
    }

    void InitializeAnimation()
    {
        // Each button has two marker transforms, *_HomePos and *_Pos, whose positions are the
        // targets for the home and menu layouts.
        RectTransform posItinerary = transform.Find("Background/MainButtons/ItineraryButton_HomePos") as RectTransform;
        RectTransform transItinerary = transform.Find("Background/MainButtons/ItineraryButton_Pos") as RectTransform;
        RectTransform transformItinerary = transform.Find("Background/MainButtons/ItineraryButton") as RectTransform;

        RectTransform posNetwork = transform.Find("Background/MainButtons/NetworkButton_HomePos") as RectTransform;
        RectTransform transNetwork = transform.Find("Background/MainButtons/NetworkButton_Pos") as RectTransform;
        RectTransform transformNetwork = transform.Find("Background/MainButtons/NetworkButton") as RectTransform;

        RectTransform backAndHomeButton = transform.Find("Background/BackAndHomeButton") as RectTransform;
        RectTransform homeDeco = transform.Find("Background/HomeDeco") as RectTransform;
        RectTransform logo = transform.Find("Background/Logo") as RectTransform;
        RectTransform header = transform.Find("Background/Header") as RectTransform;

        // Itinerary search is offered only when both the URL and the key are configured; otherwise
        // its button is hidden.
        bool ItineraryActivated = !(string.IsNullOrEmpty(Config.Modules.Mobility.Mobility_IS_Url) || string.IsNullOrEmpty(Config.Modules.Mobility.Mobility_IS_Key));

        transformItinerary.gameObject.SetActive(ItineraryActivated);

        HomeToMenu = new UIAnim_Group();

        float timeAnimation = 0.5f;

        if (ItineraryActivated)
        {
            HomeToMenu.AddAnimation(new UIAnim_GoToPosition(timeAnimation, transformItinerary, transItinerary.anchoredPosition3D));
            HomeToMenu.AddAnimation(new UIAnim_GoToPosition(timeAnimation, transformNetwork, transNetwork.anchoredPosition3D));
        }
        else
        {
            // Without itinerary, the network button takes over the itinerary slot. The marker
            // moves right by half the itinerary width (e.g. 100 for a width of 200). Because the
            // marker object itself is moved, each call shifts it again.
            Vector3 pos = transItinerary.anchoredPosition3D;

            pos.x += transformItinerary.sizeDelta.x / 2;
            transItinerary.anchoredPosition3D = pos;

            HomeToMenu.AddAnimation(new UIAnim_GoToPosition(timeAnimation, transformNetwork, transItinerary.anchoredPosition3D));
            HomeToMenu.AddAnimation(new UIAnim_ChangeSize(timeAnimation, transformNetwork, new Vector2(transformItinerary.sizeDelta.x * 2, 0), InterpolationType.Lerp, 0, true));
        }

        // In the menu layout the back/home buttons and header fade in and the decoration and logo
        // fade out; MenuToHome reverses these four fades.
        HomeToMenu.AddAnimation(new UIAnim_ChangeAlphaGroup(timeAnimation, backAndHomeButton, 1));
        HomeToMenu.AddAnimation(new UIAnim_ChangeAlphaGroup(timeAnimation, homeDeco, 0));
        HomeToMenu.AddAnimation(new UIAnim_ChangeAlphaGroup(timeAnimation, logo, 0));
        HomeToMenu.AddAnimation(new UIAnim_ChangeAlphaGroup(timeAnimation, header, 1));

        MenuToHome = new UIAnim_Group();

        timeAnimation = 0.5f;

        if (ItineraryActivated)
        {
            MenuToHome.AddAnimation(new UIAnim_GoToPosition(timeAnimation, transformItinerary, posItinerary.anchoredPosition3D));
            MenuToHome.AddAnimation(new UIAnim_GoToPosition(timeAnimation, transformNetwork, posNetwork.anchoredPosition3D));
        }
        else
        {
            // Back at home, the lone network button returns to the itinerary's home position and
            // is resized from the itinerary width.
            MenuToHome.AddAnimation(new UIAnim_GoToPosition(timeAnimation, transformNetwork, posItinerary.anchoredPosition3D));
            MenuToHome.AddAnimation(new UIAnim_ChangeSize(timeAnimation, transformNetwork, new Vector2(transformItinerary.sizeDelta.x, 0), InterpolationType.Lerp, 0, true));
        }


        MenuToHome.AddAnimation(new UIAnim_ChangeAlphaGroup(timeAnimation, backAndHomeButton, 0));
        MenuToHome.AddAnimation(new UIAnim_ChangeAlphaGroup(timeAnimation, homeDeco, 1));
        MenuToHome.AddAnimation(new UIAnim_ChangeAlphaGroup(timeAnimation, logo, 1));
        MenuToHome.AddAnimation(new UIAnim_ChangeAlphaGroup(timeAnimation, header, 0));

    }
    #endregion
    #region StyleDebug
    /// <summary>
    /// Sprites and tints come from one named style. The main colour tints the itinerary button, the
    /// decorations and the back/home buttons, and the second colour tints the network button.
    /// </summary>
    void SetStyles()
    {
        Style style = Style.GetStyle("Jalrobex_Mobility");

        transform.Find("Background/Logo").GetComponent<Image>().sprite = style.GetSprite(Jalrobex_MobilityStyle.logoHome);
        transform.Find("Background/Header").GetComponent<Image>().sprite = style.GetSprite(Jalrobex_MobilityStyle.logoHeader);

        transform.Find("Background/HomeDeco/Partners").GetComponent<Image>().sprite = style.GetSprite(Jalrobex_MobilityStyle.partners);
        transform.Find("Background/HomeDeco/ImageDeco").GetComponent<Image>().sprite = style.GetSprite(Jalrobex_MobilityStyle.imageDeco);
        transform.Find("Background/HomeDeco/ByEvlarel").GetComponent<Image>().sprite = style.GetSprite(Jalrobex_MobilityStyle.byEvlarel);

        transform.Find("Background/BackAndHomeButton/BackButton").GetComponent<Image>().sprite = style.GetSprite(Jalrobex_MobilityStyle.backButton);
        transform.Find("Background/BackAndHomeButton/HomeButton").GetComponent<Image>().sprite = style.GetSprite(Jalrobex_MobilityStyle.homeButton);

        transform.Find("Background/MainButtons/ItineraryButton").GetComponent<Image>().color = style.GetColor(Jalrobex_MobilityStyle.mainColor);
        transform.Find("Background/MainButtons/NetworkButton").GetComponent<Image>().color = style.GetColor(Jalrobex_MobilityStyle.secondColor);
        transform.Find("Background/HomeDeco/DecoTop").GetComponent<Image>().color = style.GetColor(Jalrobex_MobilityStyle.mainColor);
        transform.Find("Background/HomeDeco/DecoBottom").GetComponent<Image>().color = style.GetColor(Jalrobex_MobilityStyle.mainColor);
        transform.Find("Background/BackAndHomeButton/BackButton").GetComponent<Image>().color = style.GetColor(Jalrobex_MobilityStyle.mainColor);
        transform.Find("Background/BackAndHomeButton/HomeButton").GetComponent<Image>().color = style.GetColor(Jalrobex_MobilityStyle.mainColor);

        transform.Find("ShowHideButton").GetComponent<Image>().sprite = style.GetSprite(Jalrobex_MobilityStyle.SwitchButton);
        transform.Find("ShowHideButton/Arrow").GetComponent<Image>().sprite = style.GetSprite(Jalrobex_MobilityStyle.SwitchArrow);

    }
    #endregion

    public void UpdateMenu(string url)
    {
        // CurrentUrl is assigned before the coroutine starts, so repeating the pending path is
        // also ignored.
        if (animated || url == CurrentUrl)
            return;

        CurrentUrl = url;
        animated = true;
        StartCoroutine(UpdatingMenus(url));
    }


    IEnumerator UpdatingMenus(string url)
    {
        MenuState nextState = MenuState.None;

        StatisticModule statModule;
        // A consultation is recorded only if a statistics module is registered, and it is recorded
        // before the state is resolved.
        if (BaseApplication.GetModule(out statModule))
        {
            statModule.RegisterConsultation(url);
        }

        // The first matching prefix wins; any unmatched path, including "/", gives None.
        if (url.StartsWith(cNetworkStartUrl))
        {
            nextState = MenuState.NetworkView;
        }
        else if (url.StartsWith(cSelectUrl))
        {
            nextState = MenuState.SelectSearchMode;
        }
        else if (url.StartsWith(cMapSearchUrl))
        {
            nextState = MenuState.SearchItineraryByMap;
        }
        else if (url.StartsWith(cItinerarySearchUrl))
        {
            nextState = MenuState.SearchItinerary;
        }
        else if (url.StartsWith(cResultItinerary))
        {
            nextState = MenuState.ItineraryResult;
        }
        else
        {
            nextState = MenuState.None;
        }

        // When the state is unchanged, the existing menu is updated in place; popups and the 3D
        // group are left as they are.
        if (nextState == currentState)
        {
            if (currentMenu != null)
                yield return currentMenu.UpdateState(url);
        }
        else
        {
            // The old menu finishes closing before popups close, the "mobility" 3D group is hidden
            // and the new state object is created.
            if (currentMenu != null)
                yield return currentMenu.Closing();
            AlbStopPointPopup.CloseAll();
            BaseApplication.GetInstance().Disp3D.HideGroup("mobility");

            switch (nextState)
            {
                case MenuState.ItineraryResult:
                    currentMenu = new ItineraryResultState();
                    break;

                case MenuState.NetworkView:
                    currentMenu = new ViewNetworkState();
                    break;

                case MenuState.SelectSearchMode:
                    currentMenu = new SelectSearchState();
                    break;

                case MenuState.SearchItinerary:
                    currentMenu = new SearchItineraryState();
                    break;

                case MenuState.SearchItineraryByMap:
                    currentMenu = new SearchItineraryByMapState();
                    break;

                default:
                    currentMenu = null;
                    break;
            }

            // Saved endpoints survive only between the text search and its result, so the map
            // search and the network view start without them.
            if (nextState != MenuState.ItineraryResult && nextState != MenuState.SearchItinerary)
            {
                ItinerarySearch.DepartureSave = null;
                ItinerarySearch.DestinationSave = null;
            }

            if (nextState == MenuState.SearchItinerary || nextState == MenuState.SearchItineraryByMap)
            {
                lastSearchType = nextState;
            }

            // A layout animation plays only when the layout actually changes; the new state's Init
            // waits until it finishes.
            if (nextState == MenuState.None)
            {
                if (!isHome)
                {
                    // isHome is set before MenuToHome plays, but it is cleared only after
                    // HomeToMenu ends.
                    isHome = true;
                    yield return MenuToHome.DoAnimation();
                }
            }
            else if (isHome)
            {
                yield return HomeToMenu.DoAnimation();
                isHome = false;
            }

            if (currentMenu != null)
                yield return currentMenu.Init(MenuZone, url);

        }

        // Both are updated last, so UpdateMenu keeps rejecting calls until the whole sequence,
        // including Init, has completed.
        currentState = nextState;
        animated = false;
    }

}
