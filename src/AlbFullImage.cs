/*
 * Shows one full-screen image as a menu panel. The style class declares the single image key, and
 * the data class declares no keys. Init must run first because it sets RectTr and CurrentData,
 * which OnOpen and OnClose read. Init places the panel under the canvas object FullMenu, one
 * screen width to the side. OnOpen slides it to zero over 0.3 s, and OnClose slides it off before
 * destroying its GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Style keys for AlbFullImage; each instance names a setting that a Style can resolve to a value.
/// </summary>
public class AlbFullImageStyle : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "AlbFullImage";
    }

    public override MenuType GetMenuType()
    {
       return MenuType.Main;
    }

    public AlbFullImageStyle(string name, InfosType type, string desc)
        : base(name, type, desc, Template.Brirelio)
    {
    }

    /// <summary>
    /// Static key for the displayed image; Init passes it to Style.GetSprite to fetch the panel's
    /// sprite.
    /// </summary>
    public static AlbFullImageStyle image = new AlbFullImageStyle("AlbFullImage_image", InfosType.Image, "(1920x1080) Image à afficher");
}

/// <summary>
/// Data key class for AlbFullImage; it declares no keys of its own.
/// </summary>
public class AlbFullImageData : InfosEnum
{
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Data;
    }

    public override string GetRefClassName()
    {
        return "AlbFullImage";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Main;
    }

    public AlbFullImageData(string name, InfosType type, string desc)
        : base(name, type, desc, Template.Brirelio)
    {
    }
}

public class AlbFullImage : MonoBehaviour, IMenu<AlbFullImageStyle, AlbFullImageData>
{
    public  RectTransform RectTr { get; set; }

    public DataNode CurrentData { get; set; }

    public bool IsSelected { get; set; }

    public bool IsPopup { get { return false; } }

    public  void Init(DataNode desc, Transform parent, Style style)
    {
        BaseApplication baseApp = BaseApplication.GetInstance();
        RectTr = GetComponent<RectTransform>();
        CurrentData = desc;
        // The passed parent is overwritten, so the panel always attaches to the canvas child named
        // FullMenu, whatever the caller gave.
        parent = baseApp.MainCanvas.transform.Find("FullMenu");
        RectTr.SetParent(parent);

        int sideIndex = BrirelioMenuManager.GetSideIndex(CurrentData);
        Vector2 destination;
        // Side index 0 starts the panel one screen width to the right (x = 1920), 1 to the left (x
        // = -1920), and any other value centred.
        switch (sideIndex)
        {
            case 0:
                destination = new Vector2(1920f, 0);
                break;
            case 1:
                destination = new Vector2(-1920f, 0);
                break;
            default:
                destination = new Vector2(0, 0);
                break;
        }

        // Away from the /home url the start side is mirrored, so side 0 then starts at x = -1920.
        if (baseApp.MenuMgr.CurrentUrl != "/home")
        {
            destination.x = -destination.x;
        }

        // Giving offsetMin and offsetMax the same vector moves both rect edges equally, so the
        // panel is shifted without changing its extent.
        RectTr.offsetMin = RectTr.offsetMax = destination;
        RectTr.localScale = Vector3.one;

        GetComponent<Image>().sprite = style.GetSprite(AlbFullImageStyle.image);
    }

    public  IEnumerator OnOpen()
    {
        UIAnim_GoToPosition slideRight = new UIAnim_GoToPosition(0.3f, RectTr, Vector3.zero, InterpolationType.Lerp, 0);
        yield return slideRight.DoAnimation();
    }

    public  IEnumerator OnClose()
    {
        Vector3 destination;
        // Closing uses its own side table: side 0 leaves towards -1920 and side 1 towards +1920,
        // with no url check.
        switch (BrirelioMenuManager.GetSideIndex(CurrentData))
        {
            case 0:
                destination = new Vector2(-1920f, 0);
                break;
            case 1:
                destination = new Vector2(1920f, 0);
                break;
            default:
                destination = new Vector2(0, 0);
                break;
        }

        UIAnim_GoToPosition slidLeft = new UIAnim_GoToPosition(0.3f, RectTr, destination, InterpolationType.Lerp, 0);
        yield return slidLeft.DoAnimation();
        // The GameObject is destroyed only after the slide has finished; any exception from
        // Destroy is swallowed.
        try
        { Destroy(this.gameObject); }
        catch { }
    }

    public void Select(DataNode pNode)
    {
    }

    public void Deselect(DataNode pNode)
    {
    }
}
