using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The Brirelio menus, through BrirelioApp as the start example runs it, on a content the test serves under brirelio/.
public class BrirelioTests
{
    const string cPrefix = "BrirelioCanvas(Clone)/MenuManager/";

    // A home of two sides; the list "Balades" holds a sub-list and three fiches, with an availability feed where
    // f1 is open today, f2 closed today and f3 open tomorrow only.
    sealed class BrirelioRun : Served
    {
        // The home's opening ends, as the loading screen's slide lets it in the start example.
        public BrirelioRun() : base(Content(), "BrirelioApp")
        {
            EngineLoop.RunFrames(60);
        }

        // The node's own breadcrumb template (its behaviour comes before its children's).
        static string B(string pNode, string pBreadcrumb = "AlbBreadcrumb")
        {
            int lAt = pNode.IndexOf("\"style\"");
            return pNode.Substring(0, lAt) + "\"breadcrumb\": \"" + pBreadcrumb + "\", " + pNode.Substring(lAt);
        }

        static string Flux(bool pEnglish)
        {
            string lFiches = Node("f1", pEnglish ? "Lake loop" : "Tour du lac", "AlbFicheRando", "AlbFicheItem", "\"description\": \"" + (pEnglish ? "A loop" : "Une boucle") + "\", \"distance\": \"7.5\", \"pdf\": \"https://127.0.0.1:5443/lac.pdf\"", "")
                + "," + Node("f2", "Office", "AlbFicheService", "AlbFicheItem", "\"phone\": \"04 00 00 00 02\"", "")
                + "," + Node("f3", "Refuge", "AlbFicheService", "AlbFicheItem", "", "");
            string lSub = B(Node("sous", pEnglish ? "Hikes" : "Randonnées", "AlbMainList", "AlbMenuItem", "", Node("f4", "Cascade", "AlbFicheRando", "AlbFicheItem", "", "")));
            string lList = B(Node("liste", pEnglish ? "Walks" : "Balades", "AlbMainList", "AlbMenuItem", "\"order\": \"1\"", lSub + "," + lFiches, "\"dispos\": [\"https://127.0.0.1:5443/brirelio/dispos.json\"]"));
            string lOther = B(Node("autre", pEnglish ? "Mobility" : "Mobilité", "AlbFullMenuList", "AlbMenuItem", "\"order\": \"2\"", ""));
            return "{ \"menu\": [" + B(Node("home", "Accueil", "AlbFirstPageList", "", "", lList + "," + lOther, "\"sort\": \"order\""), "NoBreadcrumb") + "] }";
        }

        static Dictionary<string, string> Content()
        {
            string lToday = DateTime.Now.ToString("yyyy-MM-dd"), lTomorrow = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
            return new Dictionary<string, string>
            {
                { "brirelio/flux_fr.json", Flux(false) }, { "brirelio/flux_en.json", Flux(true) }, { "brirelio/styles.json", "[]" },
                { "brirelio/dispos.json", "{ \"data\": { \"createdAt\": \"2026-01-01T00:00:00\", \"dispos\": { \"/home/liste/f1\": { \""
                    + lToday + "\": \"Open\" }, \"/home/liste/f2\": { \"" + lToday + "\": \"Close\" }, \"/home/liste/f3\": { \"" + lTomorrow + "\": \"Open\" } } } }" }
            };
        }

        public bool Shown(string pName)
        {
            return UnityEngine.Object.FindObjectsOfType<AlbFicheItem>().Any(i => i.isActiveAndEnabled && i.CurrentData.Name == pName);
        }
    }

    [Fact]
    public void TheHomeShowsItsSidesAndOpensAList()
    {
        using (BrirelioRun k = new BrirelioRun())
        {
            string lShow = k.Show;
            Assert.True(lShow.IndexOf("\"Balades\"") < lShow.IndexOf("\"Mobilité\""));
            k.Click("Balades");
            Assert.Equal("/home/liste", k.Url);
            lShow = k.Show;
            Assert.Contains("\"Randonnées\"", lShow);
            Assert.Contains("\"Tour du lac\"", lShow);
            Assert.Contains("\"7.5 km\"", lShow);
            Assert.Null(UnityEngine.Object.FindObjectOfType<AlbFirstPageList>());
            Assert.Empty(k.Run.Errors);
        }
    }

