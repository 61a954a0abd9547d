/*
 * Drives the Departemental app on served content the way a user would, with clicks on named
 * objects and keys of the on-screen keyboard. The tests then read the current Url, the displayed
 * tree (Show) and live components. DepartementalRun builds the shared content and waits for the
 * home list to open; tests that need other content build their own Served with a custom flux.
 * InView checks layout by world positions, so paging and scrolling are tested by where items sit
 * and not just by whether they exist.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The Departemental template, through the app as the start example runs it, on a content the test serves.
public class DepartementalTests
{
    /// <summary>
    /// Hierarchy path prefix of the canvas, used to click objects by path rather than by their
    /// visible text.
    /// </summary>
    const string cCanvas = "DepartementalCanvas(Clone)/MenuManager/";

    // A home and a list of 13 hikes (two pages of 12), one of them found by a word of its description only.
    sealed class DepartementalRun : Served
    {
        // The home list opens as the loading screen slides away.
        public DepartementalRun() : base(Content(), "DepartementalApp")
        {
            // The constructor returns only after these 60 frames, so each test starts on the
            // opened home list.
            EngineLoop.RunFrames(60);
        }

        static Dictionary<string, string> Content()
        {
            // Thirteen hikes, r1 to r13. Only r4 has its own name and the word Châtaigniers, so
            // any hit for chataig must be r4.
            string lHikes = string.Join(",", Enumerable.Range(1, 13).Select(i => i == 4
                ? Node("r4", "Bois de Crozant", "VtkFicheRando", "VtkPromoteMenuItem", "\"description\": \"Balade à l'ombre des Châtaigniers centenaires\"", "")
                : Node("r" + i, "Chemin " + i, "VtkFicheRando", "VtkPromoteMenuItem", "\"description\": \"Un sentier\"", "")));
            // home holds liste, which holds the hikes, which gives the urls /home/liste/rN that
            // the tests check.
            string lFlux = "{ \"menu\": [" + Node("home", "Accueil", "DptFicheList", "", "", Node("liste", "Randonnées", "DptFicheList", "VtkPromoteMenuItem", "", lHikes)) + "] }";
            return new Dictionary<string, string> { { "departemental/flux_fr.json", lFlux }, { "departemental/styles.json", "[]" } };
        }

        // The user touches the search bar, then the keys of the on-screen keyboard ('\b': the erase key).
        public void Type(string pText)
        {
            global::Kiosk.Execute("click " + cCanvas + "Search/SearchBar");
            foreach (char lKey in pText)
            {
                // Each character is clicked as the key with that label, and '\b' maps to Effacer.
                // So seven '\b' erase the seven letters of chataig.
                Click(lKey == '\b' ? "Effacer" : lKey.ToString());
            }
        }

        /// <summary>
        /// Reads the first Text under every live SearchItem. Their order follows FindObjectsOfType,
        /// so the tests only compare this with a single result or with none.
        /// </summary>
        public string[] Results => Object.FindObjectsOfType<SearchItem>().Select(i => i.GetComponentInChildren<Text>().text).ToArray();
    }

    // The item's top edge lies in the list's viewport.
    static bool InView(string pName)
    {
        // Finds the first Text with exactly this label and climbs to its Button, whose
        // RectTransform is taken as the item. First throws if no such text is shown.
        RectTransform lItem = (RectTransform)Object.FindObjectsOfType<Text>().First(t => t.text == pName).GetComponentInParent<Button>().transform;
        RectTransform lView = Object.FindObjectOfType<DptFicheList>().GetComponentInChildren<ScrollRect>().viewport;
        Vector3[] lItemCorners = new Vector3[4], lViewCorners = new Vector3[4];
        lItem.GetWorldCorners(lItemCorners);
        lView.GetWorldCorners(lViewCorners);
        // In GetWorldCorners' order, index 1 is the top-left corner and index 0 the bottom-left.
        // The item's top edge must be no more than 1 unit above the viewport's top and strictly
        // above its bottom. For example, with a viewport from 100 to 500, a top edge at 500.5
        // counts as in view and one at 100 does not.
        return lItemCorners[1].y <= lViewCorners[1].y + 1 && lItemCorners[1].y > lViewCorners[0].y;
    }

    [Fact]
    public void TheListShowsItsItemsOnPages()
    {
        using (DepartementalRun k = new DepartementalRun())
        {
            k.Click("Randonnées");
            Assert.Equal("/home/liste", k.Url);
            // Chemin 13 is in the shown tree but lies below the viewport on page 1, which holds
            // twelve items.
            Assert.Contains("\"Chemin 13\"", k.Show);
            Assert.True(InView("Chemin 1"));
            Assert.False(InView("Chemin 13"));

            // Page 2 moves the list so that Chemin 1 leaves the view and Chemin 13 enters it.
            global::Kiosk.Execute("click " + cCanvas + "MenuPart/Paging/Page2");
            Assert.False(InView("Chemin 1"));
            Assert.True(InView("Chemin 13"));

            k.Click("Chemin 13");
            Assert.Equal("/home/liste/r13", k.Url);
            global::Kiosk.Execute("click " + cCanvas + "Header/Home");
            // The Home click navigates over several frames, so the url is polled with Wait.
            Assert.True(Served.Wait(() => k.Url == "/"));
            Assert.Empty(k.Run.Errors);
        }
    }

    [Fact]
    public void ASearchFindsANodeByAWordOfItsDescriptionWithOrWithoutAccents()
    {
        using (DepartementalRun k = new DepartementalRun())
        {
            // The lowercase, unaccented chataig matches Châtaigniers inside a description. So
            // matching ignores case and accents and looks beyond the name.
            k.Type("chataig");
            Assert.Equal(new[] { "Bois de Crozant" }, k.Results);
            Assert.Contains("\"1 résultat\"", k.Show);

            // Seven erases clear the previous query before the accented attempt.
            k.Type("\b\b\b\b\b\b\b");
            k.Type("châtaig");
            Assert.Equal(new[] { "Bois de Crozant" }, k.Results);

            k.Click("Bois de Crozant");
            Assert.Equal("/home/liste/r4", k.Url);
            Assert.Contains("\"Balade à l'ombre des Châtaigniers centenaires\"", k.Show);
            // Opening a result also removes the on-screen keyboard.
            Assert.Null(Object.FindObjectOfType<FakeKeyboard>());
            Assert.Empty(k.Run.Errors);
        }
    }

    [Fact]
    public void ASearchOfTwoCharactersShowsNothing()
    {
        using (DepartementalRun k = new DepartementalRun())
        {
            // Two characters bring no results, and the status text stays on "Recherche en
            // cours...".
            k.Type("ch");
            Assert.Empty(k.Results);
            Assert.Contains("\"Recherche en cours...\"", k.Show);
        }
    }

    [Fact]
    public void TheAvailabilityFilterKeepsTheListsOrderOnOnePage()
    {
        // 13 hikes sorted by name, "Chemin 9" and "Chemin 12" open today, and a node without list item.
        string lHikes = string.Join(",", Enumerable.Range(1, 13).Select(i => Served.Node("r" + i, "Chemin " + i, "VtkFicheRando", "VtkPromoteMenuItem", "", "")))
            + "," + Served.Node("parking", "Parking", "VtkFicheService", "", "", "");
        // The extra last argument to Served.Node adds sorting by name and the url of the
        // availability feed to liste.
        string lFlux = "{ \"menu\": [" + Served.Node("home", "Accueil", "DptFicheList", "", "", Served.Node("liste", "Randonnées", "DptFicheList", "VtkPromoteMenuItem", "", lHikes,
            "\"sort\": \"name\", \"dispos\": [\"https://127.0.0.1:5443/departemental/dispos.json\"]")) + "] }";
        // The feed marks r9 and r12 as Open under today's local date, in yyyy-MM-dd.
        string lToday = System.DateTime.Now.ToString("yyyy-MM-dd");
        string lDispos = "{ \"data\": { \"createdAt\": \"" + lToday + "T00:00:00\", \"dispos\": { \"/home/liste/r9\": { \"" + lToday + "\": \"Open\" }, \"/home/liste/r12\": { \"" + lToday + "\": \"Open\" } } } }";
        using (Served k = new Served(new Dictionary<string, string> { { "departemental/flux_fr.json", lFlux }, { "departemental/styles.json", "[]" }, { "departemental/dispos.json", lDispos } }, "DepartementalApp"))
        {
            EngineLoop.RunFrames(60);
            k.Click("Randonnées");
            Assert.NotNull(Object.FindObjectOfType<DptPaging>());
            k.Click("Disponibles aujourd'hui");
            // Sorting by name as text puts Chemin 12 before Chemin 9, so the expected order is 12
            // then 9. The items are read in order of their x position so that the layout shows the
            // order. The parking node has no list item.
            Assert.Equal(new[] { "Chemin 12", "Chemin 9" }, Object.FindObjectOfType<DptFicheList>().GetComponentsInChildren<VtkPromoteMenuItem>()
                .OrderBy(i => ((RectTransform)i.transform).anchoredPosition.x).Select(i => i.GetComponentInChildren<Text>().text));
            // With only two results left, the paging control is gone.
            Assert.Null(Object.FindObjectOfType<DptPaging>());
            Assert.Empty(k.Run.Errors);
        }
    }

    [Fact]
    public void TheSurveyButtonsHighlightStopsAtHome()
    {
        string lFlux = "{ \"menu\": [" + Served.Node("home", "Accueil", "DptFicheList", "", "", Served.Node("liste", "Randonnées", "DptFicheList", "VtkPromoteMenuItem", "", ""))
            + ", { \"id\": \"satisfaction\", \"name\": \"Satisfaction\", \"questions\": [ { \"id\": \"accueil\", \"question\": \"Satisfait ?\" } ] } ] }";
        // Setting Satisfaction_timeBeforeHighlight to 1 shortens the delay before the highlight
        // starts.
        using (Served k = new Served(new Dictionary<string, string> { { "departemental/flux_fr.json", lFlux }, { "departemental/styles.json", "[]" } }, "DepartementalApp", "{ \"Satisfaction_timeBeforeHighlight\": 1 }"))
        {
            EngineLoop.RunFrames(60);
            k.Click("Randonnées");
            Image lHighlight = Object.FindObjectOfType<Departemental_Satisfaction>().Highlight;
            // The highlight blinks on a page, then stays off at home.
            Assert.True(Served.Wait(() => lHighlight.color.a < 0.5f));
            // The highlight's alpha dropped below 0.5 on the list page, so it was already blinking
            // before Home is clicked.
            global::Kiosk.Execute("click " + cCanvas + "Header/Home");
            Assert.True(Served.Wait(() => k.Url == "/"));
            float lMax = 0;
            // Over 600 frames at home the maximum alpha is tracked, so a blink in any of those
            // frames would raise lMax above 0.
            for (int i = 0; i < 600; i++)
            {
                EngineLoop.RunFrame();
                lMax = Mathf.Max(lMax, lHighlight.color.a);
            }
            Assert.Equal(0f, lMax);
            Assert.Empty(k.Run.Errors);
        }
    }

    [Fact]
    public void TheCityNamesOfTheSettingsStandOnTheMap()
    {
        string lFlux = "{ \"menu\": [" + Served.Node("home", "Accueil", "DptFicheList", "", "", "") + "] }";
        // The settings name department 23 and the server of its file.
        using (Served k = new Served(new Dictionary<string, string> { { "departemental/flux_fr.json", lFlux }, { "departemental/styles.json", "[]" },
            { "departemental/23_landmarks_infos.json", "[ { \"name\": \"Guéret\", \"x\": 922000, \"y\": 6460500 } ]" } }, "DepartementalApp"))
        {
            // LandmarkModule's children are named after the city names in the served file.
            Transform lNames = GameObject.Find("LandmarkModule").transform;
            Assert.Equal("Guéret", lNames.GetChild(0).name);
            Assert.Equal(new Vector3(-3000, 0, 2500), lNames.GetChild(0).position);
            Assert.Empty(k.Run.Errors);
        }
    }
}
