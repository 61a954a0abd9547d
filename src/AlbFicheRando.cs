/*
 * Drives a popup card for a hike node. It fills the name and description, the distance, duration
 * and elevation, a half-circle difficulty gauge, an image viewer, an elevation chart and QR-code
 * buttons. It has an infos tab and a "go to" tab, and the "go to" tab runs one itinerary
 * calculation from the table to this node the first time it is shown. When the node's map object
 * is a Track, a simulation view is created, and the card can slide aside to reveal it and slide
 * back. Init sets everything up and highlights the map object. OnClose undoes the highlight,
 * closes the sub-panels and any open simulation, then slides out and destroys the card.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class AlbFicheRando : MonoBehaviour, IMenu<AlbFicheRandoStyle, AlbFicheRandoData>
{
    [Header("Recherche itinéraire")]
    public AlbItinerarySearch search;
    public AlbItineraryResults results;

    enum TabSelection
    {
        Infos,
        Goto
    }
    [Header("Tab infos")]
    public GameObject InfosScroll;
    public GameObject GotoScroll;
    public Button InfosButton;
    public Button SimulationButton;
    public Button GotoButton;
    [Header("Infos générales")]
    public GameObject DescriptionBloc;
    public Text Name;
    public Text Description;
    public AlbMediaViewer MediaViewer;
    [Header("Bouton qr")]
    public Button GotoSmartphone;
    public Button Pdf;
    public Button Gpx;

    [Header("Infos rando")]
    public Text Duration;
    [Header("Infos rando")]
    public Text Distance;
    [Header("Infos rando")]
    public Text Elevation;
    [Header("Infos rando")]
    public Text Difficulty;
    public GameObject DurationBloc;
    public GameObject DistanceBloc;
    public GameObject ElevationBloc;
    public GameObject DifficultyBloc;
    /// <summary>
    /// Difficulty_Level is a template tick that is cloned around the gauge. Difficulty_Arrow is
    /// rotated to the difficulty value.
    /// </summary>
    public RectTransform Difficulty_Level, Difficulty_Arrow;
    public Transform elevationProfil;

    /// <summary>
    /// Every image and text listed here is tinted with the style's main color by SetStyles.
    /// </summary>
    [Header("Styles")]
    public Image[] mainColorImages;
    public Text[] mainColorTexts;
    [Header("Translations")]
    public Text CompanionText;
    public Text DescriptionText;
    public Text PDFText;
    public Text PhoneText;
    public Text GPXText;
    public Text InfoTabText;
    public Text SimulateText;
    public Text GotoText;
    Style currentStyle;
    Chart mChart;

    public RectTransform RectTr { get; set; }
    public DataNode CurrentData { get; set; }

    public bool IsSelected { get; set; }
    public bool IsPopup { get { return true; } }
    AlbSimulationView simuView;

    /// <summary>
    /// switchSimu blocks a second slide while one is running. itineraryCalculated makes the "go to"
    /// tab compute only on its first visit.
    /// </summary>
    bool switchSimu, itineraryCalculated;
    public void Init(DataNode desc, Transform pParent, Style style)
    {
        RectTr = GetComponent<RectTransform>();
        CurrentData = desc;

        // The given parent is ignored. The card always goes under "FullMenu".
        pParent = BaseApplication.GetInstance().MainCanvas.transform.Find("FullMenu");
        RectTr.SetParent(pParent);
        currentStyle = style;

        if (BrirelioMenuManager.IsSecondaryElement(CurrentData))
        {
            RectTr.anchoredPosition = new Vector3(1920, 0);
        }
        else
        {
            RectTr.anchoredPosition = new Vector3(-580, 0);
        }
        // currentStyle must be assigned before these calls, because SetMedias, SetStyles,
        // SetElevationProfil, SetTab and SetQRCompanion read it.
        SetButtons();
        SetMedias();
        SetTexts();
        SetTitles();
        SetDifficulty();
        SetStyles();
        SetElevationProfil();
        SetTab(TabSelection.Infos);
        SetQRPopups();
        SetQRCompanion();

        search.Init(desc, style, false);

        MobilityModule module;
        if (BaseApplication.GetModule(out module))
        {
            // This replaces any earlier callback, so the card initialised last receives computed
            // itineraries.
            module.ItineraryComputed = ItineraryComputed;
        }

        // A simulation view exists only for Track objects. It is created hidden, and its back
        // action slides the card back.
        if (CurrentData.MapObject != null && CurrentData.MapObject is Track)
        {
            simuView = AlbSimulationView.CreateSimulationView(CurrentData, BaseApplication.GetInstance().MainCanvas.transform, currentStyle);
            simuView.gameObject.SetActive(false);
            simuView.OnBack = BackFromSimulation;
        }
        // When the mobility module and both config values are present, the "go to" button is shown
        // only for a node with a map object that is not a Zone.
        if (module != null && Config.Modules.Mobility.Mobility_IS_Key != null && Config.Modules.Mobility.Mobility_IS_Url != null)
        {
            GotoButton.gameObject.SetActive(CurrentData.MapObject != null && !(CurrentData.MapObject is Zone));
        }

        if (CurrentData.MapObject != null)
        {
            // The map object is highlighted while the card is open. OnClose sets it back to None.
            CurrentData.MapObject.SetMode(Controller.display_modes.Select);
        }
    }
    private void SetButtons()
    {
        // A click on the card's own background closes it without navigating.
        GetComponent<Button>().onClick.AddListener(() => { BrirelioMenuManager.MenuCloseWithoutNavigation(this); StartCoroutine(OnClose()); });
        InfosButton.onClick.AddListener(() => { SetTab(TabSelection.Infos); });
        if (BaseApplication.GetModule<MobilityModule>(out _))
        {
            GotoButton.onClick.AddListener(() => { SetTab(TabSelection.Goto); });
        }
        else
        {
            GotoButton.gameObject.SetActive(false);
        }
        if (CurrentData.MapObject is Track)
        {
            SimulationButton.onClick.AddListener(SwitchToSimulation);
        }
        else
        {
            SimulationButton.gameObject.SetActive(false);
        }

    }
    private void SetTitles()
    {

        CompanionText.text = LanguageManager.GetValue("CompanionQR");
        DescriptionText.text = LanguageManager.GetValue("AlbDescription");
        PDFText.text = LanguageManager.GetValue("AlbPDF");
        PhoneText.text = LanguageManager.GetValue("AlbItinary");
        GPXText.text = LanguageManager.GetValue("AlbGPX");
        InfoTabText.text = LanguageManager.GetValue("AlbServiceInfo");
        SimulateText.text = LanguageManager.GetValue("AlbSimulate");
        GotoText.text = LanguageManager.GetValue("AlbServiceGo");
    }
    private void SetQRCompanion()
    {
        // The album is the parent node, found by cutting the URL at its last '/', so "a/b/c" gives
        // "a/b". Its qrcode flag enables the code when it is true or absent. The QR holds the
        // origin id when there is one, otherwise the content id. With neither, the block is
        // hidden.
        if (Config.GetModuleActivation("Companion", false))
        {
            DataNode album = DataManager.GetInstance().GetNode(CurrentData.Url.Substring(0, CurrentData.Url.LastIndexOf('/')));
            bool activeQRCode = (album.ModulesNode[ModulesInfos.qrcode.Value] != null && album.ModulesNode[ModulesInfos.qrcode.Value].AsBool) || album.ModulesNode[ModulesInfos.qrcode.Value] == null;
            if (CurrentData.JSONNode["origin"] != null & activeQRCode)
            {
                Transform qrcodeCompanion = transform.Find("Scroll View/Viewport/Content/QRCodeCompanion");
                qrcodeCompanion.GetComponent<Image>().color = currentStyle.GetColor(AlbFicheRandoStyle.mainColor);
            
                //Text
                Text qrcodeTxt = qrcodeCompanion.Find("Text").GetComponent<Text>();
                qrcodeTxt.text = LanguageManager.GetValue("CompanionQR");
                // The text uses the main color darkened by 0.2 on each channel, with alpha
                // unchanged.
                qrcodeTxt.color = currentStyle.GetColor(AlbFicheRandoStyle.mainColor) - new Color(0.2f, 0.2f, 0.2f, 0);

                qrcodeCompanion.Find("BackQR").GetComponent<Image>().sprite = currentStyle.GetSprite(FicheBaseStyle.qr_back);
                qrcodeCompanion.Find("BackQR/QR").GetComponent<Image>().sprite = Utils.StringToQRCode((string)CurrentData.JSONNode["origin"]["id"], Color.white, Color.black);
            }
            else if (CurrentData.ContentNode["id"] != null && !string.IsNullOrEmpty((string)CurrentData.ContentNode["id"]))
            {
                Transform qrcodeCompanion = transform.Find("Scroll View/Viewport/Content/QRCodeCompanion");
                qrcodeCompanion.GetComponent<Image>().color = currentStyle.GetColor(AlbFicheRandoStyle.mainColor);

                //Text
                Text qrcodeTxt = qrcodeCompanion.Find("Text").GetComponent<Text>();
                qrcodeTxt.text = LanguageManager.GetValue("CompanionQR");
                qrcodeTxt.color = currentStyle.GetColor(AlbFicheRandoStyle.mainColor) - new Color(0.2f, 0.2f, 0.2f, 0);

                qrcodeCompanion.Find("BackQR").GetComponent<Image>().sprite = currentStyle.GetSprite(FicheBaseStyle.qr_back);
                qrcodeCompanion.Find("BackQR/QR").GetComponent<Image>().sprite = Utils.StringToQRCode((string)CurrentData.ContentNode["id"], Color.white, Color.black);
            }
            else
            {
                // If the child is not found, the resulting exception is caught and ignored.
                try
                {
                    transform.Find("Scroll View/Viewport/Content/QRCodeCompanion").gameObject.SetActive(false);
                }
                catch
                {

                }
            }
        }
        else
        {
            try
            {
                transform.Find("Scroll View/Viewport/Content/QRCodeCompanion").gameObject.SetActive(false);
            }
            catch
            {

            }
        }
    }
    void BackFromSimulation()
    {
        if (!switchSimu)
        {
            StartCoroutine(SwitchingToFiche());
        }
    }
    void SwitchToSimulation()
    {
        if (!switchSimu)
        {
            StartCoroutine(SwitchingToSimulation());
        }
    }
    /// <summary>
    /// The scene elements hide and the card slides to x -580 at the same time. Then the simulation
    /// view is activated and its bloc slides up to (0, 20). Each slide takes 0.3 s.
    /// </summary>
    IEnumerator SwitchingToSimulation()
    {
        switchSimu = true;
        UIAnim_Sequence sequence = new UIAnim_Sequence();
        UIAnim_Group gp = new UIAnim_Group();
        gp.AddAnimation(BrirelioMenuManager.HideElementsForSimulation());
        gp.AddAnimation(new UIAnim_GoToPosition(0.3f, RectTr, new Vector3(-580, 0, 0), InterpolationType.Lerp));

        sequence.AddAnimation(gp);
        sequence.AddAnimation(new UIAnim_CallAction(() => { simuView.gameObject.SetActive(true); }));
        sequence.AddAnimation(new UIAnim_GoToPosition(0.3f, simuView.simuBloc, new Vector2(0, 20), InterpolationType.Lerp));

        yield return sequence.DoAnimation();
        switchSimu = false;

    }
    /// <summary>
    /// This is the reverse of SwitchingToSimulation: the simulation bloc slides down to (0, -250)
    /// and is deactivated, then the scene elements reappear while the card slides back to 0.
    /// </summary>
    IEnumerator SwitchingToFiche()
    {
        switchSimu = true;
        UIAnim_Sequence sequence = new UIAnim_Sequence();

        sequence.AddAnimation(new UIAnim_GoToPosition(0.3f, simuView.simuBloc, new Vector2(0, -250), InterpolationType.Lerp));

        sequence.AddAnimation(new UIAnim_CallAction(() => { simuView.gameObject.SetActive(false); }));


        UIAnim_Group gp = new UIAnim_Group();
        gp.AddAnimation(BrirelioMenuManager.ShowElementsForSimulation());
        gp.AddAnimation(new UIAnim_GoToPosition(0.3f, RectTr, new Vector3(0, 0, 0), InterpolationType.Lerp));
        sequence.AddAnimation(gp);
        yield return sequence.DoAnimation();
        switchSimu = false;
    }
    void ItineraryComputed()
    {
        results.gameObject.SetActive(true);
        results.Init();
        search.OnResult();
    }
    /// <summary>
    /// Any unknown value falls back to the infos tab.
    /// </summary>
    private void SetTab(TabSelection tab)
    {
        bool showInfos;
        bool showGoto;
        switch (tab)
        {
            case TabSelection.Infos:
                showInfos = true;
                showGoto = false;
                break;
            case TabSelection.Goto:
                showInfos = false;
                showGoto = true;
                break;
            default:
                showInfos = true;
                showGoto = false;
                break;
        }
        InfosScroll.SetActive(showInfos);
        GotoScroll.SetActive(showGoto);

        // On the first visit to "go to", departure is set to the table, destination to this node
        // and time to now, the itinerary is computed, and editing is locked. Later visits keep
        // that result.
        if (showGoto && !itineraryCalculated)
        {
            itineraryCalculated = true;
            search.SetDepartureFromTable();
            search.SetDestinationFromNode(CurrentData);
            search.SetTimeToNow();
            search.CalculateItinerary();
            search.SetEditable(false);

        }
        UpdateTabStyle(InfosButton.gameObject, showInfos);
        UpdateTabStyle(GotoButton.gameObject, showGoto);
        // The simulation button is always drawn as inactive, because it switches views instead of
        // selecting a tab.
        UpdateTabStyle(SimulationButton.gameObject, false);
    }
    /// <summary>
    /// An active tab is filled with the main color and gets white icon and text. An inactive tab is
    /// white with grey (0.4) icon and text.
    /// </summary>
    private void UpdateTabStyle(GameObject tab, bool activate)
    {
        if (activate)
        {
            tab.GetComponent<Image>().color = currentStyle.GetColor(AlbFicheServiceStyle.mainColor);
            tab.transform.Find("Icon").GetComponent<Image>().color = Color.white;
            tab.GetComponentInChildren<Text>().color = Color.white;
        }
        else
        {
            tab.GetComponent<Image>().color = Color.white;
            tab.transform.Find("Icon").GetComponent<Image>().color = new Color(0.4f, 0.4f, 0.4f);
            tab.GetComponentInChildren<Text>(true).color = new Color(0.4f, 0.4f, 0.4f);
        }
    }
    private void SetStyles()
    {
        Color col = currentStyle.GetColor(AlbFicheRandoStyle.mainColor);
        for (int i = 0; i < mainColorImages.Length; i++)
        {
            mainColorImages[i].color = col;
        }
        for (int i = 0; i < mainColorTexts.Length; i++)
        {
            mainColorTexts[i].color = col;
        }
    }
    private void SetTexts()
    {
        Name.text = CurrentData.Name;

        SetText(AlbFicheRandoData.DescriptionCard, Description, DescriptionBloc);
        SetText(AlbFicheRandoData.Distance, Distance, DistanceBloc, " km");
        SetText(AlbFicheRandoData.DurationStr, Duration, DurationBloc);
        SetText(AlbFicheRandoData.Elevation, Elevation, ElevationBloc, " m");
    }
    /// <summary>
    /// Writes the content value plus the suffix, for example "12.5" with " km" gives "12.5 km". The
    /// bloc is hidden when the key is missing or empty.
    /// </summary>
    void SetText(InfosEnum data, Text targetTxt, GameObject bloc, string suffixe = "")
    {
        JSONNode descNode = CurrentData.ContentNode[data.Value];
        targetTxt.text = (string)descNode + suffixe;
        bloc.SetActive(descNode != null && !string.IsNullOrEmpty(descNode.Value));
    }
    /// <summary>
    /// The value is made zero-based, then ticks are cloned for i = 1 to max-1 at i/(max-1) × 180
    /// degrees clockwise. For example, max 4 gives ticks at 60, 120 and 180, and value 3 becomes 2,
    /// putting the arrow at -120. Clones are moved to the first sibling position so they draw
    /// behind.
    /// </summary>
    private void SetDifficulty()
    {
        JSONNode difficultyNode = CurrentData.ContentNode[AlbFicheRandoData.Difficulty.Value];
        if (difficultyNode == null)
        {
            DifficultyBloc.SetActive(false);
            return;
        }
        Difficulty.text = difficultyNode[AlbFicheRandoData.DifficultyTitle.Value];
        int value = difficultyNode[AlbFicheRandoData.DifficultyValue.Value];
        value--;
        int maxValue = difficultyNode[AlbFicheRandoData.DifficultyMaxValue.Value];

        for (int i = 1; i < maxValue; i++)
        {
            GameObject level = GameObject.Instantiate(Difficulty_Level.gameObject, Difficulty_Level.parent);
            float angle = ((float)i / (maxValue - 1)) * 180;
            level.transform.eulerAngles = new Vector3(0, 0, -angle);
            level.transform.SetAsFirstSibling();
        }

        Difficulty_Arrow.transform.eulerAngles = new Vector3(0, 0, -((float)value / (maxValue - 1)) * 180);
    }
    /// <summary>
    /// The search opens and refreshes its result before the layout is refitted and the card slides
    /// in over 0.2 s to 0 (or 1440 for secondary elements).
    /// </summary>
    public IEnumerator OnOpen()
    {
        yield return search.OnOpen();
        search.OnResult();

        GetComponent<ContentFitterRefresh>().RefreshContentFitters();

        Vector3 pos = Vector3.zero;
        if (BrirelioMenuManager.IsSecondaryElement(CurrentData))
        {
            pos = new Vector2(1440f, 0);
        }
        UIAnim_GoToPosition moovePos = new UIAnim_GoToPosition(0.2f, RectTr, pos, InterpolationType.Lerp);
        yield return moovePos.DoAnimation();
    }
    /// <summary>
    /// Only image medias are kept. With none, the viewer is hidden. Otherwise the paging shows one
    /// page per image, using the main color.
    /// </summary>
    private void SetMedias()
    {
        List<MediaInfo> infos = new List<MediaInfo>();
        if (CurrentData.ContentNode[AlbFicheRandoData.Medias.Value] != null)
        {
            for (int i = 0; i < CurrentData.ContentNode[AlbFicheRandoData.Medias.Value].Count; i++)
            {
                MediaInfo inf = new MediaInfo(CurrentData.ContentNode[AlbFicheRandoData.Medias.Value][i]);
                if (inf.type == MediaInfo.MediaType.Image)
                {
                    infos.Add(inf);
                }
            }
        }

        if (infos.Count > 0)
        {
            MediaViewer.gameObject.SetActive(true);
            MediaViewer.Init(infos);
            MediaViewer.GetComponentInChildren<VtkPaging>().SetPages((RectTransform)MediaViewer.transform, MediaViewer.GetComponentInChildren<ScrollRect>(), infos.Count, currentStyle.GetColor(AlbFicheRandoStyle.mainColor), Color.white);
        }
        else
        {
            MediaViewer.gameObject.SetActive(false);
        }
    }
    public IEnumerator OnClose()
    {
        if (CurrentData.MapObject != null)
        {
            CurrentData.MapObject.SetMode(Controller.display_modes.None);
        }
        yield return search.OnClose();
        yield return results.OnClose();
        // An open simulation is slid away first, so the scene elements are shown again before the
        // card leaves.
        if (simuView != null && simuView.gameObject.activeSelf)
            yield return SwitchingToFiche();

        Vector2 pos = new Vector2(-580, 0);
        if (BrirelioMenuManager.IsSecondaryElement(CurrentData))
        {
            pos = new Vector3(1920f, 0);
        }
        UIAnim_GoToPosition moovePos = new UIAnim_GoToPosition(0.2f, RectTr, pos, InterpolationType.Lerp);
        yield return moovePos.DoAnimation();
        try
        {
            Destroy(gameObject);
        }
        catch
        {

        }
    }
    public void Select(DataNode pNode)
    {
    }
    public void Deselect(DataNode pNode)
    {
    }
    void SetElevationProfil()
    {
        // Without a Track the chart and its button zone are hidden. Otherwise the chart is built
        // from the track's points.
        if (CurrentData.MapObject == null || !(CurrentData.MapObject is Track) || CurrentData.MapObject == null)
        {
            elevationProfil.gameObject.SetActive(false);
            RectTr.Find("ElevationProfil/ButtonZone").gameObject.SetActive(false);
        }
        else
        {
            mChart = elevationProfil.Find("Chart").GetComponent<Chart>();
            TrackUtils tr = new TrackUtils((CurrentData.MapObject as Track).Points);
            mChart.SetProfile(currentStyle, tr.track);
        }
    }
    /// <summary>
    /// Each button opens a QR popup: the PDF and GPX entries come from content fields, and the
    /// smartphone button gets a geo URI.
    /// </summary>
    void SetQRPopups()
    {
        SetQRPopup(AlbFicheRandoData.PDF, Pdf, "Scannez pour récupérer la fiche PDF");
        SetQRPopup(AlbFicheRandoData.GPX, Gpx, "Scannez pour récupérer le tracé au format GPX");
        SetQRPopup(GetGeocodeQR(), GotoSmartphone, "Scannez pour lancer le calcul d'itinéraire depuis votre téléphone");
    }
    /// <summary>
    /// This builds a "geo:lat,lon" URI from a Point's coordinates or a Track's first point. The
    /// world position goes to the coordinate system's GPS form and then from Lambert93 to WGS84.
    /// Commas are replaced because some cultures format decimals with a comma, giving for example
    /// "geo:45.5,6.25". Without a position the result is empty, which hides the button.
    /// </summary>
    string GetGeocodeQR()
    {
        string qrAddress = "";
        if (CurrentData.MapObject != null)
        {
            Vector3? position = null;
            if (CurrentData.MapObject is Point)
            {
                position = (CurrentData.MapObject as Point).WorldCoordinates;
            }
            if (CurrentData.MapObject is Track)
            {
                position = (CurrentData.MapObject as Track).Points[0];
            }
            if (position.HasValue)
            {
                qrAddress += "geo:";
                GPSCoords pos = Conversion.Lambert93ToWGS84(BaseApplication.GetInstance().CoordSystem.WorldToGPS(position.Value));
                qrAddress += pos.latitude.ToString().Replace(",", ".");
                qrAddress += ",";
                qrAddress += pos.longitude.ToString().Replace(",", ".");
            }
        }
        return qrAddress;
    }
    void SetQRPopup(AlbFicheRandoData data, Button button, string popupTxt, string prefix = "")
    {
        SetQRPopup((string)CurrentData.ContentNode[data.Value], button, popupTxt, prefix);
    }
    /// <summary>
    /// Null or empty data hides the button. Otherwise one QR entry holds prefix plus data, with the
    /// popup text formatted from the first line of data. The click opens the viewer titled with the
    /// node name.
    /// </summary>
    void SetQRPopup(string data, Button button, string popupTxt, string prefix = "")
    {
        if (!string.IsNullOrEmpty(data))
        {
            List<AlbQRCodesViewer.AlbQRCodeInfo> qrContent = new List<AlbQRCodesViewer.AlbQRCodeInfo>();
            qrContent.Add(new AlbQRCodesViewer.AlbQRCodeInfo(prefix + data, string.Format(popupTxt, data.Split('\n')[0])));
            button.onClick.AddListener(() =>
            {
                AlbQRCodesViewer.CreateQRCodeView(CurrentData.Name, qrContent, currentStyle, 0);
            });
        }
        else
        {
            button.gameObject.SetActive(false);
        }
    }

}
