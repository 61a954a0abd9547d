/*
 * Drives the Brirelio kiosk app end to end. Each fact builds a BrirelioRun, which serves a French
 * and an English menu feed, an empty style list and an availability feed under brirelio/, with
 * optional files added or swapped in, then lets the app start. The facts act through the run's
 * Click and Go and through Kiosk.Execute commands. They read the outcome from the Show dump, the
 * current Url, components found in the scene and the run's error list. Where the app answers over
 * several frames, Served.Wait waits on a condition, and EngineLoop.RunFrames lets a page finish
 * opening before the next check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The Brirelio menus, through BrirelioApp as the start example runs it, on a content the test serves under brirelio/.
public class BrirelioTests
{
    /// <summary>
    /// Scene path of the menu manager under the cloned canvas; the back buttons and the language
    /// menu are clicked by their path below it.
    /// </summary>
    const string cPrefix = "BrirelioCanvas(Clone)/MenuManager/";

    // A home of two sides; the list "Balades" holds a sub-list and three fiches, with an availability feed where
    // f1 is open today, f2 closed today and f3 open tomorrow only.
    sealed class BrirelioRun : Served
    {
        // The home's opening ends, as the loading screen's slide lets it in the start example. pMobility: the nodes of
        // the Mobilité side; pFiles: more files of the content, or others in place of its own.
        public BrirelioRun(string pMobility = "", Dictionary<string, string> pFiles = null) : base(Content(pMobility, pFiles), "BrirelioApp")
        {
            EngineLoop.RunFrames(60);
        }

        // The node's own breadcrumb template (its behaviour comes before its children's).
        static string B(string pNode, string pBreadcrumb = "AlbBreadcrumb")
        {
            // The first "style" in the JSON is the node's own, so the breadcrumb field is inserted
            // just before it. The JSON must hold "style", or IndexOf gives -1 and Substring
            // throws.
            int lAt = pNode.IndexOf("\"style\"");
            return pNode.Substring(0, lAt) + "\"breadcrumb\": \"" + pBreadcrumb + "\", " + pNode.Substring(lAt);
        }

        static string Flux(bool pEnglish, string pMobility)
        {
            // f1 is a hike fiche with a description, a 7.5 distance and a PDF link but no GPX; f2
            // is a service fiche with a phone; f3 is a service fiche with neither. Their paths
            // under /home/liste are the keys of the availability feed.
            string lFiches = Node("f1", pEnglish ? "Lake loop" : "Tour du lac", "AlbFicheRando", "AlbFicheItem", "\"description\": \"" + (pEnglish ? "A loop" : "Une boucle") + "\", \"distance\": \"7.5\", \"pdf\": \"https://127.0.0.1:5443/lac.pdf\"", "")
                + "," + Node("f2", "Office", "AlbFicheService", "AlbFicheItem", "\"phone\": \"04 00 00 00 02\"", "")
                + "," + Node("f3", "Refuge", "AlbFicheService", "AlbFicheItem", "", "");
            // A list nested inside Balades, so that opening it at /home/liste/sous adds a second
            // breadcrumb.
            string lSub = B(Node("sous", pEnglish ? "Hikes" : "Randonnées", "AlbMainList", "AlbMenuItem", "", Node("f4", "Cascade", "AlbFicheRando", "AlbFicheItem", "", "")));
            // The dispos field points at the availability feed that Content serves under the same
            // brirelio/ path.
            string lList = B(Node("liste", pEnglish ? "Walks" : "Balades", "AlbMainList", "AlbMenuItem", "\"order\": \"1\"", lSub + "," + lFiches, "\"dispos\": [\"https://127.0.0.1:5443/brirelio/dispos.json\"]"));
            // pMobility becomes the Mobilité side's children, so each fact can give that side its
            // own nodes.
            string lOther = B(Node("autre", pEnglish ? "Mobility" : "Mobilité", "AlbFullMenuList", "AlbMenuItem", "\"order\": \"2\"", pMobility));
            // The home sorts its sides on order, so Balades (1) comes before Mobilité (2).
            // NoBreadcrumb keeps the home out of the breadcrumb trail, so only pages below it add
            // one.
            return "{ \"menu\": [" + B(Node("home", "Accueil", "AlbFirstPageList", "", "", lList + "," + lOther, "\"sort\": \"order\""), "NoBreadcrumb") + "] }";
        }

        static Dictionary<string, string> Content(string pMobility, Dictionary<string, string> pFiles)
        {
            // Keys are local calendar days in yyyy-MM-dd form: f1 is Open today, f2 is Close today
            // and f3 has only tomorrow, so only f1 passes a today filter.
            string lToday = DateTime.Now.ToString("yyyy-MM-dd"), lTomorrow = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
            Dictionary<string, string> lFiles = new Dictionary<string, string>
            {
                { "brirelio/flux_fr.json", Flux(false, pMobility) }, { "brirelio/flux_en.json", Flux(true, pMobility) }, { "brirelio/styles.json", "[]" },
                { "brirelio/dispos.json", "{ \"data\": { \"createdAt\": \"" + lToday + "T00:00:00\", \"dispos\": { \"/home/liste/f1\": { \""
                    + lToday + "\": \"Open\" }, \"/home/liste/f2\": { \"" + lToday + "\": \"Close\" }, \"/home/liste/f3\": { \"" + lTomorrow + "\": \"Open\" } } } }" }
            };
            // Later entries win: a key already present, such as brirelio/styles.json, is replaced,
            // and a new key is added; null adds nothing.
            foreach (KeyValuePair<string, string> lFile in pFiles ?? new Dictionary<string, string>())
            {
                lFiles[lFile.Key] = lFile.Value;
            }
            return lFiles;
        }

        public bool Shown(string pName)
        {
            // Only active, enabled items count, so a fiche the filter hides, whether disabled or
            // destroyed, reads as not shown.
            return UnityEngine.Object.FindObjectsOfType<AlbFicheItem>().Any(i => i.isActiveAndEnabled && i.CurrentData.Name == pName);
        }
    }

    [Fact]
    public void TheHomeShowsItsSidesAndOpensAList()
    {
        using (BrirelioRun k = new BrirelioRun())
        {
            string lShow = k.Show;
            // The sides appear in the dump in the order their order field gives.
            Assert.True(lShow.IndexOf("\"Balades\"") < lShow.IndexOf("\"Mobilité\""));
            k.Click("Balades");
            Assert.Equal("/home/liste", k.Url);
            lShow = k.Show;
            Assert.Contains("\"Randonnées\"", lShow);
            Assert.Contains("\"Tour du lac\"", lShow);
            Assert.Contains("\"7.5 km\"", lShow);
            // Opening a list replaces the home page, so no AlbFirstPageList is left in the scene.
            Assert.Null(UnityEngine.Object.FindObjectOfType<AlbFirstPageList>());
            // Errors the app logged at any point during the run fail the fact here.
            Assert.Empty(k.Run.Errors);
        }
    }

    [Fact]
    public void TheAvailabilityFilterKeepsOnlyTodaysOpenFiches()
    {
        using (BrirelioRun k = new BrirelioRun())
        {
            k.Go("/home/liste");
            // The filter button toggles. The first click keeps only fiches the feed marks Open
            // today, which is f1 alone; the second click shows all of them again.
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
            // f1 has a pdf but no gpx field, so its fiche offers no GPX button.
            Assert.DoesNotContain("\"GPX\"", lShow);
            k.Click("PDF");
            AlbQRCodesViewer lViewer = UnityEngine.Object.FindObjectOfType<AlbQRCodesViewer>();
            Assert.Equal("Scannez pour récupérer la fiche PDF", lViewer.Description.text);
            Assert.NotNull(lViewer.QRCode.sprite);
            // Clicking the viewer itself closes it.
            global::Kiosk.Execute("click BrirelioCanvas(Clone)/AlbQRCodesViewer(Clone)");
            Assert.Null(UnityEngine.Object.FindObjectOfType<AlbQRCodesViewer>());

            // Another fiche of the list takes the fiche's place; its phone is a QR code too
            k.Click("Office");
            Assert.Null(UnityEngine.Object.FindObjectOfType<AlbFicheRando>());
            AlbFicheService lService = UnityEngine.Object.FindObjectOfType<AlbFicheService>();
            // The labels are read from the buttons' Text children; the true argument also finds
            // them when inactive.
            Assert.Equal("Informations", lService.InfosButton.GetComponentInChildren<Text>(true).text);
            Assert.Equal("Équipements", lService.EquipmentsButton.GetComponentInChildren<Text>(true).text);
            Assert.Equal("Équipements", lService.EquipmentsTitle.GetComponent<Text>().text);
            k.Click("Appeler");
            // The viewer's title is the fiche's name, Office.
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
            // Two breadcrumbs, one for Balades and one for Randonnées; the home adds none.
            Assert.Equal(2, UnityEngine.Object.FindObjectsOfType<AlbBreadcrumb>().Length);
            // Clicking the name Balades now leads back up one level, which leaves one breadcrumb
            // and the list's fiches.
            k.Click("Balades");
            Assert.Equal("/home/liste", k.Url);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<AlbBreadcrumb>());
            Assert.Contains("\"Tour du lac\"", k.Show);

            global::Kiosk.Execute("click " + cPrefix + "NavButtons/Back");
            // The return takes several frames, so the fact waits for the url. The 60 frames that
            // follow then let the home finish opening, as in the constructor.
            Assert.True(Served.Wait(() => k.Url == "/home"));
            EngineLoop.RunFrames(60);
            Assert.Contains("\"Mobilité\"", k.Show);

            // An url of no node leaves the navigation free
            k.Run.App.MenuMgr.NavigateTo("/home/ailleurs");
            EngineLoop.RunFrames(60);
            // Opening the list afterwards shows that navigation still answers.
            k.Go("/home/liste");
            Assert.Empty(k.Run.Errors);
        }
    }

    [Fact]
    public void TheLanguageSwitchReopensTheHomeInEnglish()
    {
        using (BrirelioRun k = new BrirelioRun())
        {
            k.Click("Balades");
            // Opens the language menu, then picks the language button cloned under Languages.
            global::Kiosk.Execute("click " + cPrefix + "ModuleParts/LanguageMenu/InvisibleButton");
            global::Kiosk.Execute("click " + cPrefix + "ModuleParts/LanguageMenu/Languages/Button(Clone)");
            // The switch reopens the home from flux_en.json, so the url comes back to /home even
            // though the list was open.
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

    // A node of the Mobilité side, with its breadcrumb.
    static string M(string pId, string pName, string pMain, string pModules = "")
    {
        // Every "style" in the JSON gets a breadcrumb before it, whereas B takes only the first.
        // Mobilité nodes use AlbFullMenuItem as their menu item.
        return Served.Node(pId, pName, pMain, "AlbFullMenuItem", "", "", pModules).Replace("\"style\"", "\"breadcrumb\": \"AlbBreadcrumb\", \"style\"");
    }

    [Fact]
    public void AGTFSLineIsAFicheOfItsStopsAndAStopShowsItsPopupAndTimetable()
    {
        // The GTFS source is a zip read from disk under Run.Root. Only route L1 is listed, and
        // lineBhv gives the fiche, item and breadcrumb templates for line nodes.
        string lGtfs = "\"gtfs\": { \"url\": \"file://" + System.IO.Path.Combine(Run.Root, "content/transport.zip") + "\", \"routes_id\": [\"L1\"], "
            + "\"lineBhv\": { \"main\": \"AlbFicheTransport\", \"menu_item\": \"AlbFicheItem\", \"breadcrumb\": \"AlbBreadcrumb\" } }";
        using (BrirelioRun k = new BrirelioRun(M("lignes", "Lignes", "AlbMainList", lGtfs),
            new Dictionary<string, string> { { "brirelio/styles.json", "[ { \"ref\": \"L1\", \"Track_lineCount\": \"1\" } ]" } }))
        {
            k.Go("/home/autre/lignes");
            k.Click("Col - Lac");
            // Split returns one more piece than there are separators: 4 stop clones give 5 pieces,
            // and the -1 brings the count back to 4.
            Assert.Equal(4, k.Show.Split("FicheTransport_Mobility_Stop(Clone)").Length - 1);
            // Clicking one of the line's stops opens both its popup and its timetable.
            k.Click("Gare");
            string lShow = k.Show;
            Assert.Contains("AlbStopPointPopup(Clone)", lShow);
            Assert.Contains("AlbTimetable(Clone)", lShow);
            Assert.Empty(k.Run.Errors);
        }
    }

    [Fact]
    public void APinDroppedOnTheMapIsTheItineraryDestination()
    {
        using (BrirelioRun k = new BrirelioRun(M("itin", "Itinéraire", "AlbFicheItinerary"),
            new Dictionary<string, string> { { "brirelio/styles.json", "[ { \"ref\": \"MobilityModule\", \"Track_lineCount\": \"1\" }, { \"ref\": \"default\", \"AlbFullMenuItem_color\": \"(200,60,0)\" } ]" } }))
        {
            // The Mobilité page's item takes the colour of the full menu items
            k.Go("/home/autre");
            // 200/255 and 60/255 turn the style's values into Unity's 0..1 channels, and alpha
            // stays at 1.
            Assert.Equal(new Color(200 / 255f, 60 / 255f, 0), UnityEngine.Object.FindObjectOfType<AlbFullMenuItem>().GetComponent<Image>().color);
            k.Click("Itinéraire");
            Assert.Equal("/home/autre/itin", k.Url);
            // Drags from screen point (440, 930) to (1500, 300), dropping the pin on the map; the
            // destination then reads "Point sur la carte".
            global::Kiosk.Execute("drag 440 930 1500 300");
            Assert.Contains("Text \"Point sur la carte\"", k.Show);
            k.Click("Calculer");
            // The routes arrive over several frames, so the fact waits until three itinerary items
            // exist.
            Assert.True(Served.Wait(() => UnityEngine.Object.FindObjectsOfType<ItineraryMenuItem>().Length == 3));

            // Back to the search, the dropped pin shows again at its place
            global::Kiosk.Execute("click " + cPrefix + "NavButtons/fakeReturn");
            // Each pin in the scene must be fully opaque, that is, shown again.
            Assert.All(UnityEngine.Object.FindObjectsOfType<AlbDragAndDropPin>(), p => Assert.Equal(1, p.GetComponent<Image>().color.a));
            Assert.Empty(k.Run.Errors);
        }
    }

    [Fact]
    public void AroundMeShowsTheNextDeparturesNearTheKioskAndTheNearPointsOfItsMenus()
    {
        // A service fiche given a world point; lPark does the same for a list node, and the
        // around-me node below names both in menusToDisplayOnMap.
        string lNear = M("pres", "Près", "AlbFicheService").Replace("AlbFullMenuItem", "AlbFicheItem").Replace("\"style\"", "\"world\": { \"geometry\": { \"type\": \"Point\", \"coordinates\": [925100, 6458100] } }, \"style\"");
        string lPark = M("parc", "Parc", "AlbMainList").Replace("AlbFullMenuItem", "AlbMenuItem").Replace("\"style\"", "\"world\": { \"geometry\": { \"type\": \"Point\", \"coordinates\": [925150, 6458150] } }, \"style\"");
        using (BrirelioRun k = new BrirelioRun(M("autour", "Autour", "AlbAroundMe", "\"menusToDisplayOnMap\": [\"pres\", \"parc\"]") + "," + lNear + "," + lPark,
            new Dictionary<string, string>
            {
                { "instantsystem/stops.txt", "stop_id,stop_name,stop_lat,stop_lon\nGARE,Gare,45.185415,5.867374\n" },
                { "instantsystem/routes.txt", "route_id,route_short_name,route_long_name,route_type\nL1,1,Gare - Lac,3\n" },
                { "instantsystem/trips.txt", "route_id,service_id,trip_id,trip_headsign\nL1,S,T1,Le Lac\n" },
                { "instantsystem/stop_times.txt", "trip_id,arrival_time,departure_time,stop_id,stop_sequence\nT1,08:00:00,08:00:00,GARE,1\n" }
            }))
        {
            k.Go("/home/autre/autour");
            // The departures come in after the page opens, so the fact waits until T1's 08:00
            // shows in the dump.
            Assert.True(Served.Wait(() => k.Show.Contains("T1 \"08:00\"")));
            string lShow = k.Show;
            Assert.Contains("Text \"Gare\"", lShow);
            Assert.Contains("Direction \"Le Lac\"", lShow);
            Assert.Contains("Name \"Près\"", lShow);

            // The menu item's grid (one item) is beside the fiches' one, not over it
            AlbAroundMe lAround = UnityEngine.Object.FindObjectOfType<AlbAroundMe>();
            Vector3[] lFiches = new Vector3[4], lMenus = new Vector3[4];
            ((RectTransform)lAround.gridItemsScroll.transform).GetWorldCorners(lFiches);
            ((RectTransform)lAround.gridItemsMenus.transform).GetWorldCorners(lMenus);
            // GetWorldCorners gives bottom-left first and top-right third. So if the fiches grid's
            // right edge is at or left of the menus grid's left edge, the two grids do not overlap
            // along x.
            Assert.True(lFiches[2].x <= lMenus[0].x);
            Assert.Empty(k.Run.Errors);
        }
    }
}
