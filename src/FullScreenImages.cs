/*
 * Shows a fiche's images as full-screen pages. CreateFullScreenImages places the prefab under the
 * main canvas and wires Close. SetItems then fills one page per media and jumps to the requested
 * page. Loaded textures are kept so that Clear can destroy them along with the page objects when
 * the view closes or is refilled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Les images d'une fiche en plein écran, ouvertes d'un toucher sur sa visionneuse (AlbMediaViewer) :
// une page par image, ouverte sur l'image touchée ; "Close" la referme.
public class FullScreenImages : MonoBehaviour
{
    List<Texture> mTextures = new List<Texture>();

    #region Création
    public static FullScreenImages CreateFullScreenImages()
    {
        FullScreenImages lView = Instantiate(Resources.Load<GameObject>("FullScreenImages")).GetComponent<FullScreenImages>();
        RectTransform lRect = lView.GetComponent<RectTransform>();
        lRect.SetParent(BaseApplication.GetInstance().MainCanvas.transform);
        lRect.offsetMin = lRect.offsetMax = Vector2.zero;
        lRect.localScale = Vector3.one;
        lView.transform.Find("Close").GetComponent<Button>().onClick.AddListener(lView.Close);
        return lView;
    }
    #endregion

    #region Images
    public IEnumerator SetItems(List<MediaInfo> pMedias, int pIndex)
    {
        Clear();
        ScrollWithSwipe lScroll = GetComponentInChildren<ScrollWithSwipe>();
        // Every media gets a RawImage, so a missing file leaves an empty page and page numbers
        // still match pIndex.
        lScroll.PagesCount = pMedias.Count;
        for (int i = 0; i < pMedias.Count; i++)
        {
            RawImage lImage = new GameObject("Image" + i).AddComponent<RawImage>();
            lImage.rectTransform.SetParent(lScroll.content, false);
            string lPath = pMedias[i].LocalUrl;
            if (System.IO.File.Exists(lPath))
            {
                // Each load is awaited before the next one, so images arrive one at a time.
                yield return TexturesUtils.TextureFromFile_Coroutine(lPath, lImage);
                mTextures.Add(lImage.texture);
                lImage.LimitRectTr(lScroll.viewport);
            }
        }
        lScroll.GoToPage(pIndex);
    }

    void Close()
    {
        Clear();
        gameObject.SetActive(false);
    }

    // Libère les images de la dernière ouverture
    void Clear()
    {
        ScrollWithSwipe lScroll = GetComponentInChildren<ScrollWithSwipe>();
        for (int i = lScroll.content.childCount - 1; i >= 0; i--)
        {
            // The loaded textures are destroyed separately below; destroying the objects does that
            // for neither.
            Destroy(lScroll.content.GetChild(i).gameObject);
        }
        foreach (Texture lTexture in mTextures)
        {
            Destroy(lTexture);
        }
        mTextures.Clear();
    }
    #endregion
}
