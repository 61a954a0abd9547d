/*
 * Shows a list of photos and videos one at a time inside this object. SetItems rebuilds one
 * full-size child per media and keeps only the first active. It also wires the object's button to
 * ShowNext, which cycles through the children using mItems and mCurrent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Visionneuse des photos et vidéos d'une fiche : un média à la fois, un toucher passe au suivant.
public class ImageViewer : MonoBehaviour
{
    #region Attributs
    private readonly List<GameObject> mItems = new List<GameObject>();
    private int mCurrent;
    #endregion

    #region Medias
    public void SetItems(List<MediaInfo> pMedias, Style pStyle)
    {
        // Children from a previous call are destroyed first so repeated calls don't pile up media.
        for (int i = 0; i < mItems.Count; i++)
        {
            Destroy(mItems[i]);
        }
        mItems.Clear();

        for (int i = 0; i < pMedias.Count; i++)
        {
            GameObject lItem = new GameObject("Media" + i);
            RectTransform lRT = lItem.AddComponent<RectTransform>();
            lRT.SetParent(transform, false);
            // Anchors at 0 and 1 with zero offsets make the child fill this RectTransform at any
            // size.
            lRT.anchorMin = Vector2.zero;
            lRT.anchorMax = Vector2.one;
            lRT.offsetMin = lRT.offsetMax = Vector2.zero;
            if (pMedias[i].type == MediaInfo.MediaType.Video)
            {
                UIVideoPlayer lPlayer = lItem.AddComponent<UIVideoPlayer>();
                lPlayer.Init(true);
                lPlayer.SetVideo(pMedias[i].refURL);
            }
            else
            {
                Image lImage = lItem.AddComponent<Image>();
                lImage.sprite = MediaManager.GetInstance().GetSprite(pMedias[i].refURL, FilterMode.Trilinear, TextureWrapMode.Clamp);
                lImage.preserveAspect = true;
            }
            lItem.SetActive(i == 0);
            mItems.Add(lItem);
        }

        mCurrent = 0;
        if (!TryGetComponent(out Button lButton))
        {
            lButton = gameObject.AddComponent<Button>();
        }
        // Clearing the listeners first keeps a single ShowNext per click, however often SetItems
        // runs.
        lButton.onClick.RemoveAllListeners();
        lButton.onClick.AddListener(ShowNext);
    }

    private void ShowNext()
    {
        if (mItems.Count == 0)
        {
            return;
        }
        mItems[mCurrent].SetActive(false);
        // Wraps around: with 3 items and mCurrent 2, (2 + 1) % 3 gives 0, the first item again.
        mCurrent = (mCurrent + 1) % mItems.Count;
        mItems[mCurrent].SetActive(true);
    }
    #endregion
}
