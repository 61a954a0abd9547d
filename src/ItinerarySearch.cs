using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// Formulaire de recherche d'itinéraire du menu mobilité (prefabs Jalrobex_FindItinerary et Jalrobex_SelectByMap) :
// le départ est la borne (Mobility_Here, sinon les coordonnées de la borne), la destination un point d'intérêt du
// flux choisi dans la liste, ou, sur la carte (byMap), le point dont la fiche vient de s'ouvrir. La recherche
// passe par MobilityModule puis le menu montre les résultats. Départ et destination sont gardés pour le retour
// depuis les résultats.
public class ItinerarySearch : MonoBehaviour
{
    #region Variables
    public static SearchAdressInfo DepartureSave;
    public static SearchAdressInfo DestinationSave;

    public Text departureText;
    public Text destinationText;
    public Text message;
    public Button searchButton;
    public RectTransform destinationsList;
    public Button destinationTemplate;
    public bool byMap;

    DataNode mLastNode;
    bool mSearching;
    #endregion

    #region Init
    void Start()
    {
        if (DepartureSave == null)
        {
            DepartureSave = Config.Modules.GetMobilityHere() ?? new SearchAdressInfo("Borne", "", "", new string[0], Config.Other.TabCoord.ToVector2(), "ADDRESS");
        }
        departureText.text = DepartureSave.Name;
        ShowDestination();
        searchButton.onClick.AddListener(Search);

        if (destinationsList != null)
        {
            destinationTemplate.gameObject.SetActive(false);
            foreach (DataNode lNode in DataManager.GetInstance().GetAllNode())
            {
                if (lNode.MapObject is Point)
                {
                    Button lItem = Instantiate(destinationTemplate, destinationsList);
                    lItem.GetComponentInChildren<Text>(true).text = lNode.Name;
                    lItem.onClick.AddListener(() => SetDestination(lNode));
                    lItem.gameObject.SetActive(true);
                }
            }
        }
    }

    // Sur la carte : le point touché ouvre la fiche de son noeud par-dessus le canvas, il devient la destination
    void Update()
    {
        if (!byMap)
            return;

        Transform lCanvas = BaseApplication.GetInstance().MainCanvas.transform;
        IMenu<InfosEnum, InfosEnum> lFiche = lCanvas.GetChild(lCanvas.childCount - 1).GetComponent<IMenu<InfosEnum, InfosEnum>>();
        DataNode lNode = lFiche?.CurrentData;
        if (lNode == mLastNode)
            return;

        mLastNode = lNode;
        if (lNode != null && lNode.MapObject is Point)
        {
            SetDestination(lNode);
        }
    }
    #endregion

    #region Recherche
    public void SetDestination(DataNode pNode)
    {
        DestinationSave = new SearchAdressInfo(pNode.Name, "", "", new string[0], pNode.MapObject.GPSCoord.ToVector2(), "POI");
        ShowDestination();
    }

    void ShowDestination()
    {
        destinationText.text = DestinationSave != null ? DestinationSave.Name : "Choisissez une destination";
        message.text = "";
    }

    void Search()
    {
        if (mSearching || DestinationSave == null || !BaseApplication.GetModule(out MobilityModule lModule))
            return;

        StartCoroutine(Searching(lModule));
    }

    IEnumerator Searching(MobilityModule pModule)
    {
        mSearching = true;
        message.text = "Recherche en cours...";
        yield return pModule.SearchItinerary(DepartureSave, DestinationSave, DateTime.Now);
        mSearching = false;

        if (pModule.LastResearch.Count == 0)
        {
            message.text = "Aucun itinéraire trouvé";
            yield break;
        }
        pModule.UpdateMenu(Jalrobex_Mobility.cResultItinerary);
    }
    #endregion
}
