/*
 * Declares the style keys for VideoPopup: Style kind, Popup menu type and Jalrobex template. Size
 * and Position are Vector2 entries for the size and position of the video player.
 */
using UnityEngine;

public class VideoPopupStyle : InfosEnum
{
    public override InfosEnum.EnumerationType GetEnumType()
    {
        return InfosEnum.EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "VideoPopup";
    }
    public override InfosEnum.MenuType GetMenuType()
    {
        return MenuType.Popup;
    }

    public VideoPopupStyle(string name, InfosType type, string desc) : base(name, type, desc, InfosEnum.Template.Jalrobex)
    {
    }

    public static VideoPopupStyle Size = new VideoPopupStyle("VideoPopup_Size", InfosType.Vector2, "Taille du lecteur vidéo");
    public static VideoPopupStyle Position = new VideoPopupStyle("VideoPopup_Position", InfosType.Vector2, "Position du lecteur vidéo");
}
