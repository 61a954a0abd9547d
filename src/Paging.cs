/*
 * Builds a row of page chips for a ScrollWithSwipe and keeps it in step with the scroll. SetPages
 * destroys earlier chips, creates one per page centred on this object, and wires optional click
 * and arrow handlers. Update then recolours the chips each frame from the scroll's Index. Update
 * does nothing until SetPages has set mScroll.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Pastilles de pages d'un ScrollWithSwipe (Brirelio) : celle de la page courante prend la couleur de sélection.
// Les boutons enfants "Previous" et "Next", s'il y en a, sont montés avec pArrows (pLoop : de la dernière page à la première).
public class Paging : MonoBehaviour
{
    ScrollWithSwipe mScroll;
    List<Image> mChips = new List<Image>();
    Color mChipColor;
    Color mSelectedColor;

    public void SetPages(RectTransform pView, ScrollWithSwipe pScroll, int pPagesCount, Sprite pChip, Color pChipColor, bool pArrows, bool pLoop, bool pClickable, Color? pSelectedColor, int pChipSize)
    {
        mScroll = pScroll;
        mChipColor = pChipColor;
        // Without a selection colour, the current chip looks the same as the others.
        mSelectedColor = pSelectedColor ?? pChipColor;
        foreach (Image lOld in mChips)
        {
            Destroy(lOld.gameObject);
        }
        mChips.Clear();
        for (int i = 0; i < pPagesCount; i++)
        {
            Image lChip = new GameObject("Page" + (i + 1), typeof(RectTransform)).AddComponent<Image>();
            lChip.sprite = pChip;
            lChip.rectTransform.SetParent(transform, false);
            lChip.rectTransform.sizeDelta = new Vector2(pChipSize, pChipSize);
            // Centres the row: with 3 pages and a size of 20, the offsets are -30, 0 and 30.
            lChip.rectTransform.anchoredPosition = new Vector2((i - (pPagesCount - 1) / 2f) * pChipSize * 1.5f, 0);
            if (pClickable)
            {
                // Copied so each listener keeps its own page, not the loop variable's final value.
                int lPage = i;
                lChip.gameObject.AddComponent<Button>().onClick.AddListener(() => mScroll.GoToPage(lPage));
            }
            mChips.Add(lChip);
        }
        SetArrow("Previous", -1, pArrows, pLoop);
        SetArrow("Next", 1, pArrows, pLoop);
        // A single page, or none, hides the whole row, arrows included.
        gameObject.SetActive(pPagesCount > 1);
        // Colours the new chips at once, without waiting for the next frame.
        Update();
    }

    void SetArrow(string pName, int pStep, bool pActive, bool pLoop)
    {
        Button lArrow = transform.Find(pName)?.GetComponent<Button>();
        if (lArrow == null)
        {
            return;
        }
        lArrow.gameObject.SetActive(pActive);
        // Cleared first so a repeated SetPages does not stack handlers.
        lArrow.onClick.RemoveAllListeners();
        lArrow.onClick.AddListener(() =>
        {
            int lPage = mScroll.Index + pStep;
            // With looping, Next from the last of 4 pages gives (3+1+4)%4 = 0, and Previous from
            // page 0 gives 3; without looping, the raw index is passed.
            mScroll.GoToPage(pLoop ? (lPage + mScroll.PagesCount) % mScroll.PagesCount : lPage);
        });
    }

    void Update()
    {
        for (int i = 0; mScroll != null && i < mChips.Count; i++)
        {
            mChips[i].color = i == mScroll.Index ? mSelectedColor : mChipColor;
        }
    }
}
