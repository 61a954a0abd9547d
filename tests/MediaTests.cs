/*
 * Drives the app through its PDF features and its idle screen. Each test builds a MediaRun, or for
 * the departemental list a plain Served, on content with generated PDFs. It then clicks scene
 * paths through Kiosk.Execute or k.Click and reads back the viewer's page label, the preview
 * textures or what k.Show holds. Pdf writes the files with only their page count and page size
 * varying, so each expected label and texture size follows from those numbers. The idle screen is
 * checked by running the engine loop past bounds derived from the last interaction and the
 * configured timeout.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The PDF catalogue and viewer, the media fiche, the PDF slideshow and the idle screen, through the Valvovo app as
// the start example runs it, on a content the test serves.
public class MediaTests
{
    /// <summary>
    /// Ends in a slash so a child name can be appended directly, as in cViewer + "PdfButton".
    /// </summary>
    const string cViewer = "ValvovoCanvas(Clone)/ViewerPDFModule(Clone)/";

    // A home with a media fiche of a 3-page portrait PDF ("Tour du lac") and a slideshow of a 2-page landscape PDF
    // ("Plan du village"), the idle screen's node, and the 2D map PDF that the settings name.
    sealed class MediaRun : Served
    {
        public MediaRun() : base(Content())
        {
        }

        /// <summary>
        /// Both language fluxes get the same text. The menu has the idle node first and the home
        /// second, and the home holds the lake fiche before the village slideshow.
        /// </summary>
        static Dictionary<string, string> Content()
        {
            string lLac = Node("lac", "Tour du lac", "FicheMedia", "VtkImageMenuItem", "\"pdf\": \"https://127.0.0.1:5443/lac.pdf\", \"medias\": [ { \"url\": \"https://127.0.0.1:5443/lac.pdf\" } ]", "");
            string lPlan = Node("village", "Plan du village", "AlbFullDiapo", "VtkImageMenuItem", "\"pdf\": \"https://127.0.0.1:5443/village.pdf\", \"medias\": [ { \"url\": \"https://127.0.0.1:5443/village.pdf\" } ]", "");
            string lIdle = Node("dynamic_screen", "Veille", "", "", "\"images\": [\"https://127.0.0.1:5443/veille1.png\", \"https://127.0.0.1:5443/veille2.png\"], \"times\": [5, 5]", "");
            // The node strings are joined as raw JSON, so each Node result must already be a
            // complete object for the flux to parse.
            string lFlux = "{ \"menu\": [" + lIdle + "," + Node("home", "Accueil", "", "", "", lLac + "," + lPlan) + "] }";
            return new Dictionary<string, string>
            {
                { "flux_fr.json", lFlux }, { "flux_en.json", lFlux }, { "styles.json", "[]" },
                { "lac.pdf", Pdf(3, 595, 842) }, { "village.pdf", Pdf(2, 842, 595) }, { "pdf/plan.pdf", Pdf(1, 1191, 842) }
            };
        }

        // A PDF of pCount blank pages of pWidth x pHeight points.
        internal static string Pdf(int pCount, int pWidth, int pHeight)
        {
            // Object 1 is the catalogue and object 2 the page tree, whose Kids name objects 3 up
            // to 2 + pCount; for pCount 3 these are 3 0 R, 4 0 R and 5 0 R.
            List<string> lObjects = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [" + string.Join(" ", Enumerable.Range(0, pCount).Select(i => (3 + i) + " 0 R")) + "] /Count " + pCount + " >>" };
            // Every page gets the same MediaBox, so the first page's proportions are those of the
            // whole file.
            lObjects.AddRange(Enumerable.Range(0, pCount).Select(i => "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + pWidth + " " + pHeight + "] >>"));
            StringBuilder lPdf = new StringBuilder("%PDF-1.4\n");
            List<int> lOffsets = new List<int>();
            for (int i = 0; i < lObjects.Count; i++)
            {
                // The offset is taken before the object is written: the xref table needs each
                // object's starting position, and the text is ASCII, so characters equal bytes.
                lOffsets.Add(lPdf.Length);
                lPdf.Append(i + 1).Append(" 0 obj\n").Append(lObjects[i]).Append("\nendobj\n");
            }
            // Recorded before the table is appended, because startxref must point at the "xref"
            // keyword itself.
            int lXref = lPdf.Length;
            // The table has one entry more than the objects, for the free entry 0 that opens it;
            // each entry line is 20 bytes long.
            lPdf.Append("xref\n0 ").Append(lObjects.Count + 1).Append("\n0000000000 65535 f \n");
            // Offsets are zero-padded to 10 digits, the fixed width the entry format requires.
            lOffsets.ForEach(o => lPdf.Append(o.ToString("D10")).Append(" 00000 n \n"));
            // For pCount 3 there are 5 objects, so /Size is 6 and /Root names the catalogue
            // written first.
            return lPdf.Append("trailer\n<< /Size ").Append(lObjects.Count + 1).Append(" /Root 1 0 R >>\nstartxref\n").Append(lXref).Append("\n%%EOF\n").ToString();
        }
    }

    static string PageNumber(string pViewer)
    {
        // The label reads as current page, a slash, then the total, as in "1 / 3".
        return GameObject.Find(pViewer + "/PageNumber").GetComponent<Text>().text;
    }

    [Fact]
    public void TheCatalogueListsEachPdfWithItsFirstPage()
    {
        using (MediaRun k = new MediaRun())
        {
            // The listing only exists once the PDF button has been clicked.
            Assert.DoesNotContain("PdfListing", k.Show);
            Kiosk.Execute("click " + cViewer + "PdfButton");
            RawImage[] lPreviews = GameObject.Find(cViewer + "PdfListing/Background/Scroll View/Viewport/Content").GetComponentsInChildren<RawImage>();
            // The listing names the village first, while the home holds the lake first.
            Assert.Equal(new[] { "Plan du village", "Tour du lac" }, lPreviews.Select(p => p.transform.parent.GetComponentInChildren<Text>().text));
            // The first page's proportions: landscape, then portrait, within 256 points.
            Assert.Equal(new[] { 256, 180 }, new[] { lPreviews[0].texture.width, lPreviews[0].texture.height });
            // A portrait 595 x 842 page fits its height to 256, and its width of 256 x 595 / 842 ≈
            // 180.9 is expected as 180; the landscape village preview swaps the two sizes.
            Assert.Equal(new[] { 180, 256 }, new[] { lPreviews[1].texture.width, lPreviews[1].texture.height });
            Assert.Empty(k.Run.Errors);
        }
    }

    [Fact]
    public void APdfOpensInTheViewerAtItsFirstPageAndTurnsToTheNext()
    {
        using (MediaRun k = new MediaRun())
        {
            Kiosk.Execute("click " + cViewer + "PdfButton");
            k.Click("Tour du lac");
            // The page label is "1 / 3" because lac.pdf was built with Pdf(3, …).
            Assert.Equal("1 / 3", PageNumber(cViewer + "PDFViewer"));
            Assert.NotNull(GameObject.Find(cViewer + "PDFViewer/QRCode").GetComponent<Image>().sprite);
            Kiosk.Execute("click " + cViewer + "PDFViewer/Next");
            Assert.Equal("2 / 3", PageNumber(cViewer + "PDFViewer"));
        }
    }

    // Their close buttons are the prefab's own (calls set in the inspector): the viewer's shows the catalogue again.
    [Fact]
    public void TheViewerThenTheCatalogueCloseByTheirButtons()
    {
        using (MediaRun k = new MediaRun())
        {
            Kiosk.Execute("click " + cViewer + "PdfButton");
            k.Click("Tour du lac");
            Kiosk.Execute("click " + cViewer + "PDFViewer/Close");
            // Closing the viewer must bring the listing back rather than close the whole module.
            Assert.DoesNotContain("PDFViewer", k.Show);
            Assert.Contains("PdfListing", k.Show);
            Kiosk.Execute("click " + cViewer + "PdfListing/Close");
            Assert.DoesNotContain("PdfListing", k.Show);
        }
    }

    [Fact]
    public void TheMediaFicheShowsItsPdf()
    {
        using (MediaRun k = new MediaRun())
        {
            k.Click("Tour du lac");
            Assert.Equal("1 / 3", PageNumber("ValvovoCanvas(Clone)/FicheMedia(Clone)/PDFViewer"));
            Kiosk.Execute("click ValvovoCanvas(Clone)/FicheMedia(Clone)/CloseButton");
            // The fiche object must be gone from the scene after its close button, not just
            // hidden.
            Assert.Null(Object.FindObjectOfType<FicheMedia>());
        }
    }

    // Each page fills the 1080 points of height in its own proportions (a landscape page was squeezed).
    [Fact]
    public void TheSlideshowShowsEachPageInItsProportions()
    {
        using (MediaRun k = new MediaRun())
        {
            k.Go("/home/village");
            AlbFullDiapo lDiapo = Object.FindObjectOfType<AlbFullDiapo>();
            // The pages are built over several frames, so the test waits for both children before
            // reading their textures.
            Assert.True(Served.Wait(() => lDiapo.transform.Find("Viewport/Content").childCount == 2));
            // A 842 x 842 ratio held at 1080 points high gives 1080 x 842 / 595 ≈ 1528.4, expected
            // as 1528 for each page.
            Assert.All(lDiapo.GetComponentsInChildren<RawImage>(), p => Assert.Equal(new[] { 1528, 1080 }, new[] { p.texture.width, p.texture.height }));
            Assert.Equal(2, lDiapo.GetComponent<ScrollWithSwipe>().PagesCount);
        }
    }

    // The kiosk's touch: the finger down, and the click on what it shows.
    static void Touch(string pPath)
    {
        // The press is held for one frame before release, so the frame loop sees a pressed pointer
        // before the click is sent.
        Input.SetMouse(new Vector3(540, 960, 0), true);
        EngineLoop.RunFrame();
        Input.SetMouse(new Vector3(540, 960, 0), false);
        Kiosk.Execute("click " + pPath);
    }

    [Fact]
    public void TheIdleScreenStartsAfterTheIdleDelayAndStopsAtATouch()
    {
        using (MediaRun k = new MediaRun())
        {
            // It opens at the start, as the introduction.
            GameObject lCanvas = Object.FindObjectsOfType<Canvas>(true).Select(c => c.gameObject).Single(g => g.name == "DynamicScreenCanvas(Clone)");
            Assert.True(lCanvas.activeSelf);
            Touch("DynamicScreenCanvas(Clone)/Background/TransparentButton");
            Assert.False(lCanvas.activeSelf);

            // The idle screen should come back once Time.time passes this bound.
            float lIdleEnd = k.Run.App.MenuMgr.lastInteractionTime + Config.Other.Timeout;
            // One second short of the bound, the screen must still be hidden.
            EngineLoop.RunUntil(() => Time.time > lIdleEnd - 1, int.MaxValue);
            Assert.False(lCanvas.activeSelf);
            // Past the 2 s after which the menu manager hides the 3D behind its screenshot.
            EngineLoop.RunUntil(() => Time.time > lIdleEnd + 3, int.MaxValue);
            Assert.True(lCanvas.activeSelf);
            Touch("DynamicScreenCanvas(Clone)/Background/TransparentButton");
            Assert.False(lCanvas.activeSelf);
        }
    }

    [Fact]
    public void TheMapButtonOfTheHomeOpensTheMapPdf()
    {
        using (MediaRun k = new MediaRun())
        {
            // The idle screen covers the home at the start, so it is closed before the map button
            // is looked for.
            Touch("DynamicScreenCanvas(Clone)/Background/TransparentButton");
            Assert.Contains("MapButton", k.Show);
            k.Go("/home/village");
            // The map button belongs to the home only and leaves when the slideshow node is open.
            Assert.DoesNotContain("MapButton", k.Show);
            k.Go("/");
            Kiosk.Execute("click ValvovoCanvas(Clone)/MapButton(Clone)");
            Assert.Equal("1 / 1", PageNumber("ValvovoCanvas(Clone)/PDFMap2D(Clone)/PDFViewer"));
            Kiosk.Execute("click ValvovoCanvas(Clone)/PDFMap2D(Clone)/Close");
            Assert.DoesNotContain("PDFMap2D", k.Show);
        }
    }

    [Fact]
    public void TheDepartementalPdfListOpensAPdfInItsOwnViewer()
    {
        const string cModule = "DepartementalCanvas(Clone)/PDFModule(Clone)/";
        // A one-child flux for the departemental app; only the "pdf" field is given, without
        // "medias".
        string lFlux = "{ \"menu\": [" + Served.Node("home", "Accueil", "DptFicheList", "", "", Served.Node("lac", "Tour du lac", "VtkFicheRando", "VtkPromoteMenuItem", "\"pdf\": \"https://127.0.0.1:5443/lac.pdf\"", "")) + "] }";
        // The departemental app reads its flux and styles under a "departemental/" prefix, while
        // the PDF stays at the root.
        using (Served k = new Served(new Dictionary<string, string> { { "departemental/flux_fr.json", lFlux }, { "departemental/styles.json", "[]" }, { "lac.pdf", MediaRun.Pdf(3, 595, 842) } }, "DepartementalApp"))
        {
            Kiosk.Execute("click " + cModule + "PdfButton");
            Kiosk.Execute("click " + cModule + "PdfListing/Background/Scroll View/Viewport/Content/PDFThumbnails(Clone)");
            Assert.Equal("1 / 3", PageNumber(cModule + "PDFViewer"));
            // The departemental module must use its own viewer and must not create the Valvovo PDF
            // module.
            Assert.DoesNotContain("ViewerPDFModule", k.Show);
            Assert.Empty(k.Run.Errors);
        }
    }
}
