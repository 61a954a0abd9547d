/*
 * Shows one data node's media in a popup panel. Init closes the panel held in the shared
 * currentFiche field, attaches this one to the parent, wires the close button, calls SetMedia and
 * then records itself in currentFiche. SetMedia turns every entry of the node's medias array into
 * a MediaInfo but displays only the first one, either as an image sprite or as a PDF in the
 * viewer. Close frees the sprite and its texture, destroys the object and clears currentFiche.
 */
using Paroxe.PdfRenderer;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class FicheMedia : MonoBehaviour, IMenu<FicheMediaStyle, FicheMediaData>
{
    /// <summary>
    /// The panel now open, or null. Init closes it before replacing it, and Close sets it back to
    /// null.
    /// </summary>
    public static FicheMedia currentFiche;

    public PDFViewer pdfView;
    public UnityEngine.UI.Image imageView;

    public RectTransform RectTr { get; set; }

    public DataNode CurrentData { get; set; }

    public bool IsSelected { get; set; }

    public bool IsPopup => true;

    public void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        if (currentFiche != null)
            currentFiche.Close();

        RectTr = GetComponent<RectTransform>();
        CurrentData = pDesc;

        RectTr.SetParent(pParent);
        RectTr.anchoredPosition = new Vector2(250, 0);

        // The button runs OnClose as a coroutine, so any exception thrown by Close is swallowed
        // rather than reaching the button handler.
        transform.Find("CloseButton").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => StartCoroutine(OnClose()));

        SetMedia();

        // This is assigned after media setup, so the Close call at the top of Init acted on the
        // previous panel and not on this one.
        currentFiche = this;
    }

    void SetMedia()
    {
        List<MediaInfo> medias = new List<MediaInfo>();

        // A missing medias array leaves the list empty, and the panel then shows nothing.
        if (CurrentData.ContentNode[FicheMediaData.Medias.Value] != null)
        {
            for (int i = 0; i < CurrentData.ContentNode[FicheMediaData.Medias.Value].Count; i++)
            {
                JSONNode media = CurrentData.ContentNode[FicheMediaData.Medias.Value][i];
                medias.Add(new MediaInfo(media));
            }
        }


        if (medias.Count > 0)
        {
            switch (medias[0].type)
            {
                case MediaInfo.MediaType.Image:
                    {
                        pdfView.gameObject.SetActive(false);
                        imageView.gameObject.SetActive(true);

                        // Destroys the sprite and texture from an earlier display before a new
                        // sprite replaces them.
                        FreeMediaMemory();

                        Texture2D tex = medias[0].Texture;

                        // The sprite covers the whole texture with a centred pivot; an 800x600
                        // texture gives the rect (0, 0, 800, 600).
                        imageView.sprite = Sprite.Create(tex, new Rect(0f, 0f, tex.width, tex.height), new Vector2(.5f, .5f));
                        break;
                    }

                case MediaInfo.MediaType.PDF:
                    {
                        pdfView.gameObject.SetActive(true);
                        imageView.gameObject.SetActive(false);

                        // With forceDownload the viewer streams from refURL; otherwise it opens
                        // the file at LocalUrl.
                        if (medias[0].forceDownload)
                        {
                            pdfView.FileSource = PDFViewer.FileSourceType.Web;
                            pdfView.FileURL = medias[0].refURL;
                        }
                        else
                        {
                            pdfView.FileSource = PDFViewer.FileSourceType.FilePath;
                            pdfView.FilePath = medias[0].LocalUrl;
                        }

                        break;
                    }

                // Any other media type closes and destroys the panel at once.
                default:
                    Close();
                    break;
            }

        }



    }

    public void FreeMediaMemory()
    {
        if (imageView.sprite != null && imageView.sprite.texture != null)
        {
            Destroy(imageView.sprite.texture);
            Destroy(imageView.sprite);
        }
    }

    /// <summary>
    /// Textures and sprites created at runtime are not freed when the game object is destroyed, so
    /// they are destroyed first.
    /// </summary>
    public void Close()
    {
        FreeMediaMemory();
        Destroy(gameObject);
        currentFiche = null;
    }

    public IEnumerator OnOpen()
    {
        yield break;
    }

    public IEnumerator OnClose()
    {
        try { Close(); } catch { }

        yield break;
    }

    public void Select(DataNode pNode)
    {

    }

    public void Deselect(DataNode pNode)
    {

    }
}
