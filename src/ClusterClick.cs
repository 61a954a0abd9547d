using System.Collections.Generic;
using UnityEngine;

// Sur le repère d'un regroupement de points : le toucher rapproche la caméra pour les séparer
public class ClusterClick : MonoBehaviour
{
    public List<Vector3> points = new List<Vector3>();

    public void OnSelection()
    {
        CameraManager lCamera = BaseApplication.GetInstance().CameraMgr;
        lCamera.GoTo(lCamera.CenteringCoordsOn(points));
    }
}
