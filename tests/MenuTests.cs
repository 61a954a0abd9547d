/*
 * Tests the menu layer: list sorting and packing, menu creation from a node's template prefab, UI
 * animations, the inactivity timeout and the intro screen, and two formatting helpers. TestItem is
 * a minimal IMenu so menus can be built from a prefab the test writes. StartWithTestItem writes
 * that prefab after the app has loaded, then points the data path at it. RecordingMenuManager
 * replaces navigation with a log of URLs, so the timeout can be observed without loading anything.
 * Time-dependent tests advance the engine loop with RunFor until Time.time reaches a bound.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

// A menu item of the tests' own prefab "TestItem".
public class TestItem : MonoBehaviour, IMenu<SimpleListMenuStyle, SimpleListMenuData>
{
    public RectTransform RectTr { get; set; }
    public DataNode CurrentData { get; set; }
    public bool IsSelected { get; set; }
    public bool IsPopup => false;
    public void Init(DataNode pNode, Transform pParent, Style pStyle)
    {
        // The cast needs the instance to carry a RectTransform, which the written prefab lists as
        // its first component.
        RectTr = (RectTransform)transform;
        CurrentData = pNode;
        RectTr.SetParent(pParent);
    }
    /// <summary>
    /// Empty coroutines, so opening and closing finish at once.
    /// </summary>
    public IEnumerator OnOpen() { yield break; }
    public IEnumerator OnClose() { yield break; }
    public void Select(DataNode pNode) { }
    public void Deselect(DataNode pNode) { }
}

// Records where the timeout sends the app.
public class RecordingMenuManager : MenuManager
{
    public List<string> Urls = new List<string>();
    /// <summary>
    /// Left empty, so adding this manager to a GameObject sets nothing else up.
    /// </summary>
    public override void Setup() { }
    public override void UpdateLanguage() { }
    public override void NavigateTo(string url)
    {
        // Records the URL and moves CurrentUrl without loading any menu; the timeout test reads
        // Urls to count the navigations.
        Urls.Add(url);
        CurrentUrl = url;
    }
}

public class MenuTests
{
    // The app started, then the prefabs read from the test's folder, which holds "TestItem".
    static Run StartWithTestItem()
    {
        Run run = new Run();
        Assert.True(Kiosk.RunUntilLoaded(run.App));
        // The prefab goes under the run's own work folder, so each run gets a fresh copy.
        string assets = Path.Combine(run.WorkDir, "Assets");
        Directory.CreateDirectory(Path.Combine(assets, "Resources"));
        File.WriteAllText(Path.Combine(assets, "Resources", "TestItem.prefab.json"),
            "{ \"name\": \"TestItem\", \"components\": [ { \"type\": \"RectTransform\" }, { \"type\": \"TestItem\" } ] }");
        // The data path switches only after the app has loaded, so later prefab lookups find
        // TestItem there.
        Application.SetDataPath(assets);
        return run;
    }

    static DataNode Node(string name, string content, string itemTemplate = "TestItem", params DataNode[] children)
    {
        // content is inserted unquoted, so it must be valid JSON text; the node's path is "/" plus
        // its name.
        DataNode node = new DataNode(JSON.Parse("{\"id\":\"" + name + "\",\"name\":\"" + name + "\",\"behaviour\":{\"main\":\"TestItem\",\"menu_item\":\""
            + itemTemplate + "\"},\"content\":" + content + ",\"modules\":{}}"), "/" + name);
        // Children are attached after construction and are not encoded in the JSON.
        node.Children.AddRange(children);
        return node;
    }

    static void RunFor(float seconds)
    {
        float end = Time.time + seconds;
        // The frame cap is int.MaxValue, so only the time condition ends the loop.
        EngineLoop.RunUntil(() => Time.time >= end, int.MaxValue);
    }

    [Fact]
    public void AListTakesTheChildrenInTheOrderAndPacksItsNodeAsksFor()
    {
        using (Run run = StartWithTestItem())
        {
            // The ranks are strings, and c10 comes after c3 in the expected order, so the sort
            // compares them as numbers: as text, "10" would come before "2".
            DataNode list = Node("list", "{}", "TestItem",
                Node("c10", "{\"rank\":\"10\",\"type\":\"Bus\"}"),
                Node("c2", "{\"rank\":\"2\",\"type\":\"Available\"}"),
                Node("c3", "{\"rank\":\"3\"}"),
                Node("c1", "{\"rank\":\"1\",\"type\":\"Bus\"}"),
                Node("stop", "{\"rank\":\"0\",\"type\":\"Bus\"}", "NoMenuItem"));
            // sort names the content field to order by, and pack names the field to group by.
            list.Behaviour.ModulesNode = JSON.Parse("{\"sort\":\"rank\",\"pack\":\"type\"}");
            BaseListBehavior behavior = new GameObject("List", typeof(RectTransform)).AddComponent<BaseListBehavior>();

            Dictionary<string, List<DataNode>> packs = behavior.FilterSortAndPackChildren(list);
            // Keys appear in order of first sight in the sorted list: c1 is Bus, c2 is Available
            // under its label "Disponible", and c3 has no type, so it falls into "nopack". The
            // "stop" node, with NoMenuItem, appears nowhere.
            Assert.Equal(new[] { "Bus", "Disponible", "nopack" }, packs.Keys);
            Assert.Equal(new[] { "c1", "c10" }, packs["Bus"].Select(n => n.Name));
            // Turns the shown label back into the value stored in content.
            Assert.Equal("Available", behavior.GetValuePack("Disponible"));
            Assert.Equal(new[] { "c1", "c2", "c3", "c10" }, behavior.FilterAndSortChildren(list).Select(n => n.Name));

            List<IMenu<InfosEnum, InfosEnum>> items = packs.Values.SelectMany(p => p).Select(n => behavior.CreateItem(n, behavior.transform)).ToList();
            // Items follow the pack order, not the rank order, and any item not parented to the
            // behaviour would show as null.
            Assert.Equal(new[] { "c1", "c10", "c2", "c3" }, items.Select(i => i.RectTr.parent == behavior.transform ? i.CurrentData.Name : null));

            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void MenusComeFromTheTemplatePrefabOfTheirNode()
    {
        using (Run run = StartWithTestItem())
        {
            DataNode node = Node("fiche", "{}");
            Transform parent = run.App.MainCanvas.transform;
            IMenu<InfosEnum, InfosEnum> menu = run.App.MenuMgr.CreateMenu(node, parent);
            Assert.Same(node, menu.CurrentData);
            Assert.Same(parent, menu.RectTr.parent);
            // TestItem.IsPopup returns false, and the manager reports this node as not a popup.
            Assert.False(run.App.MenuMgr.IsPopupMenu(node));

            node.Behaviour.MainTemplate = "NoSuchTemplate";
            Assert.Null(run.App.MenuMgr.CreateMenu(node, parent));
            // A prefab without the interface gives nothing, and its copy goes.
            Assert.Null(Utils.CreateObjectWithInterface("TestItem", typeof(IResizable), out GameObject copy));
            Assert.Null(copy);
            // Unity destroys objects at the end of the frame, so one frame runs before counting;
            // the single TestItem left is the menu created above.
            EngineLoop.RunFrame();
            Assert.Single(Object.FindObjectsOfType<TestItem>());
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void AnAnimationEndsAtItsTargetAfterItsDuration()
    {
        // No Run is created here, so the loop is reset to start from a clean time and clean
        // coroutines.
        EngineLoop.Reset();
        RectTransform panel = (RectTransform)new GameObject("Panel", typeof(RectTransform)).transform;
        UIAnim_Group group = new UIAnim_Group();
        group.AddAnimation(new UIAnim_GoToPosition(0.5f, panel, new Vector3(100, 50, 0)));
        // The panel was made with only a RectTransform, so the CanvasGroup read below must come
        // from this alpha animation.
        group.AddAnimation(new UIAnim_ChangeAlphaGroup(0.25f, panel, 0f, false, 0, true));
        UIAnim_Sequence sequence = new UIAnim_Sequence();
        sequence.AddAnimation(group);
        float end = -1;
        sequence.AddAnimation(new UIAnim_CallAction(() => end = Time.time));
        CoroutineObject.GetInstance().StartCoroutine(sequence.DoAnimation());

        RunFor(0.25f);
        // Halfway through the 0.5 s move, x is expected near 50 of the 100.
        Assert.InRange(panel.anchoredPosition.x, 40f, 60f);
        Assert.True(sequence.isAnimated);
        // At most 100 frames are allowed for the sequence to finish.
        EngineLoop.RunUntil(() => !sequence.isAnimated, 100);
        Assert.Equal(new Vector2(100, 50), panel.anchoredPosition);
        Assert.Equal(0f, panel.GetComponent<CanvasGroup>().alpha);
        // The action runs only after the group's longer animation, 0.5 s, and within a few frames
        // of it.
        Assert.InRange(end, 0.5f, 0.55f);
    }

    [Fact]
    public void AfterTheTimeoutTheAppGoesBackToItsStartUrl()
    {
        using (Run run = new Run())
        {
            Assert.True(Kiosk.RunUntilLoaded(run.App));
            // The app's own menu manager stops its coroutines here, so its timeout doesn't also
            // fire.
            run.App.MenuMgr.StopAllCoroutines();
            RecordingMenuManager menus = new GameObject("Menus", typeof(RectTransform)).AddComponent<RecordingMenuManager>();
            // A frame runs so the new manager is live before its interaction time is set to now.
            EngineLoop.RunFrame();
            menus.lastInteractionTime = Time.time;

            // One second before the timeout nothing has moved; two seconds later, the timeout has
            // passed and exactly one navigation to "/" is recorded.
            RunFor(Config.Other.Timeout - 1);
            Assert.Empty(menus.Urls);
            RunFor(2);
            Assert.Equal(new[] { "/" }, menus.Urls);
            // Once at the start url, the 3D hides behind its last image until the next touch.
            RunFor(Config.Other.Timeout + 3);
            // Already at the start URL, a second timeout does not navigate again.
            Assert.Single(menus.Urls);
            Assert.False(run.App.inactivityHide3D.gameObject.activeSelf);
            Input.SetMouse(Vector3.zero, true);
            // Two frames let the press be seen and the 3D view be shown again.
            EngineLoop.RunFrames(2);
            Assert.True(run.App.inactivityHide3D.gameObject.activeSelf);
            Assert.Empty(run.Errors);
        }
    }

    [Fact]
    public void AListsAvailabilityFilterWorksWithNoItemClosedToday()
    {
        // The static season is set before the app starts, so the summer branch "ete" is the one
        // the flux path uses.
        Season.selectedSeason = SeasonEnum.SUMMER;
        // A node without list item, then the lake, open today.
        string lList = Served.Node("activites", "Activités", "SimpleListMenu", "SimpleMenuItem", "", Served.Node("parking", "Parking", "ImageAndTextPopup", "", "", "") + ","
            + Served.Node("lac", "Tour du lac", "ImageAndTextPopup", "SimpleMenuItem", "\"clickableZones\": []", ""),
            "\"dispos\": [\"https://127.0.0.1:5443/jalrobex/dispos.json\"]");
        string lFlux = "{ \"menu\": [" + Served.Node("ete", "Été", "", "", "", lList) + "," + Served.Node("hiver", "Hiver", "", "", "", "") + "] }";
        // Today's local date keys the availability entry, so the lake counts as open on the day
        // the test runs.
        string lToday = System.DateTime.Now.ToString("yyyy-MM-dd");
        // The dispos entry is keyed by the lake's node path and by the date.
        using (Served k = new Served(new Dictionary<string, string> { { "jalrobex/flux_fr.json", lFlux }, { "jalrobex/flux_en.json", lFlux }, { "jalrobex/styles.json", "[]" },
            { "jalrobex/dispos.json", "{ \"data\": { \"createdAt\": \"" + lToday + "T00:00:00\", \"dispos\": { \"/ete/activites/lac\": { \"" + lToday + "\": \"Open\" } } } }" } }, "JalrobexApp"))
        {
            // The 180 frames let the start screen and the list settle before each click.
            EngineLoop.RunFrames(180);
            k.Click("Démarrer");
            Assert.True(Served.Wait(() => k.Url == "/ete/activites"));
            EngineLoop.RunFrames(180);
            // The parking node has no list item, and this filter must still show the lake.
            k.Click("Disponible aujourd'hui");
            Assert.Contains("\"Tour du lac\"", k.Show);
            Assert.Empty(k.Run.Errors);
        }
    }

    [Fact]
    public void TheIntroScreenClosedAfterTheTimeoutAtTheStartUrlStaysClosed()
    {
        // The intro image is a local file, so it loads without the test server.
        string lIntro = "{ \"id\": \"dynamic_screen\", \"name\": \"Veille\", \"content\": { \"images\": [\"file://" + Path.Combine(Run.Root, "content/media/compass.png") + "\"], \"times\": [8] }, \"modules\": {} }";
        string lFlux = "{ \"menu\": [" + lIntro + "," + Served.Node("home", "Accueil", "", "", "", "") + "] }";
        using (Served k = new Served(new Dictionary<string, string> { { "flux_fr.json", lFlux }, { "flux_en.json", lFlux }, { "styles.json", "[]" } }))
        {
            const string cClose = "click DynamicScreenCanvas(Clone)/Background/TransparentButton";
            GameObject intro = GameObject.Find("DynamicScreenCanvas(Clone)");
            global::Kiosk.Execute(cClose);
            Assert.False(intro.activeSelf);
            // The timeout at the start url shows it again, once.
            RunFor(Config.Other.Timeout + 3);
            Assert.True(intro.activeSelf);
            global::Kiosk.Execute(cClose);
            Assert.False(intro.activeSelf);
            Assert.Empty(k.Run.Errors);
        }
    }

    [Fact]
    public void VectorsAreReadFromTheirTextWhateverTheCulture()
    {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // French culture uses a comma as the decimal separator, so "1.5" parses right only if the
        // helpers don't depend on the current culture.
        CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
        try
        {
            Assert.Equal(new Vector2(1.5f, -2f), Utils.Str2Vec2("(1.5,-2)"));
            Assert.Equal(new Vector3(3, 4, 5), Utils.Str2Vec3(" (3, 4 ,5) "));
            Assert.Equal(new Vector4(7, 8, 0, 0), Utils.Str2Vec4("(7,8)"));
            // An unreadable component reads as 0, and null reads as the zero vector.
            Assert.Equal(new Vector2(0, 2), Utils.Str2Vec2("(x,2)"));
            Assert.Equal(Vector3.zero, Utils.Str2Vec3(null));
        }
        finally
        {
            // Restored in finally, so a failed assertion doesn't leave the thread in French
            // culture.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void DurationsShowTheMinutesBegun()
    {
        Assert.Equal("0min", Utils.SecondsToDisplayMinutes(0));
        // 61 s has begun a second minute, so it shows "2min"; 3599 s rounds up to 60 minutes and
        // shows "1h00", and 5400 s is 90 minutes, shown as "1h30".
        Assert.Equal("2min", Utils.SecondsToDisplayMinutes(61));
        Assert.Equal("1h00", Utils.SecondsToDisplayMinutes(3599));
        Assert.Equal("1h30", Utils.SecondsToDisplayMinutes(5400));
    }
}
