/*
 * Builds a full-screen layer on the main canvas that holds one translucent black panel, sized and
 * placed from the node's main style. It has no open animation; OnClose waits a frame and then
 * destroys the whole object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StatiquePopup : MonoBehaviour , IMenu<StatiquePopupStyle , StatiquePopupData>
{
    public RectTransform RectTr { get; set; }
    public DataNode CurrentData { get ; set ; }
    public bool IsSelected { get ; set ; }
    public bool IsPopup { get { return true; } }

    public void Select(DataNode pNode)
    {
    }

    public void Deselect(DataNode pNode)
    {
    }
    Vector2 size = Vector2.zero;
    public void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        RectTr = GetComponent<RectTransform>();
        RectTr.transform.SetParent(BaseApplication.GetInstance().MainCanvas.transform);
        RectTr.offsetMin = Vector2.zero;
        RectTr.offsetMax = Vector2.zero;

        RectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Screen.width);
        RectTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Screen.height);

        CurrentData = pDesc;

        GameObject htmlPart = new GameObject("HtmlPart");
        htmlPart.transform.SetParent(RectTr);
        Image image = htmlPart.AddComponent<Image>();
        image.color = new Color(0,0,0,0.3f);

        // Sizing reads the node behaviour's MainStyle, not the pStyle argument.
        Style style = CurrentData.Behaviour.MainStyle;

        size = new Vector2(style.GetInteger(StatiquePopupStyle.width), style.GetInteger(StatiquePopupStyle.height));
        // Anchors and pivot at the top-left corner make the style position an offset from the
        // layer's top-left; for example, (20, -30, 0) puts the panel 20 right and 30 down.
        image.rectTransform.anchorMin = new Vector2(0, 1);
        image.rectTransform.anchorMax = new Vector2(0, 1);
        image.rectTransform.pivot = new Vector2(0, 1);
        image.rectTransform.offsetMin = Vector2.zero;
        image.rectTransform.offsetMax = Vector2.zero;
        image.rectTransform.anchoredPosition3D = style.GetVec3(StatiquePopupStyle.position);
        image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
        image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
    }

    /// <summary>
    /// Has the EventHandler signature and starts OnClose when raised.
    /// </summary>
    private void HtmlCreator_OnClose(object sender, System.EventArgs e)
    {
       
       StartCoroutine(OnClose());
    }

    public IEnumerator OnClose()
    {
        yield return null;
        try
        {
            Destroy(this.gameObject);
        }
        catch
        {
        }
    }

    public IEnumerator OnOpen()
    {
        yield break;
    }
}
