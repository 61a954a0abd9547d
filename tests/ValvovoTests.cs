using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The Valvovo menus, through the app as the start example runs it, on a content the test serves.
public class ValvovoTests
{

    // The server stand-in on a content of its own: a home, a list of 13 fiches (a hike and services) with an
    // availability feed where f1 is open today, f2 closed today and f3 open tomorrow only.
    sealed class ValvovoRun : IDisposable
    {
        public readonly Run Run;
        readonly Process mServer;
        readonly string mContent = Path.Combine(Path.GetTempPath(), "valvovo-content-" + Guid.NewGuid().ToString("N"));

        public ValvovoRun()
        {
            Directory.CreateDirectory(mContent);
            string lFiches = string.Join(",", Enumerable.Range(1, 13).Select(i => i == 1
                ? Node("f1", "Tour du lac", "VtkFicheRando", "VtkFicheItem", "\"description\": \"Une boucle au bord de l'eau\", \"distance\": \"7.5\", \"durationStr\": \"2h30\", \"pdf\": \"https://127.0.0.1:5443/lac.pdf\"", "")
                : Node("f" + i, "Service " + i, "VtkFicheService", "VtkFicheItem", "\"phone\": \"04 00 00 00 0" + (i % 10) + "\"", "")));
            string lList = Node("liste", "Randonnées", "VtkFicheList", "VtkPromoteMenuItem", "", lFiches, "\"dispos\": [\"https://127.0.0.1:5443/dispos.json\"]");
            string lFlux = "{ \"menu\": [" + Node("home", "Accueil", "", "", "", lList + "," + Node("infos", "Infos", "VtkFicheList", "VtkImageMenuItem", "", "")) + "] }";
            File.WriteAllText(Path.Combine(mContent, "flux_fr.json"), lFlux);
            File.WriteAllText(Path.Combine(mContent, "flux_en.json"), lFlux);
            File.WriteAllText(Path.Combine(mContent, "styles.json"), "[]");
            string lToday = DateTime.Now.ToString("yyyy-MM-dd"), lTomorrow = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
            File.WriteAllText(Path.Combine(mContent, "dispos.json"), "{ \"data\": { \"createdAt\": \"2026-01-01T00:00:00\", \"dispos\": { \"/home/liste/f1\": { \""
                + lToday + "\": \"Open\" }, \"/home/liste/f2\": { \"" + lToday + "\": \"Close\" }, \"/home/liste/f3\": { \"" + lTomorrow + "\": \"Open\" } } } }");

            mServer = Process.Start(new ProcessStartInfo("dotnet", "\"" + Path.Combine(Run.Root, "stubs/Server/bin/Debug/net10.0/Server.dll") + "\" \"" + mContent + "\" 5443") { RedirectStandardOutput = true });
            mServer.BeginOutputReadLine();
            // Ready when it serves this flux (another server may hold the port).
            using (HttpClient lClient = new HttpClient(new HttpClientHandler { ServerCertificateCustomValidationCallback = (m, c, ch, e) => true }))
            {
                Assert.True(Wait(() => { try { return lClient.GetStringAsync("https://127.0.0.1:5443/flux_fr.json").Result == lFlux; } catch (AggregateException) { return false; } }, false));
            }
            Run = new Run();
            Assert.True(Wait(() => Run.App.MenuMgr != null && Run.App.MenuMgr.lastInteractionTime != float.MaxValue));
        }

        static string Node(string pId, string pName, string pMain, string pItem, string pContent, string pChildren, string pModules = "")
        {
            return "{ \"id\": \"" + pId + "\", \"name\": \"" + pName + "\", \"behaviour\": { \"main\": \"" + pMain + "\", \"menu_item\": \"" + pItem
                + "\", \"style\": \"default\" }, \"content\": { " + pContent + " }, \"modules\": { " + pModules + " }, \"menu\": [" + pChildren + "] }";
        }

        // Frames run until the condition holds, at most 20 s of wall clock (downloads end in later frames).
        public static bool Wait(Func<bool> pCondition, bool pFrames = true)
        {
            Stopwatch lWatch = Stopwatch.StartNew();
            while (!pCondition())
            {
                if (lWatch.Elapsed.TotalSeconds > 20)
                {
                    return false;
                }
                if (pFrames)
                {
                    EngineLoop.RunFrame();
                }
                else
                {
                    System.Threading.Thread.Sleep(50);
                }
            }
            return true;
        }

        public string Url => Run.App.MenuMgr.CurrentUrl;

        // A click on the active button that shows this text, as the user's touch; then the navigation runs.
        public void Click(string pText)
        {
            Text lText = UnityEngine.Object.FindObjectsOfType<Text>().First(t => t.isActiveAndEnabled && t.text == pText);
            ExecuteEvents.ExecuteHierarchy(lText.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);
            EngineLoop.RunFrames(60);
        }

        public void Go(string pUrl)
        {
            Run.App.MenuMgr.NavigateTo(pUrl);
            Assert.True(Wait(() => Url == pUrl));
            EngineLoop.RunFrames(60);
        }

        public string Show => global::Kiosk.Execute("show");

        public void Dispose()
        {
            Run.Dispose();
            mServer.Kill();
            mServer.WaitForExit();
            Directory.Delete(mContent, true);
        }
    }

    [Fact]
    public void TheListShowsItsFichesAndPages()
    {
        using (ValvovoRun k = new ValvovoRun())
        {
            Assert.Contains("Infos", k.Show);
            k.Click("Randonnées");
            Assert.Equal("/home/liste", k.Url);
            string lShow = k.Show;
            Assert.Contains("\"13 résultats\"", lShow);
            Assert.Contains("\"Tour du lac\"", lShow);
            Assert.Contains("\"Service 13\"", lShow);
            Assert.Equal(2, k.Run.App.MenuMgr.GetComponentsInChildren<Button>().Count(b => b.name.StartsWith("VtkPage")));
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
            Assert.Contains("\"7.5 km\"", lShow);
            Assert.Contains("\"2h30\"", lShow);
            k.Click("Télécharger");
            Assert.Contains("\"Téléchargez la fiche PDF\"", k.Show);
            k.Click("Fermer");
            Assert.Null(UnityEngine.Object.FindObjectOfType<VtkQRPopup>());

            k.Go("/home/liste/f2");
            Assert.Contains("\"04 00 00 00 02\"", k.Show);
            Assert.DoesNotContain("Tour du lac", k.Show);
        }
    }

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
    public void BackAndHomeReturn()
    {
        using (ValvovoRun k = new ValvovoRun())
        {
            k.Click("Randonnées");
            k.Click("Service 3");
            Assert.Equal("/home/liste/f3", k.Url);
            global::Kiosk.Execute("click ValvovoCanvas(Clone)/MenuManager/MenuPart/Header/Back");
            Assert.True(ValvovoRun.Wait(() => k.Url == "/home/liste"));
            EngineLoop.RunFrames(60);
            Assert.Contains("\"Service 3\"", k.Show);
            Assert.Single(UnityEngine.Object.FindObjectsOfType<VtkFicheList>());

            global::Kiosk.Execute("click ValvovoCanvas(Clone)/MenuManager/MenuPart/Header/Home");
            Assert.True(ValvovoRun.Wait(() => k.Url == "/"));
            EngineLoop.RunFrames(60);
            Assert.Empty(UnityEngine.Object.FindObjectsOfType<VtkFicheList>());
            Assert.Contains("\"Randonnées\"", k.Show);
            Assert.Empty(k.Run.Errors);
        }
    }
}
