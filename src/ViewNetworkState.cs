/*
 * Lets the user browse network data inside the mobility menu. Init loads the network panel, hides
 * the "mobility" 3D group, fades in, and then opens the url's node through UpdateState.
 * UpdateState replaces the current menu with one built from that node, shows every track under the
 * node in the "mobility" group and moves the camera to it. Popup nodes instead open an extra menu
 * without replacing the current one. The scroll view always scrolls whichever menu is current.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ViewNetworkState : Jalrobex_Mobility.IState
{
    RectTransform menu;
    RectTransform content;
    ScrollRect scroll;
    /// <summary>
    /// Menu for the node being shown; null until the first non-popup node opens.
    /// </summary>
    IMenu<InfosEnum, InfosEnum> currentMenu;

    public IEnumerator Init(RectTransform menuSpace, string url)
    {
        GameObject lMenu = GameObject.Instantiate(Resources.Load<GameObject>("Jalrobex_NetworkMenu"));
        menu = lMenu.GetComponent<RectTransform>();
        menu.SetParent(menuSpace);
        menu.offsetMax = Vector2.zero;
        menu.offsetMin = Vector2.zero;

        content = menu.Find("Scroll View/Viewport") as RectTransform;

        scroll = lMenu.transform.GetComponentInChildren<ScrollRect>();

        menu.GetComponent<CanvasGroup>().alpha = 0;

        BaseApplication.GetInstance().Disp3D.HideGroup("mobility");

        UIAnimation lAnim = new UIAnim_ChangeAlphaGroup(0.2f, menu, 1, false);
        yield return lAnim.DoAnimation();

        yield return this.UpdateState(url);
    }

    public IEnumerator UpdateState(string url)
    {       
        // Asking again for the url already shown returns early instead of rebuilding.
        if (currentMenu != null && currentMenu.CurrentData.Url == url)
            yield break;

        DataNode lNode = DataManager.GetInstance().GetNode(url);
        if (lNode != null)
        {
            // A popup menu is built in the same content area and opened, but it is not stored; the
            // current menu only selects the node, and the tracks and camera stay as they were.
            if (BaseApplication.GetInstance().MenuMgr.IsPopupMenu(lNode))
            {
                IMenu<InfosEnum, InfosEnum> lMenu = BaseApplication.GetInstance().MenuMgr.CreateMenu(lNode, content, "", "default");
                if (lMenu != null)
                {
                    yield return lMenu.OnOpen();
                }
                if (this.currentMenu != null)
                    this.currentMenu.Select(lNode);

                yield break;
            }

            if (currentMenu != null && currentMenu.CurrentData != lNode)
            {
                yield return currentMenu.OnClose();
            }

            // Clears what the group showed for the previous node before the new node's tracks are
            // added.
            BaseApplication.GetInstance().Disp3D.HideGroup("mobility");

            currentMenu = BaseApplication.GetInstance().MenuMgr.CreateMenu(lNode, content, "", "default");
            if (currentMenu != null)
            {
                yield return currentMenu.OnOpen();
            }
            BaseApplication.GetInstance().Disp3D.ShowData(this.GetTracksToShow(lNode), "mobility");

            this.MoveCameraToViewSelection(url);
        }
        // Also runs when the url has no node, so the scroll keeps pointing at the current menu.
        if (this.currentMenu != null)
            this.scroll.content = this.currentMenu.RectTr;
    }

    /// <summary>
    /// Depth-first and recursive, with each node before its children. Example: a root with child A
    /// (a Track) and child B whose child C is a Track gives [A, C].
    /// </summary>
    private List<DataNode> GetTracksToShow(DataNode pNode)
    {
        List<DataNode> res = new List<DataNode>();
        
        if (pNode.MapObject != null && pNode.MapObject is Track)
        {
            res.Add(pNode);
        }
            

        for (int i = 0; i < pNode.Children.Count; i++)
        {
            res.AddRange(GetTracksToShow(pNode.Children[i]));
        }
        return res;
    }

    public IEnumerator Closing()
    {
        UIAnimation lAnim = new UIAnim_ChangeAlphaGroup(0.2f, menu, 0, false);
        yield return lAnim.DoAnimation();
        GameObject.Destroy(this.menu.gameObject);
    }

    /// <summary>
    /// Move camera in order to show the map object of the selected node
    /// </summary>
    private void MoveCameraToViewSelection(string url)
    {
        // Move camera
        DataNode lNode = DataManager.GetInstance().GetNode(url);
        // The node is looked up again by url; the camera moves only when both the node and its map
        // object exist.
        CameraManager lCam = BaseApplication.GetInstance().CameraMgr;
        if (lNode != null && lNode.MapObject != null)
            lCam.GoTo(lNode.MapObject.GetCamPositionToViewObject(), true, CamMode.Basic, false);
    }

}
