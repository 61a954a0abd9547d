/*
 * Builds a ski-area detail panel from a DataNode. Init sorts the node's children into slopes (by
 * color or lift type) and stations, fills the summary texts and counters, builds station and
 * activity filter buttons, and starts a coroutine that creates one list item per child in batches.
 * A button switches from the summary view to the filtered list. Each toggle, station, activity or
 * pack click runs UpdateFilters, which recomputes FilterNodes, shows or hides list rows and asks
 * disp3D to show or hide the matching nodes. Toggle states, station selections and activity flags
 * live in static dictionaries, so they carry over when the panel is destroyed and rebuilt. OnClose
 * clears them only when the menu leaves this node's URL; otherwise the static saveInfos flag makes
 * the next Init open the list once its items exist.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using System;

public class FicheDomaine : BaseListBehavior, IMenu<FicheDomaineStyle, FicheDomaineData>
{
    #region Analyse

    public Text Title;
    public Text City;
    public GameObject CityIcon;
    public Text Opening;
    public Image OpeningIcon;
    public GameObject OpeningBloc;
    public TitleAndTextBloc Informations;

    [Header("Snow informations")]
    public GameObject SnowWeatherInfos;
    public GameObject SnowDown;
    public GameObject SnowTop;
    public GameObject SkiLift;
    public GameObject Slope;

    [Header("Slope informations")]
    public GameObject SlopeInfoBloc;
    public Text SlopeTitle;
    public Text SlopSubTitle;
    public GameObject GreenSlopeBloc;
    public GameObject BlueSlopeBloc;
    public GameObject RedSlopeBloc;
    public GameObject BlackSlopeBloc;
    public Button SeeSlopesButton;
    public Text SeeSlopesText;
    
    [Header("List data")]
    public RectTransform ListPart = null;
    public GameObject DomainPart;
    public GameObject FiltersPart;
    public GameObject FiltersStationsBloc;
    public GameObject FiltersStationsParent;
    public GameObject FiltersActivityBloc;
    public GameObject FiltersActivityParent;
    public Toggle greenToggle;
    public Toggle blueToggle;
    public Toggle redToggle;
    public Toggle blackToggle;
    public Toggle openToggle;

    public ContentFitterRefresh[] contentFitter;

    private Style currentStyle;

    protected List<IMenu<InfosEnum, InfosEnum>> mCurrentItems = new List<IMenu<InfosEnum, InfosEnum>>();
    /// <summary>
    /// Maps each child node to the list item created for it in CreateAllItems. UpdateFilters,
    /// Select and Deselect iterate its keys, so a node missing here has no list row and is never
    /// shown or hidden in 3D by the filters.
    /// </summary>
    protected Dictionary<DataNode, IMenu<InfosEnum, InfosEnum> > mCurrentItemsByData = new Dictionary<DataNode, IMenu<InfosEnum, InfosEnum> >();
    
    /// <summary>
    /// Becomes true only at the very end of CreateAllItems. SeeAllClicked does nothing until then,
    /// and SwitchAtInit polls this flag every frame.
    /// </summary>
    protected bool mItemCreated = false;

    #endregion

    #region Properties IMenu

    public RectTransform RectTr { get; set; }
    public DataNode CurrentData { get; set; }

    public bool IsSelected { get; set; }
    public bool IsPopup { get { return false; } }

	public Button pdfButton;
	#endregion

	#region Methodes IMenu

	/// <summary>
	/// Keyword lists used by both InitAllData and FilterNodes. List.Contains is an exact,
	/// case-sensitive match, so a value must equal an entry in full; for example, "Piste Verte"
	/// matches green only after lowering to "piste verte".
	/// </summary>
	private static List<string> greenKeyword = new List<string>() { "green", "vert", "verte", "piste verte" };
    private static List<string> blueKeyword = new List<string>() { "blue", "bleu", "bleue", "piste bleue" };
    private static List<string> redKeyword = new List<string>() { "red", "rouge", "piste rouge" };
    private static List<string> blackKeyword = new List<string>() { "black", "noir", "noire", "piste noire" };
    private static List<string> skiLiftKeyword = new List<string>() { "skilift", "remontee", "remontees", "remontée", "remontées" };
    /// <summary>
    /// Static, so the last state of each toggle, keyed by the toggle GameObject's name, carries
    /// over to the next instance of this panel. SetToggle restores it, and OnClose clears it when
    /// the menu leaves this domain.
    /// </summary>
    private static Dictionary<string, bool> activationByToggleName = new Dictionary<string, bool>();
    /// <summary>
    /// Station selection per station node, static like the toggles. False means not selected. When
    /// no entry is true, FilterNodes applies no station filter at all.
    /// </summary>
    private static Dictionary<DataNode, bool> stationsFilterOn = new Dictionary<DataNode, bool>();
    /// <summary>
    /// Activity type mapped to an enabled flag. SetFilters adds each new type as true. FilterNodes
    /// drops any child whose type is set but is not among the enabled keys, including types never
    /// added here.
    /// </summary>
    private static Dictionary<string, bool> activityFilterOn = new Dictionary<string, bool>();
    private Dictionary<DataNode, GameObject> stationsGameObject = new Dictionary<DataNode, GameObject>();
    private Dictionary<string, GameObject> activityGameObject = new Dictionary<string, GameObject>();
    /// <summary>
    /// Separators keyed by GetValuePack of the pack key, so UpdateFilters can look them up with the
    /// activity type names held in activityFilterOn.
    /// </summary>
    private Dictionary<string, GameObject> separatorByType = new Dictionary<string, GameObject>();

    /// <summary>
    /// PackNodes result kept after item creation, so PackHideMenuItem can find the pack a node
    /// belongs to.
    /// </summary>
    private Dictionary<string, List<DataNode>> nodesByPack = new Dictionary<string, List<DataNode>>();
    /// <summary>
    /// Fold state for each pack that has a separator. Packs start at false (folded), so their rows
    /// stay hidden until their separator is clicked.
    /// </summary>
    private Dictionary<string, bool> showMenuItemByPack = new Dictionary<string, bool>();

    public enum SlopeType { Green, Blue, Red, Black, SkiLift, Other }
    /// <summary>
    /// Sums of rounded track distances, filled by AddSlope. The max counts every non-lift slope
    /// that has a Track; the open sum counts only those reported OPEN.
    /// </summary>
    private int openSlopesDistance = 0;
    private int maxOpenSlopesDistance = 0;
    private Dictionary<SlopeType, List<DataNode>> slopesByColor = new Dictionary<SlopeType, List<DataNode>>();
    private List<DataNode> stations = new List<DataNode>();
    /// <summary>
    /// Seeded with every type except Other, so AddSlope can use += directly. slopesByColor instead
    /// gets a key only when the first slope of a type arrives, and that is how SetOpenSlopeInfo
    /// tells that a type is absent.
    /// </summary>
    private Dictionary<SlopeType, int> openSlopesCount = new Dictionary<SlopeType, int>() {
        { SlopeType.SkiLift, 0 },
        { SlopeType.Green, 0 },
        { SlopeType.Blue, 0 },
        { SlopeType.Red, 0 },
        { SlopeType.Black, 0 }
    };

    /// <summary>
    /// Order matters here. InitAllData must fill slopesByColor, stations and stationsFilterOn
    /// before SetSlopesInfo reads the counts and SetFilters builds one button per station and reads
    /// its flag. CreateFakeBack must also run before SeeAllClicked can be called, because that
    /// method activates FakeBack.
    /// </summary>
    public void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        RectTr = GetComponent<RectTransform>();
        CurrentData = pDesc;
        disp3D = BaseApplication.GetInstance().Disp3D;
        // A display group named after the domain is added unless the first child's map object is a
        // Track. OnClose removes the group under the same name in both cases.
        if (CurrentData.Children.Count == 0 || !(CurrentData.Children[0].MapObject is Track))
        {
            disp3D.AddGroup(CurrentData.Name, DataManager.GetInstance().GetNodeAndChildren(CurrentData.Url));
        }
        RectTr.SetParent(pParent);
        currentStyle = pStyle;

        InitAllData();
        CreateFakeBack();
        SetMainInfo();
        SetSlopesInfo();

        SetFilters();

        // Items are created over several frames. The panel starts on the summary view with the
        // list and filters hidden, and SeeAllClicked refuses to switch views until this coroutine
        // sets mItemCreated.
        StartCoroutine(CreateAllItems());
        FiltersPart.SetActive(false);
        ListPart.gameObject.SetActive(false);

        DomainPart.SetActive(true);

        SeeSlopesButton.onClick.AddListener(SeeAllClicked);
        SetToggle(greenToggle);
        SetToggle(blueToggle);
        SetToggle(redToggle);
        SetToggle(blackToggle);
        SetToggle(openToggle);

		SetPDF();

		// On a fresh open, the summary shows the domain node and its stations in 3D and hides the
		// children. When saveInfos is set, this is skipped and SwitchAtInit opens the list
		// instead.
		if (!saveInfos)
        {
            disp3D.HideData(CurrentData.Children, CurrentData.Name);
            disp3D.ShowData(CurrentData, false, false, CurrentData.Name);
            disp3D.ShowData(stations, CurrentData.Name); 
        }

        StartCoroutine(this.Refresh());
        if (saveInfos)
        {
            StartCoroutine(SwitchAtInit());
        }

        StartCoroutine(SetPhotoAndVideo());
        SetActivities(FicheDomaineData.activities.Value, "DomainePart/Activities_TitleAndGridTextBloc", LanguageManager.GetValue("FicheDomaine_Activity"),
            "FicheDomaineTitle", "FicheTextBase");

        SeeSlopesButton.gameObject.SetActive(CurrentData.Children.Count != 0);

        // Centrage camera
        if (CurrentData.MapObject == null)
        {
            CameraManager CameraManager = BaseApplication.GetInstance().CameraMgr;

            List<Vector3> points = new List<Vector3>();
            for (int i = 0; i < CurrentData.Children.Count; i++)
            {
                if (CurrentData.Children[i].MapObject != null)
                {
                    if (CurrentData.Children[i].MapObject is Point)
                    {
                        points.Add(CurrentData.Children[i].MapObject.WorldCoordinates);
                    }
                    else if (CurrentData.Children[i].MapObject is Track)
                    {
                        points.AddRange((CurrentData.Children[i].MapObject as Track).Points);
                    }
                    else if (CurrentData.Children[i].MapObject is Zone)
                    {
                        // Zone vertices are nested three levels deep, and each innermost vertex
                        // list is added whole.
                        List<List<List<Vector3>>> pointsList = (CurrentData.Children[i].MapObject as Zone).PointsList;
                        for (int j = 0; j < pointsList.Count; j++)
                        {
                            for (int k = 0; k < pointsList[j].Count; k++)
                            {
                                points.AddRange(pointsList[j][k]);
                            }
                        }
                    }
                }
            }

            if (points.Count > 0)
            {
                Vector3 CenteringPos = CameraManager.CenteringCoordsOn(points.ToArray());
                CameraManager.GoTo(CenteringPos);
            }
        }
    }

    /// <summary>
    /// Waits frame by frame for CreateAllItems to finish, because SeeAllClicked returns without
    /// effect while mItemCreated is false.
    /// </summary>
    IEnumerator SwitchAtInit()
    {
        while (!mItemCreated)
        {
            yield return null;
        }
        SeeAllClicked();
    }

    /// <summary>
    /// Builds one MediaInfo per entry of the media array, yielding a frame after each. With no
    /// entries, the viewer's parent is hidden; otherwise it is shown with the viewer at a fixed
    /// height of 281.
    /// </summary>
    IEnumerator SetPhotoAndVideo()
    {
        ImageViewer viewer = GetComponentInChildren<ImageViewer>();
        List<MediaInfo> medias = new List<MediaInfo>();
        if (CurrentData.ContentNode[FicheServiceBaseData.Medias.Value] != null)
        {
            for (int i = 0; i < CurrentData.ContentNode[FicheServiceBaseData.Medias.Value].Count; i++)
            {
                JSONNode node = CurrentData.ContentNode[FicheServiceBaseData.Medias.Value][i];
                medias.Add(new MediaInfo(node));
                yield return null;
            }
        }

        if (medias.Count > 0)
        {
            viewer.transform.parent.gameObject.SetActive(true);
            viewer.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 281f);
            viewer.SetItems(medias, currentStyle);
        }
        else
        {
            viewer.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fills a TitleAndGridTextBloc, found by path under this panel, from a JSON array in the node
    /// content. The block is hidden when the array yields no strings.
    /// </summary>
    void SetActivities(string pJSonTag, string pObjPath, string pTitle, string pTitleStyle, string pTxtStyle)
    {
        TitleAndGridTextBloc bloc = transform.Find(pObjPath).GetComponent<TitleAndGridTextBloc>();
        if (bloc == null)
        {
            Debug.LogError("Object (" + pObjPath + ") doesn't contains TitleAndGridTextBloc");
            return;
        }
        List<string> infos = Utils.CreateListFromJSONTable(CurrentData.ContentNode[pJSonTag]);
        if (infos.Count > 0)
        {
            bloc.SetInfos(pTitle, infos, pTitleStyle, pTxtStyle);
        }
        else
        {
            bloc.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The listener is registered before the stored value is restored. So a restored value that
    /// differs from the toggle's current state fires ToggleChanged, and through it UpdateFilters,
    /// right away. A toggle name seen for the first time records the toggle's current state
    /// instead.
    /// </summary>
    void SetToggle(Toggle toggle)
    {
        toggle.onValueChanged.AddListener(delegate { ToggleChanged(toggle); });
        if (activationByToggleName.ContainsKey(toggle.name))
            toggle.isOn = activationByToggleName[toggle.name];
        else
            activationByToggleName.Add(toggle.name, toggle.isOn);

        // The open-only toggle is visible only when an OpenCloseModule is registered and reports
        // its data as available.
        if (toggle.name == "OpenToggle")
        {
            OpenCloseModule openModule;
            openToggle.gameObject.SetActive(BaseApplication.GetModule<OpenCloseModule>(out openModule) && openModule.AreDataAvailable);
        }
    }

    /// <summary>
    /// A child with slopeColor or slope_color becomes a slope; a child without either key but with
    /// the StationPopup template becomes a station. Only slopeColor is lowered here, while
    /// slope_color is compared as stored.
    /// </summary>
    private void InitAllData()
    {
        DataNode currentNode = null;
        OpenCloseModule openModule;
        bool isAvailable = BaseApplication.GetModule<OpenCloseModule>(out openModule);

        for (int i = 0; i < CurrentData.Children.Count; i++)
        {
            currentNode = CurrentData.Children[i];
            if (!string.IsNullOrEmpty(currentNode.ContentNode["slopeColor"]) || !string.IsNullOrEmpty(currentNode.ContentNode["slope_color"]))
            {
                string color = "";
                if (!string.IsNullOrEmpty(currentNode.ContentNode["slopeColor"]))
                    color = currentNode.ContentNode["slopeColor"].Value.ToLowerInvariant();
                else if (!string.IsNullOrEmpty(currentNode.ContentNode["slope_color"]))
                    color = currentNode.ContentNode["slope_color"];

                string type = "";
                if (!string.IsNullOrEmpty(currentNode.ContentNode["type"]))
                    type = currentNode.ContentNode["type"].Value.ToLowerInvariant();

                // A slope defaults to CLOSE when the module is missing or has no entry for its id.
                // It then counts toward its type's total but not toward the open count.
                OpenCloseModule.OpenState openState = OpenCloseModule.OpenState.CLOSE;
                if (isAvailable && openModule.GetInfoIfExists(currentNode.ContentNode["id"], out var state))
                {
                    openState = state;
                }

                // Type is checked before color, so a lift that also has a color counts as SkiLift;
                // for example, type "Remontee" lowers to "remontee" and goes to SkiLift whatever
                // its color. A color matching no list leaves the child uncounted.
                if (skiLiftKeyword.Contains(type))
                    AddSlope(SlopeType.SkiLift, currentNode, openState);
                else if (greenKeyword.Contains(color))
                    AddSlope(SlopeType.Green, currentNode, openState);
                else if (blueKeyword.Contains(color))
                    AddSlope(SlopeType.Blue, currentNode, openState);
                else if (redKeyword.Contains(color))
                    AddSlope(SlopeType.Red, currentNode, openState);
                else if (blackKeyword.Contains(color))
                    AddSlope(SlopeType.Black, currentNode, openState);
            }
            else if (currentNode.Behaviour.MainTemplate == "StationPopup")
            {
                stations.Add(currentNode);
                // Existing flags are kept, so a station that was selected before the panel was
                // rebuilt stays selected.
                if (!stationsFilterOn.ContainsKey(currentNode)) stationsFilterOn.Add(currentNode, false);
            }
        }
    }

    /// <summary>
    /// Each optional field hides its widget when empty. Altitudes get a " m" suffix; for example,
    /// an altMin of "1200" shows as "1200 m".
    /// </summary>
    private void SetMainInfo()
    {
        Title.text = CurrentData.Name;

        Informations.SetInfos(LanguageManager.GetValue("FicheDomaine_Infos"), (string)CurrentData.ContentNode[FicheDomaineData.description.Value], "FicheDomaineTitle", "FicheTextBase");
        Informations.gameObject.SetActive(!string.IsNullOrEmpty(CurrentData.ContentNode[FicheDomaineData.description.Value]));

        City.text = CurrentData.ContentNode[FicheDomaineData.city.Value];
        if (string.IsNullOrEmpty(City.text))
        {
            City.gameObject.SetActive(false);
            CityIcon.SetActive(false);
        }

        if (!string.IsNullOrEmpty(CurrentData.ContentNode[FicheDomaineData.altMin.Value]))
            SnowDown.GetComponentInChildren<Text>().text = CurrentData.ContentNode[FicheDomaineData.altMin.Value] + " m";
        else
            SnowDown.gameObject.SetActive(false);

        if (!string.IsNullOrEmpty(CurrentData.ContentNode[FicheDomaineData.altMax.Value]))
            SnowTop.GetComponentInChildren<Text>().text = CurrentData.ContentNode[FicheDomaineData.altMax.Value] + " m";
        else
            SnowTop.gameObject.SetActive(false);
    }

    /// <summary>
    /// The slope block stays visible if any of the four color blocks is visible. The lift block
    /// does not count toward this.
    /// </summary>
    private void SetSlopesInfo()
    {
        SetOpenSlopeInfo(SkiLift.GetComponentInChildren<Text>(), SlopeType.SkiLift, SkiLift);
        SetOpenSlopeInfo(GreenSlopeBloc.GetComponentInChildren<Text>(), SlopeType.Green, GreenSlopeBloc);
        SetOpenSlopeInfo(BlueSlopeBloc.GetComponentInChildren<Text>(), SlopeType.Blue, BlueSlopeBloc);
        SetOpenSlopeInfo(RedSlopeBloc.GetComponentInChildren<Text>(), SlopeType.Red, RedSlopeBloc);
        SetOpenSlopeInfo(BlackSlopeBloc.GetComponentInChildren<Text>(), SlopeType.Black, BlackSlopeBloc);

        SlopeInfoBloc.SetActive(GreenSlopeBloc.activeSelf || RedSlopeBloc.activeSelf || BlackSlopeBloc.activeSelf || BlueSlopeBloc.activeSelf);

        // A slope_distance value in the content takes priority. Otherwise the text is built from
        // AddSlope's sums: 12 open out of 45 gives "12 / 45", and 0 open gives "45". An empty or
        // "0" result hides the Slope widget; any other result gets " km" appended.
        string distanceToShow = CurrentData.ContentNode[FicheDomaineData.slope_distance.Value];
        if (string.IsNullOrEmpty(distanceToShow))
        {
            distanceToShow = openSlopesDistance.ToString() + " / " + maxOpenSlopesDistance.ToString();
            if (openSlopesDistance == 0)
                distanceToShow = maxOpenSlopesDistance.ToString();
        }
        if (!string.IsNullOrEmpty(distanceToShow) && distanceToShow != "0")
        {
            distanceToShow = distanceToShow + " km";
            Slope.GetComponentInChildren<Text>().text = distanceToShow;
        }
        else
            Slope.SetActive(false);
    }

    /// <summary>
    /// Shows open/total for one type; for example, 3 open out of 8 green slopes gives "3/8". A type
    /// with no entry in slopesByColor hides its block instead.
    /// </summary>
    public void SetOpenSlopeInfo(Text pText, SlopeType pType, GameObject bloc)
    {
        if (openSlopesCount.ContainsKey(pType) && slopesByColor.ContainsKey(pType))
        {
            string text = openSlopesCount[pType].ToString();
            text += "/" + slopesByColor[pType].Count.ToString();
            pText.text = text;
        }
        else if (slopesByColor.ContainsKey(pType))
        {
            string text = openSlopesCount[pType].ToString();
            text += "/" + slopesByColor[pType].Count.ToString();
            pText.text = text;
        }
        else bloc.SetActive(false);
    }

    /// <summary>
    /// Sorts and packs the children with the base class helpers and creates one item per node. Each
    /// item's OnOpen is started in a parallel coroutine group named after the domain. mItemCreated
    /// is set only after every one of those coroutines has finished.
    /// </summary>
    protected virtual IEnumerator CreateAllItems()
    {
        mItemCreated = false;
        mCurrentItems.Clear();

        List<DataNode> lListData = SortNodes(CurrentData.Children, CurrentData);

        Dictionary<string, List<DataNode>> lDicData = PackNodes(lListData, CurrentData);

        nodesByPack = lDicData;
        showMenuItemByPack.Clear();

        foreach (KeyValuePair<string, List<DataNode>> lData in lDicData)
        {
            Debug.Log(lData.Key + " : " + lData.Value.Count.ToString());
            // Separators appear only when there are several packs. The cNoPack group never gets
            // one, so its rows have no fold state and PackHideMenuItem never hides them.
            if (lDicData.Keys.Count > 1 && lData.Value.Count > 0 && lData.Key != cNoPack)
            {
                // The key and separator are copied into locals so the click lambda captures this
                // iteration's values.
                string key = lData.Key;
                GameObject separator = CreateSeparator(key);
                separator.GetComponentInChildren<Button>().onClick.AddListener(
                    () =>
                    {
                        PackClicked(key, separator);
                    });
                showMenuItemByPack.Add(lData.Key, false);
                separator.transform.Find("ButtonFold/IconShow").gameObject.SetActive(showMenuItemByPack[key]);
                separator.transform.Find("ButtonFold/IconHide").gameObject.SetActive(!showMenuItemByPack[key]);
                // The raw key stays the fold-state key, while the GetValuePack form is the one
                // UpdateFilters compares with the activity keys.
                separatorByType.Add(GetValuePack(key), separator);
            }

            foreach (DataNode lChildData in lData.Value)
            {
                // A node listed twice is logged and keeps its single first item.
                if (mCurrentItemsByData.ContainsKey(lChildData))
                {
                    Debug.LogWarning("SimpleList : The same data is defined twice : " + lChildData.Url);
                }
                else
                {
                    IMenu<InfosEnum, InfosEnum> lItemMenu = CreateItem(lChildData, ListPart);
                    if (lItemMenu != null)
                    {
                        mCurrentItemsByData.Add(lChildData, lItemMenu);
                        CoroutineObject.StartCoroutineInParallel(CurrentData.Name, mCurrentItemsByData[lChildData].OnOpen());
                    }
                }
                // Throttles creation by yielding while this domain's group reports more than five
                // running coroutines.
                while (CoroutineObject.GetParallelCoroutine(CurrentData.Name) > 5)
                {
                    yield return null;
                }
            }
        }
        while (CoroutineObject.GetParallelCoroutine(CurrentData.Name) > 0)
        {
            yield return null;
        }

        // FiltersPart is activated but invisible (alpha 0) for one Refresh, so its layout height
        // is computed and Refresh can size the FakeFilter spacer from it. It is then deactivated
        // and made opaque again.
        CanvasGroup cnvGrp = FiltersPart.GetComponent<CanvasGroup>();
        cnvGrp.alpha = 0;
        FiltersPart.SetActive(true);

        yield return Refresh();
        yield return null;

        FiltersPart.SetActive(false);
        cnvGrp.alpha = 1;

        mItemCreated = true;
    }

    /// <summary>
    /// Switches to the list view. It hides the stations and the domain node in 3D, shows the
    /// transparent back button, and lets UpdateFilters decide which children are shown.
    /// </summary>
    private void SeeAllClicked()
    {
        if(!mItemCreated)
        {
            return;
        }
        FiltersPart.SetActive(true);
        ListPart.gameObject.SetActive(true);
        DomainPart.SetActive(false);
        disp3D.HideData(stations, CurrentData.Name);
        disp3D.HideData(CurrentData, false, CurrentData.Name);
        FakeBack.SetActive(true);
        UpdateFilters();
    }

    /// <summary>
    /// Reverses SeeAllClicked and also resets station selections and the color and open toggles.
    /// Resetting a toggle whose value changes fires ToggleChanged, so filters are recomputed even
    /// though the list is already hidden.
    /// </summary>
    private void BackToMainFiche()
    {
        FiltersPart.SetActive(false);
        ListPart.gameObject.SetActive(false);
        DomainPart.SetActive(true);
        ResetFilters();
        disp3D.HideData(CurrentData.Children, CurrentData.Name);
        disp3D.ShowData(stations, CurrentData.Name);
        disp3D.ShowData(CurrentData, false ,false ,CurrentData.Name);
        // Destroys a FakeHomeButton found in the scene, such as one left by an earlier saved
        // close, but only while this panel's own FakeHome field is still null.
        if (FindAnyObjectByType<FakeHomeButton>() && FakeHome == null)
        {
            FakeHome = FindAnyObjectByType<FakeHomeButton>().gameObject;
            Destroy(FakeHome);
        }
        FakeBack.SetActive(false);
    }

    private void ToggleChanged(Toggle toggle)
    {
        // Stores the new state by toggle name, so a rebuilt panel restores it.
        activationByToggleName[toggle.name] = toggle.isOn;
        UpdateFilters();
    }

    /// <summary>
    /// Called from outside with a station node. It flips that station's selection and opens the
    /// list. The node must be a key of both stationsFilterOn and stationsGameObject, or the
    /// indexers throw.
    /// </summary>
    public void StationClickedFromPopup(DataNode currentData)
    {
        StationsFilterClicked(currentData);
        SeeAllClicked();
    }


    private void StationsFilterClicked(DataNode station)
    {
        // The CloseWrap child's visibility follows the flag after each flip.
        stationsFilterOn[station] = !stationsFilterOn[station];
        stationsGameObject[station].transform.Find("CloseWrap").gameObject.SetActive(stationsFilterOn[station]);
        UpdateFilters();
    }

    private void ActivityFilterClicked(string activity)
    {
        activityFilterOn[activity] = !activityFilterOn[activity];
        activityGameObject[activity].transform.Find("CloseWrap").gameObject.SetActive(activityFilterOn[activity]);
        UpdateFilters();
    }

    /// <summary>
    /// Flips the pack's fold state and swaps the show and hide icons to match. UpdateFilters then
    /// applies the new state through PackHideMenuItem.
    /// </summary>
    private void PackClicked(string key, GameObject lGo)
    {
        showMenuItemByPack[key] = !showMenuItemByPack[key];
        lGo.transform.Find("ButtonFold/IconShow").gameObject.SetActive(showMenuItemByPack[key]);
        lGo.transform.Find("ButtonFold/IconHide").gameObject.SetActive(!showMenuItemByPack[key]);

        UpdateFilters();
    }

    private void SetFilters()
    {
        // Moves FiltersPart out to this panel's parent, on top of its siblings, so it is no longer
        // under this object. This is why OnClose destroys it separately.
        FiltersPart.transform.SetParent(transform.parent);
        FiltersPart.transform.SetAsLastSibling();
        ((RectTransform)FiltersPart.transform).anchoredPosition = Vector2.zero;

        GameObject FilterPrefab = Resources.Load<GameObject>("StationFilter");

        for(int i = 0; i < stations.Count; i++)
        {
            GameObject go = Instantiate(FilterPrefab);

            go.transform.SetParent(FiltersStationsParent.transform);

            go.GetComponentInChildren<Text>().text = stations[i].Name;
            DataNode data = stations[i];
            // Each button's lambda captures its own station node through the local copy.
            go.GetComponentInChildren<Button>().onClick.AddListener(() => { StationsFilterClicked(data); });

            stationsGameObject.Add(stations[i], go);
            // Refresh to make sure if pertinate or not
            stationsGameObject[stations[i]].transform.Find("CloseWrap").gameObject.SetActive(stationsFilterOn[stations[i]]);
        }

        FiltersStationsBloc.gameObject.SetActive(stations.Count > 0);

        List<string> activityTypes = new List<string>();
        // get activity type
        for (int i = 0; i < CurrentData.Children.Count; i++)
        {
            // Activity types are collected in child order, skipping empty values and duplicates.
            // Types new to the static dictionary start enabled.
            string type = CurrentData.Children[i].ContentNode["type"];
            if(!string.IsNullOrEmpty(type) && !activityTypes.Contains(type))
            {
                activityTypes.Add(type);
                if (!activityFilterOn.ContainsKey(type)) activityFilterOn.Add(type, true);
            }
        }

        for (int i = 0; i < activityTypes.Count; i++)
        {
            string activity = activityTypes[i];
            GameObject go = Instantiate(FilterPrefab);

            go.transform.SetParent(FiltersActivityParent.transform);

            go.GetComponentInChildren<Text>().text = activity;
            go.GetComponentInChildren<Button>().onClick.AddListener(() => { ActivityFilterClicked(activity); });
            
            activityGameObject.Add(activity, go);
            // Refresh to make sure if pertinate or not
            activityGameObject[activity].transform.Find("CloseWrap").gameObject.SetActive(activityFilterOn[activity]);
        }

        // The activity block shows only when there are at least two types, whereas the station
        // block needs just one station.
        FiltersActivityBloc.gameObject.SetActive(activityTypes.Count > 1);
    }

    public void ResetFilters()
    {
        // Clears station selections, sets the color toggles on and the open-only toggle off.
        // Activity flags are left unchanged.
        for (int i = 0; i < stations.Count; i++)
        {
            stationsFilterOn[stations[i]] = false;
            stationsGameObject[stations[i]].transform.Find("CloseWrap").gameObject.SetActive(false);
        }
        greenToggle.isOn = true;
        redToggle.isOn = true;
        blueToggle.isOn = true;
        blackToggle.isOn = true;
        openToggle.isOn = false;
    }

    private void UpdateFilters()
    {
        // A node that passes FilterNodes is shown in 3D even when its pack is folded; folding only
        // hides the list row.
        List<DataNode> filteredNodes = FilterNodes(CurrentData.Children);

        bool isActive;
        List<DataNode> nodesToShow = new List<DataNode>();
        List<DataNode> nodesToHide = new List<DataNode>();
        foreach (DataNode node in mCurrentItemsByData.Keys)
        {
            isActive = filteredNodes.Contains(node);
            mCurrentItemsByData[node].RectTr.gameObject.SetActive(isActive && !PackHideMenuItem(node));
            if (isActive)
            {
                nodesToShow.Add(node);
            }
            else
            {
                nodesToHide.Add(node);
            }
        }
        disp3D.ShowData(nodesToShow, CurrentData.Name);
        disp3D.HideData(nodesToHide, CurrentData.Name);

        foreach(string activityKey in separatorByType.Keys)
        {
            // A separator whose key is not a known activity type keeps its current visibility.
            if(activityFilterOn.ContainsKey(activityKey)) separatorByType[activityKey].SetActive(activityFilterOn[activityKey]);
        }

        StartCoroutine(this.Refresh());
    }

    /// <summary>
    /// The first pack that both contains the node and has a fold state decides the result. A node
    /// found only in packs without a separator is never hidden.
    /// </summary>
    private bool PackHideMenuItem(DataNode pNode)
    {
        foreach (string key in nodesByPack.Keys)
        {
            if (nodesByPack[key].Contains(pNode))
            {
                if (showMenuItemByPack.ContainsKey(key))
                    return !showMenuItemByPack[key];
            }
        }
        return false;
    }

    /// <summary>
    /// Builds the visible subset. Stations are always dropped, and a typed child whose type is not
    /// enabled is dropped. A child lacking a type, or lacking all three color keys, passes
    /// unchecked. Every other child goes through the station, open-only and color checks.
    /// </summary>
    protected override List<DataNode> FilterNodes(List<DataNode> children)
    {
        List<DataNode> result = new List<DataNode>();

        OpenCloseModule openModule;
        bool isAvailable = BaseApplication.GetModule<OpenCloseModule>(out openModule);

        List<string> stationsToFilter = new List<string>();
        foreach (DataNode node in stationsFilterOn.Keys)
        {
            if (stationsFilterOn[node]) stationsToFilter.Add(node.Id);
        }

        bool areStationFiltered = stationsToFilter.Count > 0;

        List<string> activitiesEnabled = new List<string>();
        foreach (string type in activityFilterOn.Keys)
        {
            if (activityFilterOn[type]) activitiesEnabled.Add(type);
        }

        for (int i = 0; i < children.Count; i++)
        {
            if (children[i].Behaviour.MainTemplate == "StationPopup") continue;
            var node = children[i].ContentNode;

            if (!string.IsNullOrEmpty(node["type"]) && !activitiesEnabled.Contains(node["type"])) continue;

            bool hasType = !string.IsNullOrEmpty(node["type"]);
            bool isSlopeColor = !string.IsNullOrEmpty(node["slopeColor"]);
            bool isSlope_color = !string.IsNullOrEmpty(node["slope_color"]);
            bool isColor = !string.IsNullOrEmpty(node["color"]);

            if (!(hasType && (isSlopeColor || isSlope_color || isColor)))
            {
                result.Add(children[i]);
                continue;
            }

            // When several color keys are present the last assignment wins, so color overrides
            // slope_color, which overrides slopeColor.
            string color = "";
            if (isSlopeColor) color = node["slopeColor"].Value.ToLower();
            if (isSlope_color) color = node["slope_color"].Value.ToLower();
            if (isColor) color = node["color"].Value.ToLower();

            string type = node["type"];

            OpenCloseModule.OpenState openState = OpenCloseModule.OpenState.CLOSE;
            if (isAvailable && openModule.GetInfoIfExists(node["id"], out var state))
            {
                openState = state;
            }

            // Only children with a secteur value are checked against the selected stations, by
            // station node Id. Children without one stay visible whatever stations are selected.
            if (areStationFiltered && !string.IsNullOrEmpty(node["secteur"]))
            {
                string nodeStation = node["secteur"];
                if (!stationsToFilter.Contains(nodeStation)) continue;
            }

            // With the open-only toggle on and the module present, anything not OPEN is dropped.
            // Without the module, the toggle has no effect here.
            if ((openToggle.isOn && openState != OpenCloseModule.OpenState.OPEN) && (openToggle.isOn && isAvailable))
                continue;

            // Lifts ignore the color toggles. A slope whose color matches a list passes only if
            // that color's toggle is on. A color matching no list passes.
            if (skiLiftKeyword.Contains(type))
                result.Add(children[i]);
            else if (greenKeyword.Contains(color) && greenToggle.isOn)
                result.Add(children[i]);
            else if (blueKeyword.Contains(color) && blueToggle.isOn)
                result.Add(children[i]);
            else if (redKeyword.Contains(color) && redToggle.isOn)
                result.Add(children[i]);
            else if (blackKeyword.Contains(color) && blackToggle.isOn)
                result.Add(children[i]);
            else if (!skiLiftKeyword.Contains(type) && !greenKeyword.Contains(color) && !blueKeyword.Contains(color) && !redKeyword.Contains(color) && !blackKeyword.Contains(color))
                result.Add(children[i]);
        }

        return result;
    }

    public IEnumerator OnOpen()
    {
        // Only re-runs the layout refresh.
        yield return Refresh();
    }

    /// <summary>
    /// Static flag read by the next instance's Init. It is set at close to whether the menu's
    /// current URL still contains this domain's URL, which decides whether filter state is kept and
    /// whether the list opens directly.
    /// </summary>
    private static bool saveInfos = false;
    /// <summary>
    /// When leaving the domain, it returns to the summary, hides everything drawn for it, clears
    /// the static filter state and removes the display group. When staying under its URL, it
    /// creates a FakeHome object instead. In both cases it then destroys the back button, the moved
    /// FiltersPart, the PDF button and this panel.
    /// </summary>
    public IEnumerator OnClose()
    {
        saveInfos = BaseApplication.GetInstance().MenuMgr.CurrentUrl.Contains(CurrentData.Url);
        if (!saveInfos)
        {
            if (FindAnyObjectByType<FakeHomeButton>() && FakeHome == null)
            {
                FakeHome = FindAnyObjectByType<FakeHomeButton>().gameObject;
                Destroy(FakeHome);
            }
            BackToMainFiche();
            disp3D.HideData(CurrentData, true, CurrentData.Name);
            disp3D.HideData(CurrentData.Children, CurrentData.Name);
            disp3D.HideData(stations, CurrentData.Name);

            stationsFilterOn.Clear();
            activationByToggleName.Clear();
            activityFilterOn.Clear();
            disp3D.RemoveGroup(CurrentData.Name, DataManager.GetInstance().GetNodeAndChildren(CurrentData.Url));
        }
        else
        {
            CreateFakeHome();
        }

        try
        {
            Destroy(FakeBack);
            Destroy(FiltersPart);
            Destroy(this.gameObject);
            if (pdfButton != null) Destroy(pdfButton.gameObject);
        }
        catch
        {
        }
        yield break;
    }

    /// <summary>
    /// Set in Init from the application instance. Every show and hide call on it passes
    /// CurrentData.Name as the group name.
    /// </summary>
    private Displayer3D disp3D;
    /// <summary>
    /// Deselects every item with the target node first, then selects the matching item if the node
    /// has one.
    /// </summary>
    public void Select(DataNode pNode)
    {
        foreach (DataNode node in mCurrentItemsByData.Keys)
        {
            mCurrentItemsByData[node].Deselect(pNode);
        }
        if (mCurrentItemsByData.ContainsKey(pNode))
        {
            mCurrentItemsByData[pNode].Select(pNode);
        }
    }

    /// <summary>
    /// Each item is passed its own node rather than pNode.
    /// </summary>
    public void Deselect(DataNode pNode)
    {
        foreach (DataNode node in mCurrentItemsByData.Keys)
        {
            mCurrentItemsByData[node].Deselect(node);
        }
    }

    /// <summary>
    /// Waits one frame, then refreshes the content fitters one frame apart. Finally it sets the
    /// FakeFilter spacer in the list to the filter panel's height minus 25.
    /// </summary>
    private IEnumerator Refresh()
    {
        yield return null;
        for (int i = 0; i < contentFitter.Length; i++)
        {
            contentFitter[i].RefreshContentFitters();
            yield return null;
        }

        ((RectTransform)ListPart.Find("FakeFilter").transform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, ((RectTransform)FiltersPart.transform).rect.height - 25);
    }

    /// <summary>
    /// A transparent 250 by 100 button anchored bottom-left at x 250 on the main canvas. Clicking
    /// it returns to the summary, and it is active only while the list view is shown.
    /// </summary>
    GameObject FakeBack = null;
    private void CreateFakeBack()
    {
        FakeBack = new GameObject("FakeBack");
        Graphic graph = FakeBack.AddComponent<Image>();
        graph.color = new Color(0, 0, 0, 0);
        FakeBack.AddComponent<Button>().onClick.AddListener(BackToMainFiche);
        RectTransform rectT = graph.rectTransform;
        rectT.SetParent(BaseApplication.GetInstance().MainCanvas.transform);
        rectT.SetAsLastSibling();
        rectT.pivot = rectT.anchorMax = rectT.anchorMin = new Vector2(0, 0);
        rectT.anchoredPosition = new Vector2(250, 0);
        rectT.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 250);
        rectT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 100);
        FakeBack.SetActive(false);
    }

    /// <summary>
    /// Creates a FakeHomeButton bound to this panel. BackToMainFiche and OnClose destroy such an
    /// object when they find one.
    /// </summary>
    private void CreateFakeHome()
    {
        FakeHome = new GameObject("FakeHome");
        (FakeHome.AddComponent(typeof(FakeHomeButton)) as FakeHomeButton).Init(this);
    }

    GameObject FakeHome = null;



	/// <summary>
	/// Adds an 80 by 80 button on the main canvas only when the content's pdf flag is true and a
	/// ViewerPDFModule exists. The button is moved to the first sibling position and, when clicked,
	/// opens the PDF viewer with this node.
	/// </summary>
	private void SetPDF()
	{
		if ((bool)CurrentData.ContentNode[FicheDomaineData.pdf.Value] && BaseApplication.GetModule<ViewerPDFModule>(out ViewerPDFModule pdfMod))
		{
			GameObject imgPDF = new GameObject("Button");
			imgPDF.transform.SetParent(BaseApplication.GetInstance().MainCanvas.transform);
			Image imgBG = imgPDF.AddComponent<Image>();
			imgBG.sprite = Resources.Load<Sprite>("SnowMap");
			pdfButton = imgPDF.AddComponent<Button>();
			pdfButton.onClick.AddListener(() => { pdfMod.SetAndDisplayPDF(CurrentData); });
			imgBG.rectTransform.anchorMax = imgBG.rectTransform.anchorMin = imgBG.rectTransform.pivot = new Vector2(0, 1); ;
			imgBG.rectTransform.anchoredPosition3D = new Vector3(520, -20, 0);
			imgBG.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 80);
			imgBG.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 80);
			imgBG.transform.SetAsFirstSibling();
		}
	}
	#region Slope Separator
	
	/// <summary>
	/// Instantiates a separator under ListPart with a height of 60 and the pack name as its label.
	/// </summary>
	private GameObject CreateSeparator(string pName, Transform parent = null)
    {
        GameObject slopeSeparator = Instantiate(Resources.Load<GameObject>("SkiSeparator"));
        slopeSeparator.transform.SetParent(ListPart);
        slopeSeparator.transform.localScale = Vector3.one;
        slopeSeparator.GetComponent<RectTransform>().sizeDelta = new Vector2(
            slopeSeparator.GetComponent<RectTransform>().sizeDelta.x, 60);
        slopeSeparator.GetComponentInChildren<Text>().text = pName;

        return slopeSeparator;
    }

    #endregion  

    /// <summary>
    /// Adds the node to its type's list and counts it as open when OPEN. For non-lift slopes with a
    /// Track, each distance is rounded before being added; for example, tracks of 2.4 and 3.6 add 2
    /// + 4 = 6 to the max sum.
    /// </summary>
    private void AddSlope(SlopeType pType, DataNode pData, OpenCloseModule.OpenState state)
    {
        if (!slopesByColor.ContainsKey(pType))
        {
            slopesByColor.Add(pType, new List<DataNode>());
        }

        slopesByColor[pType].Add(pData);

        if (state == OpenCloseModule.OpenState.OPEN)
            openSlopesCount[pType] += 1;

        if(pType != SlopeType.SkiLift && pData.MapObject != null && pData.MapObject is Track trackObj)
        {
            maxOpenSlopesDistance += Mathf.RoundToInt(trackObj.Distance);
            if (state == OpenCloseModule.OpenState.OPEN)
                openSlopesDistance += Mathf.RoundToInt(trackObj.Distance);
        }
    }

    #endregion

}
