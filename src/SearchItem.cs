/*
 * Shows one search result row. Init parents it, writes the node's name, tints the pin square from
 * the node's main style, clears the old thumbnail and starts SetImage. SetImage takes the first
 * non-video entry from the node's Images list, or failing that from its Medias URLs. If a local
 * thumbnail file exists, it loads the file and fades it in over 0.3 s; otherwise it shows a style
 * icon and background colour. OnClose destroys the row, and Select and Deselect do nothing.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SearchItem : SearchItemBase, IMenu<SearchItemStyle,SearchItemData>
{
    public DataNode CurrentData { get; set; }

    public bool IsSelected
    {
        get; set;
    }

    public bool IsPopup
    {
        get
        {
            return false;
        }
    }

    public RectTransform RectTr { get; set; }

    public Image pinSquare;

    private Style currentStyle;

    public void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        RectTr = GetComponent<RectTransform>();
        CurrentData = pDesc;
        RectTr.SetParent(pParent);
        RawImage lImg = RectTr.Find("MediaMask/Image").GetComponent<RawImage>();
        // Clearing the texture stops a previous thumbnail from showing while the new one loads.
        lImg.texture = null;

        pinSquare.color = pDesc.Behaviour.MainStyle.GetColor(DptFicheListItemStyle.Color);

        RectTr.SetParent(pParent);
        transform.Find("Text").GetComponent<Text>().text = CurrentData.Name;
        StartCoroutine(SetImage(pStyle, pDesc));
    }

    private IEnumerator SetImage(Style pStyle, DataNode pDesc)
    {
        SimpleJSON.JSONNode lImageURL = null;

        // Images are searched first; Medias are checked only when Images held no non-video entry.
        if (CurrentData.ContentNode[SearchItemData.Images.Value] != null)
        {
            for (int i = 0; i < CurrentData.ContentNode[SearchItemData.Images.Value].Count; i++)
            {
                SimpleJSON.JSONNode lCur = CurrentData.ContentNode[SearchItemData.Images.Value][i];
                if (!MediaManager.GetInstance().IsVideo(lCur))
                {
                    lImageURL = lCur;
                    break;
                }
            }
        }

        if (lImageURL == null && CurrentData.ContentNode[SearchItemData.Medias.Value] != null)
        {
            for (int i = 0; i < CurrentData.ContentNode[SearchItemData.Medias.Value].Count; i++)
            {
                // Medias entries are objects, so the URL is read from their Medias_URL key.
                SimpleJSON.JSONNode lCur = CurrentData.ContentNode[SearchItemData.Medias.Value][i][SearchItemData.Medias_URL.Value];
                if (!MediaManager.GetInstance().IsVideo(lCur))
                {
                    lImageURL = lCur;
                    break;
                }
            }
        }

        RawImage lImg = RectTr.Find("MediaMask/Image").GetComponent<RawImage>();

        string lPath = MediaManager.GetInstance().GetThumbnailPath(lImageURL);
        // Both a chosen URL and an existing thumbnail file are needed for the fade-in path.
        if (lImageURL != null && File.Exists(lPath))
        {
            // The image starts fully transparent so the loaded texture stays hidden until the fade
            // begins.
            lImg.color = new Color(1, 1, 1, 0);
            yield return TexturesUtils.TextureFromFile_Coroutine(lPath, lImg);
            // Fitted after loading, when the texture's size is known.
            Utils.FitRectTr(RectTr.Find("MediaMask/Image").GetComponent<RawImage>(), RectTr.Find("MediaMask").GetComponent<RectTransform>());

            float lStartTime = Time.time;
            float lTime = 0.0f;

            Color lStartColor = lImg.color;

            WaitForEndOfFrame lWait = new WaitForEndOfFrame();
            while (lTime < 1)
            {
                // lTime goes from 0 to 1 over 0.3 s: at 0.15 s the alpha is 0.5. Color.Lerp clamps
                // t, so the last frame ends fully white.
                lTime = (Time.time - lStartTime) / 0.3f;
                lImg.color = Color.Lerp(lStartColor, Color.white, lTime);
                yield return lWait;
            }
        }
        else
        {
            RectTr.Find("MediaMask/Image").GetComponent<RawImage>().texture = pStyle.GetTexture2D(DptMenuListItemStyle.icon, FilterMode.Trilinear, TextureWrapMode.Clamp);
            RectTr.Find("PinSquare").GetComponent<Image>().color = pStyle.GetColor(DptMenuListItemStyle.bgColor);
            // Items whose template is named "DptFirstFicheItem" get that style's icon and
            // background colour instead.
            if (pDesc.Behaviour.MenuItemTemplate.ToString() == "DptFirstFicheItem")
            {
                RectTr.Find("MediaMask/Image").GetComponent<RawImage>().texture = pStyle.GetSprite(DptFirstFicheItemStyle.icon).texture;
                RectTr.Find("PinSquare").GetComponent<Image>().color = pStyle.GetColor(DptFirstFicheItemStyle.bgColor);
            }
            
            Utils.FitRectTr(RectTr.Find("MediaMask/Image").GetComponent<RawImage>(), RectTr.Find("MediaMask").GetComponent<RectTransform>());
        }
    }

    public IEnumerator OnOpen()
    {
        yield break;
    }

    public IEnumerator OnClose()
    {
        try
        {
            // Destroy takes effect at the end of the frame, not immediately.
            GameObject.Destroy(gameObject);
        }
        catch (Exception e)
        {
        }

        yield break;
    }

    public void Select(DataNode pNode)
    {
    }

    public void Deselect(DataNode pNode)
    {
    }
}
