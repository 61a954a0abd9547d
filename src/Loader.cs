/*
 * Lowers the object's z angle by angle degrees each time more than tempo seconds have passed, so
 * 45 degrees every 0.5 s makes a full turn in about four seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class Loader : MonoBehaviour
{
    public float tempo = 0.5f;
    public float angle = 45;

    float lastTurnTime;

    void Update()
    {
        if(Time.time - lastTurnTime > tempo)
        {
            lastTurnTime = Time.time;
            var e = transform.localEulerAngles;
            e.z -= angle;
            transform.localEulerAngles = e;
        }
    }
}
