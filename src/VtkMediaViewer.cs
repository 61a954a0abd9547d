/*
 * Builds a swipeable gallery, one page per media entry, with credits under each image. Init sets
 * the page count and starts SettingImages on the shared CoroutineObject rather than on this
 * component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VtkMediaViewer : MonoBehaviour
{
    RectTransform Content;

    public void Init(List<MediaInfo> medias)
    {
        Content = (RectTransform)transform.Find("Scroll View/Viewport/Content");        
        GetComponentInChildren<ScrollWithSwipe>().PagesCount = medias.Count;
        CoroutineObject.GetInstance().StartCoroutine(SettingImages(medias));
    }

    IEnumerator SettingImages(List<MediaInfo> medias)
    {
        GameObject Source = Resources.Load<GameObject>("VtkMediaViewerItem");
        List<RectTransform> lItems = new List<RectTransform>();

        // All pages are created first, so the layout has every page before the slower loads begin.
        for (int i = 0; i < medias.Count; i++)
        {
            RectTransform lItem = Instantiate(Source).GetComponent<RectTransform>();
            lItem.SetParent(Content);
            lItems.Add(lItem);
        }

        for(int i = 0; i<lItems.Count; i++)
        {
            RawImage lBlured = lItems[i].Find("BluredImage").GetComponent<RawImage>();
            RawImage lRawImage = lItems[i].Find("RawImage").GetComponent<RawImage>();
            lItems[i].Find("Credits").GetComponent<Text>().text = medias[i].credits;
            string lLocalUrl = medias[i].LocalUrl;
            if (System.IO.File.Exists(lLocalUrl))
            {
                // Files load one after another. The sharp image reuses the blurred image's
                // texture: the blurred copy fills the page and the sharp one fits inside it. A
                // missing file leaves the page with credits but no image or fade.
                yield return TexturesUtils.TextureFromFile_Coroutine(lLocalUrl, lBlured);
                lRawImage.texture = lBlured.texture;
                lBlured.FitRectTr(lItems[i]);
                lRawImage.LimitRectTr(lItems[i]);
                yield return null;

                UIAnim_Group lGroup = new UIAnim_Group();
                lGroup.AddAnimation(new UIAnim_ChangeAlphaGroup(0.1f, lItems[i], 1));
                // After one frame, the page fades in over 0.1 s. The fade is started separately,
                // so the next load does not wait for it.
                CoroutineObject.GetInstance().StartCoroutine(lGroup.DoAnimation());
            }
        }
    }
}
