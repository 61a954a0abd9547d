/*
 * Runs the data layer through full app starts and direct module loads, then checks the node tree,
 * behaviours, styles, languages and fetched media that result. Each test writes JSON flux and
 * style files into the run's work folder with Write and Flux, and points the config at them
 * through FileUrl. Drain steps a loading coroutine to its end in place, so module loads finish
 * before the next line runs. Each test works inside its own Run, which the using block disposes at
 * the end.
 */
using System.IO;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DataTests
{
    /// <summary>
    /// The folder is created first so that a path under a fresh content directory can be written,
    /// and an existing file with that name is overwritten. The full path is returned so the caller
    /// can pass it straight to FileUrl or ChangeConfiguration.
    /// </summary>
    static string Write(string pFolder, string pName, string pText)
    {
        Directory.CreateDirectory(pFolder);
        string lPath = Path.Combine(pFolder, pName);
        File.WriteAllText(lPath, pText);
        return lPath;
    }

    static JSONNode FileUrl(string pPath)
    {
        JSONArray lUrls = new JSONArray();
        lUrls.Add("file://" + pPath);
        return lUrls;
    }

    /// <summary>
    /// Builds one root node parc that holds lac and foret. Only the names and lac's media url
    /// change between calls, so the fr and en files share ids and urls. The arguments are pasted in
    /// without escaping, so they must hold no double quote. parc uses style parc, which the styles
    /// file in the first test matches by ref.
    /// </summary>
    static string Flux(string pPark, string pLake, string pMedia)
    {
        return "{ \"menu\": [ { \"id\": \"parc\", \"name\": \"" + pPark + "\","
            + " \"behaviour\": { \"main\": \"VtkFicheList\", \"menu_item\": \"VtkImageMenuItem\", \"breadcrumb\": \"NoBreadcrumb\", \"style\": \"parc\" },"
            + " \"menu\": [ { \"id\": \"lac\", \"name\": \"" + pLake + "\", \"behaviour\": { \"main\": \"VtkFicheService\", \"menu_item\": \"VtkFicheItem\" },"
            + " \"content\": { \"medias\": [ { \"url\": \"" + pMedia + "\" } ] } }, { \"id\": \"foret\", \"name\": \"Forêt\" } ] } ] }";
    }

    [Fact]
    public void TheStartBuildsTheTreeOfEachLanguageWithItsStylesAndFetchesItsMedia()
    {
        using (Run run = new Run())
        {
            string lContent = Path.Combine(run.WorkDir, "content");
            // The photo is the PNG of a 2×2 texture, so the media fetch can be checked byte for
            // byte at the end.
            byte[] lPhoto = new Texture2D(2, 2).EncodeToPNG();
            Directory.CreateDirectory(lContent);
            File.WriteAllBytes(Path.Combine(lContent, "photo.png"), lPhoto);
            string lMedia = "file://" + Path.Combine(lContent, "photo.png");
            // The test starts from the run's own config.json and overwrites only the data and
            // style keys, so the other settings stay as the Run left them.
            JSONNode lConfig = JSON.Parse(File.ReadAllText(Path.Combine(run.WorkDir, "config.json")));
            lConfig["data_urls_fr"] = FileUrl(Write(lContent, "flux_fr.json", Flux("Le parc", "Le lac", lMedia)));
            lConfig["data_urls_en"] = FileUrl(Write(lContent, "flux_en.json", Flux("The park", "The lake", lMedia)));
            lConfig["style_urls"] = FileUrl(Write(lContent, "styles.json", "[ { \"ref\": \"parc\", \"VtkFicheItem_TitleColor\": \"(0,94,140)\" } ]"));
            // The rewritten config is applied before RunUntilLoaded, so the start reads these file
            // urls.
            Config.ChangeConfiguration(Write(run.WorkDir, "config.json", lConfig.ToString()));

            Assert.True(Kiosk.RunUntilLoaded(run.App));
            Assert.Empty(run.Errors);
            DataManager lData = DataManager.GetInstance();
            DataNode lPark = lData.GetNode("/parc");
            DataNode lLake = lData.GetNode("/parc/lac");
            // Children keep the order of the flux and carry their full path as Url.
            Assert.Equal(new[] { "/parc/lac", "/parc/foret" }, lPark.Children.Select(c => c.Url));
            Assert.Equal(new[] { "Le lac", "VtkFicheService", "VtkFicheItem" }, new[] { lLake.Name, lLake.Behaviour.MainTemplate, lLake.Behaviour.MenuItemTemplate });
            Assert.Equal("NoBreadcrumb", lPark.Behaviour.BreadcrumbTemplate);
            Assert.Same(lPark, lData.GetParentNode(lLake));
            // The style value (0,94,140) is read as channels out of 255, so green is 94/255 ≈
            // 0.369 and blue is 140/255 ≈ 0.549. The three-argument Color constructor sets alpha
            // to 1.
            Assert.Equal(new Color(0, 94 / 255f, 140 / 255f), lPark.Behaviour.MainStyle.GetColor(VtkFicheItemStyle.TitleColor));
            // The media named in the lake's content ends up in MediaManager's folder under its own
            // file name, with the same bytes.
            Assert.Equal(lPhoto, File.ReadAllBytes(Path.Combine(MediaManager.GetInstance().MediaFolder, "photo.png")));

            // French is the starting language. Switching to en changes both the interface strings
            // and the tree that GetNode reads, here with no reload.
            Assert.Equal("Oui", LanguageManager.GetValue("Yes"));
            LanguageManager.GetInstance().SetLanguage("en");
            Assert.Equal("Yes", LanguageManager.GetValue("Yes"));
            Assert.Equal("The lake", lData.GetNode("/parc/lac").Name);
            Assert.Empty(run.Errors);
        }
    }

    // Settings without the flux urls of each language: the custom flux stands for every language.
    [Fact]
    public void TheCustomFluxAloneMakesTheTreeOfEachLanguage()
    {
        using (Run run = new Run())
        {
            string lContent = Path.Combine(run.WorkDir, "content");
            // Renaming every data_urls_ key to old_data_urls_ drops the per-language flux urls
            // from the settings, which leaves flux_custom as the only flux to load.
            JSONNode lConfig = JSON.Parse(File.ReadAllText(Path.Combine(run.WorkDir, "config.json")).Replace("\"data_urls_", "\"old_data_urls_"));
            // The media url is empty, so this flux names no media to fetch.
            lConfig["flux_custom"] = FileUrl(Write(lContent, "flux.json", Flux("Le parc", "Le lac", "")));
            lConfig["style_urls"] = FileUrl(Write(lContent, "styles.json", "[]"));
            Config.ChangeConfiguration(Write(run.WorkDir, "config.json", lConfig.ToString()));

            Assert.True(Kiosk.RunUntilLoaded(run.App));
            // Both language trees come from the one custom file, so the French name also appears
            // under en.
            Assert.Equal("Le lac", DataManager.GetInstance().GetNode("/parc/lac", "fr").Name);
            Assert.Equal("Le lac", DataManager.GetInstance().GetNode("/parc/lac", "en").Name);
            Assert.Empty(run.Errors);
        }
    }

    // The files that the GTFS and Citiz modules write: the chain of parents, then the new nodes under the last one.
    [Fact]
    public void NodesAreFoundByUrlOrIdAndModuleFilesJoinTheirParents()
    {
        using (Run run = new Run())
        {
            DataManager lData = DataManager.GetInstance();
            // Drain runs the load to completion before the next step. This file only goes into the
            // fr tree, which is why the en lookup at the end finds nothing.
            Drain(lData.LoadFileFromModule(Write(run.WorkDir, "flux.json", Flux("Le parc", "Le lac", "")), "fr"));
            // CreateParentStructure rebuilds the chain of ancestors down to lac as a new JSON tree
            // and returns its deepest node in lLast. Entries added to lLast's menu land under
            // /parc/lac once this file is loaded.
            JSONNode lFile = UtilsModule.CreateParentStructure(lData.GetNode("/parc/lac", "fr"), out JSONNode lLast);
            lLast["menu"].Add(JSON.Parse("{ \"id\": \"ligne\", \"name\": \"Ligne 1\", \"menu\": [ { \"id\": \"arret\", \"name\": \"Gare\" } ] }"));
            // Loading the second file merges into the existing tree instead of replacing it, so
            // /parc still counts two children, lac and foret.
            Drain(lData.LoadFileFromModule(Write(run.WorkDir, "created.json", lFile.ToString()), "fr"));

            DataNode lStop = lData.GetNode("/parc/lac/ligne/arret", "fr");
            Assert.Equal("Gare", lStop.Name);
            // GetNode takes either a full url or a bare id and returns the same node instance for
            // both.
            Assert.Same(lStop, lData.GetNode("arret", "fr"));
            Assert.Same(lData.GetNode("ligne", "fr"), lData.GetParentNode(lStop));
            Assert.Equal(2, lData.GetNode("/parc", "fr").Children.Count);
            // GetNodeAndChildren returns the node itself first, then the nodes below it, here the
            // ligne chain. An unknown key gives an empty sequence, not null.
            Assert.Equal(new[] { "/parc/lac", "/parc/lac/ligne", "/parc/lac/ligne/arret" }, lData.GetNodeAndChildren("lac").Select(n => n.Url));
            // A root-level node has no parent. A url that skips a level, such as /parc/ligne,
            // matches nothing.
            Assert.Null(lData.GetParentNode(lData.GetNode("/parc", "fr")));
            Assert.Null(lData.GetNode("/parc/ligne", "fr"));
            Assert.Null(lData.GetNode("ligne", "en"));
            Assert.Empty(lData.GetNodeAndChildren("/nothing"));
        }
    }

    [Fact]
    public void StyleValuesAreReadAsTheStylesFileWritesThem()
    {
        using (Run run = new Run())
        {
            // Keys follow the pattern Type_field, and values come as strings or numbers. The
            // colour (255, 0, 51, 102) maps channel by channel over 255 to (1, 0, 0.2, 0.4), with
            // alpha last.
            Style.LoadStyleFromModule(Write(run.WorkDir, "styles.json", "[ { \"ref\": \"s\", \"Zone_mainColor\": \"(255, 0, 51, 102)\", \"Zone_colorIndex\": \"\","
                + " \"StatiquePopup_position\": \"(1.5,-2,3)\", \"Track_deltaHeight\": 12.5, \"_Text_text-color\": \"(255,0,0)\", \"_Text_font-size\": \"40\","
                + " \"_Text_horizontal-align\": \"right\", \"_Text_vertical-align\": \"bottom\", \"_Text_case\": \"upper\" } ]"));
            Style lStyle = Style.GetStyle("s");
            Assert.Equal(new Color(1, 0, 0.2f, 0.4f), lStyle.GetColor(ZoneStyle.zoneColor));
            Assert.Equal(new Vector3(1.5f, -2, 3), lStyle.GetVec3(StatiquePopupStyle.position));
            // A three-value vector read as a Vector2 keeps its first two components.
            Assert.Equal(new Vector2(1.5f, -2), lStyle.GetVec2(StatiquePopupStyle.position));
            Assert.Equal(12.5f, lStyle.GetFloat(TrackStyle.deltaHeight));
            // An empty string counts as present for InfoExist but not for
            // InfoExistAndNotNullOrEmpty. A key that was never written reads as "", and an unknown
            // style ref gives white for colours.
            Assert.True(lStyle.InfoExist(ZoneStyle.colorIndex));
            Assert.False(lStyle.InfoExistAndNotNullOrEmpty(ZoneStyle.colorIndex));
            Assert.Equal("", lStyle.GetString(StatiquePopupStyle.height));
            Assert.Equal(Color.white, Style.GetStyle("missing").GetColor(ZoneStyle.zoneColor));

            // ApplyOnText reads the _Text_ keys: the string "40" becomes a font size of 40, right
            // plus bottom becomes LowerRight, and case upper rewrites the text itself to TITRE.
            Text lText = new GameObject("Text").AddComponent<Text>();
            lText.text = "Titre";
            Style.ApplyOnText("s", lText);
            Assert.Equal(new object[] { Color.red, 40, TextAnchor.LowerRight, "TITRE" }, new object[] { lText.color, lText.fontSize, lText.alignment, lText.text });
        }
    }

    /// <summary>
    /// Calls MoveNext until the coroutine ends. Every yielded value is ignored rather than waited
    /// on, so the whole routine runs within the call.
    /// </summary>
    static void Drain(System.Collections.IEnumerator pRoutine)
    {
        while (pRoutine.MoveNext())
        {
        }
    }
}
