/*
 * Declares four image-related style keys as static InfosEnum entries. Each pairs a key name with a
 * value type and an empty description, and all use Template.All. The three overrides tag the set
 * as style entries under the reference class name "_ImageContentStyle".
 */
using UnityEngine;

public class ImageContent_Style : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    public override string GetRefClassName() { return "_ImageContentStyle"; }
    public override MenuType GetMenuType() { return MenuType.Other; }
    public static ImageContent_Style blendColor = new ImageContent_Style("_ImageContentStyle_blendColor", InfosType.Color, "");
    public static ImageContent_Style image = new ImageContent_Style("_ImageContentStyle_image", InfosType.Image, "");

    /// <summary>
    /// The "bg-" pair repeats the color and image keys above under distinct key names, so a
    /// background can be styled apart from the main image.
    /// </summary>
    public static ImageContent_Style bgBlendColor = new ImageContent_Style("_ImageContentStyle_bg-blendColor", InfosType.Color, "");
    public static ImageContent_Style bgImage = new ImageContent_Style("_ImageContentStyle_bg-image", InfosType.Image, "");

    public ImageContent_Style(string name, InfosType type, string desc) : base(name, type, desc, InfosEnum.Template.All) { }
}
