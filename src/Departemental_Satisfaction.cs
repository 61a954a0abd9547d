/*
 * Runs a multi-page satisfaction survey dialog. Init builds one pagination dot per question from
 * SatisfactionModule and wires the buttons. Star clicks set the current note, Next stores it for
 * the page's question and advances, and after the last page all notes are sent to StatisticModule
 * and the survey is reset. Pages are positions in the questions dictionary's enumeration order,
 * which GetQuestion, SetPage and the dots share. Separately, Update pulses the Highlight image
 * after the user stays on a non-root menu page for a configured time, and opening the dialog ends
 * the pulsing.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Departemental_Satisfaction : MonoBehaviour, IStatisfactionMenu
{
    public GameObject Dialog;
    public Button Cancel;
    public Button Next;
    public Button Close;
    public Button Open;

    public RectTransform Pagination;
    public RectTransform Notation;

    public Image Highlight;
    public Image Foreground;
    public Text Question;
    public Text Title;
    public Text SubTitle;

    MenuManager menuMng;
    /// <summary>
    /// Checked after each Highlighting cycle; false stops the loop, and Update sets it back to true
    /// on the root URL.
    /// </summary>
    bool continueHighlight = true;
    bool canHighlight;
    float startTimeCanHighlith = float.MinValue;
    /// <summary>
    /// Starts at float.MinValue, so no pulsing starts until a visit to the root or empty URL sets
    /// it to float.MaxValue.
    /// </summary>
    float lastOpenTime = float.MinValue;
    bool highlighting;
    Color main;
    int currentPage;
    /// <summary>
    /// Note for the current page, from 1 to the number of stars, or 0 when no star has been chosen.
    /// </summary>
    int currentNote;
    Color gray = new Color(.8f, .8f, .8f);
    Dictionary<string, string> questions = new Dictionary<string, string>();
    /// <summary>
    /// Keyed by question text; SendNotation maps each text back to an id.
    /// </summary>
    Dictionary<string, int> noteByQuestions = new Dictionary<string, int>();

    public void Init(SatisfactionModule refModule)
    {
        questions = refModule.QuestionsById;
        main = Style.GetStyle("DepartementalMenu").GetColor(DptMenuStyle.mainColor);

        Foreground.color = main;
        Title.color = main;

        Close.image.color = main;
        Next.image.color = main;

        // The first child is the dot template; cloning it questions.Count - 1 times gives one dot
        // per question, e.g. 4 questions give the template plus 3 clones.
        GameObject pageSample = Pagination.GetChild(0).gameObject;
        Pagination.GetComponentInChildren<Image>().color = main;

        for (int i = 1; i < questions.Count; i++)
        {
            GameObject pagination = GameObject.Instantiate(pageSample);
            pagination.transform.SetParent(Pagination);
            pagination.GetComponent<Image>().color = gray;
        }

        menuMng = BaseApplication.GetInstance().MenuMgr;


        GetComponent<RectTransform>().offsetMax = GetComponent<RectTransform>().offsetMin = Vector2.zero;

        Vector3 pos = new Vector3(-20, -270);



        if (!string.IsNullOrEmpty(Config.Modules.Satisfaction.BlocPosition))
        {
            pos = Utils.Str2Vec3(Config.Modules.Satisfaction.BlocPosition);
        }

        Open.image.rectTransform.anchoredPosition = pos;


        Open.onClick.AddListener(OpenClicked);


        // SatisfactionModule calls Init only after loading at least one question, so index 0
        // exists.
        Question.text = questions.Values.ToList()[0];

        Dialog.gameObject.SetActive(false);


        for (int i = 0; i < Notation.childCount; i++)
        {
            // A copy of the loop variable, so each listener keeps its own index instead of the
            // final value of i.
            int local = i;
            Notation.GetChild(i).GetComponent<Button>().onClick.AddListener(() => OnNotationClick(local));
        }
        Next.onClick.AddListener(NextClicked);
        Cancel.onClick.AddListener(CancelClicked);
        Close.onClick.AddListener(() => Dialog.gameObject.SetActive(false));
    }
    /// <summary>
    /// Walks the dictionary in enumeration order and returns the value at position id, e.g. id 2
    /// gives the third value; an empty string when id is out of range.
    /// </summary>
    string GetQuestion(int id)
    {
        int i = 0;
        foreach (var item in questions)
        {
            if (id == i)
            {
                return item.Value;
            }
            i++;
        }
        return "";
    }

    /// <summary>
    /// With 3 questions, Next on page 2 makes currentPage 3 and sends the notes instead of showing
    /// a page.
    /// </summary>
    void NextClicked()
    {
        if (!noteByQuestions.ContainsKey(GetQuestion(currentPage)))
        {
            noteByQuestions.Add(GetQuestion(currentPage), currentNote);
        }
        noteByQuestions[GetQuestion(currentPage)] = currentNote;
        Debug.Log(GetQuestion(currentPage) + " : " + currentNote);
        currentPage++;
        if (currentPage >= questions.Count)
        {
            SendNotation();
        }
        else
        {
            SetPage(currentPage);
        }
    }

    /// <summary>
    /// Works as Back; on page 0 it hides the dialog. Stored notes are kept and overwritten by the
    /// next Next.
    /// </summary>
    void CancelClicked()
    {
        if (currentPage == 0)
        {
            Dialog.gameObject.SetActive(false);
        }
        else
        {
            currentPage--;
            SetPage(currentPage);
        }
    }

    /// <summary>
    /// A note is registered only when a StatisticModule is available. The survey is then reset to
    /// page 0 with no notes before it is hidden.
    /// </summary>
    void SendNotation()
    {
        foreach (var item in noteByQuestions)
        {
            if (BaseApplication.GetModule(out StatisticModule stat))
            {
                stat.RegisterSatisfactionClient(GetIdForQuestions(item.Key), item.Value);
            }
        }

        currentPage = 0;
        currentNote = 0;
        noteByQuestions.Clear();
        SetPage(currentPage);
        Dialog.gameObject.SetActive(false);
    }
    /// <summary>
    /// Returns the first id whose question matches the text, or an empty string.
    /// </summary>
    string GetIdForQuestions(string question)
    {
        foreach (var item in questions)
        {
            if (item.Value == question)
            {
                return item.Key;
            }
        }
        return "";
    }

    /// <summary>
    /// Does nothing while the dialog is shown. If a pulse is running, Highlight is hidden at once
    /// and the open time is recorded.
    /// </summary>
    void OpenClicked()
    {
        if (Dialog.gameObject.activeSelf) return;
        continueHighlight = false;
        noteByQuestions.Clear();
        if (highlighting)
        {
            Color transparent = main;
            transparent.a = 0;
            Highlight.color = transparent;
        continueHighlight = false;
            lastOpenTime = Time.time;
        }
        Dialog.gameObject.SetActive(true);
        SetPage(0);
    }

    /// <summary>
    /// Clicking the third star (index 2) colors stars 0 to 2 and gives note 3; index -1 grays every
    /// star and gives 0.
    /// </summary>
    void OnNotationClick(int index)
    {
        for (int i = 0; i < Notation.childCount; i++)
        {
            Notation.GetChild(i).GetComponent<Image>().color = i <= index ? main : gray;
        }
        currentNote = index + 1;
    }

    void SetPage(int index)
    {
        currentPage = index;
        Image[] pagination = Pagination.GetComponentsInChildren<Image>();
        for (int i = 0; i < pagination.Length; i++)
        {
            pagination[i].color = i == currentPage ? main : gray;
        }
        Question.text = GetQuestion(currentPage);
        string str = "Suivant";
        if (currentPage == questions.Count - 1)
        {
            str = "Envoyer";
        }
        Next.GetComponentInChildren<Text>().text = str;
        // Resets the stars, so each page starts with no note.
        OnNotationClick(-1);
        currentNote = 0;
    }

    private void Update()
    {
        if (menuMng != null)
        {
            bool lastCanHighLight = canHighlight;
            // Pulsing is allowed on any URL other than "/" or an empty one.
            canHighlight = menuMng.CurrentUrl != "/" && !string.IsNullOrEmpty(menuMng.CurrentUrl);

            if (canHighlight)
            {
                if (!lastCanHighLight)
                {
                    startTimeCanHighlith = Time.time;
                }
                // Starts one loop when none runs, the eligible period began before lastOpenTime,
                // and TimeBeforeHighlight seconds have passed.
                if (!highlighting && startTimeCanHighlith < lastOpenTime && Time.time - startTimeCanHighlith > Config.Modules.Satisfaction.TimeBeforeHighlight)
                {
                    highlighting = true;
                    StartCoroutine(Highlighting());
                }
            }
            else if (!canHighlight)
            {
                if (highlighting)
                {
                    StopAllCoroutines();
                    Color transparent = main;
                    transparent.a = 0;
                    Highlight.color = transparent;
                }
                continueHighlight = true;
                highlighting = false;
                lastOpenTime = float.MaxValue;
            }
        }
    }

    /// <summary>
    /// One cycle is three 0.5 s fades in and out, which takes 3 s, followed by a 3 s pause. It
    /// restarts as a new coroutine while continueHighlight is true.
    /// </summary>
    IEnumerator Highlighting()
    {
        Color transparent = main;
        transparent.a = 0;
        UIAnim_Sequence seqAnim = new UIAnim_Sequence(false);
        for (int i = 0; i < 3; i++)
        {
            seqAnim.AddAnimation(new UIAnim_ChangeColor(Highlight.rectTransform, .5f, main, false));
            seqAnim.AddAnimation(new UIAnim_ChangeColor(Highlight.rectTransform, .5f, transparent, false));
        }

        yield return seqAnim.DoAnimation();
        yield return new WaitForSeconds(3);
        if (continueHighlight)
        {
            StartCoroutine(Highlighting());
        }
    }
}
