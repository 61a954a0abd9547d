using System.Collections;
using UnityEngine;

public class JalrobexApp : BaseApplication
{
    protected override void InitApp()
    {
        MainCanvas = Instantiate(Resources.Load<GameObject>("JalrobexCanvas")).GetComponent<Canvas>();
        MenuMgr = MainCanvas.GetComponentInChildren<MenuManager>();

        // Le menu occupe les 500 px de gauche de l'écran 1920x1080
        CameraMgr.SetRectView(new Rect(500f / 1920f, 0, 1420f / 1920f, 1), new Rect(500f / 1920f, 0, 1420f / 1920f, 1));
    }

    protected override IEnumerator StartApp()
    {
        Disp3D.ShowAll(); //force awake of other elements
        Disp3D.HideAll();

        (MenuMgr as JalrobexMenuManager).UpdateModulesPositions(true);
        MenuMgr.NavigateTo(MenuMgr.StartArbo);
        yield return null;
    }
}
