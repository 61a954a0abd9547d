/*
 * Builds a popup that shows a title, a description and one image or video, with layout and looks
 * read from a style and content read from a data node's JSON. ImageAndTextPopupStyle and
 * ImageAndTextPopupData declare the keys that ImageAndTextPopup reads from that style and that
 * JSON. Init must run first. It fills the texts and the media and picks one padding layout from
 * which of media and description are present. It then adds the full-screen toggle and the
 * invisible clickable zones. OnOpen later grows the background to the styled size and wires the
 * close buttons, while OnClickFullScreen moves the media out of the background and back, sharing
 * the size, mPopup, CurrentStyle and IsFullScreen fields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using UnityEngine.Events;
using SimpleJSON;
using UnityEngine.Video;

/// <summary>
/// Style keys read through CurrentStyle; each carries a key name, a value type and a description,
/// and is tied to Template.Jalrobex, the "ImageAndTextPopup" class name and the popup menu type.
/// </summary>
public class ImageAndTextPopupStyle : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    public override string GetRefClassName() { return "ImageAndTextPopup"; }
    public override MenuType GetMenuType() { return MenuType.Popup; }

    public ImageAndTextPopupStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.Jalrobex) { }


    public static ImageAndTextPopupStyle width = new ImageAndTextPopupStyle("ImageAndTextPopup_width", InfosType.Integer, "Largeur de la popup");
    public static ImageAndTextPopupStyle height = new ImageAndTextPopupStyle("ImageAndTextPopup_height", InfosType.Integer, "Hauteur de la popup"); 
    public static ImageAndTextPopupStyle position = new ImageAndTextPopupStyle("ImageAndTextPopup_position", InfosType.Vector3, "Position du centre de la popup");


    public static ImageAndTextPopupStyle background = new ImageAndTextPopupStyle("ImageAndTextPopup_background", InfosType.Image, "Image de fond de la popup, la taille dépend de celle de laa popup et du padding de l'image");
    /// <summary>
    /// Every Vector4 padding here is read as (left, top, right, bottom) and turned into offsetMin
    /// (x, w) and offsetMax (-z, -y); for example (10, 20, 30, 40) gives offsetMin (10, 40) and
    /// offsetMax (-30, -20), insetting the rect 10 from the left, 20 from the top, 30 from the
    /// right and 40 from the bottom of its anchors.
    /// </summary>
    public static ImageAndTextPopupStyle padding_title = new ImageAndTextPopupStyle("ImageAndTextPopup_titlePadding", InfosType.Vector4, "Padding pour le titre (left,up,right,bottom)");
    public static ImageAndTextPopupStyle padding_title_image = new ImageAndTextPopupStyle("ImageAndTextPopup_titleImagePadding", InfosType.Vector4, "Padding pour le fond du titre (left,up,right,bottom)");
    /// <summary>
    /// Init gives this padding to whichever element takes the freed space: the description when
    /// there is no media, or the image and video when there is no description.
    /// </summary>
    public static ImageAndTextPopupStyle padding_fullScreen = new ImageAndTextPopupStyle("ImageAndTextPopup_FullScreenPadding", InfosType.Vector4, "Padding pour maximiser la taille d'un élément dans le cas où un élément n'est pas renseigné");
    public static ImageAndTextPopupStyle padding_fullScreenImage = new ImageAndTextPopupStyle("ImageAndTextPopup_FullScreenTextPadding", InfosType.Vector4, "Padding pour maximiser le fond d'un élément dans le cas où un élément n'est pas renseigné");
    /// <summary>
    /// Init gives this padding to the element that is absent, the media block or the description
    /// block, so it shrinks out of the way.
    /// </summary>
    public static ImageAndTextPopupStyle padding_fullScreen_hidden = new ImageAndTextPopupStyle("ImageAndTextPopup_FullScreenPadding_Hidden", InfosType.Vector4, "Padding pour minimiser la taile d'un élément dans le cas où un élément n'est pas renseigné");
    public static ImageAndTextPopupStyle padding_description = new ImageAndTextPopupStyle("ImageAndTextPopup_descriptionPadding", InfosType.Vector4, "Padding pour le texte de description(left,up,right,bottom)");
    public static ImageAndTextPopupStyle padding_description_image = new ImageAndTextPopupStyle("ImageAndTextPopup_descriptionImagePadding", InfosType.Vector4, "Padding pour le texte de description(left,up,right,bottom)");
    public static ImageAndTextPopupStyle padding_description_image_full = new ImageAndTextPopupStyle("ImageAndTextPopup_descriptionImagePaddingFull", InfosType.Vector4, "Padding pour le texte de description(left,up,right,bottom)");
    public static ImageAndTextPopupStyle padding_image = new ImageAndTextPopupStyle("ImageAndTextPopup_imagePadding", InfosType.Vector4, "Padding pour l'image (left,up,right,bottom)");

    public static ImageAndTextPopupStyle titleTextStyle = new ImageAndTextPopupStyle("ImageAndTextPopup_titleTextStyle", InfosType.String, "Référence du style de texte à appliquer sur le titre");
    public static ImageAndTextPopupStyle descriptionTextStyle = new ImageAndTextPopupStyle("ImageAndTextPopup_descriptionTextStyle", InfosType.String, "Référence du style de texte à appliquer sur la description");

    public static ImageAndTextPopupStyle titleColor = new ImageAndTextPopupStyle("Track_mainColor", InfosType.Color, "Top Color");
    public static ImageAndTextPopupStyle descriptionColor = new ImageAndTextPopupStyle("Track_mainColor", InfosType.Color, "Description Color");

    /// <summary>
    /// Applied to the full-screen button when it is created and each time full screen is left;
    /// padding_fullScreenButtonFull replaces it while full screen is on.
    /// </summary>
    public static ImageAndTextPopupStyle padding_fullScreenButton = new ImageAndTextPopupStyle("ImageAndTextPopup_fullScreenBTN", InfosType.Vector4, "Padding du boutton de plein ecran lorsque l'image est minimisée");
    public static ImageAndTextPopupStyle padding_fullScreenButtonFull = new ImageAndTextPopupStyle("ImageAndTextPopup_fullScreenBTN_Full", InfosType.Vector4, "Padding du boutton de plein ecran lorsque l'image est maximisée");

    public static ImageAndTextPopupStyle padding_imageFullScreen = new ImageAndTextPopupStyle("ImageAndTextPopup_imageFullScreen", InfosType.Vector4, "Padding de l'image en plein écran");
    public static ImageAndTextPopupStyle padding_video = new ImageAndTextPopupStyle("ImageAndTextPopup_videoPadding", InfosType.Vector4, "Padding de l'image en plein écran");

}

/// <summary>
/// Keys into CurrentData.ContentNode; the three clicZones_ keys pass clicZones as parent and are
/// read inside each element of the clickableZones array, not at the top level.
/// </summary>
public class ImageAndTextPopupData : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Data; }
    public override string GetRefClassName() { return "ImageAndTextPopup"; }
    public override MenuType GetMenuType() { return MenuType.Popup; }

    public ImageAndTextPopupData(string name, InfosType type, string desc, InfosEnum parent = null) : base(name, type, desc, Template.Jalrobex,parent) { }




    public static ImageAndTextPopupData DescriptionCard = new ImageAndTextPopupData("description", InfosType.String, "Description");
    public static ImageAndTextPopupData Medias = new ImageAndTextPopupData("medias", InfosType.ImageArray, "Urls des images à afficher (pour le moment on affiche seulement la première)");
    /// <summary>
    /// Read inside each entry of the medias array, not from ContentNode itself.
    /// </summary>
    public static ImageAndTextPopupData Medias_Url = new ImageAndTextPopupData("url", InfosType.String, "Url du media");
    public static ImageAndTextPopupData clicZones = new ImageAndTextPopupData("clickableZones", InfosType.NodeArray, "Liste des zones clicable sur la popup");
    /// <summary>
    /// Parsed with Utils.Str2Vec4 and applied with the same (left, top, right, bottom) inset rule
    /// as the style paddings, against a container sized to the popup's width and height.
    /// </summary>
    public static ImageAndTextPopupData clicZones_offset = new ImageAndTextPopupData("offset", InfosType.Vector4, "(left, top, right, bottom) offset en pixel de la zone clicable par rapport à la taille de la popup", clicZones);
    public static ImageAndTextPopupData clicZones_targetID = new ImageAndTextPopupData("targetId", InfosType.String, "Identifiant du noeud vers lequel on navigue au clic",clicZones);
    public static ImageAndTextPopupData clicZones_closePopup = new ImageAndTextPopupData("closePopup", InfosType.Boolean, "si vrai on ferme la popup dès qu'on clic sur la zone",clicZones);

}

/// <summary>
/// Popup menu whose lifecycle is Init, then OnOpen, with OnClickFullScreen toggling while open and
/// OnClose or the close buttons destroying the whole GameObject.
/// </summary>
public class ImageAndTextPopup : MonoBehaviour, IMenu<ImageAndTextPopupStyle,ImageAndTextPopupData>
{
    /// <summary>
    /// Default target size; Init overwrites it with the style width and height, and OnOpen and
    /// CreateFakeButtons read it, so both rely on Init having run.
    /// </summary>
    Vector2 size = new Vector2(900,600);

    private Style CurrentStyle;
    /// <summary>
    /// The "Background" child; it holds the title, description, media and their backdrops, so
    /// resizing it resizes the visible popup.
    /// </summary>
    RectTransform mPopup;

    /// <summary>
    /// Length of the opening animation in seconds.
    /// </summary>
    private const float openDuration = .3f;

    /// <summary>
    /// Set to false by CreateFullScreenButton and flipped on each OnClickFullScreen call; it
    /// decides whether a click enters or leaves full screen.
    /// </summary>
    bool IsFullScreen;

    public RectTransform RectTr
    {
        get;set;
    }

    public DataNode CurrentData
    {
        get;set;
    }

    public bool IsPopup
    {
        get
        {
            return true;
        }
    }

    public bool IsSelected
    {
        get;set;
    }

    public void Deselect(DataNode pNode)
    {

    }

    /// <summary>
    /// Builds the whole popup from pDesc and pStyle. Each transform.Find path must exist in the
    /// prefab, since GetComponent on a null result throws.
    /// </summary>
    public void Init(DataNode pDesc, Transform pParent, Style pStyle)
    {
        RectTr = GetComponent<RectTransform>();
        // Reparents to the application's main canvas; zeroing both offsets then makes the root
        // fill the area between its anchors.
        RectTr.SetParent(BaseApplication.GetInstance().MainCanvas.transform);
        RectTr.offsetMax = RectTr.offsetMin = Vector3.zero;
        CurrentData = pDesc;
        CurrentStyle = pStyle;
        mPopup = transform.Find("Background").GetComponent<RectTransform>();
        mPopup.GetComponent<Image>().sprite = CurrentStyle.GetSprite(ImageAndTextPopupStyle.background);
        Text title = mPopup.Find("Title").GetComponent<Text>();
        // The title comes from the node's Name, not from the content JSON.
        title.text = CurrentData.Name;
        // The title text style is looked up by the name stored in the style; when no style of that
        // name is found, the text keeps its prefab look.
        Style lStyle = Style.GetStyle(CurrentStyle.GetString(ImageAndTextPopupStyle.titleTextStyle));

        if (lStyle != null)
            lStyle.ApplyOnText(title);

        Text desc = mPopup.Find("Description").GetComponent<Text>();
        // Description text is read from the "description" key of the content JSON; the layout
        // checks below treat an empty value as no description.
        desc.text = CurrentData.ContentNode[ImageAndTextPopupData.DescriptionCard.Value].Value;
        lStyle = Style.GetStyle(CurrentStyle.GetString(ImageAndTextPopupStyle.descriptionTextStyle));
        if (lStyle != null)
            lStyle.ApplyOnText(desc);

        RectTransform videoPlayer = transform.Find("Background/VideoPlayer").GetComponent<RectTransform>();
        Image image = transform.Find("Background/Image").GetComponent<Image>();

        JSONNode lMedias = CurrentData.ContentNode[ImageAndTextPopupData.Medias.Value];
        // Seul le premier média est affiché
        for (int i = 0; lMedias != null && i < lMedias.Count && i < 1; ++i)
        {
            JSONNode lNode = CurrentData.ContentNode[ImageAndTextPopupData.Medias.Value][i][ImageAndTextPopupData.Medias_Url.Value];
            // A video entry starts the video player and hides the image; any other entry is loaded
            // as a trilinear, clamped sprite and the video player is hidden. When the array is
            // absent or empty, both stay as the prefab left them.
            if (MediaManager.GetInstance().IsVideo(lNode))
            {
                videoPlayer.GetComponent<UIVideoPlayer>().Init(true);
                videoPlayer.GetComponent<UIVideoPlayer>().SetVideo(lNode);
                image.gameObject.SetActive(false);
            }
                
            else
            {
                image.sprite = MediaManager.GetInstance().GetSprite(lNode.Value, FilterMode.Trilinear, TextureWrapMode.Clamp);
                videoPlayer.gameObject.SetActive(false);
            }
                
        }
        

        Image titleImage = transform.Find("Background/TitleImage").GetComponent<Image>();
        titleImage.color = CurrentStyle.GetColor(ImageAndTextPopupStyle.titleColor);

        Image descImage = transform.Find("Background/DescImage").GetComponent<Image>();
        descImage.color = CurrentStyle.GetColor(ImageAndTextPopupStyle.descriptionColor);

        // The width and height are declared as integer keys but read as floats here; the same
        // values later drive OnOpen's target size and the clickable zone container.
        size.x = CurrentStyle.GetFloat(ImageAndTextPopupStyle.width);
        size.y = CurrentStyle.GetFloat(ImageAndTextPopupStyle.height);
        mPopup.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
        mPopup.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
        mPopup.anchoredPosition3D = CurrentStyle.GetVec3(ImageAndTextPopupStyle.position);

        // First of four cases chosen by whether the medias node and the description are present;
        // this one, with both present, gives each element its own padding.
        if (CurrentData.ContentNode[ImageAndTextPopupData.Medias.Value] != null && CurrentData.ContentNode[ImageAndTextPopupData.DescriptionCard.Value].Value != "")
        {
            Vector4 vec4 = CurrentStyle.GetVec4(ImageAndTextPopupStyle.padding_image);
            image.rectTransform.offsetMin = new Vector2(vec4.x, vec4.w);
            image.rectTransform.offsetMax = new Vector2(-vec4.z, -vec4.y);

            vec4 = CurrentStyle.GetVec4(ImageAndTextPopupStyle.padding_video);
            videoPlayer.offsetMin = new Vector2(vec4.x,vec4.w);
            videoPlayer.offsetMax = new Vector2(-vec4.z, -vec4.y);

            vec4 = CurrentStyle.GetVec4(ImageAndTextPopupStyle.padding_title);
            title.rectTransform.offsetMin = new Vector2(vec4.x, vec4.w);
            title.rectTransform.offsetMax = new Vector2(-vec4.z, -vec4.y);

            vec4 = CurrentStyle.GetVec4(ImageAndTextPopupStyle.padding_title_image);
            titleImage.rectTransform.offsetMin = new Vector2(vec4.x, vec4.w);
            titleImage.rectTransform.offsetMax = new Vector2(-vec4.z, -vec4.y);

            vec4 = CurrentStyle.GetVec4(ImageAndTextPopupStyle.padding_description);
            desc.rectTransform.offsetMin = new Vector2(vec4.x, vec4.w);
            desc.rectTransform.offsetMax = new Vector2(-vec4.z, -vec4.y);
            
            vec4 = CurrentStyle.GetVec4(ImageAndTextPopupStyle.padding_description_image);
            descImage.rectTransform.offsetMin = new Vector2(vec4.x, vec4.w);
            descImage.rectTransform.offsetMax = new Vector2(-vec4.z, -vec4.y);
            // In the three layout cases the background is collapsed to zero size so OnOpen can
            // grow it from nothing; the size field still holds the target.
            mPopup.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0);
            mPopup.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);
        }
        // Description without media: the image and video are shrunk with the hidden padding and
        // the description takes the full-screen padding.
        if (CurrentData.ContentNode[ImageAndTextPopupData.Medias.Value] == null && CurrentData.ContentNode[ImageAndTextPopupData.DescriptionCard.Value].Value != "")
        {
            Vector4 vec4 = CurrentStyle.GetVec4(ImageAndTextPopupStyle.padding_fullScreen_hidden);
            image.rectTransform.offsetMin = new Vector2(vec4.x, vec4.w);
            image.rectTransform.offsetMax = new Vector2(-vec4.z, -vec4.y);
            videoPlayer.offsetMin = new Vector2(vec4.x, vec4.w);
            videoPlayer.offsetMax = new Vector2(-vec4.z, -vec4.y);
        
            vec4 = CurrentStyle.GetVec4(ImageAndTextPopupStyle.padding_title);
            title.rectTransform.offsetMin = new Vector2(vec4.x, vec4.w);
            title.rectTransform.offsetMax = new Vector2(-vec4.z, -vec4.y);
            
            vec4 = CurrentStyle.GetVec4(ImageAndTextPopupStyle.padding_title_image);
            titleImage.rectTransform.offsetMin = new Vector2(vec4.x, vec4.w);
            titleImage.rectTransform.offsetMax = new Vector2(-vec4.z, -vec4.y);

            vec4 = CurrentStyle.GetVec4(ImageAndTextPopupStyle.padding_fullScreen);
            desc.rectTransform.offsetMin = new Vector2(vec4.x, vec4.w);
            desc.rectTransform.offsetMax = new Vector2(-vec4.z, -vec4.y);
            
            vec4 = CurrentStyle.GetVec4(ImageAndTextPopupStyle.padding_description_image_full);
            descImage.rectTransform.offsetMin = new Vector2(vec4.x, vec4.w);
            descImage.rectTransform.offsetMax = new Vector2(-vec4.z, -vec4.y);

            mPopup.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0);
            mPopup.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);
        }
        // Media without description: the image and video take the full-screen padding and the
        // description and its backdrop are shrunk with the hidden padding.
        if (CurrentData.ContentNode[ImageAndTextPopupData.Medias.Value] != null && CurrentData.ContentNode[ImageAndTextPopupData.DescriptionCard.Value].Value == "")
        {
            Vector4 vec4 = CurrentStyle.GetVec4(ImageAndTextPopupStyle.padding_fullScreen);
            image.rectTransform.offsetMin = new Vector2(vec4.x, vec4.w);
            image.rectTransform.offsetMax = new Vector2(-vec4.z, -vec4.y);
            videoPlayer.offsetMin = new Vector2(vec4.x, vec4.w);
            videoPlayer.offsetMax = new Vector2(-vec4.z, -vec4.y);

            vec4 = CurrentStyle.GetVec4(ImageAndTextPopupStyle.padding_title);
            title.rectTransform.offsetMin = new Vector2(vec4.x, vec4.w);
            title.rectTransform.offsetMax = new Vector2(-vec4.z, -vec4.y);
            
            vec4 = CurrentStyle.GetVec4(ImageAndTextPopupStyle.padding_title_image);
            titleImage.rectTransform.offsetMin = new Vector2(vec4.x, vec4.w);
            titleImage.rectTransform.offsetMax = new Vector2(-vec4.z, -vec4.y);

            vec4 = CurrentStyle.GetVec4(ImageAndTextPopupStyle.padding_fullScreen_hidden);
            desc.rectTransform.offsetMin = new Vector2(vec4.x, vec4.w);
            desc.rectTransform.offsetMax = new Vector2(-vec4.z, -vec4.y);
            descImage.rectTransform.offsetMin = new Vector2(vec4.x, vec4.w);
            descImage.rectTransform.offsetMax = new Vector2(-vec4.z, -vec4.y);

            mPopup.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0);
            mPopup.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);
        }
        
        // With neither media nor description, only an error is logged; no padding is applied and
        // the background keeps the styled size.
        if(CurrentData.ContentNode[ImageAndTextPopupData.Medias.Value] == null && string.IsNullOrEmpty(CurrentData.ContentNode[ImageAndTextPopupData.DescriptionCard.Value].Value))
        {
            Debug.LogError("No media founded");
        }

        // Both calls come after the layout because CreateFakeButtons reads size and mPopup's
        // position, which are set above.
        CreateFullScreenButton();
        CreateFakeButtons();

    }

    /// <summary>
    /// Resets the full-screen state. When the content has no medias node the button is hidden and
    /// gets no listener, so OnClickFullScreen can then only run if called directly.
    /// </summary>
    void CreateFullScreenButton()
    {
        IsFullScreen = false;
        
        Button btn = transform.Find("FullScreenButton").GetComponent<Button>();
        if (CurrentData.ContentNode[ImageAndTextPopupData.Medias.Value] == null)
        {
            btn.gameObject.SetActive(false);
            return;
        }
        
        Vector4 vec4 = CurrentStyle.GetVec4(ImageAndTextPopupStyle.padding_fullScreenButton);
        btn.GetComponent<RectTransform>().offsetMin = new Vector2(vec4.x, vec4.w);
        btn.GetComponent<RectTransform>().offsetMax = new Vector2(-vec4.z, -vec4.y);
        
        btn.onClick.AddListener(OnClickFullScreen);
    }
    
     /// <summary>
     /// Toggles full screen. Entering moves the image and video from Background to the root;
     /// leaving finds them there by direct child name, so the two branches must alternate, which
     /// IsFullScreen enforces.
     /// </summary>
     public void OnClickFullScreen()
    {

        if(!IsFullScreen)
        {
            IsFullScreen = true;
            Button btn = transform.Find("FullScreenButton").GetComponent<Button>();
            Vector4 vec4 = CurrentStyle.GetVec4(ImageAndTextPopupStyle.padding_fullScreenButtonFull);
            btn.GetComponent<RectTransform>().offsetMin = new Vector2(vec4.x, vec4.w);
            btn.GetComponent<RectTransform>().offsetMax = new Vector2(-vec4.z, -vec4.y);
            

            RectTransform videoPlayer = transform.Find("Background/VideoPlayer").GetComponent<RectTransform>();
            Image image = transform.Find("Background/Image").GetComponent<Image>();
            
            // SetParent keeps world position by default, so the offsets are re-applied below to
            // lay the media out against the root. Image goes to sibling index 2 first, and video
            // is then inserted at 2, which pushes image to 3 and draws it above the video.
            image.rectTransform.SetParent(transform);
            image.rectTransform.SetSiblingIndex(2);
            videoPlayer.SetParent(transform);
            videoPlayer.SetSiblingIndex(2);
            
            // Clicking the enlarged image or video also calls OnClickFullScreen, so it leaves full
            // screen; this needs a Button component on both objects.
            image.GetComponent<Button>().onClick.AddListener(OnClickFullScreen);
            videoPlayer.GetComponent<Button>().onClick.AddListener(OnClickFullScreen);
           
            vec4 = CurrentStyle.GetVec4(ImageAndTextPopupStyle.padding_imageFullScreen);
            image.rectTransform.offsetMin = new Vector2(vec4.x, vec4.w);
            image.rectTransform.offsetMax = new Vector2(-vec4.z, -vec4.y);
            videoPlayer.offsetMin = new Vector2(vec4.x, vec4.w);
            videoPlayer.offsetMax = new Vector2(-vec4.z, -vec4.y);
           
        }else
        {
            IsFullScreen = false;
            Vector4 vec4 = CurrentStyle.GetVec4(ImageAndTextPopupStyle.padding_fullScreenButton);
            Button btn = transform.Find("FullScreenButton").GetComponent<Button>();
            btn.GetComponent<RectTransform>().offsetMin = new Vector2(vec4.x, vec4.w);
            btn.GetComponent<RectTransform>().offsetMax = new Vector2(-vec4.z, -vec4.y);
            
            // Only the two media cases are handled, because the button is hidden when there is no
            // medias node. Each case restores the padding that Init gave for it.
            if (CurrentData.ContentNode[ImageAndTextPopupData.Medias.Value] != null && CurrentData.ContentNode[ImageAndTextPopupData.DescriptionCard.Value].Value != "")
            {
                Image image = transform.Find("Image").GetComponent<Image>();
                RectTransform videoPlayer = transform.Find("VideoPlayer").GetComponent<RectTransform>();
                image.rectTransform.SetParent(transform.Find("Background"));
                videoPlayer.SetParent(transform.Find("Background"));
                // The listeners added when entering are removed so the next entry does not stack a
                // second OnClickFullScreen call on the same click.
                image.GetComponent<Button>().onClick.RemoveAllListeners();
                videoPlayer.GetComponent<Button>().onClick.RemoveAllListeners();
                
                vec4 = CurrentStyle.GetVec4(ImageAndTextPopupStyle.padding_image);
                image.rectTransform.offsetMin = new Vector2(vec4.x, vec4.w);
                image.rectTransform.offsetMax = new Vector2(-vec4.z, -vec4.y);

                vec4 = CurrentStyle.GetVec4(ImageAndTextPopupStyle.padding_video);
                videoPlayer.offsetMin = new Vector2(vec4.x, vec4.w);
                videoPlayer.offsetMax = new Vector2(-vec4.z, -vec4.y);
            }
            if (CurrentData.ContentNode[ImageAndTextPopupData.Medias.Value] != null && CurrentData.ContentNode[ImageAndTextPopupData.DescriptionCard.Value].Value == "")
            {
                Image image = transform.Find("Image").GetComponent<Image>();
                RectTransform videoPlayer = transform.Find("VideoPlayer").GetComponent<RectTransform>();
                
                image.GetComponent<Button>().onClick.RemoveAllListeners();
                videoPlayer.GetComponent<Button>().onClick.RemoveAllListeners();
                
                image.rectTransform.SetParent(transform.Find("Background"));
                videoPlayer.SetParent(transform.Find("Background"));
                
                vec4 = CurrentStyle.GetVec4(ImageAndTextPopupStyle.padding_fullScreen);
                image.rectTransform.offsetMin = new Vector2(vec4.x, vec4.w);
                image.rectTransform.offsetMax = new Vector2(-vec4.z, -vec4.y);
                 
                videoPlayer.offsetMin = new Vector2(vec4.x, vec4.w);
                videoPlayer.offsetMax = new Vector2(-vec4.z, -vec4.y);
                
            }
        }
     }
    /// <summary>
    /// Creates a "ClickableZone" container sized to the popup's width and height and placed at its
    /// position, then one invisible button per entry of the clickableZones array. It is added as
    /// the root's last child, so it sits above the children that exist at that moment.
    /// </summary>
    void CreateFakeButtons()
    {
        if (CurrentData.ContentNode == null)
            return;
        
        RectTransform clickableTr = (new GameObject("ClickableZone")).AddComponent<RectTransform>();

        clickableTr.SetParent(transform);
        // The container is not animated by OnOpen, so it has its full size from the start while
        // the background grows.
        clickableTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
        clickableTr.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
        clickableTr.anchoredPosition3D = mPopup.anchoredPosition3D;


        JSONNode lClickableNode = CurrentData.ContentNode[ImageAndTextPopupData.clicZones.Value];
        for (int i = 0; i < lClickableNode.Count; ++i)
        {
            Vector4 lOffset = Utils.Str2Vec4(lClickableNode[i][ImageAndTextPopupData.clicZones_offset.Value]);
            string lTargeID = lClickableNode[i][ImageAndTextPopupData.clicZones_targetID.Value];
            // closePopup is compared to "true" case-insensitively, so "True" closes the popup and
            // any other value, including a missing one, does not.
            bool CloseOnClick = lClickableNode[i][ImageAndTextPopupData.clicZones_closePopup.Value].Value.ToLower() == "true";

            CreateFakeButton(lOffset, lTargeID, CloseOnClick, clickableTr);
        }
    }

    /// <summary>
    /// Makes one transparent button whose anchors stretch over pParent, so the offset acts as an
    /// inset from the container's edges.
    /// </summary>
    Button CreateFakeButton(Vector4 offset,string target, bool close ,RectTransform pParent)
    {
        GameObject lObj = new GameObject("Fake_" + target);
        RectTransform lBtnTr = lObj.AddComponent<RectTransform>();
        lBtnTr.SetParent(pParent);
        lBtnTr.anchorMin = Vector2.zero;
        lBtnTr.anchorMax = Vector2.one;
        lBtnTr.pivot = Vector2.one * 0.5f;
        lBtnTr.offsetMin = new Vector2(offset.x, offset.w);
        lBtnTr.offsetMax = new Vector2(-offset.z, -offset.y);

        Image img = lObj.AddComponent<Image>();
        // A fully transparent Image is still a raycast target, which gives the Button an area that
        // receives clicks while staying invisible.
        img.color = new Color(0, 0, 0, 0);
        Button btn = lObj.AddComponent<Button>();
        // The target id is resolved to a URL once, when the button is made; an unknown id leaves
        // the URL empty, and that empty string is what NavigateTo receives.
        DataNode targetNode = DataManager.GetInstance().GetNode(target);
        string targetUrl = "";
        if(targetNode != null)
        {
            targetUrl = targetNode.Url;
        }
        btn.onClick.AddListener(()=>
        {
            BaseApplication.GetInstance().MenuMgr.NavigateTo(targetUrl);
            if (close)
            {
                // Destroys the whole popup, not only this button, and does so after the navigation
                // has been requested.
                Destroy(gameObject);
            }
        });

        return btn;
    }


    /// <summary>
    /// Coroutine that grows the background from zero to size over openDuration. lTime is elapsed
    /// time divided by openDuration; with 0.3 s and 0.15 s elapsed, lTime is 0.5 and each axis gets
    /// Mathfx.Hermite(0, size, 0.5).
    /// </summary>
    public IEnumerator OnOpen()
    {
        float lStartTime = Time.time;
        float lTime = 0;

        while (lTime < 1) 
        {
            lTime = (Time.time - lStartTime) / openDuration;
            mPopup.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathfx.Hermite(0, size.x, lTime));
            mPopup.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Mathfx.Hermite(0, size.y, lTime));

            yield return null;
        }

        // The last loop sample can have lTime above 1, so the exact target size is set once the
        // loop ends.
        mPopup.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
        mPopup.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);

        // The two close buttons are wired only after the animation, so they do nothing while the
        // popup is still opening.
        transform.Find("HiddenCloseButton").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                Destroy(gameObject);
            });

        transform.Find("Background/TitleImage/CrossButton").GetComponent<Button>().onClick.AddListener(
            () =>
            {
                Destroy(gameObject);
            });
    }

    /// <summary>
    /// Closes with no animation: the GameObject is destroyed at once and the coroutine then yields
    /// a single frame.
    /// </summary>
    public IEnumerator OnClose() 
    {
        Destroy(gameObject);
        yield return null;
    }
    
    public void Select(DataNode pNode)
    {
        Debug.Log("Test");
    }
}