    [Fact]
    public void TheAvailabilityFilterKeepsOnlyTodaysOpenFiches()
    {
        using (BrirelioRun k = new BrirelioRun())
        {
            k.Go("/home/liste");
            k.Click("Disponible aujourd'hui");
            Assert.True(k.Shown("Tour du lac"));
            Assert.False(k.Shown("Office"));
            Assert.False(k.Shown("Refuge"));
            k.Click("Disponible aujourd'hui");
            Assert.True(k.Shown("Office") && k.Shown("Refuge"));
        }
    }

    [Fact]
    public void AFicheShowsItsTextsAndItsQRCodes()
    {
        using (BrirelioRun k = new BrirelioRun())
        {
            k.Go("/home/liste");
            k.Click("Tour du lac");
            string lShow = k.Show;
            Assert.Contains("\"Une boucle\"", lShow);
            Assert.DoesNotContain("\"GPX\"", lShow);
            k.Click("PDF");
            AlbQRCodesViewer lViewer = UnityEngine.Object.FindObjectOfType<AlbQRCodesViewer>();
            Assert.Equal("Scannez pour récupérer la fiche PDF", lViewer.Description.text);
            Assert.NotNull(lViewer.QRCode.sprite);
            global::Kiosk.Execute("click BrirelioCanvas(Clone)/AlbQRCodesViewer(Clone)");
            Assert.Null(UnityEngine.Object.FindObjectOfType<AlbQRCodesViewer>());

            // Another fiche of the list takes the fiche's place; its phone is a QR code too
            k.Click("Office");
            Assert.Null(UnityEngine.Object.FindObjectOfType<AlbFicheRando>());
            k.Click("Appeler");
            Assert.Equal("Office", UnityEngine.Object.FindObjectOfType<AlbQRCodesViewer>().Title.text);
            Assert.Empty(k.Run.Errors);
        }
    }

    [Fact]
    public void TheBreadcrumbAndBackLeadBack()
    {
        using (BrirelioRun k = new BrirelioRun())
        {
            // Back on the home, with one page in the history, stays there and lets the navigation go on
            global::Kiosk.Execute("click " + cPrefix + "NavButtons/Back");
            k.Click("Balades");
            k.Click("Randonnées");
            Assert.Equal("/home/liste/sous", k.Url);
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<AlbBreadcrumb>().Length);
            k.Click("Balades");
            Assert.Equal("/home/liste", k.Url);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<AlbBreadcrumb>());
            Assert.Contains("\"Tour du lac\"", k.Show);

            global::Kiosk.Execute("click " + cPrefix + "NavButtons/Back");
            Assert.True(Served.Wait(() => k.Url == "/home"));
            EngineLoop.RunFrames(60);
            Assert.Contains("\"Mobilité\"", k.Show);
            Assert.Empty(k.Run.Errors);
        }
    }

    [Fact]
    public void TheLanguageSwitchReopensTheHomeInEnglish()
    {
        using (BrirelioRun k = new BrirelioRun())
        {
            k.Click("Balades");
            global::Kiosk.Execute("click " + cPrefix + "ModuleParts/LanguageMenu/InvisibleButton");
            global::Kiosk.Execute("click " + cPrefix + "ModuleParts/LanguageMenu/Languages/Button(Clone)");
            Assert.True(Served.Wait(() => k.Url == "/home"));
            EngineLoop.RunFrames(60);
            string lShow = k.Show;
            Assert.Contains("\"Walks\"", lShow);
            Assert.DoesNotContain("Balades", lShow);
            k.Click("Walks");
            Assert.Contains("\"Lake loop\"", k.Show);
            Assert.Empty(k.Run.Errors);
        }
    }
}
