/*
 * Shows the panel for choosing an itinerary on the map. Init loads the "Jalrobex_SelectByMap"
 * prefab into the menu space, stretches it, gives it a width of 500 and fades it in over 0.2
 * seconds. Closing fades it out and destroys it; UpdateState ignores the url.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SearchItineraryByMapState : Jalrobex_Mobility.IState
{
    RectTransform menu;
    public IEnumerator Init(RectTransform menuSpace, string url)
    {
        GameObject lMenu = GameObject.Instantiate(Resources.Load<GameObject>("Jalrobex_SelectByMap"));
        menu = lMenu.GetComponent<RectTransform>();
        menu.SetParent(menuSpace);
        menu.offsetMax = Vector2.zero;
        menu.offsetMin = Vector2.zero;
        // Applied after the zero offsets, so it replaces the full-width stretch with a width of
        // 500 around the anchors.
        menu.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 500);

        menu.GetComponent<CanvasGroup>().alpha = 0;

        UIAnimation lAnim = new UIAnim_ChangeAlphaGroup(0.2f, menu, 1, false);
        yield return lAnim.DoAnimation();

    }


    public IEnumerator UpdateState(string url)
    {
        yield break;
    }

    public IEnumerator Closing()
    {
        UIAnimation lAnim = new UIAnim_ChangeAlphaGroup(0.2f, menu, 0, false);
        yield return lAnim.DoAnimation();
        GameObject.Destroy(this.menu.gameObject);
    }
}
