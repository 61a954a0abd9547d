/*
 * A full-screen slideshow of PDF pages. Init attaches it to "FullMenu", places it off-screen by
 * side index and starts InitPages. InitPages reads the "medias" entries, renders each page of
 * every PDF media to a texture fitted to a 1080-unit height, then adds one RawImage per texture
 * under "Viewport/Content". It passes the page count to the swipe scroller and the pagination
 * chips. Media that are not PDFs produce no pages. OnOpen slides the slideshow to the origin, and
 * OnClose slides it out and destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Paroxe.PdfRenderer;

#region Styles

public class AlbFullDiapoStyle : InfosEnum
{
    /// <summary>
    /// PageChip and PageChip_Color give the sprite and colour of the pagination chips set up at the
    /// end of InitPages.
    /// </summary>
    public static AlbFullDiapoStyle PageChip = new AlbFullDiapoStyle("AlbFullDiapo_pageChip", InfosType.Image, "Puce utilisée pour la pagination");


    public static AlbFullDiapoStyle PageChip_Color = new AlbFullDiapoStyle("AlbFullDiapo_pageChip_color", InfosType.Color, "Couleur de la puce");


    public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    public override string GetRefClassName() { return "AlbFullDiapo"; }
    public override MenuType GetMenuType() { return MenuType.Main; }

    public AlbFullDiapoStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Brirelio) { }
}

#endregion

#region Datas

public class AlbFullDiapoData : InfosEnum
{
    public static AlbFullDiapoData image = new AlbFullDiapoData("medias", InfosType.NodeArray, "Tableau des medias");

    public override EnumerationType GetEnumType() { return EnumerationType.Data; }
    public override string GetRefClassName() { return "AlbFullDiapo"; }
    public override MenuType GetMenuType() { return MenuType.Main; }

    public AlbFullDiapoData(string name, InfosType type, string desc) : base(name, type, desc, Template.Brirelio) { }
}

#endregion

public class AlbFullDiapo : MonoBehaviour, IMenu<AlbFullDiapoStyle, AlbFullDiapoData>
{

    Style currentStyle;

    /// <summary>
    /// Holds one texture per rendered PDF page, in render order. Their count is the number of pages
    /// shown and swiped.
    /// </summary>
    List<Texture2D> rawImages = new List<Texture2D>();

    #region IMenu implementation

    public RectTransform RectTr { get; set; }
    public DataNode CurrentData { get; set; }
    public bool IsSelected { get; set; }


    public bool IsPopup { get { return false; } }


    public void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        RectTr = GetComponent<RectTransform>();
        CurrentData = pDesc;
        pParent = BaseApplication.GetInstance().MainCanvas.transform.Find("FullMenu");
        RectTr.SetParent(pParent);

        currentStyle = pStyle;

        // InitPages runs as a coroutine and yields after each rendered page, so large documents
        // load over several frames.
        StartCoroutine(InitPages());

        Vector2 pos = new Vector2(0, 0);
        // Side 0 gives +1920, side 1 gives -1920, and anything else 0. The sign flips when the
        // current URL is not "/home", so side 0 opened from another page starts at -1920.
        int sideIndex = BrirelioMenuManager.GetSideIndex(CurrentData);
        switch(sideIndex)
        {
            case 0:
                pos = new Vector2(1920, 0);
                break;
            case 1:
                pos = new Vector2(-1920, 0);
                break;
            default:
                pos = new Vector2(0, 0);
                break;
        }
        if (BaseApplication.GetInstance().MenuMgr.CurrentUrl != "/home")
        {
            pos.x = -pos.x;
        }
        
        // Giving both offsets the same value shifts the whole rect without changing its size.
        RectTr.offsetMax = RectTr.offsetMin = pos;
        RectTr.localScale = Vector3.one;
        GetComponent<Image>().sprite = pStyle.GetSprite(AlbFullImageStyle.image);
    }
    
    private IEnumerator InitPages()
    {
        List<MediaInfo> lMedias = new List<MediaInfo>();
        // With no media array, no pages are rendered and the scroller and pagination receive a
        // count of 0.
        if (CurrentData.ContentNode[AlbFicheRandoData.Medias.Value] != null)
        {
            for (int c = 0; c < CurrentData.ContentNode[AlbFicheRandoData.Medias.Value].Count; c++)
            {
                MediaInfo lNewMedia = new MediaInfo(
                    CurrentData.ContentNode[AlbFicheRandoData.Medias.Value][c]);
                lMedias.Add(lNewMedia);
            }
        }

        for (var i = 0; i < lMedias.Count; i++)
        {
            if (lMedias[i].type == MediaInfo.MediaType.PDF)
            {
                PDFDocument pdf = new PDFDocument(lMedias[i].LocalUrl);

                for (int j = 0; j < pdf.GetPageCount(); j++)
                {
                    PDFPage currPdfPage = pdf.GetPage(j);
                    Vector2 size = currPdfPage.GetPageSize();
                    // A portrait page of 595x842 gets width floor(1080*595/842) = 763 and renders
                    // at 763x1080, with padding (1920-763)/2 = 578 on each side (integer
                    // division).
                    if (size.x < size.y)
                    {
                        int width = Mathf.FloorToInt(1080 * size.x / size.y);
                        rawImages.Add(pdf.Renderer.RenderPageToTexture(currPdfPage, width, 1080));
                        HorizontalLayoutGroup contentHoriztalLayout = transform.Find("Viewport/Content").GetComponent<HorizontalLayoutGroup>();
                        contentHoriztalLayout.spacing = 250;
                        contentHoriztalLayout.padding = new RectOffset((1920-width)/2, (1920 - width) / 2, 0,0);
                    }
                    else if (size.x/size.y < 1.7)
                    {
                        int width = Mathf.FloorToInt(1080 * size.x / size.y);
                        rawImages.Add(pdf.Renderer.RenderPageToTexture(currPdfPage, width, 1080));
                        HorizontalLayoutGroup contentHoriztalLayout = transform.Find("Viewport/Content").GetComponent<HorizontalLayoutGroup>();
                        contentHoriztalLayout.spacing = 250;
                        contentHoriztalLayout.padding = new RectOffset((1920 - width) / 2, (1920 - width) / 2, 0, 0);
                    }
                    else
                    {
                        // Pages with a ratio of 1.7 or more are stretched to a full 1920x1080
                        // whatever their exact proportions.
                        rawImages.Add(pdf.Renderer.RenderPageToTexture(currPdfPage, 1920, 1080));
                    }
                        

                    yield return null;
                }
                // The document is disposed once all its pages are rendered. The textures stay in
                // rawImages.
                pdf.Dispose();
            }
        }

        //Page shower

        Transform viewPortTranform = transform.Find("Viewport/Content");
        for (int i = 0; i < rawImages.Count; i++)
        {
            CreateRawImage(rawImages[i], viewPortTranform);
        }

        ScrollWithSwipe scrollComp = GetComponent<ScrollWithSwipe>();
        scrollComp.PagesCount = rawImages.Count;
        GetComponentInChildren<Paging>().SetPages(RectTr, scrollComp, rawImages.Count,
            currentStyle.GetSprite(AlbFullDiapoStyle.PageChip), Color.white,
            false, false, true, currentStyle.GetColor(AlbFullDiapoStyle.PageChip_Color), 20);
        
    }

    /// <summary>
    /// Each page becomes a new object named after its texture and sized to the texture's pixel
    /// dimensions, so the layout group places pages at their rendered size.
    /// </summary>
    GameObject CreateRawImage(Texture2D texture, Transform parent)
    {
        GameObject page = new GameObject(texture.name);
        page.transform.SetParent(parent);
        RawImage img = page.AddComponent<RawImage>();
        img.texture = texture;
        img.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, texture.width);
        img.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, texture.height);
        return page;
    }

    public IEnumerator OnOpen()
    {
        UIAnim_GoToPosition lAnim = new UIAnim_GoToPosition(0.3f, RectTr, new Vector3(0f, 0f, 0f), InterpolationType.Lerp, 0f);
        yield return lAnim.DoAnimation();
    }

    public IEnumerator OnClose()
    {
        Vector3 pos = Vector3.zero;
        // Exits the opposite way from Init's start before any flip: side 0 leaves to -1920, side 1
        // to +1920, and any other side animates to the origin before destruction.
        switch (BrirelioMenuManager.GetSideIndex(CurrentData))
        {
            case 0:
                pos = new Vector3(-1920, 0, 0);
                break;
            case 1:
                pos = new Vector3(1920, 0, 0);
                break;
        }

        UIAnim_GoToPosition lAnim = new UIAnim_GoToPosition(0.3f, RectTr, pos, InterpolationType.Lerp, 0f);
        yield return lAnim.DoAnimation();
        try
        {
            Destroy(gameObject);
        }
        catch { }
    }

    public void Select(DataNode pNode)
    {
    }

    public void Deselect(DataNode pNode)
    {
    }

    #endregion
}
