/*
 * Loads the departemental canvas prefab and its menu manager, then wakes and hides the 3D display
 * before opening the start tree.
 */
using System.Collections;
using UnityEngine;

public class DepartementalApp : BaseApplication
{
    protected override void InitApp()
    {
        MainCanvas = Instantiate(Resources.Load<GameObject>("DepartementalCanvas")).GetComponent<Canvas>();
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
