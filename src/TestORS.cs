/*
 * On start, requests a driving-car distance isochrone around a fixed longitude/latitude point,
 * with iso.json as its file path.
 */
using System.Collections;
using System.Collections.Generic;
using ORS;
using UnityEngine;

public class TestORS : MonoBehaviour
{
    // Start is called before the first frame update
    IEnumerator Start()
    {
        var P1 = new Vector2(3.090063f, 45.773853f);
        var P2 = new Vector2(2.295178f, 48.857956f); // Tour Eiffel
        var P3 = new Vector2(3.105265f, 45.732815f);

        var direction = new Direction("tmp.json");

        // Thresholds run from 120 km down to 5 km, the reverse of the ascending lists in
        // IsochroneModule.
        Isochrone Iso = new Isochrone("iso.json", TransportProfile.DrivingCar, new List<Vector2>() {P1}, new List<int>() {120000, 90000, 50000, 25000, 10000, 5000}, IsochroneRangeType.Distance);
        yield return Iso.GetIsochrones();
    }
}
