using UnityEngine;

public class SearchItemBase : MonoBehaviour
{
    /// <summary>
    /// URL du document
    /// </summary>
    public string URL;

    // Start is called before the first frame update
    void Start()
    {

    }

    /// <summary>
    /// Navigation 
    /// </summary>
    public void NavigateOnClick()
    {
        // Each FindObjectOfType searches the scene; a missing controller or menu manager throws
        // here.
        FindObjectOfType<SearchEngineController>().CloseKB();
        FindObjectOfType<SearchEngineController>().OnClickOnItem();
        FindObjectOfType<DepartementalMenuManager>().NavigateTo(URL);
    }
}
