/*
 * Declares the content keys for VideoPopup: Data kind, Popup menu type and Jalrobex template. Its
 * single key, video, is typed as a video reference.
 */
using UnityEngine;

public class VideoPopupData : InfosEnum
{
    public override InfosEnum.EnumerationType GetEnumType()
    {
        return InfosEnum.EnumerationType.Data;
    }

    public override string GetRefClassName()
    {
        return "VideoPopup";
    }
    public override InfosEnum.MenuType GetMenuType()
    {
        return MenuType.Popup;
    }

    public VideoPopupData(string name, InfosType type, string desc) : base(name, type, desc, InfosEnum.Template.Jalrobex)
    {
    }

    public static VideoPopupData Video = new VideoPopupData("video", InfosType.Video, "Référence de la vidéo");

}
