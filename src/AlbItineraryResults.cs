using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static MobilityModule;

// Résultats d'une recherche d'itinéraire du template Brirelio (enfant "Results" des prefabs AlbFicheItinerary,
// AlbFicheRando et AlbFicheService) : un ItineraryMenuItem par itinéraire de MobilityModule.LastResearch, avec
// sa durée ; l'itinéraire choisi (le premier à l'ouverture) montre sa trace sur la carte.
public class AlbItineraryResults : MonoBehaviour
{
    #region Variables
    public RectTransform content;

    Dictionary<Itinerary, ItineraryMenuItem> mItems = new Dictionary<Itinerary, ItineraryMenuItem>();
    #endregion

    #region Init
    public void Init()
    {
        ClearResultsAndReset();
        if (!BaseApplication.GetModule(out MobilityModule lModule))
            return;

        foreach (Itinerary lIt in lModule.LastResearch)
        {
            ItineraryMenuItem lItem = Instantiate(Resources.Load<GameObject>("ItineraryMenuItem"), content).GetComponent<ItineraryMenuItem>();
            lItem.Init(lIt);
            lIt.CreateTracks();
            lItem.GetComponent<Button>().onClick.AddListener(() => Select(lIt));
            mItems.Add(lIt, lItem);
        }
        if (lModule.LastResearch.Count > 0)
        {
            Select(lModule.LastResearch[0]);
        }
    }
    #endregion

    #region Sélection
    void Select(Itinerary pIt)
    {
        foreach (KeyValuePair<Itinerary, ItineraryMenuItem> lPair in mItems)
        {
            if (lPair.Key == pIt)
            {
                lPair.Key.Show();
                lPair.Value.Select();
            }
            else
            {
                lPair.Key.Hide();
                lPair.Value.Unselect();
            }
        }
    }

    // Retire les résultats de la liste et leurs traces de la carte
    public void ClearResultsAndReset()
    {
        foreach (KeyValuePair<Itinerary, ItineraryMenuItem> lPair in mItems)
        {
            lPair.Key.Destroy();
            Destroy(lPair.Value.gameObject);
        }
        mItems.Clear();
    }
    #endregion

    #region Transitions
    public IEnumerator OnClose()
    {
        ClearResultsAndReset();
        yield break;
    }
    #endregion
}
