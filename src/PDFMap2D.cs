/*
 * When a PDF is configured, adds a map button to the main canvas that opens a PDF viewer overlay
 * for that file. The button is shown only on the menu's root page, and only after it has stayed
 * there for more than 0.3 seconds. Without a configured PDF the module deactivates itself during
 * Setup.
 */
using System.Collections;
using System.Collections.Generic;
using Paroxe.PdfRenderer;
using UnityEngine;
using UnityEngine.UI;

public class PDFMap2D : MonoBehaviour, IModule
{
    private GameObject mapButtonObj;
    private MenuManager menuMng;
    private bool activateMapButton = false;
    private float activateTime = 0;

    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        if (string.IsNullOrEmpty(Config.Modules.PDFMap2D.Pdf))
        {
            Deactivate();
            yield break;
        }

        menuMng = BaseApplication.GetInstance().MenuMgr;
        mapButtonObj = Instantiate(Resources.Load("MapButton"), BaseApplication.GetInstance().MainCanvas.transform) as GameObject;
        mapButtonObj.transform.SetAsLastSibling();
        Button mapButton = mapButtonObj.GetComponent<Button>();
        mapButton.onClick.AddListener(MapButtonClicked);
        mapButton.image.sprite = MediaManager.GetInstance().GetSprite(Config.Modules.PDFMap2D.Button);
        // Padding (x, y, z, w) is read as left, top, right, bottom: padding (10, 20, 30, 40) gives
        // offsetMin (10, 40) and offsetMax (-30, -20).
        var padding = Utils.Str2Vec4(Config.Modules.PDFMap2D.ButtonPadding);
        mapButton.image.rectTransform.offsetMin = new Vector2(padding.x, padding.w);
        mapButton.image.rectTransform.offsetMax = new Vector2(-padding.z, -padding.y);
        
        yield break;
    }

    /// <summary>
    /// Each click creates a new viewer overlay, and its Close button destroys only that instance.
    /// </summary>
    private void MapButtonClicked()
    {
        var mapPath = MediaManager.GetInstance().GetFile(Config.Modules.PDFMap2D.Pdf);
        var  mapGO = Instantiate(Resources.Load("PDFMap2D"), BaseApplication.GetInstance().MainCanvas.transform) as GameObject;
        mapGO.transform.SetAsLastSibling();
        mapGO.GetComponentInChildren<PDFViewer>().LoadDocumentFromFile(mapPath);
        mapGO.transform.Find("Close").GetComponent<Button>().onClick
            .AddListener(() => {Destroy(mapGO);});
    }

    public void UpdateLanguage()
    {
    }

    private void Update()
    {
        UpdateModule();
    }

    /// <summary>
    /// Both fields stay null unless Setup found a PDF, so the check skips all work otherwise.
    /// Example: reaching "/" at t = 5.0 resets activateTime, and the button stays hidden until
    /// Time.time passes 5.3; leaving "/" hides it at once.
    /// </summary>
    public void UpdateModule()
    {
        if (mapButtonObj != null && menuMng != null)
        {
            var oldVal = activateMapButton;
            activateMapButton = menuMng.CurrentUrl == "/";
            if (oldVal != activateMapButton)
            {
                activateTime = Time.time;
            }
            if (Time.time > activateTime + 0.3f && activateMapButton)
                mapButtonObj.SetActive(activateMapButton);
            else
                mapButtonObj.SetActive(false);
        }
    }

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
}
