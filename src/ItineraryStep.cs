using System;
using System.Globalization;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

// Une étape du détail d'un itinéraire en transport (prefab ItineraryStep) : l'heure de départ du trajet, son mode,
// sa ligne et sa direction, son point de départ et sa durée.
public class ItineraryStep : MonoBehaviour
{
    public Text time;
    public Text description;
    public Text duration;

    public void Init(JSONNode pPath)
    {
        time.text = FormatTime(pPath["departureDate"]);
        JSONNode lVehicle = pPath["vehiclejourney"];
        string lText = pPath["mode"].Value == "WALK" ? "Marche" : pPath["mode"].Value + " " + lVehicle["linesname"].Value;
        if (!string.IsNullOrEmpty(lVehicle["direction"].Value))
        {
            lText += " direction " + lVehicle["direction"].Value;
        }
        description.text = lText + " depuis " + pPath["from"]["name"].Value;
        duration.text = Utils.SecondsToDisplayMinutes(pPath["duration"].AsInt);
    }

    // "HH:mm" d'une date InstantSystem
    public static string FormatTime(string pDate)
    {
        DateTime.TryParseExact(pDate, MobilityModule.cDateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime lDate);
        return lDate.ToString("HH:mm");
    }
}
