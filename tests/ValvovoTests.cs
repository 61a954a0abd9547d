/*
 * Drives the app's menus through Served on a generated content: a list of 13 fiches with an
 * availability feed, and an Infos list holding one image item. Each test navigates with Click, Go
 * or Kiosk.Execute commands and checks the URL, the text dump of the UI, component states or the
 * error log. Navigation can finish in later frames, so tests poll the URL with Served.Wait or run
 * frames before checking. Two tests build their own flux, one to check sorting beside a node
 * without an item and one to check the camera rotator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The Valvovo menus, through the app as the start example runs it, on a content the test serves.
public class ValvovoTests
{

    // The server stand-in on a content of its own: a home, a list of 13 fiches (a hike and services) with an
    // availability feed where f1 is open today, f2 closed today and f3 open tomorrow only; a list "Infos" with an image item.
    sealed class ValvovoRun : Served
    {
        public ValvovoRun() : base(Content())
        {
        }

        // Service 4 has a photo.
        static readonly string Photo = ", \"medias\": [ { \"url\": \"file://" + System.IO.Path.Combine(Run.Root, "content/media/compass.png") + "\" } ]";

        static Dictionary<string, string> Content()
        {
            // i = 1 gives the hike f1 with description, distance, duration and pdf; every other i
            // gives a service whose phone ends with i % 10, e.g. f12 ends with 2 like f2.
            string lFiches = string.Join(",", Enumerable.Range(1, 13).Select(i => i == 1
                ? Node("f1", "Tour du lac", "VtkFicheRando", "VtkFicheItem", "\"description\": \"Une boucle au bord de l'eau\", \"distance\": \"7.5\", \"durationStr\": \"2h30\", \"pdf\": \"https://127.0.0.1:5443/lac.pdf\"", "")
                : Node("f" + i, "Service " + i, "VtkFicheService", "VtkFicheItem", "\"phone\": \"04 00 00 00 0" + (i % 10) + "\"" + (i == 4 ? Photo : ""), "")));
            // The list node carries the dispos URL that the availability filter reads.
            string lList = Node("liste", "Randonnées", "VtkFicheList", "VtkPromoteMenuItem", "", lFiches, "\"dispos\": [\"https://127.0.0.1:5443/dispos.json\"]");
            // Home holds the list and Infos, and Infos holds the single image item Plan des
            // pistes.
            string lFlux = "{ \"menu\": [" + Node("home", "Accueil", "", "", "", lList + "," + Node("infos", "Infos", "VtkFicheList", "VtkImageMenuItem", "", Node("plan", "Plan des pistes", "VtkFicheList", "VtkImageMenuItem", "", ""))) + "] }";
            // The yyyy-MM-dd form matches the date keys of the dispos feed.
            string lToday = DateTime.Now.ToString("yyyy-MM-dd"), lTomorrow = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
            return new Dictionary<string, string>
            {
                { "flux_fr.json", lFlux }, { "flux_en.json", lFlux }, { "styles.json", "[]" },
                { "dispos.json", "{ \"data\": { \"createdAt\": \"" + lToday + "T00:00:00\", \"dispos\": { \"/home/liste/f1\": { \""
                    + lToday + "\": \"Open\" }, \"/home/liste/f2\": { \"" + lToday + "\": \"Close\" }, \"/home/liste/f3\": { \"" + lTomorrow + "\": \"Open\" } } } }" }
            };
        }
    }

    [Fact]
    public void TheListShowsItsFichesAndPages()
    {
        using (ValvovoRun k = new ValvovoRun())
        {
            // The home menu shows the Infos item before any click.
            Assert.Contains("Infos", k.Show);
            k.Click("Randonnées");
            Assert.Equal("/home/liste", k.Url);
            string lShow = k.Show;
            Assert.Contains("\"13 résultats\"", lShow);
            Assert.Contains("\"Tour du lac\"", lShow);
            Assert.Contains("\"Service 13\"", lShow);
            // Page chips are buttons whose names start with VtkPage; 13 fiches give two of them.
            Assert.Equal(2, k.Run.App.MenuMgr.GetComponentsInChildren<Button>().Count(b => b.name.StartsWith("VtkPage")));

            // A list of one page: its chip has a size.
            k.Go("/home/infos");
            // Single also checks that a one-item list gets exactly one chip.
            RectTransform lChip = (RectTransform)k.Run.App.MenuMgr.GetComponentsInChildren<Button>().Single(b => b.name.StartsWith("VtkPage")).transform;
            // A NaN width would mean the chip's layout was never sized.
            Assert.False(float.IsNaN(lChip.rect.width));
        }
    }

    [Fact]
    public void AListOpenedASecondTimeShowsItsImageItemOnce()
    {
        using (ValvovoRun k = new ValvovoRun())
        {
            k.Click("Infos");
            k.Go("/");
            k.Click("Infos");
            // Reopening the list must not add a second item; the dump has one line per element, so
            // the label must occur on exactly one line.
            Assert.Single(k.Show.Split('\n'), l => l.Contains("\"Plan des pistes\""));
            Assert.Empty(k.Run.Errors);
            k.Click("Plan des pistes");
            Assert.Equal("/home/infos/plan", k.Url);
        }
    }

    [Fact]
    public void AClickTakesTheNthItemOfAName()
    {
        using (ValvovoRun k = new ValvovoRun())
        {
            k.Click("Randonnées");
            // The #2 suffix picks the second element with that path among the same-named items, so
            // it opens f2.
            global::Kiosk.Execute("click ValvovoCanvas(Clone)/MenuManager/MenuPart/VtkFicheList(Clone)/Scroll View/Viewport/MenuGrid/Page/VtkFicheItem(Clone)#2");
            // The click navigates asynchronously, so the URL is polled.
            Assert.True(Served.Wait(() => k.Url == "/home/liste/f2"));
        }
    }

    [Fact]
    public void AFicheShowsTheTextsOfItsNodeAndItsQRPopup()
    {
        using (ValvovoRun k = new ValvovoRun())
        {
            k.Go("/home/liste/f1");
            string lShow = k.Show;
            Assert.Contains("\"Tour du lac\"", lShow);
            Assert.Contains("\"Une boucle au bord de l'eau\"", lShow);
            // The distance field gets " km" appended on the fiche.
            Assert.Contains("\"7.5 km\"", lShow);
            Assert.Contains("\"2h30\"", lShow);
            // Télécharger opens the QR popup for the pdf, and Fermer destroys it.
            k.Click("Télécharger");
            Assert.Contains("\"Téléchargez la fiche PDF\"", k.Show);
            k.Click("Fermer");
            Assert.Null(UnityEngine.Object.FindObjectOfType<VtkQRPopup>());

            k.Go("/home/liste/f2");
            Assert.Contains("\"04 00 00 00 02\"", k.Show);
            // Going to f2 replaces f1's fiche, so none of its texts remain.
            Assert.DoesNotContain("Tour du lac", k.Show);
        }
    }

    [Fact]
    public void AServiceFicheLeavesItsPhotosTabForTheFullView()
    {
        using (ValvovoRun k = new ValvovoRun())
        {
            // f4 is the only fiche with a photo.
            k.Go("/home/liste/f4");
            const string cFiche = "click ValvovoCanvas(Clone)/MenuManager/MenuPart/VtkFicheService(Clone)/";
            // Switching to the map, opening the Photos tab and switching back must leave the
            // photos tab (index 2) closed and the first tab open.
            global::Kiosk.Execute(cFiche + "SwitchMap");
            global::Kiosk.Execute(cFiche + "Tabs/TabsButtons/Photos");
            global::Kiosk.Execute(cFiche + "SwitchMap");
            VtkFicheService lFiche = UnityEngine.Object.FindObjectOfType<VtkFicheService>();
            Assert.False(lFiche.TabsContent[2].activeSelf);
            Assert.True(lFiche.TabsContent[0].activeSelf);
            // The border's width must stay within the full view's bounds of 0 to 950.
            Assert.InRange(lFiche.border_bottomRight.rect.width, 0, 950);
            Assert.Empty(k.Run.Errors);
        }
    }

    /// <summary>
    /// Disponible keeps only items whose feed marks them Open on today's date; f2 is closed, f3
    /// opens tomorrow and the ten fiches with no entry are dropped, leaving 1 of 13. A second click
    /// restores all 13.
    /// </summary>
    [Fact]
    public void TheAvailabilityFilterKeepsOnlyTodaysOpenItems()
    {
        using (ValvovoRun k = new ValvovoRun())
        {
            k.Go("/home/liste");
            k.Click("Disponible");
            string lShow = k.Show;
            Assert.Contains("\"1 résultats\"", lShow);
            Assert.Contains("\"Tour du lac\"", lShow);
            Assert.DoesNotContain("\"Service 2\"", lShow);
            Assert.DoesNotContain("\"Service 3\"", lShow);
            k.Click("Disponible");
            Assert.Contains("\"13 résultats\"", k.Show);
        }
    }

    [Fact]
    public void TheAvailabilityFilterKeepsTheListsOrderBesideANodeWithoutItem()
    {
        // Sorted by name: "Col" (open today), "Lac" (open today), and a node without list item.
        string lFiches = Served.Node("lac", "Lac", "VtkFicheService", "VtkFicheItem", "", "") + "," + Served.Node("col", "Col", "VtkFicheService", "VtkFicheItem", "", "")
            + "," + Served.Node("parking", "Parking", "VtkFicheService", "", "", "");
        string lFlux = "{ \"menu\": [" + Served.Node("home", "Accueil", "", "", "", Served.Node("liste", "Sorties", "VtkFicheList", "VtkPromoteMenuItem", "", lFiches,
            "\"sort\": \"name\", \"dispos\": [\"https://127.0.0.1:5443/dispos.json\"]")) + "] }";
        string lToday = DateTime.Now.ToString("yyyy-MM-dd");
        string lDispos = "{ \"data\": { \"createdAt\": \"" + lToday + "T00:00:00\", \"dispos\": { \"/home/liste/lac\": { \"" + lToday + "\": \"Open\" }, \"/home/liste/col\": { \"" + lToday + "\": \"Open\" } } } }";
        using (Served k = new Served(new Dictionary<string, string> { { "flux_fr.json", lFlux }, { "flux_en.json", lFlux }, { "styles.json", "[]" }, { "dispos.json", lDispos } }))
        {
            k.Go("/home/liste");
            k.Click("Disponible");
            Assert.Contains("\"2 résultats\"", k.Show);
            // Items are ordered by their x position, so this checks the on-screen order rather
            // than the order of the children.
            Assert.Equal(new[] { "Col", "Lac" }, UnityEngine.Object.FindObjectOfType<VtkFicheList>().GetComponentsInChildren<VtkFicheItem>().OrderBy(i => ((RectTransform)i.transform).anchoredPosition.x)
                .Select(i => i.CurrentData.Name));
            // Leaving the filtered list must not log errors.
            k.Go("/");
            Assert.Empty(k.Run.Errors);
        }
    }

    [Fact]
    public void TheListsPagesFollowTheFingerDuringADrag()
    {
        using (ValvovoRun k = new ValvovoRun())
        {
            k.Go("/home/liste");
            ScrollWithSwipe lScroll = UnityEngine.Object.FindObjectOfType<VtkFicheList>().GetComponentInChildren<ScrollWithSwipe>();
            float lStart = lScroll.content.position.x;
            // The drag starts at (540, 1000) and moves 30 units left, both on the pointer and as
            // the event delta.
            PointerEventData lFinger = new PointerEventData(EventSystem.current) { position = new Vector2(540, 1000) };
            ExecuteEvents.Execute(lScroll.gameObject, lFinger, ExecuteEvents.beginDragHandler);
            lFinger.delta = new Vector2(-30, 0);
            lFinger.position += lFinger.delta;
            ExecuteEvents.Execute(lScroll.gameObject, lFinger, ExecuteEvents.dragHandler);
            // During the drag the content follows the finger exactly, within 0.01.
            Assert.Equal(lStart - 30, lScroll.content.position.x, 0.01f);
            ExecuteEvents.Execute(lScroll.gameObject, lFinger, ExecuteEvents.endDragHandler);
            Assert.Empty(k.Run.Errors);
        }
    }

    [Fact]
    public void BackAndHomeReturn()
    {
        // Back must return to the same single list, and Home must destroy it.
        using (ValvovoRun k = new ValvovoRun())
        {
            k.Click("Randonnées");
            k.Click("Service 3");
            Assert.Equal("/home/liste/f3", k.Url);
            global::Kiosk.Execute("click ValvovoCanvas(Clone)/MenuManager/MenuPart/Header/Back");
            Assert.True(Served.Wait(() => k.Url == "/home/liste"));
            // Sixty frames let the transition finish before the scene is inspected.
            EngineLoop.RunFrames(60);
            Assert.Contains("\"Service 3\"", k.Show);
            // Exactly one list proves Back reused the list instead of stacking a new one.
            Assert.Single(UnityEngine.Object.FindObjectsOfType<VtkFicheList>());

            global::Kiosk.Execute("click ValvovoCanvas(Clone)/MenuManager/MenuPart/Header/Home");
            Assert.True(Served.Wait(() => k.Url == "/"));
            EngineLoop.RunFrames(60);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<VtkFicheList>());
            Assert.Contains("\"Randonnées\"", k.Show);
            Assert.Empty(k.Run.Errors);
        }
    }

    [Fact]
    public void ADragOnTheRotatorTurnsTheCamera()
    {
        // The home node carries the compass image that the style below names as the rotator's
        // front image.
        string lFlux = "{ \"menu\": [" + Served.Node("home", "Accueil", "", "", "\"medias\": [ { \"url\": \"file://" + System.IO.Path.Combine(Run.Root, "content/media/compass.png") + "\" } ]", "") + "] }";
        string lStyles = "[ { \"ref\": \"RotatorModule\", \"CamRotatorModule_FrontImage\": \"compass.png\", \"CamRotatorModule_Size\": \"(600,0)\", \"CamRotatorModule_Position\": \"(0,60)\" } ]";
        // The extra arguments start ValvovoApp with a configuration that enables RotatorModule.
        using (Served k = new Served(new Dictionary<string, string> { { "flux_fr.json", lFlux }, { "flux_en.json", lFlux }, { "styles.json", lStyles } }, "ValvovoApp", "{ \"RotatorModule\": true }"))
        {
            // The loading screen slides away.
            EngineLoop.RunUntil(() => UnityEngine.Object.FindObjectOfType<LoadingManager>() == null, 600);
            Transform lCamera = k.Run.App.CameraMgr.transform;
            float lYaw = lCamera.eulerAngles.y;
            // The drag moves 200 pixels to the right at a fixed height.
            global::Kiosk.Execute("drag 440 120 640 120");
            // DeltaAngle handles the wrap at 360°, so a turn from 1° to 355° reads as −6.
            Assert.InRange(Mathf.DeltaAngle(lYaw, lCamera.eulerAngles.y), -30, -2);
            Assert.Empty(k.Run.Errors);
        }
    }
}
