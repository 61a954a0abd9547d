/*
 * Runs the search bar UI. Clicking the field or the icon switches the menu to search mode and
 * shows an on-screen keyboard. Typing three or more characters asks SearchEngineModule to search,
 * and the module calls ShowItem for each result. Choosing a result closes the keyboard, clears the
 * list and the field, and switches the menu back to navigation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SearchEngineController : MonoBehaviour, ISearchMenu, IPointerClickHandler
{
    public InputField inField;
    [SerializeField] GameObject item;

    [SerializeField] RectTransform viewport;
    [SerializeField] GameObject kbObjReference;
    public FakeKeyboard keyboard;
    public SearchEngineModule searchEngineModuleRef;

    public ScrollRect scrollRect;
    public Text ContentHeaderText;

    [SerializeField] Button iconButton;

    /// <summary>
    /// Called by SearchEngineModule.Setup. The keyboard is created under the main canvas at x 505
    /// and stays hidden until OnClick.
    /// </summary>
    public void Init(SearchEngineModule module)
    {
        gameObject.SetActive(true);
        keyboard = Instantiate(kbObjReference).GetComponent<FakeKeyboard>();
        keyboard.gameObject.transform.SetParent(BaseApplication.GetInstance().MainCanvas.transform);
        keyboard.GetComponent<RectTransform>().anchoredPosition = new Vector2(505, 0);
        keyboard.Hide();
        inField.placeholder.GetComponent<Text>().text = LanguageManager.GetValue("SearchBarContent");
        searchEngineModuleRef = module;
        iconButton.onClick.AddListener(OnClick);
        inField.onValueChanged.AddListener(lText => OnUpdatingText());
    }
    public void OnUpdateTextStartSearch()
    {
        searchEngineModuleRef.StartSearch(inField.text);
    }

    /// <summary>
    /// With one or two characters nothing happens. Three or more restart the search on each change.
    /// An empty field resets the header, the list and the module's results.
    /// </summary>
    public void OnUpdatingText()
    {
        if (inField.text.Length >= 3)
        {
            searchEngineModuleRef.SearchOnThirdCharacter(inField.text);

        }
        else if (inField.text.Length == 0)
        {
            ContentHeaderText.text = LanguageManager.GetValue("SearchViewersContentWaiting");
            ClearItems();
            searchEngineModuleRef.Clear();
        }
    }
    public void ShowItem(string itemName, string url, DataNode dataNode)
    {
        StartCoroutine(ShowingItem(itemName, url, dataNode));
    }
    /// <summary>
    /// Leaf nodes with no children are also moved to the end of the list.
    /// </summary>
    public IEnumerator ShowingItem(string itemName, string url, DataNode dataNode)
    {
        SearchItem searchItem = Utils.CreateObjectWithComponent<SearchItem>("SearchItem");
        if (dataNode.Children.Count > 0)
        {
            searchItem.Init(dataNode, viewport.transform, dataNode.Behaviour.MainStyle);
            searchItem.URL = url;
        }
        else
        {
            searchItem.Init(dataNode, viewport.transform, dataNode.Behaviour.MainStyle);
            searchItem.URL = url;
            searchItem.transform.SetAsLastSibling();
        }
        searchItem.GetComponent<Button>().onClick.AddListener(searchItem.NavigateOnClick);
        yield return null;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        OnClick();
    }

    public void OnClick()
    {
        FindObjectOfType<DepartementalMenuManager>().SwitchSearch();
        keyboard.Display(inField);
        ContentHeaderText.text = LanguageManager.GetValue("SearchViewersContentWaiting");
    }

    public void CloseKB()
    {   
        keyboard.Hide();
        // Also cancels ShowingItem coroutines still pending.
        StopAllCoroutines();
    }
    public void OnClickOnItem()
    {
        CloseKB();
        ClearItems();
        FindAnyObjectByType<DepartementalMenuManager>().SwitchOnNavigateAfterSearch();
        // Clearing the text last fires onValueChanged with an empty field, so OnUpdatingText also
        // resets the header and the module's results.
        inField.text = "";
    }

    /// <summary>
    /// Destroys every SearchItem in the scene, not only those under viewport. It then scrolls to
    /// the top, where 1 means the top.
    /// </summary>
    public void ClearItems()
    {
        SearchItem[] items = FindObjectsOfType<SearchItem>();
        if (items.Length > 0)
        {
            foreach (var itemTodestroy in items)
                Destroy(itemTodestroy.gameObject);
        }
        scrollRect.verticalNormalizedPosition = 1;
    }
}
