using System.Linq;
using UnityEngine;

// Terrain posé à la main dans la scène (un modèle 3D) : ses colliders donnent le sol
public class ManualWorld : WorldManager_Test
{
    /// <summary>
    /// Start height of the downward ray. Ground above this height is not found.
    /// </summary>
    const float cSky = 100000;

    protected override float GroundHeight(Vector3 pPosition)
    {
        // Gives 0 when only map objects, or nothing at all, lie below the point.
        return RaycastOnTerrain(new Ray(new Vector3(pPosition.x, cSky, pPosition.z), Vector3.down), out Vector3 lPoint, out GameObject _) ? lPoint.y : 0;
    }

    // Le plus proche des colliders touchés qui ne sont pas un objet de la carte
    public override bool RaycastOnTerrain(Ray pRay, out Vector3 pPoint, out GameObject pHit)
    {
        // RaycastAll returns hits in no set order, hence the sort by distance.
        foreach (RaycastHit lHit in Physics.RaycastAll(pRay).OrderBy(h => h.distance))
        {
            if (lHit.collider.GetComponentInParent<PritetroSelectable>() == null)
            {
                pPoint = lHit.point;
                pHit = lHit.collider.gameObject;
                return true;
            }
        }
        pPoint = Vector3.zero;
        pHit = null;
        return false;
    }
}
