using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Pagination des listes départementales : une pastille par page, qui fait défiler la liste jusqu'à sa page.
public class DptPaging : MonoBehaviour
{
    #region Attributs
    // Modèle de pastille, inactif dans le prefab
    public Button Chip;

    private ScrollRect mScroll;
    private Color mColor;
    private readonly List<Button> mChips = new List<Button>();
    #endregion

    public void SetPages(RectTransform pView, ScrollRect pScroll, int pPagesCount, Sprite pChip, Color pColor)
    {
        transform.SetParent(pView, false);
        mScroll = pScroll;
        mColor = pColor;

        for (int i = 0; i < mChips.Count; i++)
        {
            Destroy(mChips[i].gameObject);
        }
        mChips.Clear();

        gameObject.SetActive(pPagesCount > 1);
        for (int i = 0; i < pPagesCount; i++)
        {
            Button lChip = Instantiate(Chip, transform);
            lChip.name = "Page" + (i + 1);
            lChip.image.sprite = pChip;
            lChip.gameObject.SetActive(true);
            float lPosition = 1f - i / (float)Mathf.Max(pPagesCount - 1, 1);
            lChip.onClick.AddListener(() => mScroll.verticalNormalizedPosition = lPosition);
            mChips.Add(lChip);
        }
    }

    // La pastille de la page affichée est pleine, les autres estompées
    void Update()
    {
        int lPage = Mathf.RoundToInt((1f - mScroll.verticalNormalizedPosition) * (mChips.Count - 1));
        for (int i = 0; i < mChips.Count; i++)
        {
            mChips[i].image.color = i == lPage ? mColor : new Color(mColor.r, mColor.g, mColor.b, 0.3f);
        }
    }
}
