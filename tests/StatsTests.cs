/*
 * Checks the statistics lines, the satisfaction survey and the mailing of a fiche. The first test
 * serves a flux through Served, clicks through the menu, sends the fiche by mail and reads back
 * both the statistics file and the written mail. The other two tests set up a plain Run, edit its
 * config.json and reload it before they look at the download module or the survey.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Statistics, the satisfaction survey and the fiche sent by mail.
public class StatsTests
{
    static string StatsFile(Run pRun)
    {
        // The file name carries today's date, so the file being read is the one the app writes on
        // the day the test runs.
        return Path.Combine(pRun.WorkDir, "Stats", "stats_" + DateTime.Now.ToString("yyyyMMdd") + ".txt");
    }

    [Fact]
    public void OpeningAFicheAndMailingItAreRecordedAndTheMailReachesTheOffice()
    {
        // A fiche node carrying a pdf link and a gpx link, and with no children.
        string lFiche = Served.Node("f1", "Tour du lac", "VtkFicheRando", "VtkFicheItem",
            "\"pdf\": \"https://example.org/lac.pdf\", \"gpx\": \"https://example.org/lac.gpx\"", "");
        // The fiche sits two levels down: home, then liste, then f1.
        string lFlux = "{ \"menu\": [" + Served.Node("home", "Accueil", "", "", "", Served.Node("liste", "Randonnées", "VtkFicheList", "VtkPromoteMenuItem", "", lFiche)) + "] }";
        using (Served k = new Served(new Dictionary<string, string> { { "flux_fr.json", lFlux }, { "flux_en.json", lFlux }, { "styles.json", "[]" } }))
        {
            k.Click("Randonnées");
            k.Click("Tour du lac");
            string[] lLines = File.ReadAllLines(StatsFile(k.Run));
            // Lines are matched on their ending, which holds the fields after the first ones.
            Assert.Contains(lLines, l => l.EndsWith(";;;;event;StartApp;;"));
            Assert.Contains(lLines, l => l.EndsWith(";liste;;/home/liste;consultation;Randonnées;Fiche;"));
            Assert.Contains(lLines, l => l.EndsWith(";f1;;/home/liste/f1;consultation;Tour du lac;Fiche;"));

            // The true argument also finds the module while it is inactive.
            DownloadModule lDownload = k.Run.App.MainCanvas.GetComponentInChildren<DownloadModule>(true);
            // 1080 / 1920 gives a scale of 0.5625 on each axis.
            Assert.Equal(Vector3.one * (1080 / 1920f), lDownload.transform.localScale);
            // Gives the module the fiche node, and one frame lets it apply that node before the
            // buttons are clicked.
            lDownload.SetData(DataManager.GetInstance().GetNode("/home/liste/f1"));
            EngineLoop.RunFrame();
            k.Click("Recevoir par courriel");
            k.Click("Envoyer");
            k.Click("Valider");
            Assert.True(Served.Wait(() => lDownload.mailSent));
            Assert.Contains("\"Le courriel a été envoyé\"", k.Show);
            // Single demands that exactly one mail was written to the mail sink's folder.
            string lMail = File.ReadAllText(Directory.GetFiles(Path.Combine(k.Content, "mails")).Single());
            Assert.Contains("To: office@valvovo.example", lMail);
            Assert.Contains("Subject: Tour du lac", lMail);
            // Both links of the fiche appear one after the other in the mail text.
            Assert.Contains("https://example.org/lac.pdf=0Ahttps://example.org/lac.gpx", lMail);
            Assert.Contains(File.ReadAllLines(StatsFile(k.Run)), l => l.EndsWith(";/home/liste/f1;mail;Tour du lac;Fiche;"));
            Assert.Empty(k.Run.Errors);
        }
    }

    [Fact]
    public void AnOfficeAddressWithoutAtLeavesTheMailButtonOff()
    {
        using (Run run = new Run())
        {
            JSONNode lConfig = JSON.Parse(File.ReadAllText(Path.Combine(run.WorkDir, "config.json")));
            // An address with no @ in it.
            lConfig["office_mail"] = "accueil";
            File.WriteAllText(Path.Combine(run.WorkDir, "config.json"), lConfig.ToString());
            Config.ChangeConfiguration(Path.Combine(run.WorkDir, "config.json"));
            // Instantiated only after the reload, so the module sees the changed address.
            DownloadModule lDownload = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("DownloadModule")).GetComponent<DownloadModule>();
            EngineLoop.RunFrame();
            Assert.False(lDownload.firstValidation.gameObject.activeSelf);
        }
    }

    [Fact]
    public void TheSurveyAsksEachQuestionOfTheSatisfactionNodeAndStartsAgain()
    {
        using (Run run = new Run())
        {
            // A home node, plus a satisfaction node that holds two questions.
            string lFlux = "{ \"menu\": [" + Served.Node("home", "Accueil", "", "", "", "")
                + ", { \"id\": \"satisfaction\", \"name\": \"Satisfaction\", \"questions\": [ { \"id\": \"q1\", \"question\": \"L'accueil ?\" }, { \"id\": \"q2\", \"question\": \"La borne ?\" } ] } ] }";
            File.WriteAllText(Path.Combine(run.WorkDir, "flux.json"), lFlux);
            File.WriteAllText(Path.Combine(run.WorkDir, "styles.json"), "[]");
            JSONNode lConfig = JSON.Parse(File.ReadAllText(Path.Combine(run.WorkDir, "config.json")));
            lConfig["template"] = "Departemental";
            lConfig["SatisfactionModule"] = true;
            // The chained assignment gives both languages the same list.
            lConfig["data_urls_fr"] = lConfig["data_urls_en"] = JSON.Parse("[\"file://" + Path.Combine(run.WorkDir, "flux.json") + "\"]");
            lConfig["style_urls"] = JSON.Parse("[\"file://" + Path.Combine(run.WorkDir, "styles.json") + "\"]");
            File.WriteAllText(Path.Combine(run.WorkDir, "config.json"), lConfig.ToString());
            Config.ChangeConfiguration(Path.Combine(run.WorkDir, "config.json"));
            Assert.True(Kiosk.RunUntilLoaded(run.App));

            Departemental_Satisfaction lSurvey = UnityEngine.Object.FindObjectOfType<Departemental_Satisfaction>();
            // The dialog stays hidden until Open is pressed.
            Assert.False(lSurvey.Dialog.activeSelf);
            lSurvey.Open.onClick.Invoke();
            Assert.Equal("L'accueil ?", lSurvey.Question.text);
            lSurvey.Notation.GetChild(3).GetComponent<Button>().onClick.Invoke();
            // Pressing the fourth notation child leaves four images in a colour other than the
            // grey (.8, .8, .8).
            Assert.Equal(4, lSurvey.Notation.GetComponentsInChildren<Image>().Count(i => i.color != new Color(.8f, .8f, .8f)));
            lSurvey.Next.onClick.Invoke();
            Assert.Equal("La borne ?", lSurvey.Question.text);
            // On the last question, the Next button reads Envoyer.
            Assert.Equal("Envoyer", lSurvey.Next.GetComponentInChildren<Text>().text);
            lSurvey.Next.onClick.Invoke();
            Assert.False(lSurvey.Dialog.activeSelf);
            // After sending, the dialog closes and the survey is back on its first question.
            Assert.Equal("L'accueil ?", lSurvey.Question.text);
            Assert.Empty(run.Errors);
        }
    }
}
