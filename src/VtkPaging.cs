/*
 * Provides a page indicator for a horizontally scrolling ScrollRect, plus a QR-code popup and its
 * style entries. SetPages builds one clickable dot per page. After that, Update reads the scroll's
 * normalized x every frame to find the current page, recolor and resize the dots, and hide the
 * arrows at either end; past eleven pages it shows only a subset of dots with ellipsis objects.
 * GoToPage and the arrows move the scroll through a short coroutine, and isAnimated lets only one
 * move run at a time. VtkQRPopup.CreatePopup instantiates the popup prefab, fills it through Init
 * from a Style and removes it on click.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VtkPaging : MonoBehaviour
{
    public int CurrentPage { get; private set; }

    public RectTransform View;
    public ScrollRect Scroll;
    /// <summary>
    /// Stays false until SetPages has built the dots; Update does nothing before that.
    /// </summary>
    private bool isInit = false;

    /// <summary>
    /// BeforeGoto receives the target page as a 0-based index before the move starts. AfterGoto
    /// fires once the scroll has reached the target.
    /// </summary>
    public Action<int> BeforeGoto = null;
    public Action AfterGoto = null;

    public Button nextPage;
    public Button previousPage;
    private Transform dot1;
    private Transform dot2;

    Vector2 mButtonsSize = new Vector2(20, 20);
    Vector2 mButtonsSize_selected = new Vector2(20, 20);
    int maxDotPage = 11;

    /// <summary>
    /// Unselected dots default to fully transparent white, so only the highlighted dot shows unless
    /// the Brirelio template makes them opaque.
    /// </summary>
    Color baseColor = new Color(1, 1, 1, 0);
    Color selectedColor = Color.green;

    List<Button> mButtons = new List<Button>();

    int nbPages;
    bool isAnimated = false;

    public void SetPages(RectTransform pView, ScrollRect pScroll, int pagesCount, Color pChipColor, Color pArrowColor)
    {
        // The Brirelio template uses smaller 14x14 dots, opaque white unselected dots and the
        // AlbPage prefab.
        if (Config.Other.Template == "Brirelio")
        {
            mButtonsSize = new Vector2(14, 14);
            mButtonsSize_selected = new Vector2(14, 14);
            baseColor = Color.white;
        }


        selectedColor = pChipColor;
        View = pView;
        Scroll = pScroll;
        transform.SetParent(pView);

        // Listeners are cleared first so that repeated SetPages calls do not stack extra handlers
        // on the arrows.
        nextPage.onClick.RemoveAllListeners();
        nextPage.onClick.AddListener(NextClick);
        previousPage.onClick.RemoveAllListeners();
        previousPage.onClick.AddListener(PreviousClick);

        Style lStyle = Style.GetStyle("VtkPaging");

        nextPage.image.sprite = lStyle.GetSprite(VtkPagingStyle.NextButton);
        nextPage.image.color = pArrowColor;
        previousPage.image.sprite = lStyle.GetSprite(VtkPagingStyle.PreviousButton);
        previousPage.image.color = pArrowColor;


        nbPages = pagesCount;

        // Every child except the two arrows is collected and then destroyed, which removes the
        // dots and ellipsis objects of a previous setup. Destroy is deferred to the end of the
        // frame, so these children still count during this call.
        List<GameObject> temp = new List<GameObject>();
        for (int k = 0; k < transform.childCount; k++)
        {
            if (transform.GetChild(k).gameObject != nextPage.gameObject && transform.GetChild(k).gameObject != previousPage.gameObject)
            {
                temp.Add(transform.GetChild(k).gameObject);
            }
        }
        for (int k = 0; k < temp.Count; k++)
        {
            Destroy(temp[k]);
        }
        temp.Clear();
        mButtons.Clear();

        gameObject.SetActive(true);
        string typePage = "VtkPage";
        if (Config.Other.Template == "Brirelio")
        {
            typePage = "AlbPage";
        }
        for (int i = 0; i < nbPages; i++)
        {
            GameObject page = Instantiate(Resources.Load<GameObject>(typePage));
            page.transform.GetChild(0).GetComponent<Image>().color = selectedColor;
            page.transform.SetParent(transform);
            Button pageButton = page.GetComponent<Button>();
            mButtons.Add(pageButton);
            // pageToGo is a fresh local in each iteration, so each lambda keeps its own 1-based
            // page number: dot i goes to page i + 1.
            int pageToGo = i + 1;
            pageButton.onClick.AddListener(() => { GoToPage(pageToGo); });
            // With more than maxDotPage pages, the dots start hidden and UpdateDotWhenTooMuchPages
            // decides which ones appear.
            page.SetActive(nbPages <= maxDotPage);
        }
        isInit = true;

        if (mButtons.Count > maxDotPage)
        {
            dot1 = Instantiate(Resources.Load<GameObject>("Dots")).transform;
            dot1.gameObject.SetActive(false);
            dot1.SetParent(transform);
            dot2 = Instantiate(Resources.Load<GameObject>("Dots")).transform;
            dot2.gameObject.SetActive(false);
            dot2.SetParent(transform);
        }

        UpdatePageView();
    }

    private void NextClick()
    {
        // Converts the scroll position to a 1-based page. With 5 pages and x = 0.5, round(0.5 * 4)
        // + 1 = 3, so Next goes to page 4.
        int pageToGo = Mathf.RoundToInt(Scroll.normalizedPosition.x * (nbPages - 1)) + 1;

        GoToPage(pageToGo + 1);
    }

    private void PreviousClick()
    {
        int pageToGo = Mathf.RoundToInt(Scroll.normalizedPosition.x * (nbPages - 1)) + 1;

        GoToPage(pageToGo - 1);
    }

    /// <summary>
    /// Hides and disables Next on the last page and Previous on the first, using the same 0-based
    /// rounding. It then makes Previous the first child and Next the last, so the dots sit between
    /// them.
    /// </summary>
    void UpdateNextPreviousVisibility()
    {
        int pageToGo = Mathf.RoundToInt(Scroll.normalizedPosition.x * (nbPages - 1));

        nextPage.GetComponent<CanvasGroup>().alpha = nbPages > pageToGo + 1 ? 1 : 0;
        nextPage.GetComponent<CanvasGroup>().interactable = nbPages > pageToGo + 1;
        nextPage.transform.SetAsLastSibling();
        previousPage.GetComponent<CanvasGroup>().alpha = pageToGo == 0 ? 0 : 1;
        previousPage.GetComponent<CanvasGroup>().interactable = pageToGo != 0;
        previousPage.transform.SetAsFirstSibling();
    }

    void Update()
    {
        if (isInit)
        {
            UpdatePageView();

            UpdateNextPreviousVisibility();
        }
    }

    private void UpdatePageView()
    {
        // horPos runs from 1 at the left end to 0 at the right end, the same direction as
        // centerVal, which is 1 for dot 0 and 0 for the last dot.
        float horPos = 1 - Scroll.normalizedPosition.x;

        Vector2 size;
        Color color;

        CurrentPage = Mathf.RoundToInt(Scroll.normalizedPosition.x * (nbPages - 1));

        for (int i = 0; i < mButtons.Count; i++)
        {
            float numElem = i + 1;

            // centerVal is the horPos at which dot i is fully selected. beforeF and afterF are the
            // horPos values of the neighbouring pages, where its highlight has faded out. Dividing
            // by at least 1 avoids a zero divisor when there is a single page.
            float centerVal = 1 - ((numElem - 1) / Mathf.Max(nbPages - 1, 1));

            float beforeF = 1 - (numElem - 1 + 1) / Mathf.Max(nbPages - 1, 1);
            float afterF = 1 - (numElem - 1 - 1) / Mathf.Max(nbPages - 1, 1);

            if (mButtons.Count <= maxDotPage)
            {
                // Example with 5 pages and dot i = 1: centerVal is 0.75, beforeF 0.5 and afterF 1.
                // At x = 0.375, horPos = 0.625, so lerpVal = 0.125 / 0.25 = 0.5 and the dot sits
                // halfway between base and selected. Lerp clamps its factor, so dots further away
                // stay at base.
                if (horPos < centerVal)
                {
                    float lerpVal = (horPos - beforeF) / (centerVal - beforeF);
                    size = Vector2.Lerp(mButtonsSize, mButtonsSize_selected, lerpVal);
                    color = Color.Lerp(baseColor, selectedColor, lerpVal);
                }
                else
                {
                    float lerpVal = (horPos - centerVal) / (afterF - centerVal);
                    size = Vector2.Lerp(mButtonsSize_selected, mButtonsSize, lerpVal);
                    color = Color.Lerp(selectedColor, baseColor, lerpVal);
                }
            }
            else
            {
                // In windowed mode there is no interpolation: only the dot at CurrentPage, which
                // is 0-based, gets the selected size and color.
                size = (numElem - 1) == CurrentPage ? mButtonsSize_selected : mButtonsSize;
                color = (numElem - 1) == CurrentPage ? selectedColor : baseColor;
            }


            // Child 1 of the dot carries the highlight color; child 0 was tinted with the chip
            // color once, when the dot was created.
            mButtons[i].transform.GetChild(1).GetComponent<Image>().color = color;
            mButtons[i].GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
            mButtons[i].GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
        }

        UpdateDotWhenTooMuchPages();
    }
    private void UpdateDotWhenTooMuchPages()
    {
        if (mButtons.Count > maxDotPage)
        {
            int pageToGo = Mathf.RoundToInt(Scroll.normalizedPosition.x * (nbPages - 1));
            // Near either end (0-based page below 4 or above nbPages - 5), the first five and last
            // five dots are shown: with 20 pages, dots 0 to 4 and 15 to 19. Sibling index 6 puts
            // the single ellipsis right after Previous at index 0 and the first five dots at
            // indices 1 to 5.
            if (pageToGo < 4 || pageToGo > nbPages - 5)
            {
                for (int i = 0; i < mButtons.Count; i++)
                {
                    mButtons[i].gameObject.SetActive(i < 5 || i > nbPages - 6);

                }

                dot1.gameObject.SetActive(true);
                dot2.gameObject.SetActive(false);

                dot1.SetSiblingIndex(6);
            }
            else
            {
                // In the middle, the first dot, the last dot and two dots on each side of the
                // current one are shown. dot2 goes to index 2, after Previous and the first dot,
                // and dot1 moves to index childCount - 3, near the end.
                for (int i = 0; i < mButtons.Count; i++)
                {
                    mButtons[i].gameObject.SetActive(i == 0 || i == nbPages - 1 || (i >= pageToGo - 2 && i <= pageToGo + 2));
                }

                dot1.gameObject.SetActive(true);
                dot1.SetSiblingIndex(transform.childCount - 3);
                dot2.gameObject.SetActive(true);
                dot2.SetSiblingIndex(2);
            }
        }
    }

    public void GoToPage(float pPage, bool goInstant = false)
    {
        // Calls made while a move is running are dropped, not queued.
        if (isAnimated) {
            return;
        }

        BeforeGoto?.Invoke((int)pPage-1);

        isAnimated = true;

        // Page p maps to normalized x = (p - 1) / (nbPages - 1); with 5 pages, page 3 gives 0.5.
        // The y component passed here is 0.
        StartCoroutine(GotoAnimation(new Vector2((pPage - 1) / Mathf.Max(nbPages - 1, 1), 0), goInstant));

        UpdatePageView();
    }

    /// <summary>
    /// Waits one frame before reading the start position, even when instant. The animated move
    /// lasts 0.2 seconds; the position is then set to the exact target before isAnimated is cleared
    /// and AfterGoto fires.
    /// </summary>
    IEnumerator GotoAnimation(Vector2 target, bool instant = false)
    {
        yield return null;

        Vector2 start = Scroll.normalizedPosition;

        if (!instant)
        {
            float startTime = Time.time;
            float time = 0;
            while (time < 1)
            {
                time = (Time.time - startTime) / .2f;
                Scroll.normalizedPosition = Vector2.Lerp(start, target, time);
                yield return null;
            }
        }

        Scroll.normalizedPosition = target;

        isAnimated = false;

        AfterGoto?.Invoke();
    }
}

/// <summary>
/// Style entries for the QR popup, reported as Style-type with reference class "VtkQRPopup" and
/// menu type Popup, and tied to Template.Valvovo.
/// </summary>
public class VtkQRPopupStyle : InfosEnum
{
    public override InfosEnum.EnumerationType GetEnumType()
    {
        return InfosEnum.EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "VtkQRPopup";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Popup;
    }

    public VtkQRPopupStyle(string name, InfosEnum.InfosType type, string desc) : base(name, type, desc, Template.Valvovo)
    {
    }

    //Styles

    public static VtkQRPopupStyle bgColor = new VtkQRPopupStyle("VtkQRPopup_bgIconColor", InfosEnum.InfosType.Color, "Couleur de fond d'icone");
    public static VtkQRPopupStyle bgIcon = new VtkQRPopupStyle("VtkQRPopup_bgIcon", InfosEnum.InfosType.Image, "(380x301) Image de fond de l'icone");
    public static VtkQRPopupStyle phoneImage = new VtkQRPopupStyle("VtkQRPopup_phoneImage", InfosEnum.InfosType.Image, "(380x301) Image du téléphone");
    public static VtkQRPopupStyle closeIcon = new VtkQRPopupStyle("VtkQRPopup_closeIcon", InfosEnum.InfosType.Image, "(150x34) Fond du bouton close");
    public static VtkQRPopupStyle closeColor = new VtkQRPopupStyle("VtkQRPopup_closeColor", InfosEnum.InfosType.Color, "Couleur du close");
    public static VtkQRPopupStyle qrFront = new VtkQRPopupStyle("VtkQRPopup_qrFront", InfosEnum.InfosType.Color, "Couleur fonrt du qrcode");
    public static VtkQRPopupStyle qrBack = new VtkQRPopupStyle("VtkQRPopup_qrBack", InfosEnum.InfosType.Color, "Couleur back du qrcode");
    public static VtkQRPopupStyle pdfIcon = new VtkQRPopupStyle("VtkQRPopup_pdfIcon", InfosEnum.InfosType.Image, "(80x80) Icone quand le type est pdf");
    public static VtkQRPopupStyle gpxIcon = new VtkQRPopupStyle("VtkQRPopup_gpxIcon", InfosEnum.InfosType.Image, "(80x80) Icone quand le type est gpx");
    public static VtkQRPopupStyle webIcon = new VtkQRPopupStyle("VtkQRPopup_webIcon", InfosEnum.InfosType.Image, "(80x80) Icone quand le type est web");
    public static VtkQRPopupStyle destinationIcon = new VtkQRPopupStyle("VtkQRPopup_destinationIcon", InfosEnum.InfosType.Image, "(80x80) Icone quand le type est destination");

}

public class VtkQRPopup : MonoBehaviour
{
    public enum QRPopupType
    {
        pdfAndGpx,
        pdf,
        gpx,
        destination,
        web
    }
    public Text CloseButtonText;



    /// <summary>
    /// Places the popup on the main canvas as its last child, so it draws above earlier siblings,
    /// and zeroes its offsets so it fills its anchor rectangle. The animation runs as a coroutine
    /// on the popup itself, so it stops if the popup is destroyed.
    /// </summary>
    public static VtkQRPopup CreatePopup(QRPopupType type, string title, string qrURL, string qrURL2 = "", Style lStyle = null)
    {
        VtkQRPopup lbox = Instantiate(Resources.Load<GameObject>("VtkQRPopup")).GetComponent<VtkQRPopup>();
        RectTransform rt = (RectTransform)lbox.transform;
        rt.SetParent(BaseApplication.GetInstance().MainCanvas.transform);
        rt.SetAsLastSibling();
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;
        lbox.Init(type, title, qrURL, qrURL2, lStyle);

        UIAnimation anim = new UIAnim_ChangeAlphaGroup(0.3f, rt, 1, false);
        lbox.StartCoroutine(anim.DoAnimation());


        return lbox;
    }

    void Init(QRPopupType type, string title, string qrURL, string qrURL2 = "", Style lStyle = null)
    {
        // Without a style argument, the style named "VtkQRCode" is used.
        if (lStyle == null)
        {
            lStyle = Style.GetStyle("VtkQRCode");
        }

        Utils.DisableMaskEffect(transform as RectTransform);

        transform.Find("FakeClose").GetComponent<Image>().sprite = lStyle.GetSprite(VtkQRPopupStyle.closeIcon);
        transform.Find("FakeClose").GetComponent<Image>().color = lStyle.GetColor(VtkQRPopupStyle.closeColor);

        Transform part1 = transform.Find("Part1");
        Transform part2 = transform.Find("Part2");
        SetStyles(part1, lStyle);
        SetStyles(part2, lStyle);

        Color qrFront = lStyle.GetColor(VtkQRPopupStyle.qrFront);
        Color qrBack = lStyle.GetColor(VtkQRPopupStyle.qrBack);

        // A QR sprite is generated only for a non-empty URL; otherwise the prefab's image is left
        // as it is.
        if (!string.IsNullOrEmpty(qrURL))
        {
            part1.Find("QRCode").GetComponent<Image>().sprite = Utils.StringToQRCode(qrURL, qrBack, qrFront);
        }
        if (!string.IsNullOrEmpty(qrURL2))
        {
            part2.Find("QRCode").GetComponent<Image>().sprite = Utils.StringToQRCode(qrURL2, qrBack, qrFront);
        }

        Sprite icon = null;
        Sprite secondIcon = null;
        string desc;
        string desc2 = null;
        
        // Only pdfAndGpx fills a second icon and description; destination and any other value go
        // through default.
        switch (type)
        {
            case QRPopupType.pdfAndGpx :
                icon = lStyle.GetSprite(VtkQRPopupStyle.pdfIcon);
                desc = LanguageManager.GetValue("VtkQRCodePopup_PDF");
                secondIcon = lStyle.GetSprite(VtkQRPopupStyle.gpxIcon);
                desc2 = LanguageManager.GetValue("VtkQRCodePopup_GPX");
                break;
            case QRPopupType.gpx:
                icon = lStyle.GetSprite(VtkQRPopupStyle.gpxIcon);
                desc = LanguageManager.GetValue("VtkQRCodePopup_GPX");
                break;
            case QRPopupType.pdf:
                icon = lStyle.GetSprite(VtkQRPopupStyle.pdfIcon);
                desc = LanguageManager.GetValue("VtkQRCodePopup_PDF");
                break;
            case QRPopupType.web :
                icon = lStyle.GetSprite(VtkQRPopupStyle.webIcon);
                desc = LanguageManager.GetValue("VtkQRCodePopup_Web");
                break;
            default:
                icon = lStyle.GetSprite(VtkQRPopupStyle.destinationIcon);
                desc = LanguageManager.GetValue("VtkQRCodePopup_Destination");
                break;
        }

        part1.Find("IconBg/Icon").GetComponent<Image>().sprite = icon;
        part1.Find("Title").GetComponent<Text>().text = title;
        part1.Find("Description").GetComponent<Text>().text = desc;
             
        // Part2 is shown only when secondIcon is not null, whatever the type, and its title is
        // never set.
        if (secondIcon != null)
        {
            part2.Find("IconBg/Icon").GetComponent<Image>().sprite = secondIcon;
            part2.Find("Description").GetComponent<Text>().text = desc2;

            part2.gameObject.SetActive(true);
        }
        else
        {
            part2.gameObject.SetActive(false);
        }

        // A click on the popup's own Button destroys the whole popup.
        GetComponent<Button>().onClick.AddListener(() => { Destroy(gameObject); });

        CloseButtonText.text = LanguageManager.GetValue("QRClose");
    }

    private void SetStyles(Transform part, Style lStyle)
    {
        part.Find("PhoneImage").GetComponent<Image>().sprite = lStyle.GetSprite(VtkQRPopupStyle.phoneImage);
        part.Find("IconBg").GetComponent<Image>().sprite = lStyle.GetSprite(VtkQRPopupStyle.bgIcon);
        part.Find("IconBg").GetComponent<Image>().color = lStyle.GetColor(VtkQRPopupStyle.bgColor);
    }
}
