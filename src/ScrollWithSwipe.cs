/*
 * Page i sits at the normalized position i/(PagesCount-1). A drag stores its starting page and
 * pointer, and the drag's end picks a target page. GoToPage then starts a 0.2 s Snap toward it,
 * cancelling any snap still running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Défilement horizontal page par page : un glissé passe à la page voisine, le contenu se cale sur la page.
public class ScrollWithSwipe : ScrollRect, IBeginDragHandler, IEndDragHandler
{
    const float cSwipeDistance = 50f;

    public int PagesCount { get; set; } = 1;

    public int Index
    {
        // Rounds to the nearest page: with 5 pages and position 0.6, 0.6*4 = 2.4 gives page 2.
        get { return PagesCount > 1 ? Mathf.RoundToInt(horizontalNormalizedPosition * (PagesCount - 1)) : 0; }
    }

    int mStartIndex;
    Vector2 mStartPosition;

    public override void OnBeginDrag(PointerEventData pEventData)
    {
        base.OnBeginDrag(pEventData);
        mStartIndex = Index;
        mStartPosition = pEventData.position;
    }

    public override void OnEndDrag(PointerEventData pEventData)
    {
        base.OnEndDrag(pEventData);
        float lDelta = pEventData.position.x - mStartPosition.x;
        // A drag under 50 px settles on the nearest page. A longer one moves one page from where
        // it started, and leftward goes forward: -80 px from page 2 gives page 3.
        int lPage = Mathf.Abs(lDelta) < cSwipeDistance ? Index : mStartIndex + (lDelta < 0 ? 1 : -1);
        GoToPage(lPage);
    }

    public void GoToPage(int pPage)
    {
        StopAllCoroutines();
        StartCoroutine(Snap(Mathf.Clamp(pPage, 0, PagesCount - 1)));
    }

    IEnumerator Snap(int pPage)
    {
        // Clears the scroll inertia so it cannot move the content during the lerp.
        StopMovement();
        float lStart = horizontalNormalizedPosition;
        float lTarget = PagesCount > 1 ? pPage / (float)(PagesCount - 1) : 0;
        for (float lTime = 0; lTime < 0.2f; lTime += Time.deltaTime)
        {
            horizontalNormalizedPosition = Mathf.Lerp(lStart, lTarget, lTime / 0.2f);
            yield return null;
        }
        horizontalNormalizedPosition = lTarget;
    }
}
