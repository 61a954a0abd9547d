/*
 * Collects the data nodes that carry a "pdf" entry, builds a scrollable grid of first-page
 * thumbnails, and shows a chosen PDF in a viewer with a QR code of its URL. Setup fills a
 * name-to-URL map, instantiates the UI, then runs CreatePdfPreview, which renders one thumbnail
 * per frame and reports progress to LoadingManager. SetAndDisplayPDF looks names up in that map,
 * so only PDFs registered during Setup can be shown.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Paroxe.PdfRenderer;
using UnityEngine;
using UnityEngine.UI;

public class PDFModule : MonoBehaviour, IModule
{
    /// <summary>
    /// Kept sorted by node name, which fixes the order of the thumbnails.
    /// </summary>
    private SortedDictionary<string, string> pdfUrlByName;
    private Dictionary<string, Texture2D> thumbnails;
    private Transform mContent;
    Image QRCode;
    PDFViewer viewer;

    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        pdfUrlByName = new SortedDictionary<string, string>();
        // pNode is dereferenced here, so Setup needs a list even though the parameter defaults to
        // null.
        for (int i = 0; i < pNode.Count; i++)
        {
            // Nodes with an empty or missing pdf entry are skipped, and for a repeated name the
            // first node wins.
            if (!string.IsNullOrEmpty((string)pNode[i].ContentNode["pdf"]) && !pdfUrlByName.ContainsKey(pNode[i].Name))
            {
                pdfUrlByName.Add(pNode[i].Name, (string)pNode[i].ContentNode["pdf"]);
            }
        }

        yield return null;

        var pdfGo = Instantiate(Resources.Load<GameObject>("PDFModule"), BaseApplication.GetInstance().MainCanvas.transform);

        Button pdfButton = pdfGo.transform.Find("PdfButton").GetComponent<Button>();
        GameObject PdfListing = pdfGo.transform.Find("PdfListing").gameObject;
        pdfButton.onClick.AddListener(() =>
        {
            PdfListing.gameObject.SetActive(true);
        });
        PdfListing.gameObject.SetActive(false);
        mContent = pdfGo.transform.Find("PdfListing/Background/Scroll View/Viewport/Content");

        viewer = pdfGo.GetComponentInChildren<PDFViewer>();
        viewer.gameObject.SetActive(false);
        QRCode = viewer.transform.Find("QRCode").GetComponent<Image>();
        // The listing can only be opened through this button, whose visibility follows the module
        // activation setting, off by default.
        pdfButton.gameObject.SetActive(Config.GetModuleActivation("PDFModule", false));
        yield return CreatePdfPreview();
    }

    /// <summary>
    /// Grid positions are computed for every entry, but itemPointer advances only for files that
    /// exist, so missing files leave no gap. The grid height is still sized for every entry.
    /// </summary>
    private IEnumerator CreatePdfPreview()
    {
        //we compute the grid parameters;
        var lParams = new GridUtils.GridParameters(new Vector2(256, 256), new Vector2(40f, 20f), 4);
        //get all positions in world based on those parameters
        var pos = GridUtils.GetPositionForItems(pdfUrlByName.Count, lParams);
        thumbnails = new Dictionary<string, Texture2D>();
        GameObject thumbnailPrefab = Resources.Load<GameObject>("PDFThumbnails");
        int itemPointer = 0;
        foreach (var pdfName in pdfUrlByName.Keys)
        {
            // Progress is reported before each item, e.g. 4 PDFs give 0, 0.25, 0.5 and 0.75.
            LoadingManager.SetSecondCompletion((float)itemPointer / pdfUrlByName.Count);

            var pdfUrl = pdfUrlByName[pdfName];
            var url = MediaManager.GetInstance().GetRawFile(pdfUrl);
            if (File.Exists(url))
            {
                PDFDocument document = new PDFDocument(url);
                PDFRenderer renderer = new PDFRenderer();
                Vector2 pageSize = document.GetPage(0).GetPageSize();
                // Fits the first page in a 256 box, keeping its aspect: a 600x800 page first gives
                // 256x341, which is too tall, so it becomes 192x256. An 800x600 page gives
                // 256x192.
                Vector2 size = new Vector2(256, 256 * pageSize.y / pageSize.x);
                if (size.y > 256f)
                {
                    size = new Vector2(256f * pageSize.x / pageSize.y, 256f);
                }

                // Only the first page is rendered; the renderer and document are disposed right
                // after.
                Texture2D textureToApply = renderer.RenderPageToTexture(document.GetPage(0), (int)size.x, (int)size.y);
                renderer.Dispose();
                document.Dispose();
                textureToApply.filterMode = FilterMode.Bilinear;
                textureToApply.anisoLevel = 8;
                thumbnails.Add(pdfName, textureToApply);

                GameObject thumbnail = Instantiate(thumbnailPrefab);
                Button thumbnailButton = thumbnail.GetComponent<Button>();
                // The click handler uses this iteration's name and URL.
                string localKey = pdfName;
                thumbnailButton.onClick.AddListener(() =>
                {
                    Debug.Log(pdfUrl);
                    SetAndDisplayPDF(localKey, pdfUrl);
                });

                thumbnail.transform.SetParent(mContent);

                RectTransform tr = (RectTransform)thumbnail.transform;
                tr.anchoredPosition3D = pos[itemPointer++];
                tr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, lParams.cellSize.x);
                tr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, lParams.cellSize.y);

                var rawImage = thumbnail.GetComponentInChildren<RawImage>(true);
                rawImage.texture = textureToApply;
                rawImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
                rawImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);

                var text = thumbnail.GetComponentInChildren<Text>(true);
                text.text = pdfName;
            }
            else
            {
                Debug.LogWarning("Issue with pdf : " + url + " not found");
            }

            // Yielding here spreads the rendering over frames, one PDF per frame.
            yield return null;
        }

        //we update the size of the grid
        mContent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, GridUtils.GetGridSizeForParams(pdfUrlByName.Count, lParams).y);
    }

    public void SetAndDisplayPDF(DataNode pNode)
    {
        SetAndDisplayPDF(pNode.Name, (string)pNode.ContentNode["pdf"]);
    }

    /// <summary>
    /// Unknown names are ignored. The viewer path comes from the map, not from url, which only
    /// feeds the QR code. With an empty url the QR object keeps its previous state and sprite.
    /// </summary>
    public void SetAndDisplayPDF(string name, string url = "")
    {
        if (!pdfUrlByName.ContainsKey(name))
            return;

        viewer.FilePath = MediaManager.GetInstance().GetRawFile(pdfUrlByName[name]);
        viewer.gameObject.SetActive(true);
        if (!string.IsNullOrEmpty(url))
        {
            QRCode.gameObject.SetActive(true);
            QRCode.sprite = Utils.StringToQRCode(url, Color.white, Color.black, 150);
        }
    }

    public void UpdateLanguage()
    {
    }

    private void Update()
    {
        UpdateModule();
    }

    public void UpdateModule()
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
