using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

// La dernière étape du détail d'un itinéraire en transport (prefab ItineraryFinalStep) : l'arrivée, à l'heure
// d'arrivée du dernier trajet.
public class ItineraryFinalStep : MonoBehaviour
{
    public Text time;
    public Text description;

    public void Init(JSONNode pLastPath)
    {
        time.text = ItineraryStep.FormatTime(pLastPath["arrivalDate"]);
        description.text = "Arrivée : " + pLastPath["to"]["name"].Value;
    }
}
