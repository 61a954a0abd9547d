/*
 * Starts the Brirelio app. InitApp instantiates the BrirelioCanvas prefab and takes the
 * MenuManager below it. StartApp calls ShowAll then HideAll on Disp3D, then uses that MenuManager
 * to open the start menu.
 */
using System.Collections;
using UnityEngine;

public class BrirelioApp : BaseApplication
{
    protected override void InitApp()
    {
        MainCanvas = Instantiate(Resources.Load<GameObject>("BrirelioCanvas")).GetComponent<Canvas>();
        MenuMgr = MainCanvas.GetComponentInChildren<MenuManager>();
    }

    protected override IEnumerator StartApp()
    {
        Disp3D.ShowAll(); //force awake of other elements
        Disp3D.HideAll();

        MenuMgr.NavigateTo(MenuMgr.StartArbo);
        yield return null;
    }

}
