using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// Formulaire de recherche d'itinéraire du template Brirelio (enfant "Search" des prefabs AlbFicheItinerary,
// AlbFicheRando et AlbFicheService) : départ, destination et heure de départ. Le départ est la borne
// (Mobility_Here, sinon les coordonnées de la borne), la destination le point de la fiche ; en mode éditable les
// épingles (AlbDragAndDropPin) posées sur la carte les remplacent. La recherche passe par MobilityModule, qui
// appelle ItineraryComputed sur la fiche ; celle-ci rappelle OnResult.
public class AlbItinerarySearch : MonoBehaviour
{
    #region Variables
    public Text departureText;
    public Text destinationText;
    public Text timeText;
    public Text message;
    public Button searchButton;
    public AlbDragAndDropPin departurePin;
    public AlbDragAndDropPin destinationPin;

    DataNode mNode;
    SearchAdressInfo mDeparture;
    SearchAdressInfo mDestination;
    DateTime mDate = DateTime.Now;
    bool mSearched;
    #endregion

    #region Init
    public void Init(DataNode pNode, Style pStyle, bool pEditable)
    {
        mNode = pNode;
        searchButton.onClick.AddListener(CalculateItinerary);
        departurePin.OnPositionSet = (pPos) => { mDeparture = AdressFromWorld(pPos); ShowAdresses(); };
        destinationPin.OnPositionSet = (pPos) => { mDestination = AdressFromWorld(pPos); ShowAdresses(); };

        SetDefaultAdresses();
        SetEditable(pEditable);
        SetTimeToNow();
    }

    // Retour au formulaire de départ : la borne, la destination de la fiche, les épingles à leur place
    public void Reset()
    {
        mSearched = false;
        departurePin.Reset();
        destinationPin.Reset();
        message.text = "";
        SetDefaultAdresses();
    }

    void SetDefaultAdresses()
    {
        SetDepartureFromTable();
        mDestination = null;
        if (mNode != null && mNode.MapObject != null)
        {
            SetDestinationFromNode(mNode);
        }
        ShowAdresses();
    }

    public void SetEditable(bool pEditable)
    {
        departurePin.Activate = pEditable;
        destinationPin.Activate = pEditable;
        departurePin.gameObject.SetActive(pEditable);
        destinationPin.gameObject.SetActive(pEditable);
        searchButton.gameObject.SetActive(pEditable);
    }
    #endregion

    #region Départ, destination, heure
    public void SetDepartureFromTable()
    {
        mDeparture = Config.Modules.GetMobilityHere() ?? new SearchAdressInfo("Borne", "", "", new string[0], Config.Other.TabCoord.ToVector2(), "ADDRESS");
        ShowAdresses();
    }

    // Un point donne ses coordonnées, une trace son premier point
    public void SetDestinationFromNode(DataNode pNode)
    {
        MapObject lObject = pNode.MapObject;
        GPSCoords lCoords = lObject is Point ? lObject.GPSCoord
            : BaseApplication.GetInstance().CoordSystem.WorldToGPS(lObject is Track ? ((Track)lObject).Points[0] : lObject.WorldCoordinates);
        mDestination = new SearchAdressInfo(pNode.Name, "", "", new string[0], lCoords.ToVector2(), "POI");
        ShowAdresses();
    }

    public void SetTimeToNow()
    {
        mDate = DateTime.Now;
        timeText.text = "Départ à " + mDate.ToString("HH:mm");
    }

    SearchAdressInfo AdressFromWorld(Vector3 pPos)
    {
        GPSCoords lCoords = BaseApplication.GetInstance().CoordSystem.WorldToGPS(pPos);
        return new SearchAdressInfo("Point sur la carte", "", "", new string[0], lCoords.ToVector2(), "ADDRESS");
    }

    void ShowAdresses()
    {
        departureText.text = mDeparture != null ? mDeparture.Name : "";
        destinationText.text = mDestination != null ? mDestination.Name : "Posez l'épingle sur la carte";
    }
    #endregion

    #region Recherche
    public void CalculateItinerary()
    {
        if (mDeparture == null || mDestination == null || !BaseApplication.GetModule(out MobilityModule lModule))
            return;

        mSearched = true;
        message.text = "Recherche en cours...";
        StartCoroutine(lModule.SearchItinerary(mDeparture, mDestination, mDate));
    }

    // Après une recherche : le message dit si rien n'a été trouvé
    public void OnResult()
    {
        if (!mSearched || !BaseApplication.GetModule(out MobilityModule lModule))
            return;

        message.text = lModule.LastResearch.Count == 0 ? "Aucun itinéraire trouvé" : "";
    }
    #endregion

    #region Transitions
    public IEnumerator OnOpen()
    {
        departurePin.SetVisibilityOnMap(true);
        destinationPin.SetVisibilityOnMap(true);
        yield break;
    }

    public IEnumerator OnClose()
    {
        departurePin.SetVisibilityOnMap(false);
        destinationPin.SetVisibilityOnMap(false);
        yield break;
    }
    #endregion
}
