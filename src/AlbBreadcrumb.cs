/*
 * Shows one breadcrumb button for a data node; a click asks the menu manager to navigate to that
 * node. Init wires the button to its parent, style and node. UpdateSize runs on Init and again on
 * every OnOpen, so the colors and padding follow the page that is current at that moment. OnClose
 * destroys the crumb, and the menu manager animates its position.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class AlbBreadcrumb : MonoBehaviour, IMenu<AlbBreadcrumbStyle, AlbBreadcrumbData>
{

    private Image icon;
    private Image background;
    private Text nameTxt;

    
    private Style currentStyle;

    public RectTransform RectTr { get; set; }
    public DataNode CurrentData { get; set; }
    public bool IsSelected { get; set; }
    public bool IsPopup { get { return false; } }
    public void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        RectTr = GetComponent<RectTransform>();
        CurrentData = pDesc;
        RectTr.SetParent(pParent);
        currentStyle = pStyle;

        background = GetComponent<Image>();
        
        nameTxt = GetComponentInChildren<Text>();
        icon = RectTr.Find("Icon").GetComponent<Image>();
        icon.sprite = pStyle.GetSprite(AlbBreadcrumbStyle.icon);

        background.color = Color.white;
        nameTxt.color = icon.color = pStyle.GetColor(AlbBreadcrumbStyle.color);
        
        nameTxt.text = CurrentData.Name;
        
        GetComponent<CanvasGroup>().alpha = 1;
        
        GetComponent<Button>().onClick.AddListener(() =>
        {
            BaseApplication.GetInstance().MenuMgr.NavigateTo(CurrentData);
        });

        // The crumb starts far to the left, so the manager's position animation slides it into
        // place from off screen.
        RectTr.anchoredPosition = new Vector2(-500, 0);

        UpdateSize();
    }

    private void UpdateSize()
    {
        
        // Crumbs of ancestor pages show white text and icon on a background in the style color;
        // the crumb of the current url shows the reverse.
        if (BaseApplication.GetInstance().MenuMgr.CurrentUrl != CurrentData.Url)
        {
            nameTxt.color = icon.color = Color.white;
            background.color = currentStyle.GetColor(AlbBreadcrumbStyle.color);
        }
        else
        {
            nameTxt.color = icon.color = currentStyle.GetColor(AlbBreadcrumbStyle.color);
            background.color = Color.white;
        }

        LayoutGroup lGroup = GetComponent<HorizontalLayoutGroup>();
        RectOffset lOffset = lGroup.padding;
        // A left padding of 90 matches the 90 px by which the manager overlaps consecutive crumbs.
        // Nodes whose main template contains "Full" get only 10.
        int lPad = 90;
        if (CurrentData.Behaviour.MainTemplate.Contains("Full"))
            lPad = 10;
        lOffset.left = lPad;
        lGroup.padding = lOffset;
    }

    public IEnumerator OnOpen()
    {
        UpdateSize();
        yield break;
    }

    public IEnumerator OnClose()
    {
        try
        {
            Destroy(gameObject);
        }
        catch
        { }

        yield break;
    }
    public void Select(DataNode pNode){ }
    public void Deselect(DataNode pNode) { }
}
