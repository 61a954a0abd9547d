/*
 * Builds and runs a detail sheet for one DataNode. Init copies the node's fields into text blocks
 * and hides the blocks that have no data. It also lays out the service and equipment grids, shows
 * today's availability, loads image media into a viewer and wires three tabs that are marked by an
 * underline border. Init must run first, because it stores CurrentData and currentStyle, which
 * every later step reads. OnOpen and OnClose show or hide the node on the 3D display and fade or
 * destroy the panel. Resize switches between a layout beside the map and a full layout, moving the
 * media view in or out of the third tab.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The panel's menu logic; all content comes from CurrentData and all colours and sprites from
/// currentStyle.
/// </summary>
public class VtkFicheService : MonoBehaviour, IMenu<VtkFicheServiceStyle, VtkFicheServiceData>, IResizable
{
    [Header("Text elements")]
    public Text TitleTxt;
    public Text TypeTxt;
    public Text CityTxt;
    public Text DispoTxt;
    public Text DescriptionTxt;
    public Text PhoneTxt;
    public Text OpeningTxt;
    public Text PricingTxt;
    public Text LanguagesTxt;

    [Header("Bloc elements")]
    public GameObject CityBloc;
    public GameObject TypeBloc;
    public GameObject DispoBloc;
    public GameObject PhoneBloc;
    public GameObject WebBloc;
    public GameObject OpeningBloc;
    public GameObject PricingBloc;
    public GameObject LanguagesBloc;
    public GameObject ServicesBloc;
    public GameObject EquipmentBloc;

    [Header("Tabs")]
    public Button[] TabsButton;
    public GameObject[] TabsContent;

    [Header("Other elements")]
    public Button SwitchMap;
    public Button WebButton;
    public RectTransform servicesGrid;
    public RectTransform servicesEquipmentSeparator;
    public RectTransform equipmentsGrid;
    public RectTransform tabs;
    public RectTransform mediaView;
    public Button GotoButton;

    [Header("Elements to stylized")]
    public Image AdressIcon;
    public Image PhoneIcon;
    public Image WebIcon;
    public Image OpeningIcon;
    public Image PricingIcon;
    public Image LanguagesIcon;
    public Image DispoIcon;
    public Image[] imageWithMainColor;
    public Image[] imageWithSecondaryColor;

    [Header("Border image")]
    public RectTransform border_bottomLeft;
    public RectTransform border_top;
    public RectTransform border_bottomRight;

    [Header("Texts")]
    public GameObject DescriptionText;
    public GameObject ServiceText;
    public GameObject PhotosText;

    public RectTransform RectTr { get; set; }
    public DataNode CurrentData { get; set; }
    public bool IsSelected { get; set; }
    public bool IsPopup { get => false; }
    /// <summary>
    /// Counted again on every read, so it follows Resize showing or hiding tab 2 and Init hiding
    /// tab 1. SetBorders divides by it, so at least one tab button must stay active.
    /// </summary>
    private int activeTabs { 
        get
        {
            int activeCount = 0;
            for (int i = 0; i < TabsButton.Length; i++)
            {
                activeCount += (TabsButton[i].gameObject.activeSelf ? 1 : 0);
            }
            return activeCount;
        } }

    private Style currentStyle;
    /// <summary>
    /// Width in pixels of each service or equipment cell; the text measurement also uses it.
    /// </summary>
    private const int cCellWidth = 220;
    /// <summary>
    /// Total width that the three border pieces share; SetBorders splits it evenly among the active
    /// tabs.
    /// </summary>
    private const int tabButtonsZoneWidth = 950;
    /// <summary>
    /// Cleared by SetImages when the node has no image media, so that ResizeWithMap keeps the
    /// photos tab hidden.
    /// </summary>
    private bool mediasExists = true;

    public void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        // The panel starts transparent; OnOpen fades it to full alpha.
        GetComponent<CanvasGroup>().alpha = 0;
        RectTr = GetComponent<RectTransform>();

        CurrentData = pDesc;
        currentStyle = pStyle;

        // Stretches the panel to fill its new parent exactly, with zero offsets on every side.
        RectTr.SetParent(pParent);
        RectTr.anchorMin = Vector2.zero;
        RectTr.anchorMax = Vector2.one;
        RectTr.offsetMax = Vector2.zero;
        RectTr.offsetMin = Vector2.zero;

        // The grids are built first because they decide whether tab 1 exists, and activeTabs (and
        // so the border widths) depends on that. They also read currentStyle, which is set just
        // above.
        if(!SetServicesAndEquipments())
        {
            TabsButton[1].gameObject.SetActive(false);
        }
        SetStyles();
        SetAvailablity();
        SetImages();
        SetInfos();

        for (int i = 0; i < TabsButton.Length; i++)
        {
            // Copies the loop counter: the for variable is shared by all iterations, so without
            // the copy every lambda would see TabsButton.Length.
            int index = i;
            TabsButton[i].onClick.AddListener(() => { OnTabsButtonClick(index); });
        }
        // Selects the first tab, which also sizes the borders for the first time.
        OnTabsButtonClick(0);

        // After the navigation switch, UpdateLanguages relabels SwitchMap from the manager's new
        // CurrentSize.
        SwitchMap.onClick.AddListener(() => {
            (BaseApplication.GetInstance().MenuMgr as ValvovoMenuManager).SwitchMapNavigation();
            UpdateLanguages();
        });
        // Lays out the panel for whatever size the menu manager is currently at.
        StartCoroutine(Resize(((ValvovoMenuManager)BaseApplication.GetInstance().MenuMgr).CurrentSize, 0));
        UpdateLanguages();
    }

    /// <summary>
    /// Shows only the content at tabIndex (among the first three), gives the selected button the
    /// bold font and main colour and the rest the light font and secondary colour, then moves the
    /// border.
    /// </summary>
    private void OnTabsButtonClick(int tabIndex)
    {
        for (int i = 0; i < TabsContent.Length && i < 3; i++)
        {
            TabsContent[i].SetActive(i == tabIndex);
        }
       
        for (int i = 0; i < TabsButton.Length; i++)
        {
            TabsButton[i].GetComponentInChildren<Text>(true).font = i == tabIndex ? Resources.Load<Font>("Fonts/" + "Roboto-Bold") : Resources.Load<Font>("Fonts/" + "Roboto-Light");
            TabsButton[i].GetComponentInChildren<Text>(true).color = i == tabIndex ? currentStyle.GetColor(VtkFicheServiceStyle.mainColor) : currentStyle.GetColor(VtkFicheServiceStyle.secondaryColor);
            Style.ApplyOnText(i == tabIndex ? "Fiche_TabButtonSelected" : "Fiche_TabButton", TabsButton[i].GetComponentInChildren<Text>(true));
        }

        // With two tabs visible and tab 2 clicked, tab 1 is the hidden one, so the photos button
        // sits in the second slot. For example, with no services the border is drawn at slot 1,
        // not 2.
        if(activeTabs == 2 && tabIndex == 2)
        {
            tabIndex = 1;
        }
        SetBorders(tabIndex);
    }

    private int currentTab = 0;
    /// <summary>
    /// Draws three border pieces: a bottom line left of the selected slot, a top line over it and a
    /// bottom line for the rest. Example with 3 active tabs and slot 1: width 950/3 = 316 (integer
    /// division), so the left piece is 316, the top 316 and the right 950-316-316 = 318.
    /// </summary>
    private void SetBorders(int selectedButton)
    {
        // Stored so that Resize can redraw the border for the same slot once the tab count
        // changes.
        currentTab = selectedButton;
        int borderElementWidth = tabButtonsZoneWidth / activeTabs;
        border_bottomLeft.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, borderElementWidth * selectedButton);
        border_top.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, borderElementWidth);
        border_bottomRight.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, tabButtonsZoneWidth - borderElementWidth * selectedButton - borderElementWidth);

        // With a single tab there is no left piece to show.
        border_bottomLeft.gameObject.SetActive(activeTabs > 1);
    }

    private bool SetServicesAndEquipments()
    {
        bool servicesOk = SetGridInfos(servicesGrid, VtkFicheServiceData.service, ServicesBloc);
        bool equipmentsOk = SetGridInfos(equipmentsGrid, VtkFicheServiceData.equipment, EquipmentBloc);
        
        // The separator appears only when both lists have entries; the tab itself stays available
        // if either one does.
        servicesEquipmentSeparator.gameObject.SetActive(servicesOk && equipmentsOk);
        LayoutRebuilder.MarkLayoutForRebuild(ServicesBloc.GetComponent<RectTransform>());
        LayoutRebuilder.MarkLayoutForRebuild(EquipmentBloc.GetComponent<RectTransform>());
        return servicesOk || equipmentsOk;
    }

    /// <summary>
    /// Reads the string list stored under the data key. When it is empty, hides blocRef and returns
    /// false; otherwise it measures the tallest entry and places one cell per entry in a
    /// four-column grid inside the given grid, returning true.
    /// </summary>
    private bool SetGridInfos(RectTransform grid, VtkFicheServiceData data, GameObject blocRef)
    {
        List<string> infos = new List<string>();
        for (int i = 0; i < CurrentData.ContentNode[data.Value].Count; i++)
        {
            infos.Add((string)CurrentData.ContentNode[data.Value][i]);
        }
        if (infos.Count == 0)
        {
            blocRef.SetActive(false);
            return false;
        }

        // The loaded prefab is sized and styled before the text is measured, so the text wraps at
        // the 220-pixel cell width. Instances made from it start with those settings.
        GameObject itemPrefab = Resources.Load<GameObject>("VtkInfoItem");
        (itemPrefab.transform as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, cCellWidth);

        var textComponent = itemPrefab.GetComponentInChildren<Text>();
        Style.ApplyOnText("Fiche_ServiceEquipement", textComponent);
        TextGenerationSettings settings = textComponent.GetGenerationSettings(textComponent.rectTransform.rect.size);
        var tg = new TextGenerator();
        // Every cell in a grid uses one height: the tallest measured entry, with 20 as the floor.
        int bestHeight = 20;
        for (int i = 0; i < infos.Count; i++)
        {
            int height = Mathf.CeilToInt(tg.GetPreferredHeight(infos[i], settings));
            if (height > bestHeight) bestHeight = height;
        }

        // Cells are 220 wide by bestHeight tall, with 20 by 25 spacing, 4 columns and 30 of
        // padding in z.
        GridUtils.GridParameters parameters = new GridUtils.GridParameters(
            new Vector2(cCellWidth, bestHeight),
            new Vector2(20, 25),
            4, new Vector4(0, 0, 30, 0));

        // Rows, then pixel height. Example: 6 entries with bestHeight 40 give ceil(6/4) = 2 rows
        // and 2*40 + 1*25 + 30 = 135. For a single row the spacing term is zero.
        int gridHeight = Mathf.CeilToInt(infos.Count / (float)parameters.columnCount);
        gridHeight = Mathf.CeilToInt(gridHeight * (parameters.cellSize.y) + (gridHeight - 1) * parameters.spacing.y + parameters.padding.z);
        gridHeight = Mathf.Max(gridHeight, bestHeight);
        grid.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, gridHeight);
        // One position per entry, in the same order as infos, so pos[i] places infos[i].
        List<Vector2> pos = GridUtils.GetPositionForItems(infos.Count, parameters);

        Color color = currentStyle.GetColor(VtkFicheServiceStyle.mainColor);
        for (int i = 0; i < infos.Count; i++)
        {
            RectTransform item = Instantiate(itemPrefab).GetComponent<RectTransform>();
            item.SetParent(grid);
            item.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, parameters.cellSize.x);
            item.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, parameters.cellSize.y);
            item.anchoredPosition3D = pos[i];
            item.GetComponentInChildren<Text>().text = infos[i];
            // The first Image in each cell is tinted with the main colour.
            item.GetComponentInChildren<Image>().color = color;

            LayoutRebuilder.MarkLayoutForRebuild(item);
        }
        LayoutRebuilder.MarkLayoutForRebuild(grid);
        return true;
    }

    /// <summary>
    /// Shows the availability block only when the module exists, has info for this node and has an
    /// Open or Close status for today's local date. Every other path, Unknown included, hides the
    /// block.
    /// </summary>
    private void SetAvailablity()
    {
        if (BaseApplication.GetModule(out AvailabilityModule pModule))
        {
            AvailabilityModule.AvailableInfos av = pModule.GetAvailablity(CurrentData);

            if (av != null)
            {
                Style.ApplyOnText("Fiche_Dispo", DispoTxt);
                // Today's key in year-month-day form; it has to match the key format used by
                // statusByDate.
                string date = DateTime.Now.ToString("yyyy-MM-dd");
                if (av.statusByDate.ContainsKey(date))
                {
                    switch (av.statusByDate[date])
                    {
                        case AvailabilityModule.Status.Open:
                            DispoIcon.color = currentStyle.GetColor(VtkFicheServiceStyle.availabilityColorOpen);
                            DispoTxt.text = LanguageManager.GetValue("Availability_Open");
                            break;
                        case AvailabilityModule.Status.Close:
                            DispoIcon.color = currentStyle.GetColor(VtkFicheServiceStyle.availabilityColorClose);
                            DispoTxt.text = LanguageManager.GetValue("Availability_Close");
                            break;
                        case AvailabilityModule.Status.Unknown:
                            DispoBloc.gameObject.SetActive(false);
                            break;
                    }
                }
                else
                {
                    DispoBloc.gameObject.SetActive(false);
                }
            }
            else
            {
                DispoBloc.gameObject.SetActive(false);
            }
        }else
        {
            DispoBloc.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Keeps only the image-type entries of the node's media list. If there are any, it fills the
    /// child named "MediaViewer" and its paging with the count and colours; if not, it hides that
    /// child and clears mediasExists.
    /// </summary>
    private void SetImages()
    {
        List<MediaInfo> medias = new List<MediaInfo>();

        if (CurrentData.ContentNode[VtkFicheServiceData.Medias.Value] != null)
        {
            for (int i = 0; i < CurrentData.ContentNode[VtkFicheServiceData.Medias.Value].Count; i++)
            {
                MediaInfo media = new MediaInfo(CurrentData.ContentNode[VtkFicheServiceData.Medias.Value][i]);
                if (media.type == MediaInfo.MediaType.Image)
                {
                    medias.Add(media);
                }
            }
        }

        GameObject mediaViewer = RectTr.Find("MediaViewer").gameObject;
        if (medias.Count != 0)
        {
            mediaViewer.SetActive(true);
            mediaViewer.GetComponent<VtkMediaViewer>().Init(medias);
            mediaViewer.GetComponentInChildren<VtkPaging>().SetPages( (RectTransform)mediaViewer.transform, GetComponentInChildren<ScrollRect>(), medias.Count, currentStyle.GetColor(VtkFicheServiceStyle.mainColor), Color.white);
        }
        else
        {
            mediaViewer.SetActive(false);
            mediasExists = false;
        }
    }

    /// <summary>
    /// Each field shows its block only when it has data.
    /// </summary>
    private void SetInfos()
    {
        // Uses the string overload for the name, so the title itself is hidden when the name is
        // empty.
        SetInfo(CurrentData.Name, TitleTxt.gameObject, TitleTxt);
        
        SetInfo(VtkFicheServiceData.TypeCard, TypeBloc, TypeTxt);

        SetInfo(VtkFicheServiceData.address, CityBloc, CityTxt);

        SetInfo(VtkFicheServiceData.DescriptionCard, DescriptionTxt.gameObject, DescriptionTxt);
        SetInfo(VtkFicheServiceData.phone, PhoneBloc, PhoneTxt);
        SetInfo(VtkFicheServiceData.opening, OpeningBloc, OpeningTxt);
        
        SetInfo(VtkFicheServiceData.prices, PricingBloc, PricingTxt);
        SetInfo(VtkFicheServiceData.languages, LanguagesBloc, LanguagesTxt);
        SetWeb();
        // Goto opens a destination QR popup, passing the node's name and the value from
        // Conversion.GetGeoQRCode.
        SetButton(GotoButton, VtkFicheServiceStyle.gotoIcon, delegate { VtkQRPopup.CreatePopup(VtkQRPopup.QRPopupType.destination, CurrentData.Name, Conversion.GetGeoQRCode(CurrentData), "", null);  });
    }

    /// <summary>
    /// Needs children named "Image" (given the icon) and "Bg" (given the shared background sprite,
    /// tinted with the main colour); the click action is added on top of any existing listeners.
    /// </summary>
    private void SetButton(Button lBut, VtkFicheServiceStyle icon, UnityAction clickAction)
    {
        lBut.transform.Find("Image").GetComponent<Image>().sprite = currentStyle.GetSprite(icon);
        lBut.transform.Find("Bg").GetComponent<Image>().sprite = currentStyle.GetSprite(VtkFicheServiceStyle.dlAndGotoBg);
        lBut.transform.Find("Bg").GetComponent<Image>().color = currentStyle.GetColor(VtkFicheServiceStyle.mainColor);
        lBut.onClick.AddListener(clickAction);
    }

    private void SetWeb()
    {
        // Only the first line of the web field is used. If the node is missing, ?. gives null and
        // the block is hidden below.
        string web = CurrentData.ContentNode[VtkFicheServiceData.web.Value]?.Value.Split('\n')[0];
        if (!string.IsNullOrEmpty(web))
        {
            WebButton.onClick.AddListener(() => VtkQRPopup.CreatePopup(VtkQRPopup.QRPopupType.web, CurrentData.Name, web, "", currentStyle));
        }
        else
        {
            WebBloc.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// When the node is a list, its entries are joined with " - ", for example ["Mon","Tue"] gives
    /// "Mon - Tue". Otherwise the node is cast to a string, cut to its first line when
    /// firstLineOnly is set, and handed to the string overload.
    /// </summary>
    private void SetInfo(VtkFicheServiceData data, GameObject bloc, Text txt, bool firstLineOnly = false)
    {
        //Concat all the information if it is multi line
        if (CurrentData.ContentNode[data.Value].Count > 0)
        {
            bloc.SetActive(true);
            string dataString = "";
            for (int i = 0; i < CurrentData.ContentNode[data.Value].Count; i++)
            {
                if (i != 0)
                    dataString += " - ";

                dataString += (string)CurrentData.ContentNode[data.Value][i];
            }
            txt.text = dataString;
        }
        else
        {
            string info = ((string)(CurrentData.ContentNode[data.Value]));
            if (firstLineOnly && info != null)
            {
                info = info.Split('\n')[0];
            }
            SetInfo(info, bloc, txt);
        }
    }

    /// <summary>
    /// Null and empty both hide the block; any other text shows it.
    /// </summary>
    private void SetInfo(string data, GameObject bloc, Text txt)
    {
        if (data != null && data != "")
        {
            bloc.SetActive(true);
            txt.text = data;
        }
        else
        {
            bloc.SetActive(false);
        }
    }

    /// <summary>
    /// Images in the two colour arrays are only tinted and keep their sprites (setIcon false). Each
    /// info icon gets its own sprite plus the main colour. The media view gets the no-media sprite
    /// as its background.
    /// </summary>
    private void SetStyles()
    {
        for (int i = 0; i < imageWithMainColor.Length; i++)
        {
            SetStyle(imageWithMainColor[i], VtkFicheServiceStyle.mainColor, null, false);
        }
        for (int i = 0; i < imageWithSecondaryColor.Length; i++)
        {
            SetStyle(imageWithSecondaryColor[i], VtkFicheServiceStyle.secondaryColor, null, false);
        }
        SetStyle(AdressIcon, VtkFicheServiceStyle.mainColor, VtkFicheServiceStyle.cityIcon);
        SetStyle(PhoneIcon, VtkFicheServiceStyle.mainColor, VtkFicheServiceStyle.description_phone);
        SetStyle(WebIcon, VtkFicheServiceStyle.mainColor, VtkFicheServiceStyle.description_web);
        SetStyle(OpeningIcon, VtkFicheServiceStyle.mainColor, VtkFicheServiceStyle.description_opening);
        SetStyle(PricingIcon, VtkFicheServiceStyle.mainColor, VtkFicheServiceStyle.description_prices);
        SetStyle(LanguagesIcon, VtkFicheServiceStyle.mainColor, VtkFicheServiceStyle.description_language);
        SetStyle(DispoIcon, VtkFicheServiceStyle.mainColor, VtkFicheServiceStyle.dispoIcon);
        mediaView.GetComponent<Image>().sprite = currentStyle.GetSprite(VtkFicheServiceStyle.noMediaImage);

        SwitchMap.image.color = currentStyle.GetColor(VtkFicheServiceStyle.mainColor);
        SwitchMap.transform.Find("Icon").GetComponent<Image>().sprite = currentStyle.GetSprite(VtkFicheServiceStyle.switchMapIcon);
        Style.ApplyOnText("FicheList_buttons", SwitchMap.GetComponentInChildren<Text>());

        Style.ApplyOnText("Fiche_Title", TitleTxt);
        Style.ApplyOnText("Fiche_Type", TypeTxt);
        Style.ApplyOnText("Fiche_City", CityTxt);
        Style.ApplyOnText("Fiche_Infos", DescriptionTxt);
        Style.ApplyOnText("Fiche_Infos", PhoneTxt);
        Style.ApplyOnText("Fiche_Infos", OpeningTxt);
        Style.ApplyOnText("Fiche_Infos", PricingTxt);
        Style.ApplyOnText("Fiche_Infos", LanguagesTxt);
    }

    /// <summary>
    /// With setIcon true, a null iconRef clears the sprite; with setIcon false, the sprite is left
    /// as it is and only the colour changes.
    /// </summary>
    private void SetStyle(Image icon, VtkFicheServiceStyle color, VtkFicheServiceStyle iconRef = null, bool setIcon = true)
    {
        if(setIcon)
        {
            if (iconRef != null)
            {
                icon.sprite = currentStyle.GetSprite(iconRef);
            }
            else
            {
                icon.sprite = null;
            }
        }
        icon.color = currentStyle.GetColor(color);
    }

    /// <summary>
    /// Shows the node and its parent on the 3D display, marks the node's map object as selected and
    /// centres the camera, then fades in over 0.15 s. The parent URL is cut at the last '/', for
    /// example "a/b/c" gives "a/b".
    /// </summary>
    public IEnumerator OnOpen()
    {
        BaseApplication.GetInstance().Disp3D.ShowData(CurrentData, true, false);
        var parentData = DataManager.GetInstance().GetNode(CurrentData.Url.Substring(0, CurrentData.Url.LastIndexOf('/')));
        if (parentData != null)
        {
            BaseApplication.GetInstance().Disp3D.ShowData(parentData, true, false);
        }
        CurrentData.MapObject?.SetMode(MapObject.Mode.selected);
        ValvovoMenuManager.CenteringCamera(CurrentData);

        UIAnim_Group group = new UIAnim_Group(false);
        group.AddAnimation(new UIAnim_ChangeAlphaGroup(0.15f, RectTr, 1));
        yield return group.DoAnimation();
        // Layouts are marked for rebuild once the panel is visible, inactive children included.
        foreach(var t in GetComponentsInChildren<RectTransform>(true))
        {
            LayoutRebuilder.MarkLayoutForRebuild(t);
        }
    }

    /// <summary>
    /// Undoes OnOpen's display and map changes, then destroys the panel; any exception from Destroy
    /// is swallowed.
    /// </summary>
    public IEnumerator OnClose()
    {
        BaseApplication.GetInstance().Disp3D.HideData(CurrentData, true);
        var parentData = DataManager.GetInstance().GetNode(CurrentData.Url.Substring(0, CurrentData.Url.LastIndexOf('/')));
        if (parentData != null)
        {
            BaseApplication.GetInstance().Disp3D.HideData(parentData, true);
        }
        CurrentData.MapObject?.SetMode(MapObject.Mode.normal);
        try
        {
            Destroy(gameObject);
        }catch { }
        yield break;
    }

    /// <summary>
    /// Selection has no effect on this panel.
    /// </summary>
    public void Select(DataNode pNode)
    {
        return;
    }

    public void Deselect(DataNode pNode)
    {
        return;
    }

    /// <summary>
    /// Animates to the layout matching one of the manager's two known sizes; any other size skips
    /// the animation. In every case it then redraws the border, since tab 2's visibility may have
    /// changed activeTabs, and refreshes the content fitters.
    /// </summary>
    public IEnumerator Resize(Vector2 targetSize, float animDuration)
    {
        if (targetSize == ValvovoMenuManager.sizeWithMap)
        {
            yield return ResizeWithMap();
        }
        else if (targetSize == ValvovoMenuManager.sizeWithoutMap)
        {
            yield return ResizeForFull();
        }
        SetBorders(currentTab);
        GetComponent<ContentFitterRefresh>().RefreshContentFitters();
    }

    /// <summary>
    /// Full layout: the tabs move down to y -750 and their content grows to 610 high. Between the
    /// two fades of the sequence, the media view is moved under the panel at (0,-220) and the
    /// photos tab is hidden.
    /// </summary>
    private IEnumerator ResizeForFull()
    {
        SwitchMap.GetComponentInChildren<Text>().text = LanguageManager.GetValue("Vtk_SeeCarto");
        
        float animTime = 0.15f;
        UIAnim_Group group = new UIAnim_Group(false);
        group.AddAnimation(new UIAnim_GoToPosition(animTime, tabs, new Vector3(0, -750, 0), InterpolationType.Lerp));

        UIAnim_Sequence seq = new UIAnim_Sequence(false);
        seq.AddAnimation(new UIAnim_ChangeAlphaGroup(animTime / 2, mediaView, 0.01f, false));
        seq.AddAnimation(new UIAnim_CallAction(delegate {
            mediaView.transform.SetParent(RectTr);
            mediaView.anchoredPosition3D = new Vector3(0, -220);
            TabsButton[2].gameObject.SetActive(false);
            // The photos content would otherwise stay shown with no button, so the selection falls
            // back to tab 0.
            if (TabsContent[2].activeSelf)
            {
                OnTabsButtonClick(0);
            }
        }));
        seq.AddAnimation(new UIAnim_ChangeAlphaGroup(animTime / 2, mediaView, 1f, false));
        group.AddAnimation(seq);

        group.AddAnimation(new UIAnim_ChangeSize(animTime, (RectTransform)tabs.Find("TabsContent"), new Vector2(0, 610f), InterpolationType.Lerp));
        yield return group.DoAnimation();
    }

    /// <summary>
    /// Map layout: the tabs move up to y -210 and their content shrinks to 540. Between the fades,
    /// the media view goes back into the photos tab's content at its origin.
    /// </summary>
    private IEnumerator ResizeWithMap()
    {
        SwitchMap.GetComponentInChildren<Text>().text = LanguageManager.GetValue("Vtk_SeeDetails");

        float animTime = 0.15f;
        UIAnim_Group group = new UIAnim_Group(false);
        group.AddAnimation(new UIAnim_GoToPosition(animTime, tabs, new Vector3(0, -210, 0), InterpolationType.Lerp));

        UIAnim_Sequence seq = new UIAnim_Sequence(false);
        seq.AddAnimation(new UIAnim_ChangeAlphaGroup(animTime / 2, mediaView, 0.01f, false));
        seq.AddAnimation(new UIAnim_CallAction(delegate {
            mediaView.transform.SetParent(TabsContent[2].transform);
            mediaView.anchoredPosition3D = Vector2.zero;
            // The photos tab comes back only if SetImages found image media.
            TabsButton[2].gameObject.SetActive(mediasExists);
        }));
        seq.AddAnimation(new UIAnim_ChangeAlphaGroup(animTime / 2, mediaView, 1f, false));
        group.AddAnimation(seq);

        group.AddAnimation(new UIAnim_ChangeSize(animTime, (RectTransform)tabs.Find("TabsContent"), new Vector2(0, 540), InterpolationType.Lerp));
        yield return group.DoAnimation();
    }

    /// <summary>
    /// Sets each localized title, found by child path, and applies its text style. The SwitchMap
    /// label follows the current size, as in Resize: beside the map it offers details, otherwise
    /// the map.
    /// </summary>
    private void UpdateLanguages()
    {
        UpdateLanguage(PhoneBloc, "PhoneTitle", "Fiche_Phone", "Fiche_InfosTitle");
        UpdateLanguage(WebBloc, "WebTitle", "Fiche_Web", "Fiche_InfosTitle");
        UpdateLanguage(LanguagesBloc, "Title/LanguageTitle", "Fiche_Language", "Fiche_InfosTitle");
        UpdateLanguage(PricingBloc, "Pricing/PricingTitle", "FicheService_Prices", "Fiche_InfosTitle");
        UpdateLanguage(OpeningBloc, "Title/OpeningTitle", "FicheService_Opening", "Fiche_InfosTitle");
        UpdateLanguage(ServiceText, "Text", "FicheService_Service", "Fiche_ServiceEquipementTitle");
        UpdateLanguage(DescriptionText, "Text", "Vtk_Description", "Fiche_ServiceEquipementTitle");
        UpdateLanguage(PhotosText, "Text", "FicheService_Photos", "Fiche_ServiceEquipementTitle");
        UpdateLanguage(WebButton.gameObject, "Text", "Vtk_FicheService_Website", "FicheList_buttons");
        UpdateLanguage(ServicesBloc, "Services/Text", "FicheService_Service", "Fiche_InfosTitle");
        // The equipment title is looked up by path under ServicesBloc.
        UpdateLanguage(ServicesBloc, "Equipments/Text", "FicheService_Equipment", "Fiche_InfosTitle");
        UpdateLanguage(GotoButton.gameObject, "Bg/Text", "Vtk_FicheService_Goto", "FicheList_buttons");
        string smKey = (BaseApplication.GetInstance().MenuMgr as ValvovoMenuManager).CurrentSize == ValvovoMenuManager.sizeWithMap ? "Vtk_SeeDetails" : "Vtk_SeeCarto";
        UpdateLanguage(SwitchMap.gameObject, "Text", smKey, "FicheList_buttons");
    }

    /// <summary>
    /// Finds the child by relative path, writes the localized value followed by the suffix (empty
    /// by default) and applies the named text style.
    /// </summary>
    private void UpdateLanguage(GameObject Obj, string childTxt, string languageKey, string styleOnText, string suffixe = "")
    {
        Text Txt = Obj.transform.Find(childTxt).GetComponent<Text>();
        Txt.text = LanguageManager.GetValue(languageKey) + suffixe;
        Style.ApplyOnText(styleOnText, Txt);
    }
}

/// <summary>
/// Style entries for the "VtkMenuChoice" main menu under the Valvovo template; it declares one
/// image entry, used as the button background.
/// </summary>
public class VtkMenuChoiceStyle : InfosEnum
{
    override public EnumerationType GetEnumType() { return EnumerationType.Style; }
    override public string GetRefClassName() { return "VtkMenuChoice"; }
    override public MenuType GetMenuType() { return MenuType.Main; }
    public VtkMenuChoiceStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Valvovo) { }

    public static VtkMenuChoiceStyle backgroundImage = new VtkMenuChoiceStyle("VtkMenuChoice_image", InfosType.Image, "Image en fond du bouton");
}

/// <summary>
/// Data entries for the same menu; it declares no entries of its own.
/// </summary>
public class VtkMenuChoiceData : InfosEnum
{
    override public EnumerationType GetEnumType() { return EnumerationType.Data; }
    override public string GetRefClassName() { return "VtkMenuChoice"; }
    override public MenuType GetMenuType() { return MenuType.Main; }
    public VtkMenuChoiceData(string name, InfosType type, string desc) : base(name, type, desc, Template.Valvovo) { }
}
