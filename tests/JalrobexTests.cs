/*
 * Exercises the Jalrobex app's menus end to end on one shared content. JalrobexRun builds that
 * flux with small helpers, serves it, and waits for the home url and 180 frames. Its ClickTo
 * handles clicks that navigate. The tests then read what the screen shows (Show), the current Url
 * and live components. The season is a static field set to summer while the content is built, so a
 * run starts on the summer branch until a test clicks HIVER. Two tests build their own Served when
 * they need a different tree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The Jalrobex menus, through JalrobexApp as the start example runs it, on a content the test serves.
public class JalrobexTests
{
    /// <summary>
    /// Command prefix for clicks on objects inside the network list's viewport; each call appends
    /// the path of the object to click.
    /// </summary>
    const string cNetwork = "click JalrobexCanvas(Clone)/Jalrobex_Mobility(Clone)/Background/MenuZone/Jalrobex_NetworkMenu(Clone)/Scroll View/Viewport/";

    // Summer: a list of two popups (the lake open today, the waterfall closed today in the availability feed, the
    // lake's popup has a zone that opens the services, an image and a film, the waterfall's shows a video) and a
    // services list; winter: a ski list holding a ski-domain fiche with four slopes of four colours in two sectors and
    // a domain without slopes; the network's line, as GTFSModule writes it, with its two stops and its return
    // direction; a partners image of two rows on the home.
    sealed class JalrobexRun : Served
    {
        /// <summary>
        /// pSettings passes extra settings through, for example to turn off OpenCloseModule. The
        /// constructor waits for the home url "/" and then 180 frames, so each test starts on a
        /// settled home screen.
        /// </summary>
        public JalrobexRun(string pSettings = null) : base(Content(), "JalrobexApp", pSettings)
        {
            Assert.True(Wait(() => Url == "/"));
            EngineLoop.RunFrames(180);
        }

        /// <summary>
        /// Builds an ImageAndTextPopup node with a description and its clickable zones given as raw
        /// JSON objects, with no zones by default.
        /// </summary>
        static string Popup(string pId, string pName, string pDescription, string pZones = "")
        {
            return Node(pId, pName, "ImageAndTextPopup", "SimpleMenuItem", "\"description\": \"" + pDescription + "\", \"clickableZones\": [" + pZones + "]", "");
        }

        // A node placed on the map (Lambert-93 around the settings' centre)
        static string Placed(string pNode, string pType, string pCoordinates)
        {
            // Adds a world geometry by rewriting the end of the behaviour text. It only takes
            // effect when the node text holds exactly that ending; otherwise the node comes back
            // without a position.
            return pNode.Replace("\"style\": \"default\" }", "\"style\": \"default\", \"world\": { \"geometry\": { \"type\": \"" + pType + "\", \"coordinates\": " + pCoordinates + " } } }");
        }

        static string Slope(string pId, string pName, string pColor, string pSector, int pX)
        {
            // Each slope is a line spanning 1500 by 1000 map units, from (pX, 6458000) to (pX +
            // 1500, 6459000). Each one has its own colour and sector.
            return Placed(Node(pId, pName, "ImageAndTextPopup", "SimpleMenuItem", "\"slope_color\": \"" + pColor + "\", \"type\": \"piste\", \"secteur\": \"" + pSector + "\", \"description\": \"Piste " + pColor + "\", \"clickableZones\": []", ""),
                "LineString", "[[" + pX + ", 6458000], [" + (pX + 1500) + ", 6459000]]");
        }

        static Dictionary<string, string> Content()
        {
            // The season is set before the content is built, so the run opens on the summer
            // branch.
            Season.selectedSeason = SeasonEnum.SUMMER;
            string lPartners = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "kiosk-jalrobex-partenaires.png");
            // Writes a 500×290 PNG to the temp folder; the JalrobexMenu style names this file as
            // the partners image.
            System.IO.File.WriteAllBytes(lPartners, new Texture2D(500, 290).EncodeToPNG());
            // The lake popup gets two medias, an image first and then a film. A later test checks
            // that the image is the one shown.
            string lMedias = "\"medias\": [ { \"url\": \"file://" + System.IO.Path.Combine(Run.Root, "content/media/lac.png") + "\" }, { \"url\": \"file://" + System.IO.Path.Combine(Run.Root, "content/jalrobex/film.mp4") + "\" } ], ";
            // The lake popup's zone targets services and closes the popup. The cascade's only
            // media is an mp4 from the server.
            string lActivities = Node("activites", "Activités", "SimpleListMenu", "SimpleMenuItem", "",
                Popup("lac", "Tour du lac", "Une boucle facile", "{ \"offset\": \"(0,0,0,0)\", \"targetId\": \"services\", \"closePopup\": \"true\" }").Replace("\"clickableZones\"", lMedias + "\"clickableZones\"") + "," + Popup("cascade", "La cascade", "Trente mètres de chute").Replace("\"clickableZones\"", "\"medias\": [ { \"url\": \"https://127.0.0.1:5443/jalrobex/cascade.mp4\" } ], \"clickableZones\""),
                "\"dispos\": [\"https://127.0.0.1:5443/jalrobex/dispos.json\"]");
            // The summer node's own media is the partners image file.
            string lSummer = Node("ete", "Été", "", "", "\"medias\": [ { \"url\": \"file://" + lPartners + "\" } ]", lActivities + "," + Node("services", "Services", "SimpleListMenu", "SimpleMenuItem", "", Popup("office", "Office de tourisme", "Place de la mairie")));
            // There are two sectors: col holds the green and blue slopes, and lacs holds the red
            // and black ones. The sector nodes are StationPopups placed as points, and col carries
            // the phone number that a test reads later.
            string lSlopes = string.Join(",", Slope("marmottes", "Les Marmottes", "verte", "col", 925000), Slope("chamois", "Le Chamois", "bleue", "col", 925200),
                Slope("combe", "La Combe", "rouge", "lacs", 925400), Slope("mur", "Le Mur", "noire", "lacs", 925600),
                Placed(Node("col", "Secteur du Col", "StationPopup", "SimpleMenuItem", "\"city\": \"Valvovo\", \"phone\": \"04 00 00 00 01\", \"mails\": \"col@example.org\"", ""), "Point", "[925500, 6458500]"),
                Placed(Node("lacs", "Secteur des Lacs", "StationPopup", "SimpleMenuItem", "\"city\": \"Valvovo\"", ""), "Point", "[926000, 6458500]"));
            string lDomain = Node("domaine", "Domaine des Aiguilles", "FicheDomaine", "SimpleMenuItem", "\"description\": \"Quatre pistes\", \"altMin\": \"1200\", \"altMax\": \"2400\", \"activities\": [\"Ski alpin\"]", lSlopes);
            // blanc has no children, for the case of a domain without slopes.
            string lWinter = Node("hiver", "Hiver", "", "", "", Node("ski", "Ski", "SimpleListMenu", "SimpleMenuItem", "", lDomain + "," + Node("blanc", "Domaine du Lac Blanc", "FicheDomaine", "SimpleMenuItem", "\"description\": \"Sans pistes\"", "")));
            // Makes two stop nodes, each using its argument as both id and name.
            Func<string, string, string> lStops = (pFirst, pLast) => Node(pFirst, pFirst, "AlbStopPointPopup", "NoMenuItem", "", "") + "," + Node(pLast, pLast, "AlbStopPointPopup", "NoMenuItem", "", "");
            // The return stops get ids prefixed with r, such as rCol, so they stay distinct from
            // the outward stops that share their names.
            string lLine = Node("J1", "Col - Lac", "FicheTransport_Mobility", "LineMenuItem", "\"sName\": \"J\", \"color\": \"005E8C\", \"textColor\": \"FFFFFF\"",
                lStops("Col", "Le Lac") + "," + Node("J1_return", "Col - Lac", "FicheTransport_Mobility", "LineMenuItem", "", lStops("Le Lac", "Col").Replace("\"id\": \"", "\"id\": \"r")));
            string lLines = "," + Node("mobility", "Mobilité", "", "", "", Node("mobility_lines", "Lignes", "SimpleListMenu", "", "", lLine));
            string lFlux = "{ \"menu\": [" + lSummer + "," + lWinter + lLines + "] }";
            // The feed marks lac as Open and cascade as Close under today's local date.
            string lToday = DateTime.Now.ToString("yyyy-MM-dd");
            return new Dictionary<string, string>
            {
                { "jalrobex/flux_fr.json", lFlux }, { "jalrobex/flux_en.json", lFlux }, { "jalrobex/styles.json", "[ { \"ref\": \"default\", \"Track_lineCount\": \"1\", \"ImageAndTextPopup_width\": \"900\", \"ImageAndTextPopup_height\": \"600\" }, { \"ref\": \"JalrobexMenu\", \"JalrobexMenu_partners\": \"kiosk-jalrobex-partenaires.png\" } ]" },
                { "jalrobex/cascade.mp4", "vidéo" },
                { "jalrobex/dispos.json", "{ \"data\": { \"createdAt\": \"" + lToday + "T00:00:00\", \"dispos\": { \"/ete/activites/lac\": { \"" + lToday + "\": \"Open\" }, \"/ete/activites/cascade\": { \"" + lToday + "\": \"Close\" } } } }" }
            };
        }

        // A click that navigates: then the navigation runs to its end (camera flight included)
        public void ClickTo(string pText, string pUrl)
        {
            // Clicks, then waits for the target url, then runs 180 more frames so the transition
            // finishes before the test reads the screen.
            Click(pText);
            Assert.True(Wait(() => Url == pUrl));
            EngineLoop.RunFrames(180);
        }
    }

    [Fact]
    public void TheHomeStartsTheSeasonsFirstTabAndItsTabsAndHomeButtonsNavigate()
    {
        using (JalrobexRun k = new JalrobexRun())
        {
            string lShow = k.Show;
            Assert.Contains("\"Activités\"", lShow);
            Assert.Contains("\"Services\"", lShow);
            Assert.DoesNotContain("\"Ski\"", lShow);
            // The partners' two rows: their button unfolds them
            Assert.Contains("\"Partenaires\"", lShow);

            // Démarrer opens the first tab of the current season, here the summer activities list.
            k.ClickTo("Démarrer", "/ete/activites");
            lShow = k.Show;
            Assert.Contains("\"Tour du lac\"", lShow);
            Assert.Contains("\"La cascade\"", lShow);

            k.ClickTo("Services", "/ete/services");
            Assert.Contains("\"Office de tourisme\"", k.Show);
            Assert.DoesNotContain("\"Tour du lac\"", k.Show);

            k.ClickTo("Accueil", "/");
            Assert.Contains("\"Démarrer\"", k.Show);
            Assert.Empty(k.Run.Errors);
        }
    }

    [Fact]
    public void TheSeasonSwitchShowsTheWinterBranch()
    {
        using (JalrobexRun k = new JalrobexRun())
        {
            // HIVER changes the static season, and the home shows the winter branch in place of
            // summer.
            k.Click("HIVER");
            Assert.Equal(SeasonEnum.WINTER, Season.selectedSeason);
            string lShow = k.Show;
            Assert.Contains("\"Ski\"", lShow);
            Assert.DoesNotContain("\"Activités\"", lShow);

            k.ClickTo("Démarrer", "/hiver/ski");
            Assert.Contains("\"Domaine des Aiguilles\"", k.Show);
            Assert.DoesNotContain("\"Services\"", k.Show);
            Assert.Empty(k.Run.Errors);
        }
    }

    [Fact]
    public void TheListsFilterKeepsOnlyTodaysOpenItems()
    {
        using (JalrobexRun k = new JalrobexRun())
        {
            k.ClickTo("Démarrer", "/ete/activites");
            // The filter toggles, so a second click brings the closed cascade back.
            k.Click("Disponible aujourd'hui");
            Assert.Contains("\"Tour du lac\"", k.Show);
            Assert.DoesNotContain("\"La cascade\"", k.Show);
            k.Click("Disponible aujourd'hui");
            Assert.Contains("\"La cascade\"", k.Show);
        }
    }

    [Fact]
    public void TheSkiDomainFicheCountsItsSlopesAndFiltersThemByColourAndSector()
    {
        using (JalrobexRun k = new JalrobexRun())
        {
            k.Click("HIVER");
            k.ClickTo("Démarrer", "/hiver/ski");
            k.ClickTo("Domaine des Aiguilles", "/hiver/ski/domaine");
            string lShow = k.Show;
            Assert.Contains("\"1200 m\"", lShow);
            Assert.Contains("\"Quatre pistes\"", lShow);
            Assert.Contains("\"Ski alpin\"", lShow);
            // "0/1" appears four times in the shown tree, once per colour; each colour has a
            // single slope.
            Assert.Equal(4, lShow.Split("\"0/1\"").Length - 1);
            Assert.Contains("\"8 km\"", lShow);

            k.Click("Voir les pistes");
            Assert.Contains("\"La Combe\"", k.Show);
            // Clicking Rouges hides the red slope, La Combe, while the black slope, Le Mur, stays.
            k.Click("Rouges");
            lShow = k.Show;
            Assert.DoesNotContain("\"La Combe\"", lShow);
            Assert.Contains("\"Le Mur\"", lShow);
            // Choosing the col sector keeps its green and blue slopes and drops Le Mur, which
            // belongs to lacs.
            k.Click("Secteur du Col");
            lShow = k.Show;
            Assert.Contains("\"Les Marmottes\"", lShow);
            Assert.Contains("\"Le Chamois\"", lShow);
            Assert.DoesNotContain("\"Le Mur\"", lShow);

            // The sector's popup on its pin: its button shows the sector's slopes
            k.Run.App.MenuMgr.NavigateTo("/hiver/ski/domaine/col");
            // After navigating straight to the col node, these frames let its StationPopup open
            // and show col's phone number.
            EngineLoop.RunFrames(60);
            Assert.Contains("\"04 00 00 00 01\"", k.Show);
            Assert.Empty(k.Run.Errors);
        }
    }

    [Fact]
    public void TheSkiDomainFichesOpenWithoutTheOpenCloseModuleAndWithoutSlopes()
    {
        // With OpenCloseModule turned off, the domain fiches still open, and the slopes button
        // appears only for the domain that has slopes.
        using (JalrobexRun k = new JalrobexRun("{ \"OpenCloseModule\": false }"))
        {
            k.Click("HIVER");
            k.ClickTo("Démarrer", "/hiver/ski");
            k.ClickTo("Domaine des Aiguilles", "/hiver/ski/domaine");
            Assert.Contains("\"Voir les pistes\"", k.Show);
            k.ClickTo("Retour", "/hiver/ski");
            k.ClickTo("Domaine du Lac Blanc", "/hiver/ski/blanc");
            Assert.Contains("\"Sans pistes\"", k.Show);
            Assert.DoesNotContain("\"Voir les pistes\"", k.Show);
            Assert.Empty(k.Run.Errors);
        }
    }

    [Fact]
    public void APopupShowsItsNodeAndItsZoneOpensTheTarget()
    {
        using (JalrobexRun k = new JalrobexRun())
        {
            k.ClickTo("Démarrer", "/ete/activites");
            k.Click("Tour du lac");
            Assert.Contains("\"Une boucle facile\"", k.Show);
            // Its first media, the image, and not the film
            Transform lPopup = UnityEngine.Object.FindObjectOfType<ImageAndTextPopup>().transform;
            // The image object is active and the video player is not, so the first media is the
            // one displayed.
            Assert.True(lPopup.Find("Background/Image").gameObject.activeSelf);
            Assert.False(lPopup.Find("Background/VideoPlayer").gameObject.activeSelf);
            // Opening a popup leaves the url unchanged.
            Assert.Equal("/ete/activites", k.Url);

            // The zone's object is named after its target, Fake_services. Clicking it closes the
            // popup and takes the menu to /ete/services.
            global::Kiosk.Execute("click JalrobexCanvas(Clone)/ImageAndTextPopup(Clone)/ClickableZone/Fake_services");
            Assert.True(Served.Wait(() => k.Url == "/ete/services"));
            EngineLoop.RunFrames(60);
            Assert.DoesNotContain("\"Une boucle facile\"", k.Show);
            Assert.Contains("\"Office de tourisme\"", k.Show);
            Assert.Empty(k.Run.Errors);
        }
    }

    // The video's render texture goes with the popup that shows it.
    [Fact]
    public void AVideoPopupReleasesItsRenderTextureWhenItCloses()
    {
        using (JalrobexRun k = new JalrobexRun())
        {
            k.ClickTo("Démarrer", "/ete/activites");
            k.Click("La cascade");
            // The video player draws into a RenderTexture, which is kept so the test can check it
            // after closing.
            Texture lTexture = GameObject.Find("JalrobexCanvas(Clone)/ImageAndTextPopup(Clone)/Background/VideoPlayer").GetComponent<RawImage>().texture;
            Assert.IsType<RenderTexture>(lTexture);
            global::Kiosk.Execute("click JalrobexCanvas(Clone)/ImageAndTextPopup(Clone)/Background/TitleImage/CrossButton");
            Assert.Null(UnityEngine.Object.FindObjectOfType<ImageAndTextPopup>());
            // After closing, Unity's overloaded == reports the destroyed texture as null, which is
            // why Assert.True is used here rather than Assert.Null.
            Assert.True(lTexture == null);
        }
    }

    [Fact]
    public void TheNetworkListsTheLinesAndALineShowsItsStopsInBothDirections()
    {
        using (JalrobexRun k = new JalrobexRun())
        {
            k.Click("Réseau");
            Assert.Contains("ItemName \"Col - Lac\"", k.Show);
            // The line opens through its FakeButton. The first direction lists Col before Le Lac.
            global::Kiosk.Execute(cNetwork + "SimpleListMenu(Clone)/LineMenuItem(Clone)/FakeButton");
            string lShow = k.Show;
            Assert.True(lShow.IndexOf("\"Col\"") > 0 && lShow.IndexOf("\"Col\"") < lShow.IndexOf("\"Le Lac\""));
            // SwitchDirection shows the return direction, where Le Lac comes first.
            global::Kiosk.Execute(cNetwork + "FicheTransport_Mobility(Clone)/Header/SwitchDirection");
            lShow = k.Show;
            Assert.True(lShow.IndexOf("\"Le Lac\"") > 0 && lShow.IndexOf("\"Le Lac\"") < lShow.IndexOf("\"Col\""));
            Assert.Empty(k.Run.Errors);
        }
    }

    [Fact]
    public void TheDepartmentBranchComesFirstAndItsButtonSwitchesToTheOfficesWhereARedirectLeadsOn()
    {
        // Builds a SimpleListMenu node with the given children.
        Func<string, string, string, string> lList = (pId, pName, pChildren) => Served.Node(pId, pName, "SimpleListMenu", "SimpleMenuItem", "", pChildren);
        string lDepartment = Served.Node("office_dpt", "Département", "", "", "", Served.Node("ete_office", "Été", "", "", "",
            lList("sites", "Sites", Served.Node("gorges", "Gorges", "ImageAndTextPopup", "SimpleMenuItem", "\"description\": \"Un canyon\"", ""))));
        // This node has no content of its own; its redirect names the services id, so clicking it
        // leads to /ete/services.
        string lRedirect = "{ \"id\": \"vers\", \"name\": \"Vers les services\", \"redirect\": \"services\", \"behaviour\": { \"menu_item\": \"SimpleMenuItem\" }, \"menu\": [] }";
        string lOffice = Served.Node("ete", "Été", "", "", "", lList("activites", "Activités", lRedirect) + "," + lList("services", "Services", lList("office", "Office", "")));
        string lFlux = "{ \"menu\": [" + lDepartment + "," + lOffice + "] }";
        // The season is set here because this test builds its own Served and does not go through
        // JalrobexRun's Content.
        Season.selectedSeason = SeasonEnum.SUMMER;
        using (Served k = new Served(new Dictionary<string, string> { { "jalrobex/flux_fr.json", lFlux }, { "jalrobex/flux_en.json", lFlux }, { "jalrobex/styles.json", "[]" } }, "JalrobexApp"))
        {
            // Waits for a url, then runs 180 frames. The department branch comes first in the
            // flux, and the app starts on it at /office_dpt/.
            Action<string> lAt = pUrl => { Assert.True(Served.Wait(() => k.Url == pUrl)); EngineLoop.RunFrames(180); };
            lAt("/office_dpt/");
            k.Click("Démarrer");
            lAt("/office_dpt/ete_office/sites");
            Assert.Contains("\"Gorges\"", k.Show);
            k.Click("Accueil");
            lAt("/office_dpt/");
            // DptBouton on the home switches to the offices branch at "/".
            global::Kiosk.Execute("click JalrobexCanvas(Clone)/MenuManager/Home/DptBouton");
            lAt("/");
            k.Click("Démarrer");
            lAt("/ete/activites");
            k.Click("Vers les services");
            lAt("/ete/services");
            Assert.Contains("\"Office\"", k.Show);
            Assert.Empty(k.Run.Errors);
        }
    }
}
