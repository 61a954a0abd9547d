using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Liste Jalrobex en pages (MenuManager.CreateMenu la prend pour une SimpleListMenu de plus de 20 enfants quand
// le module "Paging" est actif) : une pastille par page sous la liste ; la page vue est gardée pour le retour.
public class PagedListMenu : SimpleListMenu
{
    #region Attributs
    private const int cItemsByPage = 20;

    // Page vue par url de liste, tant que la navigation reste dans cette liste ou ses enfants
    private static Dictionary<string, int> mSavePageByUrl = new Dictionary<string, int>();

    public Transform Pagination;
    private readonly List<Image> mChips = new List<Image>();
    #endregion

    #region Pages
    public static void ClearSavePosition(string pUrl)
    {
        foreach (string lUrl in mSavePageByUrl.Keys.Where(u => pUrl != u && !pUrl.StartsWith(u + "/")).ToList())
        {
            mSavePageByUrl.Remove(lUrl);
        }
    }

    public override IEnumerator OnOpen()
    {
        yield return base.OnOpen();

        Style lStyle = CurrentData.Behaviour.MainStyle;
        GameObject lModel = Pagination.GetChild(0).gameObject;
        int lCount = (mCurrentItems.Count + cItemsByPage - 1) / cItemsByPage;
        for (int i = 0; i < lCount; i++)
        {
            int lPage = i;
            GameObject lChip = i == 0 ? lModel : Instantiate(lModel, Pagination);
            lChip.name = "Page" + (i + 1);
            lChip.GetComponent<Image>().sprite = lStyle.GetSprite(PagedListMenuStyle.PageChip);
            lChip.GetComponent<Button>().onClick.AddListener(() => { ShowPage(lPage); });
            mChips.Add(lChip.GetComponent<Image>());
        }
        Pagination.gameObject.SetActive(lCount > 1);
        Pagination.SetAsLastSibling();

        mSavePageByUrl.TryGetValue(CurrentData.Url, out int lSaved);
        ShowPage(Mathf.Min(lSaved, Mathf.Max(lCount - 1, 0)));
    }

    private void ShowPage(int pPage)
    {
        mSavePageByUrl[CurrentData.Url] = pPage;
        for (int i = 0; i < mCurrentItems.Count; i++)
        {
            mCurrentItems[i].RectTr.gameObject.SetActive(i / cItemsByPage == pPage);
        }
        for (int i = 0; i < mChips.Count; i++)
        {
            mChips[i].color = new Color(1, 1, 1, i == pPage ? 1f : 0.4f);
        }
    }
    #endregion
}
