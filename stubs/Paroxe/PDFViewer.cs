// Stand-in for Paroxe PDF Renderer's PDFViewer (Paroxe.PdfRenderer): the viewer component and its own page controls.
// It loads its document (a file, or a url that UnityWebRequest downloads) when it is enabled or its source changes,
// shows the current page rendered blank in its child "Page" (RawImage) and "n / count" in "PageNumber" (Text), and
// turns the pages with its "Previous" and "Next" buttons.
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace Paroxe.PdfRenderer
{
    public class PDFViewer : MonoBehaviour
    {
        public enum FileSourceType
        {
            Web,
            FilePath
        }

        public FileSourceType FileSource = FileSourceType.FilePath;
        public string FilePath;
        public string FileURL;

        PDFDocument mDocument;
        string mLoadedSource;
        int mPageIndex;

        void Awake()
        {
            Transform lPrevious = transform.Find("Previous");
            if (lPrevious != null)
            {
                lPrevious.GetComponent<Button>().onClick.AddListener(() => ShowPage(mPageIndex - 1));
            }
            Transform lNext = transform.Find("Next");
            if (lNext != null)
            {
                lNext.GetComponent<Button>().onClick.AddListener(() => ShowPage(mPageIndex + 1));
            }
        }

        public void LoadDocumentFromFile(string filePath)
        {
            FileSource = FileSourceType.FilePath;
            FilePath = filePath;
            Load();
        }

        void OnEnable()
        {
            Load();
        }

        // A source set after the viewer was enabled is loaded in the next frame.
        void Update()
        {
            if (Source() != mLoadedSource)
            {
                Load();
            }
        }

        string Source()
        {
            return FileSource == FileSourceType.Web ? FileURL : FilePath;
        }

        void Load()
        {
            mLoadedSource = Source();
            mDocument = null;
            if (string.IsNullOrEmpty(mLoadedSource))
            {
                ShowPage(0);
            }
            else if (FileSource == FileSourceType.Web)
            {
                StartCoroutine(Download(mLoadedSource));
            }
            else
            {
                mDocument = new PDFDocument(mLoadedSource);
                ShowPage(0);
            }
        }

        IEnumerator Download(string pUrl)
        {
            string lFile = System.IO.Path.GetTempFileName();
            UnityWebRequest lRequest = new UnityWebRequest(pUrl);
            lRequest.downloadHandler = new DownloadHandlerFile(lFile);
            yield return lRequest.SendWebRequest();
            PDFDocument lDocument = new PDFDocument(lFile);
            File.Delete(lFile);
            if (pUrl != mLoadedSource)
            {
                yield break;
            }
            if (lRequest.result != UnityWebRequest.Result.Success)
            {
                Debug.LogError("PDFViewer: " + pUrl + " : " + lRequest.error);
                yield break;
            }
            mDocument = lDocument;
            ShowPage(0);
        }

        void ShowPage(int pIndex)
        {
            int lCount = mDocument != null ? mDocument.GetPageCount() : 0;
            mPageIndex = Mathf.Clamp(pIndex, 0, Mathf.Max(lCount - 1, 0));
            Transform lPage = transform.Find("Page");
            if (lPage != null)
            {
                RawImage lImage = lPage.GetComponent<RawImage>();
                if (lImage.texture != null)
                {
                    Destroy(lImage.texture);
                }
                lImage.texture = null;
                if (lCount > 0)
                {
                    PDFPage lPdfPage = mDocument.GetPage(mPageIndex);
                    Vector2 lSize = lPdfPage.GetPageSize();
                    // This page texture is plain white at the page's size in points, whereas the
                    // Paroxe renderer draws the page's text and images into it.
                    lImage.texture = mDocument.Renderer.RenderPageToTexture(lPdfPage, (int)lSize.x, (int)lSize.y);
                    lImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, lSize.x);
                    lImage.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, lSize.y);
                }
            }
            Transform lNumber = transform.Find("PageNumber");
            if (lNumber != null)
            {
                lNumber.GetComponent<Text>().text = lCount > 0 ? (mPageIndex + 1) + " / " + lCount : "";
            }
        }
    }
}
