/*
 * Shows the results screen of an itinerary search. Init loads the results panel into the menu
 * space and registers one button per travel mode (bus, walk, bike), found by child name. It then
 * lists the itineraries from the mobility module's last research, one per frame, on a separate
 * coroutine. List items and map tracks stay in step: choosing a mode keeps only the items that use
 * that mode and selects the first of them, while clicking an item shows its tracks and hides the
 * rest. Closing stops the listing, calls Destroy on each itinerary and fades the panel out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static MobilityModule;

public class ItineraryResultState : Jalrobex_Mobility.IState
{
    /// <summary>
    /// Mode that items are filtered against while they are created; SelectMode ignores a request
    /// for this mode unless init is true.
    /// </summary>
    private Itinerary.Mode selectedMode = Itinerary.Mode.BUS;
    /// <summary>
    /// Filled by InitModesButtons from the children of "ModesLine"; a mode with no matching child
    /// has no entry, and each mode may match only one child because Add throws on a repeated key.
    /// </summary>
    private Dictionary<Itinerary.Mode, Button> buttonsByModes = new Dictionary<Itinerary.Mode, Button>();
    private Dictionary<Itinerary.Mode, Text> textByModes = new Dictionary<Itinerary.Mode, Text>();

    /// <summary>
    /// Links each itinerary to its list item so that mode filtering and clicks can toggle, select
    /// and unselect the right item.
    /// </summary>
    private Dictionary<MobilityModule.Itinerary, RectTransform> itemsByItineraries = new Dictionary<MobilityModule.Itinerary, RectTransform>();
    /// <summary>
    /// Replaced by the module's LastResearch list once creation starts; until then it is empty, so
    /// SelectMode and Closing loop over nothing.
    /// </summary>
    private List<MobilityModule.Itinerary> mItineraries = new List<MobilityModule.Itinerary>();

    private RectTransform menu;
    /// <summary>
    /// Kept so that Closing can stop the listing if it is still running.
    /// </summary>
    private Coroutine mCreation;
    /// <summary>
    /// The panel is stretched with zero offsets to fill menuSpace and fades from alpha 0 to 1 over
    /// 0.2 seconds; the listing runs on the shared CoroutineObject, so the fade does not wait for
    /// it.
    /// </summary>
    public IEnumerator Init(RectTransform menuSpace, string url)
    {
        GameObject lMenu = GameObject.Instantiate(Resources.Load<GameObject>("Jalrobex_ResultsItinerary"));
        menu = lMenu.GetComponent<RectTransform>();
        menu.SetParent(menuSpace);
        menu.offsetMax = Vector2.zero;
        menu.offsetMin = Vector2.zero;

        menu.GetComponent<CanvasGroup>().alpha = 0;

        // Must come before the listing starts: with an empty result list the coroutine runs to its
        // end at once and reads textByModes and buttonsByModes.
        InitModesButtons();

        mCreation = CoroutineObject.GetInstance().StartCoroutine(CreateItineraryButtonAndTrack());

        UIAnimation lAnim = new UIAnim_ChangeAlphaGroup(0.2f, menu, 1, false);
        yield return lAnim.DoAnimation();
    }

    /// <summary>
    /// Child names are tested by substring in the order BUS, WALK, BIKE, so a name containing two
    /// of them is assigned to the first. The label Text comes from the child's descendants and the
    /// Button from the child itself.
    /// </summary>
    private void InitModesButtons()
    {
        Transform ModesLine = menu.Find("ModesLine");
        for (int i = 0; i < ModesLine.childCount; i++)
        {
            if(ModesLine.GetChild(i).name.Contains("BUS"))
            {
                textByModes.Add(
                    Itinerary.Mode.BUS,
                    ModesLine.GetChild(i).GetComponentInChildren<Text>());

                buttonsByModes.Add(
                    Itinerary.Mode.BUS, 
                    ModesLine.GetChild(i).GetComponent<Button>());
            }
            else if (ModesLine.GetChild(i).name.Contains("WALK"))
            {
                textByModes.Add(
                    Itinerary.Mode.WALK,
                    ModesLine.GetChild(i).GetComponentInChildren<Text>());

                buttonsByModes.Add(
                    Itinerary.Mode.WALK,
                    ModesLine.GetChild(i).GetComponent<Button>());
            }
            else if (ModesLine.GetChild(i).name.Contains("BIKE"))
            {
                textByModes.Add(
                    Itinerary.Mode.BIKE,
                    ModesLine.GetChild(i).GetComponentInChildren<Text>());

                buttonsByModes.Add(
                    Itinerary.Mode.BIKE,
                    ModesLine.GetChild(i).GetComponent<Button>());
            }
        }
        // Each lambda captures that iteration's own mode, so each button selects its own mode.
        foreach (Itinerary.Mode lmod in buttonsByModes.Keys)
        {
            buttonsByModes[lmod].onClick.AddListener(() => { SelectMode(lmod); });
        }
    }


    private void SelectMode(Itinerary.Mode pMode, bool init = false)
    {
        // Clicking the mode already shown does nothing; init forces a refresh, which the first
        // call needs because selectedMode already starts as BUS.
        if (pMode == this.selectedMode && !init)
            return;

        this.selectedMode = pMode;

        foreach (Itinerary.Mode iMode in textByModes.Keys)
        {
            // The chosen mode is drawn white and the others black at 30% opacity; the same colour
            // goes to the "Image" sibling found under the label's parent.
            Color color = (pMode == iMode) ? Color.white : new Color(0, 0, 0, 0.3f);
            textByModes[iMode].color = color;
            textByModes[iMode].transform.parent.Find("Image").GetComponent<Image>().color = color;
        }

        // Only the first matching itinerary in list order is shown and selected. Example with BUS
        // chosen and modes [WALK], [BUS, WALK], [BUS]: item 0 is hidden, item 1 is shown and
        // selected, and item 2 stays visible but unselected with its tracks hidden.
        bool hasItineraryBeenSelected = false;
        for (int i = 0; i < mItineraries.Count; i++)
        {
            bool iconeHasMode = mItineraries[i].Modes.Contains(this.selectedMode);
            this.itemsByItineraries[mItineraries[i]].gameObject.SetActive(iconeHasMode);

            if (iconeHasMode && !hasItineraryBeenSelected)
            {
                mItineraries[i].Show();
                itemsByItineraries[mItineraries[i]].GetComponent<ItineraryMenuItem>().Select();
                hasItineraryBeenSelected = true;
            }
            else
            {
                itemsByItineraries[mItineraries[i]].GetComponent<ItineraryMenuItem>().Unselect();
                mItineraries[i].Hide();
            }
        }
    }

    /// <summary>
    /// Ends silently if no MobilityModule is registered; otherwise it yields a frame after each
    /// item, so large result lists appear gradually.
    /// </summary>
    private IEnumerator CreateItineraryButtonAndTrack()
    {
        MobilityModule tModule;
        if (!BaseApplication.GetModule<MobilityModule>(out tModule))
            yield break;

        this.mItineraries = tModule.LastResearch;

        Transform lParent = menu.Find("Scroll/Viewport/Content");

        // Fastest total time per mode, keyed only by each itinerary's first mode; for example, two
        // itineraries starting with BUS at 1200 s and 900 s leave BUS at 900.
        Dictionary<Itinerary.Mode, float> timeByMode = new Dictionary<Itinerary.Mode, float>();
        for (int i = 0; i < mItineraries.Count; i++)
        {
            GameObject lItinerary = GameObject.Instantiate(Resources.Load<GameObject>("ItineraryMenuItem"));
            lItinerary.transform.SetParent(lParent);
            Itinerary lIt = mItineraries[i];
            lItinerary.GetComponent<ItineraryMenuItem>().Init(lIt);

            // Tracks are built once here and later only shown or hidden by mode and item
            // selection.
            lIt.CreateTracks();
            lItinerary.GetComponent<Button>().onClick.AddListener(
                () => {ItineraryClicked(lIt);});

            itemsByItineraries.Add(mItineraries[i], lItinerary.GetComponent<RectTransform>());

            lItinerary.SetActive(mItineraries[i].Modes.Contains(this.selectedMode));

            // An itinerary with no modes adds no time and only has its arrival time logged, but
            // its item is still created.
            if (mItineraries[i].Modes.Count > 0)
            {
                if (!timeByMode.ContainsKey(mItineraries[i].Modes[0]))
                    timeByMode.Add(mItineraries[i].Modes[0], float.MaxValue);

                if (mItineraries[i].TotalTime.TotalSeconds < timeByMode[mItineraries[i].Modes[0]])
                    timeByMode[mItineraries[i].Modes[0]] = (float)mItineraries[i].TotalTime.TotalSeconds;
            }
            else
            {
                Debug.LogError(mItineraries[i].ArrivalTime);
            }
            yield return null;
        }


        // Only modes that have a label get a time, and the seconds are truncated to int before
        // formatting.
        foreach(Itinerary.Mode iMode in timeByMode.Keys)
        {
            if (textByModes.ContainsKey(iMode))
            {
                textByModes[iMode].text = Utils.SecondsToDisplayMinutes((int)timeByMode[iMode]);
            }
        }

        // Mode buttons are hidden when no itinerary starts with that mode.
        foreach(Itinerary.Mode iMode in buttonsByModes.Keys)
        {
            if (!timeByMode.ContainsKey((iMode)))
                buttonsByModes[iMode].gameObject.SetActive(false);
        }

        // The first mode shown is BUS if present, else BIKE, else WALK; WALK is chosen without
        // checking that it exists.
        Itinerary.Mode lMode = Itinerary.Mode.BUS;

        if (!timeByMode.ContainsKey(lMode))
        {
            lMode = Itinerary.Mode.BIKE;
            if (!timeByMode.ContainsKey(lMode))
                lMode = Itinerary.Mode.WALK;
        }
        SelectMode(lMode, true);
    }

    /// <summary>
    /// Shows the clicked itinerary and selects its item, then hides and unselects all the others
    /// without changing the mode filter.
    /// </summary>
    private void ItineraryClicked(Itinerary pIt)
    {
        for (int i = 0; i < mItineraries.Count; i++)
        {
            if(mItineraries[i] == pIt)
            {
                mItineraries[i].Show();
                itemsByItineraries[mItineraries[i]].GetComponent<ItineraryMenuItem>().Select();

            }
            else
            {
                mItineraries[i].Hide();
                itemsByItineraries[mItineraries[i]].GetComponent<ItineraryMenuItem>().Unselect();
            }
        }
    }

    public IEnumerator UpdateState(string url)
    {
        yield break;
    }

    public IEnumerator Closing()
    {
        // Stopped first so that the listing cannot add items or tracks after the itineraries are
        // destroyed.
        CoroutineObject.GetInstance().StopCoroutine(mCreation);
        for(int i = 0; i < this.mItineraries.Count; i++)
        {
            mItineraries[i].Destroy();
        }

        UIAnimation lAnim = new UIAnim_ChangeAlphaGroup(0.2f, menu, 0, false);
        yield return lAnim.DoAnimation();
        // Destroyed only after the fade finishes, so the animation runs on a live object.
        GameObject.Destroy(this.menu.gameObject);
    }
}
