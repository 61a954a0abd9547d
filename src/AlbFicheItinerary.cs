/*
 * Defines the style and data enum classes tied to "AlbFicheItinerary" and the menu itself, which
 * hosts an itinerary search panel and a results panel in the canvas "FullMenu". Init places the
 * menu, initialises the search, registers ItineraryComputed as the mobility module's callback, and
 * creates an invisible return button. A computed itinerary shows the results and the return
 * button. That button, through BackToResearch, clears the results and makes the search editable
 * again. OnOpen and OnClose slide the menu and destroy it at the end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AlbFicheItineraryStyle : InfosEnum
{
    public override InfosEnum.EnumerationType GetEnumType()
    {
        return InfosEnum.EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "AlbFicheItinerary";
    }

    public override InfosEnum.MenuType GetMenuType()
    {
        return InfosEnum.MenuType.Main;
    }

    public AlbFicheItineraryStyle(string name, InfosEnum.InfosType type, string desc) : base(name, type, desc, InfosEnum.Template.Brirelio, null)
    {
    }
}

public class AlbFicheItineraryData : InfosEnum
{
    public override InfosEnum.EnumerationType GetEnumType()
    {
        return InfosEnum.EnumerationType.Data;
    }

    public override string GetRefClassName()
    {
        return "AlbFicheItinerary";
    }

    public override InfosEnum.MenuType GetMenuType()
    {
        return InfosEnum.MenuType.Main;
    }

    public AlbFicheItineraryData(string name, InfosEnum.InfosType type, string desc) : base(name, type, desc, InfosEnum.Template.Brirelio, null)
    {
    }
}

public class AlbFicheItinerary : MonoBehaviour, IMenu<AlbFicheItineraryStyle, AlbFicheItineraryData>
{
    public AlbItinerarySearch search;
    public AlbItineraryResults results;


    /// <summary>
    /// A transparent 60×60 button placed under the menu manager's "NavButtons", outside this menu.
    /// OnClose only deactivates it.
    /// </summary>
    GameObject fakeReturn;

    #region Schema1



    public RectTransform RectTr { get; set; }
    public DataNode CurrentData { get; set; }

    public bool IsSelected { get; set; }
    public bool IsPopup { get { return false; } }

    public void Init(DataNode desc, Transform pParent, Style style)
    {
        
        this.RectTr = this.GetComponent<RectTransform>();
        this.CurrentData = desc;
        // The given parent is ignored. The menu always goes under "FullMenu".
        pParent = BaseApplication.GetInstance().MainCanvas.transform.Find("FullMenu");
        this.RectTr.SetParent(pParent);
        RectTr.anchoredPosition = Vector2.zero;

        //Defaut menu search, we need to go to the right location
        search.Init(CurrentData, style, true);
        // Secondary elements start at x 1920 and others at -560. OnOpen then moves them to 1440 or
        // 0.
        if (BrirelioMenuManager.IsSecondaryElement(CurrentData))
        {
            RectTr.anchoredPosition = new Vector2(1920, 0);
        }
        else
        {
            RectTr.anchoredPosition = new Vector2(-560, 0);
        }

        results.gameObject.SetActive(false);//See this in case of back, first open will be process by ItineraryComputed

        MobilityModule mobiModule;
        if (BaseApplication.GetModule(out mobiModule))
        {
            // This assignment replaces any earlier callback, so only the menu initialised last
            // receives computed itineraries.
            mobiModule.ItineraryComputed = ItineraryComputed;
        }

        InitFakeReturn();

    }

    private void InitFakeReturn()
    {
        fakeReturn = new GameObject("fakeReturn");
        fakeReturn.transform.SetParent(BaseApplication.GetInstance().MenuMgr.transform.Find("NavButtons"));
        Button fakeBtn = fakeReturn.AddComponent<Button>();
        fakeBtn.targetGraphic=fakeReturn.AddComponent<Image>();
        fakeBtn.targetGraphic.color = new Color(1,1,1,0);
        fakeBtn.onClick.AddListener(BackToResearch);
        RectTransform fakeTr = fakeReturn.GetComponent<RectTransform>();
        // The button is anchored and pivoted at the bottom-left and sits at (100, 5). Its image
        // has alpha 0, so it stays clickable while invisible.
        fakeTr.anchorMin = fakeTr.anchorMax = fakeTr.pivot = Vector2.zero;
        fakeTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 60 );
        fakeTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 60);
        fakeTr.anchoredPosition = new Vector2(100, 5 );

        fakeReturn.SetActive(true);
    }

    /// <summary>
    /// Returns to the search: results are cleared and hidden, the return button is hidden, the
    /// search is reset and made editable, and the results' top inset goes back to -325.
    /// </summary>
    void BackToResearch()
    {
        // Nettoyage des r�sultats
        results.ClearResultsAndReset();
        results.gameObject.SetActive(false);
        fakeReturn.SetActive(false);
        search.Reset();
        search.SetEditable(true);

        RectTransform resultsTr = results.transform as RectTransform;
        if (resultsTr)
        {
            Vector2 offsetMax = resultsTr.offsetMax;
            offsetMax.y = -325;
            resultsTr.offsetMax = offsetMax;
        }
    }

    /// <summary>
    /// Shows a computed itinerary. The search is updated, the results are initialised and shown,
    /// and their top inset shrinks to -192 so they use more height.
    /// </summary>
    void ItineraryComputed()
    {
        // Maj de la recherche
        search.OnResult();

        // Maj des r�sultats
        results.gameObject.SetActive(true);
        results.Init();

        // Gestion full route
        fakeReturn.SetActive(true);

        RectTransform resultsTr = results.transform as RectTransform;
        if (resultsTr)
        {
            Vector2 offsetMax = resultsTr.offsetMax;
            offsetMax.y = -192;
            resultsTr.offsetMax = offsetMax;
        }
    }




    // Ouverture du menu automatique par le swipe
    public IEnumerator OnOpen()
    {

        // The search panel opens first, then the menu slides in over 0.2 s, and only then is the
        // search time set to now.
        yield return search.OnOpen();

        Vector3 targetPosition= Vector3.zero;

        if (BrirelioMenuManager.IsSecondaryElement(CurrentData))
        {
            targetPosition = new Vector3(1440, 0);
        }

        UIAnim_GoToPosition tween = new UIAnim_GoToPosition(0.2f, this.RectTr, targetPosition);
        yield return tween.DoAnimation();


        search.SetTimeToNow();
    }

    /// <summary>
    /// Fermeture des menus intermediaires.
    /// Close
    /// </summary>
    /// <returns></returns>
    public IEnumerator OnClose()
    {

        // The return button is hidden first, then the search and the results close in turn before
        // the menu slides to x -480 (or 1920 for secondary elements) and is destroyed.
        fakeReturn.SetActive(false);
        yield return search.OnClose();
        yield return results.OnClose();

        Vector2 targetPosition = new Vector2(-480, 0);

        if (BrirelioMenuManager.IsSecondaryElement(CurrentData))
        {
            targetPosition = new Vector2(1920, 0);
        }

        UIAnim_GoToPosition tween = new UIAnim_GoToPosition(0.2f, this.RectTr, targetPosition);
        yield return tween.DoAnimation();
        
        try
        {
            GameObject.Destroy(gameObject);
        }
        catch (Exception ex) { }


    }

    /// <summary>
    /// Selection has no effect on this menu, and neither does deselection.
    /// </summary>
    public void Select(DataNode pNode)
    {
        
    }

    public void Deselect(DataNode pNode)
    {
        
    }

    #endregion
}
