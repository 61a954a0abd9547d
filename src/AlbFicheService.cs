/*
 * Builds and runs a popup detail panel for one service data node, with three tabs: info, equipment
 * and services, and an itinerary ("go") tab. Init must run first: it reads the node's content
 * fields, fills the texts, media and item lists, wires the buttons and QR popups, and hides each
 * block, tab or button that has no data. The shared fields currentStyle and CurrentData, both set
 * in Init, drive every later colour and lookup. OnOpen slides the panel into view and OnClose
 * slides it out and destroys it. The itinerary search runs only once, the first time the Goto tab
 * is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AlbFicheService : MonoBehaviour, IMenu<AlbFicheServiceStyle,AlbFicheServiceData>
{
    /// <summary>
    /// Itinerary search widget; Init initialises it, and SetTab fills and runs it the first time
    /// the Goto tab is opened.
    /// </summary>
    [Header("Recherche itinéraire")]
    public AlbItinerarySearch search;

    /// <summary>
    /// Results panel, made active and initialised only when the mobility module reports a computed
    /// itinerary.
    /// </summary>
    public AlbItineraryResults results;
    [Header("Global tab Info")]
    public GameObject InfosScroll;

    /// <summary>
    /// One scroll area per tab; SetTab makes exactly one of the three active.
    /// </summary>
    public GameObject EquipmentsScroll, GotoScroll;
    public Button InfosButton, EquipmentsButton, GotoButton;

    [Header("Info tab")]
    public AlbMediaViewer mediaViewer;

    public GameObject DescriptionBloc, OpeningBloc, PricingBloc, LanguagesBloc;
    public Text Name, Description, Opening, Pricing, Languages;
    public Button Phone, Website, GotoSmartphone, Mail;

    [Header("Equipments & Services")]
    public RectTransform EquipmentsContent;
    public GameObject ServicesTitle, EquipmentsTitle;

    [Header("Styles")]
    public Image[] mainColorImages;

    /// <summary>
    /// These images get the main colour at alpha 0.3, while mainColorImages and mainColorTexts get
    /// it fully opaque.
    /// </summary>
    public Image[] mainColorWithAlphaImages;
    public Text[] mainColorTexts;

    [Header("Static Texts")]
    public Text DescriptionTitle;
    public Text OpeningTitle;
    public Text PricesTitles;
    public Text LangageTitle;
    public Text ItinaryTitle;
    public Text WebsiteTitle;
    public Text MailTitle;
    public Text CallTitle;
    public Text InfoTitle;
    public Text EquipementTitle;
    public Text GoTitle;
    public Text ServiceTitle;
    public Text EquipementBisTitle;

    /// <summary>
    /// Set in Init and read by every styling and QR method, so none of them may run before Init.
    /// </summary>
    Style currentStyle;
    public RectTransform RectTr { get; set; }
    public DataNode CurrentData { get; set; }

    public bool IsSelected { get; set; }

    public bool IsPopup => true;

    private enum TabSelection
    {
        Infos = 0,
        Equipements,
        Goto
    }

    /// <summary>
    /// Set to true the first time the Goto tab opens, so the itinerary is computed once and a later
    /// return to that tab keeps the earlier result.
    /// </summary>
    private bool itineraryCalculated = false;

    #region init

    public void Init(DataNode desc, Transform parent, Style style)
    {
        RectTr = GetComponent<RectTransform>();
        CurrentData = desc;
        // Attaches the panel under the main canvas's "FullMenu" child.
        parent = BaseApplication.GetInstance().MainCanvas.transform.Find("FullMenu");
        RectTr.SetParent(parent);
        currentStyle = style;

        //Placement arbitraire.
        if (BrirelioMenuManager.IsSecondaryElement(CurrentData))
            RectTr.anchoredPosition = new Vector2(1920, 0);
        else
            RectTr.anchoredPosition = new Vector2(-560, 0);

        // Order matters: SetButtons may hide the Goto button and SetServicesAndEquipments may hide
        // the Equipments button, and the Infos-tab check below reads both states after them.
        SetButtons();
        SetServicesAndEquipments();
        SetMedias();
        SetTexts();
        SetTitles();
        SetStyles();
        SetTab(TabSelection.Infos);
        SetQRPopups();
        SetQRCompanion();

        // Registers ItineraryComputed on the mobility module, so a finished search turns on the
        // results panel.
        search.Init(desc, style, false);
        if (BaseApplication.GetModule(out MobilityModule mobilityModule))
        {
            mobilityModule.ItineraryComputed = ItineraryComputed;
        }

        // Runs only when the mobility module and both of its config values exist. The Goto button
        // is then shown only for a map object that is not a Zone, which GetGeocodeQR and the
        // search need as a position.
        if (mobilityModule != null && Config.Modules.Mobility.Mobility_IS_Key != null &&
            Config.Modules.Mobility.Mobility_IS_Url != null)
            //On retire le bouton GO si le module n'a pas les infos de géoloc.
            GotoButton.gameObject.SetActive(CurrentData.MapObject != null && !(CurrentData.MapObject is Zone));
        //On retire l'onglet infos s'il est le seul onglet restant.
        if (!GotoButton.gameObject.activeSelf && !EquipmentsButton.gameObject.activeSelf)
            InfosButton.gameObject.SetActive(false);

        // Highlights the node on the map; OnClose sets it back to Default.
        CurrentData.MapObject?.SetMode(MapObject.ModeEnum.Highlight);
    }

    private void SetTitles()
    {
        DescriptionTitle.text = LanguageManager.GetValue("AlbDescription");
        OpeningTitle.text = LanguageManager.GetValue("AlbServiceOpen");
        PricesTitles.text = LanguageManager.GetValue("AlbServicePrices");
        LangageTitle.text = LanguageManager.GetValue("AlbServiceLang");
        ItinaryTitle.text = LanguageManager.GetValue("AlbItinary");
        WebsiteTitle.text = LanguageManager.GetValue("AlbServiceWebSite");
        MailTitle.text = LanguageManager.GetValue("AlbServiceMail");
        CallTitle.text = LanguageManager.GetValue("AlbServiceCall");
        InfoTitle.text = LanguageManager.GetValue("AlbServiceInfo");
        EquipementTitle.text = LanguageManager.GetValue("AlbServiceEquipments");
        GoTitle.text = LanguageManager.GetValue("AlbServiceGo");
        ServiceTitle.text = LanguageManager.GetValue("AlbServiceService");
        EquipementBisTitle.text = LanguageManager.GetValue("AlbServiceEquipments");
    }

    private void SetServicesAndEquipments()
    {
        // Both lists are read from the node's content by key.
        var equipements = CurrentData.ContentNode[AlbFicheServiceData.equipment.Value];
        var services = CurrentData.ContentNode[AlbFicheServiceData.service.Value];
        //Si pas d'équipement, pas d'onglet
        if (equipements.Count == 0 && services.Count == 0)
        {
            EquipmentsButton.gameObject.SetActive(false);
            return;
        }

        // Services are added first, so the services title and items come above the equipment block
        // in the content.
        ServicesTitle.SetActive(services.Count > 0);
        var itemRessource = Resources.Load<GameObject>("AlbServicesItem");
        var color = currentStyle.GetColor(AlbFicheServiceStyle.mainColor);
        // Forces full opacity so the item icons do not take the main colour's alpha.
        color.a = 1;
        for (var i = 0; i < services.Count; i++)
        {
            var go = Instantiate(itemRessource, EquipmentsContent);
            go.GetComponentInChildren<Text>().text = services[i];
            go.GetComponentInChildren<Image>().color = color;
        }


        //Descend le titre equipement en dessous du compartiment service
        EquipmentsTitle.transform.SetAsLastSibling();
        // Moving the title to the last sibling before the equipment loop places it after the
        // service items, and each equipment item then goes after the title.
        EquipmentsTitle.SetActive(equipements.Count > 0);
        for (var i = 0; i < equipements.Count; i++)
        {
            var go = Instantiate(itemRessource, EquipmentsContent);
            go.GetComponentInChildren<Text>().text = equipements[i];
            go.GetComponentInChildren<Image>().color = color;
        }
    }

    private void SetQRCompanion()
    {
        // With the Companion module off, the QR block is hidden; the empty catch covers a missing
        // child path.
        if (!Config.GetModuleActivation("Companion"))
        {
            try
            {
                transform.Find("Scroll View_MainInfos/Viewport/Content/QRCodeCompanion").gameObject.SetActive(false);
            }
            catch { }
            return;
        }

        // The category is the parent URL: for a Url of "a/b/c" the lookup is on "a/b".
        var categoryNode = DataManager.GetInstance()
                                      .GetNode(CurrentData.Url.Substring(0, CurrentData.Url.LastIndexOf('/')));
        // QR codes count as enabled when the category has no qrcode module entry or when that
        // entry is true; only an entry set to false disables them.
        var activeQRCode = ((categoryNode.ModulesNode[ModulesInfos.qrcode.Value] != null) &&
                 categoryNode.ModulesNode[ModulesInfos.qrcode.Value].AsBool) ||
                (categoryNode.ModulesNode[ModulesInfos.qrcode.Value] == null);
        // The QR code encodes origin.id when an origin exists and QR is enabled. Any other case
        // falls through to the content id.
        if ((CurrentData.JSONNode["origin"] != null) & activeQRCode)
        {
            var companionTransform = transform.Find("Scroll View_MainInfos/Viewport/Content/QRCodeCompanion");
            companionTransform.GetComponent<Image>().color = currentStyle.GetColor(AlbFicheServiceStyle.mainColor);
            var text = companionTransform.Find("Text").GetComponent<Text>();
            text.text = LanguageManager.GetValue("CompanionQR");
            // Darkens the label by 0.2 on each RGB channel and keeps alpha, e.g. (0.8, 0.5, 0.3,
            // 1) becomes (0.6, 0.3, 0.1, 1).
            text.color = currentStyle.GetColor(AlbFicheServiceStyle.mainColor) - new Color(0.2f, 0.2f, 0.2f, 0);
            companionTransform.Find("BackQR").GetComponent<Image>().sprite = currentStyle.GetSprite(FicheBaseStyle.qr_back);
            companionTransform.Find("BackQR/QR").GetComponent<Image>().sprite =
                Utils.StringToQRCode((string)CurrentData.JSONNode["origin"]["id"], Color.white, Color.black);
        }
        else
        {
            // Fallback: uses the content id as QR data, or hides the block when that id is missing
            // or empty.
            if ((CurrentData.ContentNode["id"] != null) && !string.IsNullOrEmpty((string)CurrentData.ContentNode["id"]))
            {
                var companionTransform =
                    transform.Find("Scroll View_MainInfos/Viewport/Content/QRCodeCompanion");
                companionTransform.GetComponent<Image>().color = currentStyle.GetColor(AlbFicheServiceStyle.mainColor);
                var text = companionTransform.Find("Text").GetComponent<Text>();
                text.text = LanguageManager.GetValue("CompanionQR");
                text.color = currentStyle.GetColor(AlbFicheServiceStyle.mainColor) - new Color(0.2f, 0.2f, 0.2f, 0);
                companionTransform.Find("BackQR").GetComponent<Image>().sprite = currentStyle.GetSprite(FicheBaseStyle.qr_back);
                companionTransform.Find("BackQR/QR").GetComponent<Image>().sprite =
                    Utils.StringToQRCode((string)CurrentData.ContentNode["id"], Color.white, Color.black);
            }
            else
            {
                try
                {
                    transform.Find("Scroll View_MainInfos/Viewport/Content/QRCodeCompanion").gameObject.SetActive(false);
                }
                catch { }
            }
        }
    }

    private void SetButtons()
    {
        // A click on the panel's own Button tells the menu manager first and then starts the
        // closing coroutine.
        GetComponent<Button>().onClick.AddListener(() =>
        {
            BrirelioMenuManager.MenuCloseWithoutNavigation(this);
            StartCoroutine(OnClose());
        });
        InfosButton.onClick.AddListener(() =>
        {
            SetTab(TabSelection.Infos);
        });
        EquipmentsButton.onClick.AddListener(() =>
        {
            SetTab(TabSelection.Equipements);
        });
        // The Goto tab gets a listener only when the mobility module exists; otherwise its button
        // is hidden.
        if (BaseApplication.GetModule(out MobilityModule mobility))
        {
            GotoButton.onClick.AddListener(() =>
            {
                SetTab(TabSelection.Goto);
            });
        }
        else
            GotoButton.gameObject.SetActive(false);
    }

    private void SetQRPopups()
    {
        // Phone and web keep the raw value; mail gets a "mailto:" prefix. The geo string already
        // holds its "geo:" scheme, so it needs no prefix.
        SetQRPopup(AlbFicheServiceData.phone, Phone, LanguageManager.GetValue("AlbQRCall"));
        SetQRPopup(AlbFicheServiceData.web, Website, LanguageManager.GetValue("AlbQRWeb"), prefix: "");
        SetQRPopup(AlbFicheServiceData.mails, Mail, LanguageManager.GetValue("AlbQRMail"), prefix: "mailto:");
        SetQRPopup(GetGeocodeQR(), GotoSmartphone, LanguageManager.GetValue("AlbQRGeo"), prefix: "");
    }

    private string GetGeocodeQR()
    {
        // Stays empty when there is no map object or it is neither a Point nor a Track, and
        // SetQRPopup then hides the smartphone button.
        string geocodeQR = "";
        if (CurrentData.MapObject != null)
        {
            Vector3? focusPoint = null;
            if (CurrentData.MapObject is Point)
            {
                focusPoint = (CurrentData.MapObject as Point).WorldCoordinates;
            }

            if (CurrentData.MapObject is Track)
            {
                // A track is located by its first point.
                focusPoint = (CurrentData.MapObject as Track).Points[0];
            }

            if (focusPoint.HasValue)
            {
                geocodeQR += "geo:";
                // World coordinates go to GPS through the app's coordinate system and then from
                // Lambert 93 to WGS84.
                var geoCoords = Conversion.Lambert93ToWGS84(BaseApplication.GetInstance().CoordSystem.WorldToGPS(focusPoint.Value));
                // Replaces a culture decimal comma with a dot so the comma can only separate
                // latitude and longitude, e.g. "45,76" becomes "45.76".
                geocodeQR += geoCoords.latitude.ToString().Replace(",", ".");
                geocodeQR += ",";
                geocodeQR += geoCoords.longitude.ToString().Replace(",", ".");
            }
        }

        return geocodeQR;
    }

    private void SetQRPopup(AlbFicheServiceData data, Button button, string popupTxt, string prefix = "")
    {
        // Looks up the content field named by the enum value and passes its text to the string
        // overload.
        SetQRPopup(CurrentData.ContentNode[data.Value], button, popupTxt, prefix);
    }

    /// <summary>
    ///     Affecte le contenu d'un QR Code sur un clic bouton
    /// </summary>
    /// <param name="data">Data contenu dans le QRCode</param>
    /// <param name="button">Button ajouté au click</param>
    private void SetQRPopup(string data, Button button, string popupTxt, string prefix = "")
    {
        // An empty or null value hides the button instead of adding a listener.
        if (!string.IsNullOrEmpty(data))
        {
            var qrContent = new List<AlbQRCodesViewer.AlbQRCodeInfo>();
            // The QR encodes prefix plus the full value. The label fills popupTxt with only the
            // first line: for "0102\nstandard", the label uses "0102".
            qrContent.Add(new AlbQRCodesViewer.AlbQRCodeInfo(prefix + data,
                                                             String.Format(popupTxt, (data.Split('\n'))[0])));
            button.onClick.AddListener(() => AlbQRCodesViewer.CreateQRCodeView(CurrentData.Name, qrContent, currentStyle));
            return;
        }
        button.gameObject.SetActive(false);
    }

    /// <summary>
    /// Callback set on the mobility module in Init; it shows and initialises the results before
    /// telling the search that a result arrived.
    /// </summary>
    private void ItineraryComputed()
    {
        results.gameObject.SetActive(true);
        results.Init();
        search.OnResult();
    }

    private void SetTab(TabSelection tab)
    {
        bool infos, equipments, goTo;
        // Exactly one flag is true; any value outside the enum falls back to the Infos tab.
        switch (tab)
        {
            case TabSelection.Equipements:
                infos = false;
                equipments = true;
                goTo = false;
                break;
            case TabSelection.Goto:
                infos = false;
                equipments = false;
                goTo = true;
                break;
            case TabSelection.Infos:

                infos = true;
                equipments = false;
                goTo = false;
                break;
            default:
                infos = true;
                equipments = false;
                goTo = false;
                break;
        }

        InfosScroll.SetActive(infos);
        EquipmentsScroll.SetActive(equipments);
        GotoScroll.SetActive(goTo);
        // Departure, destination and time are set before CalculateItinerary, which then runs with
        // them, and editing is locked afterwards. itineraryCalculated keeps this from running
        // again.
        if (goTo && !itineraryCalculated)
        {
            itineraryCalculated = true;
            search.SetDepartureFromTable();
            search.SetDestinationFromNode(CurrentData);
            search.SetTimeToNow();
            search.CalculateItinerary();
            search.SetEditable(false);
        }

        // Restyles all three tab buttons so only the selected one shows as active.
        UpdateTabStyle(InfosButton.gameObject, infos);
        UpdateTabStyle(EquipmentsButton.gameObject, equipments);
        UpdateTabStyle(GotoButton.gameObject, goTo);
    }

    private void UpdateTabStyle(GameObject tab, bool activate)
    {
        var color = currentStyle.GetColor(AlbFicheServiceStyle.mainColor);
        // Active tab: opaque main-colour background with white icon and text. Inactive: white
        // background with grey (0.4) icon and text.
        if (activate)
        {
            color.a = 1;
            tab.GetComponent<Image>().color = color;
            tab.transform.Find("Icon").GetComponent<Image>().color = Color.white;
            tab.GetComponentInChildren<Text>().color = Color.white;
        }
        else
        {
            tab.GetComponent<Image>().color = Color.white;
            tab.transform.Find("Icon").GetComponent<Image>().color = new Color(.4f, .4f, .4f);
            // Passing true also finds a Text that is inactive.
            tab.GetComponentInChildren<Text>(true).color = new Color(.4f, .4f, .4f);
        }
    }

    private void SetStyles()
    {
        var color = currentStyle.GetColor(AlbFicheServiceStyle.mainColor);
        color.a = 1;
        for (var i = 0; i < mainColorImages.Length; i++) mainColorImages[i].color = color;
        for (var i = 0; i < mainColorTexts.Length; i++) mainColorTexts[i].color = color;
        // Color is a struct, so changing alpha here does not touch the colours already assigned
        // above.
        color.a = .3f;
        for (var i = 0; i < mainColorWithAlphaImages.Length; i++) mainColorWithAlphaImages[i].color = color;
    }

    private void SetTexts()
    {
        Name.text = CurrentData.Name;
        SetText(AlbFicheServiceData.DescriptionCard, Description, DescriptionBloc);
        SetText(AlbFicheServiceData.opening, Opening, OpeningBloc);
        SetText(AlbFicheServiceData.prices, Pricing, PricingBloc);
        // Languages are joined with " - ": ["fr", "en", "de"] gives "fr - en - de". A missing or
        // empty list hides the block.
        var languagesNode = CurrentData.ContentNode[AlbFicheServiceData.languages.Value];
        if (languagesNode != null && languagesNode.Count > 0)
        {
            LanguagesBloc.gameObject.SetActive(true);
            var languagesString = "";
            for (var i = 0; i < languagesNode.Count; i++)
            {
                languagesString += ((i != 0) ? " - " : "") + (string)languagesNode[i];
            }

            Languages.text = languagesString;
        }
        else
            LanguagesBloc.gameObject.SetActive(false);
    }

    private void SetText(InfosEnum data, Text targetTxt, GameObject bloc)
    {
        var node = CurrentData.ContentNode[data.Value];
        // Assigns the node through its string conversion. The block is shown only when the node
        // exists and its value is not empty.
        targetTxt.text = node;
        bloc.SetActive(node != null && !string.IsNullOrEmpty(node.Value));
    }

    #endregion

    #region Transitions

    public IEnumerator OnOpen()
    {
        // Waits for the search to open, then locks it read-only and refreshes the content fitters
        // before the slide.
        yield return search.OnOpen();
        search.SetEditable(false);
        GetComponent<ContentFitterRefresh>().RefreshContentFitters();
        var positionToFade = Vector3.zero;
        // Init places the panel off screen at x 1920 or -560; it slides in to x 0, or to x 1440
        // (1920 - 480) for a secondary element.
        if (BrirelioMenuManager.IsSecondaryElement(CurrentData))
            positionToFade = new Vector2(1920 - 480, 0);
        var anim = new UIAnim_GoToPosition(0.2f, RectTr, positionToFade, InterpolationType.Lerp);
        yield return anim.DoAnimation();
    }

    private void SetMedias()
    {
        //On crée la liste des images contenus dans la fiche.
        var mediaList = new List<MediaInfo>();
        // Only media of the Image type go to the viewer; other types are skipped.
        if (CurrentData.ContentNode[AlbFicheServiceData.Medias.Value] != null)
        {
            for (var i = 0; i < CurrentData.ContentNode[AlbFicheServiceData.Medias.Value].Count; i++)
            {
                var media = new MediaInfo(CurrentData.ContentNode[AlbFicheServiceData.Medias.Value][i]);
                if (media.type == MediaInfo.MediaType.Image) mediaList.Add(media);
            }
        }

        //Si l'on a des images on active le visualisateur
        if (mediaList.Count != 0)
        {
            // The number of paging dots equals the number of images, drawn with the main colour
            // and white.
            mediaViewer.gameObject.SetActive(true);
            //On transfert les données au visualisateur
            mediaViewer.Init(mediaList);
            //On initilise les points de pagination du visualisateur
            mediaViewer.GetComponentInChildren<VtkPaging>().SetPages((RectTransform)mediaViewer.transform,
                                                                     mediaViewer.GetComponentInChildren<ScrollRect>(),
                                                                     mediaList.Count, currentStyle.GetColor(AlbFicheServiceStyle.mainColor),
                                                                     Color.white);
        }
        else
        {
            mediaViewer.gameObject.SetActive(false);
            // With no viewer shown, the description's vertical layout gets a top padding of 20.
            var vlg = DescriptionBloc.GetComponentInParent<VerticalLayoutGroup>();
            var modifiedPadding = vlg.padding;
            modifiedPadding.top = 20;
            vlg.padding = modifiedPadding;
        }
    }

    public IEnumerator OnClose()
    {
        // Removes the map highlight set in Init before the closing animation starts.
        CurrentData.MapObject?.SetMode(MapObject.ModeEnum.Default);
        yield return search.OnClose();
        yield return results.OnClose();
        // Slides out to x -480, or to x 1920 for a secondary element, after the search and results
        // have closed.
        var positionToFade = new Vector2(-480, 0);
        if (BrirelioMenuManager.IsSecondaryElement(CurrentData))
            positionToFade = new Vector2(1920, 0);
        var anim = new UIAnim_GoToPosition(0.2f, RectTr, positionToFade, InterpolationType.Lerp);
        yield return anim.DoAnimation();
        // The media viewer is closed and the panel destroyed only after the slide finishes; any
        // exception from Destroy is ignored.
        mediaViewer.OnClose();
        {
            try
            {
                Destroy(gameObject);
            }
            catch
            {
            }
        }
    }

    public void Select(DataNode pNode)
    {
    }

    public void Deselect(DataNode pNode)
    {
    }

    #endregion
}
