/*
 * Extends POIModule by regrouping, each frame after updates, shown points that fall close together
 * on screen. Groups form greedily: the first remaining point collects every remaining point within
 * 40 pixels of it. A lone point keeps its own marker, while a larger group hides its markers
 * behind a pooled cluster marker at their mean position. Pooled clusters left unused that frame
 * are deactivated.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

// Les points d'intérêt regroupés : les points montrés trop proches à l'écran laissent la place à un repère de
// groupe, que l'on touche pour s'en approcher (ClusterClick)
public class POIClusterModule : POIModule
{
    /// <summary>
    /// Screen distance in pixels, measured from the group's first point rather than between every
    /// pair.
    /// </summary>
    const float cClusterDistance = 40f;

    List<GameObject> mClusters = new List<GameObject>();

    void LateUpdate()
    {
        Camera lCamera = BaseApplication.GetInstance().CameraMgr.GetCamera();
        // Points behind the camera have negative z and are left out; their markers keep whatever
        // state they had before.
        List<DataNode> lLeft = mShown.Where(n => lCamera.WorldToScreenPoint(n.MapObject.WorldCoordinates).z > 0).ToList();
        int lCount = 0;
        while (lLeft.Count > 0)
        {
            Vector3 lScreen = lCamera.WorldToScreenPoint(lLeft[0].MapObject.WorldCoordinates);
            List<DataNode> lGroup = lLeft.FindAll(n => Vector2.Distance(lCamera.WorldToScreenPoint(n.MapObject.WorldCoordinates), lScreen) < cClusterDistance);
            lLeft.RemoveAll(lGroup.Contains);
            // With three points within 40 pixels, all three markers are hidden and one cluster is
            // shown; a single point stays visible.
            lGroup.ForEach(n => mAllPoints[n].SetActive(lGroup.Count == 1));
            if (lGroup.Count > 1)
            {
                GameObject lCluster = GetCluster(lCount++, lGroup[0]);
                ClusterClick lClick = lCluster.GetComponent<ClusterClick>();
                lClick.points = lGroup.Select(n => n.MapObject.WorldCoordinates).ToList();
                lCluster.transform.position = lClick.points.Aggregate(Vector3.zero, (a, b) => a + b) / lGroup.Count;
            }
        }
        for (int i = lCount; i < mClusters.Count; i++)
        {
            mClusters[i].SetActive(false);
        }
    }

    // Un repère de groupe, fait comme celui d'un point
    GameObject GetCluster(int pIndex, DataNode pModel)
    {
        // The pool grows by one only when the index reaches its end; LateUpdate asks for indexes
        // 0, 1, 2 in order, so no gap appears.
        if (pIndex == mClusters.Count)
        {
            GameObject lCluster = Instantiate(mAllPoints[pModel], transform);
            lCluster.name = "Cluster";
            // Cleared so the copy does not stand for the point it was cloned from.
            lCluster.GetComponent<PritetroSelectable>().mapObj = null;
            lCluster.AddComponent<ClusterClick>();
            mClusters.Add(lCluster);
        }
        mClusters[pIndex].SetActive(true);
        return mClusters[pIndex];
    }
}
