/*
 * Places the 3D model named by each point's world style at that point's world position, parented
 * under this module and scaled by the coordinate system. All the work happens once in Setup; the
 * other IModule members do nothing, and SetMode returns false for every mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Les modèles 3D de la carte : un point dont le style du monde donne un modèle le voit posé à sa place
public class Object3DModule : MonoBehaviour, IModule
{
    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        // A null list is treated as empty.
        foreach (DataNode lNode in pNode ?? new List<DataNode>())
        {
            Style lStyle = lNode.Behaviour?.WorldStyle;
            // Only Point map objects whose style has a non-empty model entry are handled; all
            // other nodes are skipped.
            if (lNode.MapObject is Point && lStyle != null && lStyle.InfoExistAndNotNullOrEmpty(Object3DStyle.model))
            {
                GameObject lModel = lStyle.Get3DObject(Object3DStyle.model);
                if (lModel != null)
                {
                    lModel.transform.SetParent(transform);
                    lModel.transform.position = lNode.MapObject.WorldCoordinates;
                    // Multiplies rather than sets, so the model's own scale is kept.
                    lModel.transform.localScale *= BaseApplication.GetInstance().CoordSystem.Scale;
                }
            }
        }
        yield break;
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
