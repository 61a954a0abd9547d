/*
 * Builds a PDF browser. Setup collects a name-to-file map from the given nodes and instantiates
 * the ViewerPDFModule prefab with a button that opens a thumbnail listing. When the module is
 * activated in the config, CreatePdfPreview renders the first page of each PDF as a clickable
 * thumbnail. Clicking a thumbnail calls SetAndDisplayPDF, which points the viewer at the local
 * file and shows a QR code of the URL.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Paroxe.PdfRenderer;
using System.IO;
using UnityEngine.UI;

public class ViewerPDFModule : MonoBehaviour, IModule
{
    /// <summary>
    /// Keyed by node name and sorted, so thumbnails are laid out in key order.
    /// </summary>
    private SortedDictionary<string, string> pdfUrlByName;
    private Dictionary<string, Texture2D> thumbnails;

    private Transform mContent;
    private Image QRCode;
    private PDFViewer viewer;

    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        // parse all pdfs
        pdfUrlByName = new SortedDictionary<string, string>();
        for (int i=0 ; i<pNode.Count ; i++)
        {
            // Nodes with an empty pdf field are skipped, and for duplicate names only the first
            // node is kept.
            if (!string.IsNullOrEmpty((string)pNode[i].ContentNode["pdf"]) && !pdfUrlByName.ContainsKey(pNode[i].Name))
                pdfUrlByName.Add(pNode[i].Name, (string)pNode[i].ContentNode["pdf"]);
        }

        // Lets a frame pass before the prefab is instantiated.
        yield return null;

        // create menu
        GameObject go = Instantiate(Resources.Load<GameObject>("ViewerPDFModule"), BaseApplication.GetInstance().MainCanvas.transform);
        Button button = go.transform.Find("PdfButton").GetComponent<Button>();
        GameObject PdfListing = go.transform.Find("PdfListing").gameObject;
        button.onClick.AddListener(() => PdfListing.gameObject.SetActive(true));
        PdfListing.gameObject.SetActive(false);

        mContent = go.transform.Find("PdfListing/Background/Scroll View/Viewport/Content");
        viewer = go.GetComponentInChildren<PDFViewer>();
        // The viewer stays hidden until a PDF is chosen.
        viewer.gameObject.SetActive(false);
        QRCode = viewer.transform.Find("QRCode").GetComponent<Image>();

        // With the module deactivated, the button is hidden and no thumbnail is rendered.
        button.gameObject.SetActive(Config.GetModuleActivation("ViewerPDFModule"));

        // create preview
        if (Config.GetModuleActivation("ViewerPDFModule"))
            yield return CreatePdfPreview();
    }


    private IEnumerator CreatePdfPreview()
    {
        GridUtils.GridParameters lParams = new GridUtils.GridParameters(new Vector2(256, 256), new Vector2(40, 20), 4, new Vector4(0, 0, 0, 0));
        // A position is computed for every entry, but i only advances for PDFs found on disk, so
        // thumbnails are packed without gaps.
        List<Vector2> pos = GridUtils.GetPositionForItems(pdfUrlByName.Count, lParams);
        thumbnails = new Dictionary<string, Texture2D>();
        GameObject thumbnailPrefab = Resources.Load<GameObject>("ViewerPDFThumbnails");

        int i = 0;
        foreach (string key in pdfUrlByName.Keys)
        {
            // Progress is the share of entries already handled, starting at 0 for the first.
            LoadingManager.SetSecondCompletion((float)i / pdfUrlByName.Count);
            string lUrl = pdfUrlByName[key];
            string lFile = MediaManager.GetInstance().GetRawFile(lUrl);
            if (File.Exists(lFile))
            {
                PDFDocument doc = new PDFDocument(lFile);
                PDFRenderer ren = new PDFRenderer();
                Vector2 sourceSize = doc.GetPage(0).GetPageSize(1);
                // Fits the first page into a 256×256 cell while keeping its ratio. A 595×842
                // portrait page gives 256×362, which is too tall, so it becomes 180×256 after the
                // int cast. An 842×595 landscape page gives 256×180.
                Vector2 goalSize = new Vector2(256, 256 * sourceSize.y / sourceSize.x);
                if (goalSize.y > 256)
                {
                    goalSize = new Vector2(256 * sourceSize.x / sourceSize.y, 256 );
                }

                Texture2D tex = ren.RenderPageToTexture(doc.GetPage(0), (int)goalSize.x, (int)goalSize.y);
                // The renderer and document are released right after rendering, and only the
                // texture is kept.
                ren.Dispose();
                doc.Dispose();
                tex.filterMode = FilterMode.Bilinear;
                tex.anisoLevel = 8;
                this.thumbnails.Add(key, tex);
                GameObject go = Instantiate(thumbnailPrefab);
                Button b = go.GetComponent<Button>();
                // Copied for the click handler, which opens the PDF by name and shows the URL as a
                // QR code.
                string localKey = key;
                b.onClick.AddListener(() =>
                {
                    Debug.Log(lUrl);
                    SetAndDisplayPDF(localKey, lUrl);
                });
                go.transform.SetParent(mContent);

                RectTransform rt = (RectTransform)go.transform;
                rt.anchoredPosition3D = pos[i++];
                rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, lParams.cellSize.x);
                rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, lParams.cellSize.y);

                RawImage im = go.GetComponentInChildren<RawImage>(true);
                im.texture = tex;
                im.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, goalSize.x);
                im.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, goalSize.y);

                Text text = go.GetComponentInChildren<Text>(true);
                text.text = key;
            }
            else
                Debug.LogWarning("Issue with pdf : " + lFile + " not found");
            // Yields one frame per entry, whether the file was found or not, so loading spreads
            // over frames.
            yield return null;
        }
        // compute content size
        mContent.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, GridUtils.GetGridSizeForParams(pdfUrlByName.Count, lParams).y);
    }

    public void SetAndDisplayPDF(DataNode pNode)
    {
        // Passes the node's pdf field as the url so the QR code is shown. Nodes whose name is not
        // in the map are ignored.
        SetAndDisplayPDF(pNode.Name, (string)pNode.ContentNode["pdf"]);
    }

    public void SetAndDisplayPDF(string name, string url = "")
    {
        if (!pdfUrlByName.ContainsKey(name))
            return;
        // The file always comes from the stored URL for that name. The url parameter only drives
        // the QR code, and with an empty url the QR code is left as it was.
        viewer.FilePath = MediaManager.GetInstance().GetRawFile(pdfUrlByName[name]);
        viewer.gameObject.SetActive(true);
        if (!string.IsNullOrEmpty(url)) // in case a url is used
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
        this.gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        this.gameObject.SetActive(false);
    }

    public bool SetMode(int pMode)
    {
        return true;
    }
}
