/*
 * Places the you-are-here marker at the kiosk's configured coordinates, converted to world space
 * and dropped onto the terrain. After that, it turns the marker each frame to match the camera's
 * horizontal direction. Setup must run first, because it sets the camera.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Le repère "Vous êtes ici" : la position de la borne (Config.Other.TabCoord), tourné vers la caméra
public class YouAreHerePOI : MonoBehaviour, IModule
{
    public Camera cam;

    public Vector3 WorldCoordinates { get; private set; }

    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        BaseApplication lApp = BaseApplication.GetInstance();
        WorldCoordinates = lApp.WorldMng.VerticalProjectPositionsOnTerrain(new[] { lApp.CoordSystem.GPSToWorld(Config.Other.TabCoord) })[0];
        transform.position = WorldCoordinates;
        cam = lApp.CameraMgr.GetCamera();
        yield break;
    }

    void Update()
    {
        if (cam != null)
        {
            // Zeroing the camera's vertical component keeps the marker upright and turns it only
            // around the vertical axis.
            transform.rotation = Quaternion.LookRotation(new Vector3(cam.transform.forward.x, 0, cam.transform.forward.z));
        }
    }

    public void Activate() { }
    public void Deactivate() { }

    public bool SetMode(int pMode)
    {
        // Returns false for every mode, whatever is passed.
        return false;
    }

    public void UpdateModule() { }
    public void UpdateLanguage() { }
}
