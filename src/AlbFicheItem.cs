/*
 * Builds one list row from a DataNode and reacts to clicks and selection. Init stores the node,
 * colours the decorations with the style's main colour, then fills the detail texts through
 * SetInfos and SetInfo and the line badge through SetLineInfo. mainColor is read before SetInfos
 * runs because SetInfo paints the icons with it. Clicking the row moves the camera to the node's
 * map object. Select and Deselect swap the highlight using the same stored colour.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Style key for the row: a single colour entry, listed as a menu-item style under the Brirelio
/// template.
/// </summary>
public class AlbFicheItemStyle : InfosEnum
{
    public static AlbFicheItemStyle mainColor = new AlbFicheItemStyle("AlbFicheItem_mainColor", InfosType.Color, "Couleur principale");

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "AlbFicheItem";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.MenuItem;
    }

    public AlbFicheItemStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Brirelio) { }
}

/// <summary>
/// Data keys read from the node's content. The Value of each entry is used as the lookup key in
/// SetLineInfo.
/// </summary>
public class AlbFicheItemData : InfosEnum
{
    public static AlbFicheItemData sName= new AlbFicheItemData("sName", InfosType.String, "Nom court de la ligne, généralement le numéro");
    public static AlbFicheItemData color = new AlbFicheItemData("color", InfosType.String, "Couleur associée à la ligne pour le cartouche ");
    public static AlbFicheItemData textColor = new AlbFicheItemData("textColor", InfosType.String, "Couleur de texte associée à la ligne pour le cartouche");

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }

    public override string GetRefClassName()
    {
        return "AlbFicheItem";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.MenuItem;
    }

    public AlbFicheItemData(string name, InfosType type, string desc) : base(name, type, desc, Template.Brirelio) { }
}

public class AlbFicheItem : MonoBehaviour, IMenu<AlbFicheItemStyle, AlbFicheItemData>
{
    public Image Background;

    public Image[] Deco;

    public Image cityIcon;
    public Image distanceIcon;
    public Image durationIcon;
    public Image lineBackground;

    public Image availabilityIcon;

    public Text cityText;
    public Text distanceText;
    public Text durationText;
    public Text lineText;

    private Color mainColor;

    public RectTransform RectTr { get; set; }

    public DataNode CurrentData { get; set; }

    public bool IsSelected { get; set; }
    public bool IsPopup { get { return false; } }

    public void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        RectTr = GetComponent<RectTransform>();
        CurrentData = pDesc;
        RectTr.SetParent(pParent);

        // Takes the first Text found under this object, so the child order decides which label
        // shows the node's name.
        GetComponentInChildren<Text>().text = CurrentData.Name;
        mainColor = pStyle.GetColor(AlbFicheItemStyle.mainColor);

        Background.color = Color.white;

        for (int i = 0; i < Deco.Length; ++i)
        {
            Deco[i].color = mainColor;
        }

        SetInfos();

        // Listeners are added and never removed, so Init is expected to run once per instance.
        GetComponent<Button>().onClick.AddListener(OnItemClicked);
    }

    private void OnItemClicked()
    {
        if (CurrentData.MapObject != null)
        {
            BaseApplication.GetInstance().CameraMgr.GoTo(CurrentData.MapObject.GetCamPositionToViewObject(), true);
        }
    }

    /// <summary>
    /// Shows at most one of two layouts. Distance and duration can both show, and Deco[1] stays
    /// visible only when both are present. City shows only when neither is present. For example,
    /// distance "12" with an empty duration hides Deco[1] and city, and shows "12 km". Deco needs
    /// at least two entries.
    /// </summary>
    private void SetInfos()
    {
        bool forceDeactivate = false;
        forceDeactivate |= SetInfo("distance", distanceText, distanceIcon, " km");

        bool success = SetInfo("durationStr", durationText, durationIcon, "");
 
        if (!success || !forceDeactivate)
        {
            Deco[1].gameObject.SetActive(false);
        }

        // After this line the flag is true if either distance or duration was shown, which
        // suppresses the city.
        forceDeactivate |= success;

        SetInfo("city", cityText, cityIcon, "", forceDeactivate);

        SetLineInfo();
    }

    /// <summary>
    /// Returns true only when the field was displayed. Hidden elements are never reactivated here.
    /// </summary>
    private bool SetInfo(string key, Text text, Image icon, string suffixe = "", bool forceDeactivate = false)
    {
        if (!forceDeactivate && !string.IsNullOrEmpty((string)CurrentData.ContentNode[key]))
        {
            icon.color = mainColor;
            text.text = (string)CurrentData.ContentNode[key]  + suffixe;

            return true;
        }
        else
        {
            icon.gameObject.SetActive(false);
            text.gameObject.SetActive(false);

            return false;
        }
    }

    /// <summary>
    /// The badge is visible only when the short name is non-empty. Colours are stored without '#',
    /// so "FF0000" becomes "#FF0000" and parses as red. A failed parse leaves the colour the prefab
    /// already had.
    /// </summary>
    private void SetLineInfo()
    {
        string name = (string)CurrentData.ContentNode[AlbFicheItemData.sName.Value];
        string bg = (string)CurrentData.ContentNode[AlbFicheItemData.color.Value];
        string textColor = (string)CurrentData.ContentNode[AlbFicheItemData.textColor.Value];

        lineBackground.gameObject.SetActive(!string.IsNullOrEmpty(name));

        if (lineBackground.gameObject.activeSelf)
        {
            lineText.text = name;

            if (ColorUtility.TryParseHtmlString("#" + bg, out Color color))
            {
                lineBackground.color = color;
            }

            if (ColorUtility.TryParseHtmlString("#" + textColor, out color))
            {
                lineText.color = color;
            }
        }
    }

    public System.Collections.IEnumerator OnOpen()
    {
        // Refreshes the layout fitters after Init has changed the texts, so the row's size matches
        // its content.
        GetComponent<ContentFitterRefresh>().RefreshContentFitters();
        yield break;
    }

    public System.Collections.IEnumerator OnClose()
    {
        try
        {
            Destroy(gameObject);
        }
        catch { }
        yield break;
    }

    /// <summary>
    /// Highlights only when the node matches this row: the background takes mainColor at 25% alpha
    /// and Deco[0] turns fully transparent. Deselect restores both.
    /// </summary>
    public void Select(DataNode pNode)
    {
        if (pNode == CurrentData)
        {
            Color c = mainColor;
            c.a = 0.25f;
            Background.color = c;
            Deco[0].color = new Color(1, 1, 1, 0);
        }
    }

    public void Deselect(DataNode pNode)
    {
        if (pNode == CurrentData)
        {
            Background.color = Color.white;
            Deco[0].color = mainColor;
        }
    }
}
