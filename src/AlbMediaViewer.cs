/*
 * Shows a swipeable row of images built from a list of MediaInfo, and opens them full screen when
 * clicked. Init starts SettingImages on the shared CoroutineObject. SettingImages first creates
 * one item per media, then loads each local file in turn into that item's blurred and normal
 * images, with credits text. Loaded textures are kept so OnClose can stop the loading and destroy
 * them. The full-screen view is created on the first click and reused, opening at the swipe's
 * current page.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AlbMediaViewer : MonoBehaviour
{
    RectTransform Content;
    List<MediaInfo> _medias;
    FullScreenImages fullscreen;

    List<Texture> _loadedTextures = new List<Texture>();
    Coroutine _settingImages;

    public void Init(List<MediaInfo> medias)
    {
        _medias = medias;
        Content = (RectTransform)transform.Find("Scroll View/Viewport/Content");
        GetComponentInChildren<ScrollWithSwipe>().PagesCount = medias.Count;
        // Runs on CoroutineObject rather than on this component, so the handle is kept in
        // _settingImages for OnClose to stop.
        _settingImages = CoroutineObject.GetInstance().StartCoroutine(SettingImages(medias));
        GetComponent<UnityEngine.UI.Button>().onClick.AddListener(OnImageClicked);
    }

    void OnImageClicked()
    {
        if (fullscreen == null)
        {
            fullscreen = FullScreenImages.CreateFullScreenImages();
        }
        fullscreen.gameObject.SetActive(true);
        CoroutineObject.GetInstance().StartCoroutine(fullscreen.SetItems(_medias, GetComponentInChildren<ScrollWithSwipe>().Index));
    }

    IEnumerator SettingImages(List<MediaInfo> medias)
    {
        GameObject MediaViewerItem = Resources.Load<GameObject>("AlbMediaViewerItem");

        List<RectTransform> lItems = new List<RectTransform>();

        // Every item is created up front, before any file loads, so all pages exist even while
        // loading spans several frames.
        for (int i = 0; i < medias.Count; ++i)
        {
            RectTransform rectTransform = Instantiate(MediaViewerItem).GetComponent<RectTransform>();
            rectTransform.SetParent(Content, false);
            lItems.Add(rectTransform);
        }

        for (int i = 0; i < lItems.Count; i++)
        {
            RectTransform item = lItems[i];
            RawImage blured = null;
            RawImage normal = null;
            Text credits = null;

            bool haveBlured = false;
            bool haveNormal = false;
            bool haveCredits = false;
            
            if (item != null)
            {
                var blur = item.Find("BluredImage");
                if (blur != null)
                {
                    blured = blur.GetComponent<RawImage>();
                    haveBlured = blured != null;
                }
                    

                var norm = item.Find("RawImage");
                if (norm != null)
                {
                    normal = norm.GetComponent<RawImage>();
                    haveNormal = normal != null;
                }
                    

                var cred = item.Find("Credits");
                if (cred != null)
                {
                    credits = cred.GetComponent<Text>();
                    haveCredits = credits != null;
                }
                    
            }

            if(haveCredits)
            {
                credits.text = medias[i].credits;
            }

            string realPath = medias[i].LocalUrl;

            // An item whose file is missing, or which lacks either image child, keeps only its
            // credits text and gets no fade-in.
            if (System.IO.File.Exists(realPath) && haveBlured && haveNormal)
            {
                yield return TexturesUtils.TextureFromFile_Coroutine(realPath, blured);

                // Both images share the one loaded texture, which is recorded once for later
                // destruction.
                normal.texture = blured.texture;

                _loadedTextures.Add(blured.texture);

                Utils.FitRectTr(blured, item);
                Utils.LimitRectTr(normal, item);

                yield return null; // needed for computation of sizes

                UIAnim_Group group = new UIAnim_Group();
                // Starts an alpha animation on the item through the shared coroutine runner
                // without waiting for it, so the next item begins loading at once.
                group.AddAnimation(new UIAnim_ChangeAlphaGroup(0.1f, item, 1));
                CoroutineObject.GetInstance().StartCoroutine(group.DoAnimation());
            }
            blured = null;
            normal = null;
        }
    }

    public void OnClose()
    {
        if (_settingImages != null)
            CoroutineObject.GetInstance().StopCoroutine(_settingImages);
        // Textures loaded at runtime are not released along with the UI, so each one is destroyed
        // explicitly here.
        foreach (Texture lTexture in _loadedTextures)
        {
            Destroy(lTexture);
        }
    }
    
}
