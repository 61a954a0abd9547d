using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// La mini-carte (prefab "Minimap" dans les modules du menu) : le fond de carte de Config.Modules.MiniMap, son
// emprise Lambert-93 (xmin, xmax, ymin, ymax) et la place de la borne dessus ("Position")
public class MinimapModule : MonoBehaviour, IModule
{
    GameObject mMinimap;

    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        if (string.IsNullOrEmpty(Config.Modules.MiniMap.Image))
        {
            yield break;
        }

        mMinimap = Instantiate(Resources.Load<GameObject>("Minimap"), BaseApplication.GetInstance().MenuMgr.ModulesPart);
        mMinimap.GetComponent<Image>().sprite = MediaManager.GetInstance().GetSprite(Config.Modules.MiniMap.Image);
        if (!string.IsNullOrEmpty(Config.Modules.MiniMap.BlocPosition))
        {
            ((RectTransform)mMinimap.transform).anchoredPosition = Utils.Str2Vec3(Config.Modules.MiniMap.BlocPosition);
        }

        // La borne à sa place relative dans l'emprise de la carte
        TerrainBoundaries lBounds = Config.Modules.MiniMap.Boundaries;
        GPSCoords lKiosk = Config.Other.TabCoord;
        Vector2 lPlace = new Vector2(Mathf.InverseLerp(lBounds.xmin, lBounds.xmax, lKiosk.longitude), Mathf.InverseLerp(lBounds.ymin, lBounds.ymax, lKiosk.latitude));
        RectTransform lPosition = (RectTransform)mMinimap.transform.Find("Position");
        lPosition.anchorMin = lPlace;
        lPosition.anchorMax = lPlace;
        lPosition.anchoredPosition = Vector2.zero;
    }

    public void UpdateModule()
    {
    }

    public void UpdateLanguage()
    {
    }

    public void Activate()
    {
        gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public bool SetMode(int pMode)
    {
        return true;
    }
}
