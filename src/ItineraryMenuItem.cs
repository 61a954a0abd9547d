/*
 * Builds one entry of an itinerary list from an Itinerary and handles what happens when it is
 * selected or expanded. Init stores the itinerary, finds the five per-mode summary panels and
 * wires the details button. It then branches on the first travel mode to fill one panel and its
 * step list, and records the collapsed height only after that layout work. Select greys the panels
 * and moves the camera to frame the route; Unselect restores them and collapses the details.
 * OnDetailsClick and Unselect both go through the ChangeSize coroutine, which animates the height
 * between the collapsed and expanded sizes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static MobilityModule;

public class ItineraryMenuItem : MonoBehaviour
{
    /// <summary>
    /// Set only by Init; every other method reads from it, so Init must run before Select, Unselect
    /// or a details click.
    /// </summary>
    public Itinerary CurrentItinerary { get; protected set; }
    protected Transform BusFI;
    protected Transform WalkFI;
    protected Transform BikeFI;
    protected Transform TaxiFI;
    protected Transform CovoitFI;
    /// <summary>
    /// Measured at the end of Init, after any mode-specific resize (for example the taxi driver
    /// rows), so it is the collapsed height ChangeSize returns to.
    /// </summary>
    private int startHeight;   // size of object height without the details size
    /// <summary>
    /// Toggled by OnDetailsClick and cleared by Unselect; ChangeSize reads it to pick the target
    /// height and icon angle.
    /// </summary>
    private bool isOpen;  // to know if details are displayed or not

    /// <summary>
    /// Set the UI on selected and move the camera on this Itinerary
    /// </summary>
    public void Select()
    {
        // A light grey tint marks a selected item's panels; Unselect puts them back to white.
        Color deactivatedColor = new Color(0.95f, 0.95f, 0.95f);
        BusFI.GetComponent<Image>().color = deactivatedColor;
        WalkFI.GetComponent<Image>().color = deactivatedColor;
        BikeFI.GetComponent<Image>().color = deactivatedColor;
        TaxiFI.GetComponent<Image>().color = deactivatedColor;
        CovoitFI.GetComponent<Image>().color = deactivatedColor;

        // move camera
        CameraManager cam = BaseApplication.GetInstance().CameraMgr;
        // Two extra slots hold margin points, so the framed area is wider than the route itself.
        Vector3[] coords = new Vector3[CurrentItinerary.WorldPoints.Length + 2];
        int i = 0;
        for (i = 0; i < CurrentItinerary.WorldPoints.Length; i++)
            coords[i] = CurrentItinerary.WorldPoints[i];

        // The straight-line distance from start to end sets the margin width. For example, 100
        // units apart gives points 50 units to either side of the start along the camera's right
        // axis.
        float marginDist = (CurrentItinerary.startObj.transform.position - CurrentItinerary.endObj.transform.position).magnitude;
        coords[i++] = CurrentItinerary.startObj.transform.position + cam.transform.right.normalized * marginDist / 2.0f;
        coords[i] = CurrentItinerary.startObj.transform.position - cam.transform.right.normalized * marginDist / 2.0f;

        // The point returned for all route and margin coordinates becomes the camera's
        // destination.
        Vector3 center = cam.CenteringCoordsOn(coords);
        cam.GoTo(center);
    }

    /// <summary>
    /// Set the UI on unselected and close details
    /// </summary>
    public void Unselect()
    {
        Color activatedColor = Color.white;
        BusFI.GetComponent<Image>().color = activatedColor;
        WalkFI.GetComponent<Image>().color = activatedColor;
        BikeFI.GetComponent<Image>().color = activatedColor;
        TaxiFI.GetComponent<Image>().color = activatedColor;
        CovoitFI.GetComponent<Image>().color = activatedColor;

        if (isOpen)
        {
            isOpen = false;
            // Stops any running size animation first, so two coroutines never drive the same
            // RectTransform.
            StopAllCoroutines();
            // Unity cannot start a coroutine on an inactive object, so a hidden item only clears
            // its flag and keeps its current size.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(ChangeSize());
            }
        }
    }

    /// <summary>
    /// Callback of clicking on itinerary show/hide details button
    /// </summary>
    private void OnDetailsClick()
    {
        // Both branches flip the flag, cancel any running animation and restart ChangeSize, which
        // reads the new flag value.
        if (!isOpen)
        {
            isOpen = true;
            StopAllCoroutines();
            StartCoroutine(ChangeSize());
        }
        else
        {
            isOpen = false;
            StopAllCoroutines();
            StartCoroutine(ChangeSize());
        }
    }

    /// <summary>
    /// Animation of size on details button clicked
    /// </summary>
    /// <returns></returns>
    private IEnumerator ChangeSize()
    {
        // get detais size
        Vector2 newSize = GetComponent<RectTransform>().rect.size;
        // The width keeps its current value; only the height is animated.
        newSize.y = startHeight;
        Vector3 newRotation = Vector3.zero;

        if (isOpen)
        {
            // When expanding, the full height of the Details child is added. For example, a start
            // height of 120 and Details of 300 gives a target of 420.
            newSize.y += transform.Find("Details").GetComponent<RectTransform>().rect.size.y;
            // Flips the button icon 180 degrees while open; it returns to 0 when collapsed.
            newRotation.z = 180;
        }

        // Animation
        UIAnim_Group animGroup = new UIAnim_Group(false, 0);
        // Both animations last 0.2 s and are added to one group, which the coroutine then waits
        // on.
        animGroup.AddAnimation(new UIAnim_ChangeSize(0.2f, GetComponent<RectTransform>(), newSize, InterpolationType.Lerp, 0, true, true));
        animGroup.AddAnimation(new UIAnim_Rotation(0.2f, transform.Find("FakeButton/Icon").GetComponent<RectTransform>(), newRotation, InterpolationType.Lerp, 0));
        yield return animGroup.DoAnimation();
    }

    /// <summary>
    /// Initialize this object with a Itinerary
    /// </summary>
    /// <param name="itinerary"></param>
    public void Init(Itinerary itinerary)
    {
        CurrentItinerary = itinerary;
        BusFI = transform.Find("FirstInfoBUS");
        WalkFI = transform.Find("FirstInfoWALK");
        BikeFI = transform.Find("FirstInfoBIKE");
        TaxiFI = transform.Find("FirstInfoPRIVATETAXI");
        CovoitFI = transform.Find("FirstInfoRIDESHARING");

        // The listener is attached even for modes that hide the button below.
        transform.Find("FakeButton").GetComponent<Button>().onClick.AddListener(OnDetailsClick);

        // Only the first mode decides the layout. A first mode not listed here leaves the panels
        // and button as they are in the prefab.
        switch (itinerary.Modes[0])
        {
            case Itinerary.Mode.BIKE:
                InitBike();
                transform.Find("FakeButton").gameObject.SetActive(false);   // no details
                transform.Find("Deco").gameObject.SetActive(false);
                break;
            case Itinerary.Mode.WALK:
                transform.Find("FakeButton").gameObject.SetActive(false);   // no details
                transform.Find("Deco").gameObject.SetActive(false);
                InitWalk();
                break;
            case Itinerary.Mode.TRAM:
            case Itinerary.Mode.BUS:
            case Itinerary.Mode.TRAIN:
                InitBus();
                transform.Find("FakeButton").gameObject.SetActive(true);
                transform.Find("Deco").gameObject.SetActive(true);
                break;
            case Itinerary.Mode.PRIVATETAXI:
                InitTaxi();
                transform.Find("FakeButton").gameObject.SetActive(false);   // no details
                transform.Find("Deco").gameObject.SetActive(false);
                break;
            case Itinerary.Mode.RIDESHARING:
                InitCovoit();
                transform.Find("FakeButton").gameObject.SetActive(false);   // no details
                transform.Find("Deco").gameObject.SetActive(false);
                break;
        }

        // Read after the switch, so it includes the taxi resize done in InitTaxi.
        startHeight = (int)GetComponent<RectTransform>().rect.size.y;
    }

    protected void InitBus()
    {
        // Exactly one of the five panels is left active for a given itinerary.
        BusFI.gameObject.SetActive(true);
        WalkFI.gameObject.SetActive(false);
        BikeFI.gameObject.SetActive(false);
        TaxiFI.gameObject.SetActive(false);
        CovoitFI.gameObject.SetActive(false);
        // Time
        string text = CurrentItinerary.StartTime.ToString("HH:mm");
        // Produces text such as "08:05 > 08:47" from the start and arrival times.
        text += " > ";
        text += CurrentItinerary.ArrivalTime.ToString("HH:mm");
        BusFI.Find("Time").GetComponent<Text>().text = text;
        BusFI.Find("Duration").GetComponent<Text>().text = Utils.SecondsToDisplayMinutes((int)CurrentItinerary.TotalTime.TotalSeconds);
        // The walking total is read as whole seconds from the raw JSON field "totaltimewalker".
        BusFI.Find("WalkDuration").GetComponent<Text>().text = Utils.SecondsToDisplayMinutes(CurrentItinerary.RefNode["totaltimewalker"].AsInt);
        // Lines
        CreateItinerariesLineInfos(BusFI.Find("LineInfos"));

        // Fills the expandable Details section; bus, tram and train are the only modes that keep
        // the details button visible.
        SetDetailsTransport();
    }

    protected void InitBike()
    {
        BusFI.gameObject.SetActive(false);
        WalkFI.gameObject.SetActive(false);
        BikeFI.gameObject.SetActive(true);
        TaxiFI.gameObject.SetActive(false);
        CovoitFI.gameObject.SetActive(false);
        // Time
        string text = CurrentItinerary.StartTime.ToString("HH:mm");
        text += " > ";
        text += CurrentItinerary.ArrivalTime.ToString("HH:mm");
        BikeFI.Find("Time").GetComponent<Text>().text = text;
        BikeFI.Find("Duration").GetComponent<Text>().text = Utils.SecondsToDisplayMinutes((int)CurrentItinerary.TotalTime.TotalSeconds);
        // Distance
        float distance = CurrentItinerary.Paths[0].PathNode["distance"].AsFloat / 1000;
        // Replacing commas keeps a dot as the decimal separator under cultures that format with a
        // comma.
        BikeFI.Find("Distance").GetComponent<Text>().text = distance.ToString("0.0 km").Replace(",", ".");
        // bike type
        string type = "";
        // An unrecognised criterion leaves the label empty.
        switch (CurrentItinerary.RefNode["criterion"].Value)
        {
            case "BIKE_RECOMMENDED":
                type = "Itinéraire recommandé"; break;
            case "BIKE_FASTER":
                type = "Arrivée au plus tôt"; break;
            case "BIKE_SAFER":
                type = "Itinéraire le plus sécurisé"; break;
        }
        BikeFI.Find("BikeType/Text").GetComponent<Text>().text = type;

        // Draws the coloured section bar first; the step rows are then filled by SetDetailsRoad.
        CreateBikeRoad();
        SetDetailsRoad();
    }

    protected void InitWalk()
    {
        BusFI.gameObject.SetActive(false);
        WalkFI.gameObject.SetActive(true);
        BikeFI.gameObject.SetActive(false);
        TaxiFI.gameObject.SetActive(false);
        CovoitFI.gameObject.SetActive(false);
        // Time
        string text = CurrentItinerary.StartTime.ToString("HH:mm");
        text += " > ";
        text += CurrentItinerary.ArrivalTime.ToString("HH:mm");
        WalkFI.Find("Time").GetComponent<Text>().text = text;
        WalkFI.Find("Duration").GetComponent<Text>().text = Utils.SecondsToDisplayMinutes((int)CurrentItinerary.TotalTime.TotalSeconds);
        // Distance
        float distance = CurrentItinerary.Paths[0].PathNode["distance"].AsFloat / 1000;
        WalkFI.Find("Distance").GetComponent<Text>().text = distance.ToString("0.0 km").Replace(",", ".");

        SetDetailsRoad();
    }

    protected void InitTaxi()
    {
        BusFI.gameObject.SetActive(false);
        WalkFI.gameObject.SetActive(false);
        BikeFI.gameObject.SetActive(false);
        TaxiFI.gameObject.SetActive(true);
        CovoitFI.gameObject.SetActive(false);
        // Time
        string text = CurrentItinerary.StartTime.ToString("HH:mm");
        text += " > ";
        text += CurrentItinerary.ArrivalTime.ToString("HH:mm");
        TaxiFI.Find("Time").GetComponent<Text>().text = text;
        TaxiFI.Find("Duration").GetComponent<Text>().text = Utils.SecondsToDisplayMinutes((int)CurrentItinerary.TotalTime.TotalSeconds);
        // Distance
        float distance = CurrentItinerary.Paths[0].PathNode["distance"].AsFloat / 1000;
        TaxiFI.Find("Distance").GetComponent<Text>().text = distance.ToString("0.0 km").Replace(",", ".");

        // The existing TaxiDriver child serves as the row for the first ride; further rides are
        // cloned beside it under the same parent.
        GameObject driverTemplate = TaxiFI.Find("TaxiDrivers").Find("TaxiDriver").gameObject;
        SimpleJSON.JSONNode taxiRides = CurrentItinerary.Paths[0].PathNode["taxiRides"];
        // With no rides, the template row keeps its prefab text and the item keeps its height.
        if (taxiRides != null && taxiRides["rides"].Count > 0)
        {
            // one object per driver
            for (int i = 0; i < taxiRides["rides"].Count; i++)
            {
                SimpleJSON.JSONNode driver = taxiRides["rides"][i]["driver"];

                GameObject go = driverTemplate;
                if (i != 0) // first one is template
                    go = Instantiate(driverTemplate, driverTemplate.transform.parent);

                go.transform.Find("DriverName").GetComponent<Text>().text = driver["name"];
                go.transform.Find("DriverPhone").GetComponent<Text>().text = driver["phoneNumber"];
            }
            (transform as RectTransform).SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 90 + taxiRides["rides"].Count * 50 - 30);
        }
    }

    protected void InitCovoit()
    {
        BusFI.gameObject.SetActive(false);
        WalkFI.gameObject.SetActive(false);
        BikeFI.gameObject.SetActive(false);
        TaxiFI.gameObject.SetActive(false);
        CovoitFI.gameObject.SetActive(true);
        // Time
        string text = CurrentItinerary.StartTime.ToString("HH:mm");
        text += " > ";
        text += CurrentItinerary.ArrivalTime.ToString("HH:mm");
        CovoitFI.Find("Time").GetComponent<Text>().text = text;
        CovoitFI.Find("Duration").GetComponent<Text>().text = Utils.SecondsToDisplayMinutes((int)CurrentItinerary.TotalTime.TotalSeconds);
        // Distance
        float distance = CurrentItinerary.Paths[0].PathNode["distance"].AsFloat / 1000;
        CovoitFI.Find("Distance").GetComponent<Text>().text = distance.ToString("0.0 km").Replace(",", ".");

        SetDetailsRoad();
    }

    private void CreateItinerariesLineInfos(Transform pParent)
    {
        // Walking and other legs are skipped; transit legs get a badge in path order.
        for (int i = 0; i < CurrentItinerary.Paths.Count; ++i)
        {
            if (CurrentItinerary.Paths[i].Mode == Itinerary.Mode.BUS ||
                CurrentItinerary.Paths[i].Mode == Itinerary.Mode.TRAM ||
                CurrentItinerary.Paths[i].Mode == Itinerary.Mode.TRAIN ||
                CurrentItinerary.Paths[i].Mode == Itinerary.Mode.AERIALLIFT)
            {
                AddLineInfo(CurrentItinerary.Paths[i], pParent);
            }
        }
    }

    private void AddLineInfo(Path pPath, Transform pParent)
    {
        // Each call instantiates a new badge from the Itinerary_LineInfo prefab in Resources.
        GameObject obj = Instantiate(Resources.Load<GameObject>("Itinerary_LineInfo"));
        obj.transform.SetParent(pParent);
        obj.transform.Find("LineColor").GetComponent<Image>().color = pPath.Color;
        obj.transform.Find("LineColor").GetComponentInChildren<Text>().text = pPath.PathNode["vehiclejourney"]["linesname"].Value;
        // The JSON colour has no leading '#', so one is added. If parsing fails, the label keeps
        // the prefab's text colour.
        if (ColorUtility.TryParseHtmlString("#" + (string)pPath.PathNode["vehiclejourney"]["textColor"], out Color col))
        {
            obj.transform.Find("LineColor").GetComponentInChildren<Text>().color = col;
        }
    }

    private void CreateBikeRoad()
    {
        int i;
        // Only the first path is read, since bike itineraries are built from a single path.
        SimpleJSON.JSONNode extendedShape = CurrentItinerary.Paths[0].PathNode["extendedShape"];
        RectTransform lineInfoParent = (RectTransform)BikeFI.Find("LineInfos");
        // width of bar
        float width = lineInfoParent.rect.width;
        // distance
        float totalDist = CurrentItinerary.Paths[0].PathNode["distance"].AsFloat;
        // sections infos
        SimpleJSON.JSONNode sectionInfos = extendedShape["sectionInfos"];
        for (i = 0; i < sectionInfos.Count; ++i)
        {
            // create section
            ColorUtility.TryParseHtmlString("#" + (string)sectionInfos[i]["color"], out Color col);
            GameObject sectionObj = new GameObject();
            sectionObj.transform.SetParent(lineInfoParent);
            Graphic sectionImg = sectionObj.AddComponent<Image>();
            sectionImg.color = col;
            // size
            float sectionWidth = sectionInfos[i]["distance"].AsFloat / totalDist * width;
            sectionImg.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, sectionWidth);
        }
        // text
        float ratio = extendedShape["distances"]["recommendedRoads"].AsFloat / totalDist * 100;
        BikeFI.Find("RecommendedRoadText").GetComponent<Text>().text = ratio.ToString("0") + "% de voies aménagées";
    }

    /// <summary>
    /// Create itinerary details for transport mode
    /// </summary>
    private void SetDetailsTransport()
    {
        Transform content = transform.Find("Details");
        // Iterates the raw JSON paths rather than the parsed Paths list, creating one step row per
        // path in order.
        int pathsCount = CurrentItinerary.RefNode["paths"].Count;
        int i;
        for (i = 0; i < pathsCount; ++i)
        {
            ItineraryStep step = Utils.CreateObjectWithComponent<ItineraryStep>("ItineraryStep");
            step.transform.SetParent(content);
            step.Init(CurrentItinerary.RefNode["paths"][i]);
        }
        // final step
        SimpleJSON.JSONNode lastPath = CurrentItinerary.RefNode["paths"][i - 1];
        ItineraryFinalStep finalStep = Utils.CreateObjectWithComponent<ItineraryFinalStep>("ItineraryFinalStep");
        finalStep.transform.SetParent(content);
        finalStep.Init(lastPath);
    }

    /// <summary>
    /// Create itinerary details for bike & walk mode
    /// </summary>
    private void SetDetailsRoad()
    {
        Transform content = transform.Find("Details");
        // Used for bike, walk, taxi and ridesharing; only the first path's turn-by-turn
        // indications are listed.
        SimpleJSON.JSONNode indications = CurrentItinerary.RefNode["paths"][0]["indications"];
        GameObject stepPrefab = Resources.Load<GameObject>("ItineraryStep_WalkAndCycle");

        for (int i = 0; i < indications.Count; i++)
        {
            GameObject go = Instantiate(stepPrefab);
            go.transform.SetParent(content);
            // Each row reads as the instruction followed by its distance with "m" appended, for
            // example "... 120m".
            go.GetComponentInChildren<Text>().text = $"{indications[i]["instruction"].Value} {indications[i]["distance"]}m";
        }
    }
}
