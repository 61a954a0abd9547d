/*
 * Sets up the Valvovo app. InitApp loads the canvas, menu manager and camera viewports; StartApp
 * then places and hides the dynamic compass if one exists, wakes the 3D displays and opens the
 * start menu.
 */
using System.Collections;
using UnityEngine;

public class ValvovoApp : BaseApplication
{
    protected override void InitApp()
    {
        MainCanvas = Instantiate(Resources.Load<GameObject>("ValvovoCanvas")).GetComponent<Canvas>();
        MenuMgr = MainCanvas.GetComponentInChildren<MenuManager>();

        // Both views span x 0.2 to 0.8, the middle 60% of the width.
        CameraMgr.SetRectView(new Rect(0.2f, 0, 0.6f, 1), new Rect(0.2f, 0, 0.6f, 1));
    }

    protected override IEnumerator StartApp()
    {
        DynamicCompassModule lDynCompass = null;
        if (GetModule(out lDynCompass))
        {
            Rect lGeometry = new Rect(0, 1180 - 70, 1080, 75);

            lDynCompass.SetGeometry(lGeometry);

            lDynCompass.gameObject.SetActive(false);
        }

        Disp3D.ShowAll(); //force awake of other elements
        Disp3D.HideAll();

        MenuMgr.NavigateTo(MenuMgr.StartArbo);
        yield return null;
    }

}
