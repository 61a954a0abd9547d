/*
 * Offers the choice between searching for an itinerary by map or by address. Init loads the
 * selection panel, connects its "ByMap" and "ByAddress" buttons and fades it in. Each button asks
 * the MobilityModule, when it is registered, to switch the menu to the matching search url, and
 * does nothing otherwise. Closing fades the panel out and destroys it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SelectSearchState : Jalrobex_Mobility.IState
{
    RectTransform menu;
    public IEnumerator Init(RectTransform menuSpace, string url)
    {
        GameObject lMenu = GameObject.Instantiate(Resources.Load<GameObject>("Jalrobex_SelectItinerary"));
        menu = lMenu.GetComponent<RectTransform>();
        menu.SetParent(menuSpace);
        menu.offsetMax = Vector2.zero;
        menu.offsetMin = Vector2.zero;


        // Both children must exist in the prefab; otherwise GetComponent is called on a null
        // result.
        Button lButton = menu.Find("ByMap").GetComponent<Button>();
        lButton.onClick.AddListener(ClickByMap);

        lButton = menu.Find("ByAddress").GetComponent<Button>();
        lButton.onClick.AddListener(ClickByAddress);
        menu.GetComponent<CanvasGroup>().alpha = 0;

        UIAnimation lAnim = new UIAnim_ChangeAlphaGroup(0.2f, menu, 1, false);
        yield return lAnim.DoAnimation();
    }

    /// <summary>
    /// Switching goes through the module rather than this state, which then replaces this state
    /// with the map search one.
    /// </summary>
    void ClickByMap()
    {
        if(BaseApplication.GetModule<MobilityModule>(out MobilityModule tModule))
            tModule.UpdateMenu(Jalrobex_Mobility.cMapSearchUrl);
    }

    void ClickByAddress()
    {
        if(BaseApplication.GetModule<MobilityModule>(out MobilityModule tModule))
            tModule.UpdateMenu(Jalrobex_Mobility.cItinerarySearchUrl);
    }
    
    /// <summary>
    /// Nothing changes when the url is updated while this state is open.
    /// </summary>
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
