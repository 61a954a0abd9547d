/*
 * Searches the data nodes given to Setup for a text, ignoring case and accents. It checks each
 * node's name first and, when that fails, its description card. Matches collect in
 * mOutSearchContent. The controller's header then shows the count, and the result list is rebuilt
 * through SearchEngineController.ShowItem. The whole search runs in one frame, since neither
 * coroutine yields before it ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Diagnostics;
using System.Collections;
using UnityEngine;
using System.Text;

public class SearchEngineModule : MonoBehaviour, IModule
{
    public List<DataNode> mOutSearchContent; //Liste du resultat de la recherche
    public List<DataNode> mNode;
    public void Activate()
    {
        gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public bool SetMode(int pMode)
    {
        return true;
    }
    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        // Copies the list, so later changes to the caller's list do not affect searches; a null
        // list gives an empty search set.
        mNode = new List<DataNode>(pNode ?? new List<DataNode>());
        // Passing true also finds an inactive controller; its Init activates it.
        SearchEngineController searchController = FindObjectOfType<SearchEngineController>(true);
        if (searchController != null)
        {
            searchController.Init(this);
        }
        else
        {
            UnityEngine.Debug.LogWarning("No SearchEngineController found");
        }
        mOutSearchContent = new List<DataNode>();
        yield break;

    }

    public void UpdateModule()
    {
    }
    /// <summary>
    /// Both entry points clear earlier results and search all nodes again.
    /// </summary>
    public void StartSearch(string content)
    {
        mOutSearchContent.Clear();
        StartCoroutine(SearchForCharacterIn(content, mNode));
    }
    public void SearchOnThirdCharacter(string content)
    {
        mOutSearchContent.Clear();
            StartCoroutine(SearchForCharacterIn(content, mNode));
    }

    public void Clear()
    {
        mOutSearchContent.Clear();
    }
    private void Update()
    {
        UpdateModule();
    }

    public void UpdateLanguage()
    {
    }

    public void CreateInputAndViwer()
    {

    }

    /// <summary>
    /// Example: searching "ecole" matches a node named "École", because both sides become "ECOLE".
    /// </summary>
    IEnumerator SearchForCharacterIn(string content, List<DataNode> data)
    {
        Stopwatch chrono = new Stopwatch();
        chrono.Start();

        for (int i = 0; i < data.Count; i++)
        {
            string upperName = data[i].Name.ToUpper();
            string upperContent = content.ToUpper();
            string plainName = RemoveAccents(upperName);
            string plainContent = RemoveAccents(upperContent);
            if (plainName.Contains(plainContent.ToUpper()))
            {
                mOutSearchContent.Add(data[i]);
            }
            else
            {
                // SearchInDescription has no yield before its end, so StartCoroutine runs it fully
                // here and any match is counted below.
                StartCoroutine(SearchInDescription(data, i, plainContent));
            }
        }

        chrono.Stop();

        SearchEngineController controller = FindObjectOfType<SearchEngineController>();
        // For 0 results the header shows the None text and for 1 the One text. Otherwise it shows
        // the count followed by the SearchViewersContent text, e.g. "5" and then that text.
        switch (mOutSearchContent.Count)
        {
            case 0:
                controller.ContentHeaderText.text = LanguageManager.GetValue("SearchViewersContentNone");
                break;
            case 1:
                controller.ContentHeaderText.text = LanguageManager.GetValue("SearchViewersContentOne");
                break;
            default:
                controller.ContentHeaderText.text = mOutSearchContent.Count.ToString() + LanguageManager.GetValue("SearchViewersContent");
                break;
        }

       ShowListWithTime(chrono.ElapsedMilliseconds);
        yield break;
    }

    IEnumerator SearchInDescription(List<DataNode> data, int i, string plainContent)
    {
        string desc = (string)data[i].ContentNode[DptFicheServiceData.DescriptionCard.Value];
        if (desc != null)
        {
            desc = RemoveAccents(desc).ToUpper();
            if (desc.Contains(plainContent.ToUpper()))
            {
                mOutSearchContent.Add(data[i]);
            }
        }
        yield break;
    }

    /// <summary>
    /// Replaces the displayed list with the current results and logs how long creating the items
    /// took.
    /// </summary>
    void ShowListWithTime(long time)
    {
        Stopwatch chrono = new Stopwatch();
        chrono.Start();
        SearchEngineController controller = FindAnyObjectByType<SearchEngineController>();
        controller.ClearItems();
        
        foreach (DataNode item in mOutSearchContent)
        {
            controller.ShowItem(item.Name, item.Url, item);
        }
        chrono.Stop();
        print($"Time to display : {chrono.ElapsedMilliseconds} ms");
       
    }

    public static string RemoveAccents(string text)
    {
        // FormD splits "é" into "e" plus a combining acute accent of category NonSpacingMark.
        // Dropping such marks and recomposing with FormC leaves "e".
        var normalizedString = text
            .Normalize(NormalizationForm.FormD);
        var stringBuilder = new StringBuilder(normalizedString.Length);
       
        for (int i = 0; i < normalizedString.Length; i++)
        {

            char c = normalizedString[i];
            UnicodeCategory category = CharUnicodeInfo.GetUnicodeCategory(c);
            if (category != UnicodeCategory.NonSpacingMark)
            {
                stringBuilder.Append(c);
            }
        }
        
        return stringBuilder.ToString().Normalize(NormalizationForm.FormC);
    }
}
