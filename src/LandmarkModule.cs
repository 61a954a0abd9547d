/*
 * Places city names in the 3D scene. Setup reads each configured department's landmark file and
 * creates one empty GameObject per entry, named after it, set on the terrain and parented under
 * this module.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SimpleJSON;
using UnityEngine;

// Les noms des villes sur la carte, des fichiers "<id>_landmarks_infos.json" des départements de la configuration
// (dpt_landmarks) : un tableau de { "name", "x", "y" } en Lambert-93
public class LandmarkModule : MonoBehaviour, IModule
{
    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        BaseApplication lApp = BaseApplication.GetInstance();
        foreach (string lId in Config.Modules.GetDptLandmarks())
        {
            string lPath = MediaManager.GetInstance().GetFile(lId + "_landmarks_infos.json");
            // A department without a file is logged and skipped, and the loop goes on to the next
            // one.
            if (!File.Exists(lPath))
            {
                Debug.LogWarning("Pas de noms de villes pour " + lId);
                continue;
            }
            JSONNode lLandmarks = JSON.Parse(File.ReadAllText(lPath));
            for (int i = 0; i < lLandmarks.Count; i++)
            {
                GameObject lLandmark = new GameObject(lLandmarks[i]["name"]);
                lLandmark.transform.SetParent(transform);
                // x and y are Lambert-93 values passed straight into GPSCoords, as GPSToWorld also
                // receives them in MobilityModule.Path.
                Vector3 lPosition = lApp.CoordSystem.GPSToWorld(new GPSCoords(lLandmarks[i]["x"].AsFloat, lLandmarks[i]["y"].AsFloat));
                lLandmark.transform.position = lApp.WorldMng.VerticalProjectPositionsOnTerrain(new[] { lPosition })[0];
                Debug.Log("Nom de ville : " + lLandmark.name + " " + lLandmark.transform.position);
            }
            // Yields one frame per file to spread the loading.
            yield return null;
        }
    }

    public void Activate() { }
    public void Deactivate() { }

    public bool SetMode(int pMode)
    {
        return false;
    }

    public void UpdateModule() { }
    public void UpdateLanguage() { }
}
