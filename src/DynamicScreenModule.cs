/*
 * Plays a looping slideshow of images and videos on a prefab canvas. Setup reads media ids and
 * display times from a data node and wraps each id in a MediaInfo that resolves it through
 * MediaManager. It then instantiates the canvas, applies style padding and icon sprites, and shows
 * the first media. While the canvas is active, Update calls UpdateModule, which advances to the
 * next media once the current one's time has passed and the video player is idle, and also cycles
 * the touch icon's sprites. Clicking the canvas's transparent button hides it.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;


/// <summary>
/// Montre a intervalle régulier, paramétrable dans un dataNode, une liste de médias : images ou vidéos
/// </summary>
public class DynamicScreenModule : MonoBehaviour, IModule
{
    /// <summary>
    /// Media in display order; currentMedia indexes it and wraps to 0 after the last entry.
    /// </summary>
    List<MediaInfo> mediasToShow = new List<MediaInfo>();
    int currentMedia = 0;
    /// <summary>
    /// Set only at the end of a successful Setup; until then Update does nothing.
    /// </summary>
    bool isInit = false;
    


    public enum MediaType
    {
        Image,
        Video
    }

    private GameObject CanvasDynamic;

    private Image displayImage;
    private Image iconImg;
    private RawImage displayVideo;

    private VideoPlayer player;
    private RenderTexture videoTexture;

    private Sprite[] mIconSprites;
    private int currentIcon;
    /// <summary>
    /// Time of the last icon frame change; mSpriteDuration below is the seconds per frame, replaced
    /// by the style value in Setup.
    /// </summary>
    private float lastChangeTime;
    private float mSpriteDuration = 0.2f;

    /// <summary>
    /// Time of the last SetMedia call; UpdateModule measures TimeToShow from it.
    /// </summary>
    private float lastSwitch;

    

    /// <summary>
    /// On change de media lorsqu'on a fini de montrer la video ou l'image
    /// </summary>
    /// <param name="lInfo"></param>
    void SetMedia( MediaInfo lInfo)
    {
        switch (lInfo.TypeMedia)
        {
            case MediaType.Image:
                SetImage(lInfo.Image);
                break;
            case MediaType.Video:
                SetVideo(lInfo.Video);
                break;
        }

        // The display timer restarts on every media change, whatever the type.
        lastSwitch = Time.time;
    }

    /// <summary>
    /// TimeToShow overrides the configured time in three cases: an existing video gets 5, a missing
    /// video -1, and a null sprite 0. UpdateModule switches once elapsed time exceeds it, so -1 and
    /// 0 make the entry pass on the next check once the player is idle.
    /// </summary>
    class MediaInfo
    {
        public Sprite Image;
        public string Video;

        // Type du media
        public MediaType TypeMedia;
        public float TimeToShow;
        
        public MediaInfo(string id, float time)
        {

            TimeToShow = time;

            // MediaManager decides the type. A video id resolves to a file path, and an image id
            // to a sprite with trilinear filtering and clamped wrapping.
            if (MediaManager.GetInstance().IsVideo(id))
            {
                TypeMedia = MediaType.Video;

                Video = MediaManager.GetInstance().GetVideo(id);

                if (File.Exists(Video))
                {
                    // Pour les videos on utilise ce temps comme "duré minimale" sans vérification, on attendra la fin de la vidéo pour changer de media
                    TimeToShow = 5;
                }
                else
                {
                    TimeToShow = -1;
                }
            }
            else
            {
                TypeMedia = MediaType.Image;

                Image = MediaManager.GetInstance().GetSprite(id, FilterMode.Trilinear, TextureWrapMode.Clamp);

                if (Image == null)
                {
                    TimeToShow = 0;
                }
            }

            
        }
        
    }



    /// <summary>
    /// The image stays on screen until preparation completes; Player_prepareCompleted then hides it
    /// and starts playback.
    /// </summary>
    private void SetVideo(string pVideo)
    {
        displayVideo.gameObject.SetActive(true);

        // La texture de la vidéo précédente est libérée
        if (videoTexture != null)
        {
            Destroy(videoTexture);
        }
        // The render target matches displayVideo's current rect size with a 24-bit depth buffer,
        // and the previous one is destroyed first so only one exists at a time.
        RenderTexture texture = new RenderTexture((int)displayVideo.rectTransform.rect.width  , (int )displayVideo.rectTransform.rect.height , 24);
        videoTexture = texture;
        player.targetTexture = texture;

        player.renderMode = VideoRenderMode.RenderTexture;

        // Specify the URL path to the video file
        player.url = "file://" + pVideo;

        // Prepare runs asynchronously; the prepareCompleted handler subscribed in Setup starts
        // playback.
        player.Prepare();
        player.errorReceived += Player_errorReceived;
        displayVideo.texture = texture;
        
    }

    private void Player_errorReceived(VideoPlayer source, string message)
    {
        // Player errors are only logged.
        Debug.LogError("Error on video player : " + message);
    }

    private void Player_prepareCompleted(VideoPlayer source)
    {
        displayImage.gameObject.SetActive(false);
        player.Play();
    }

    /// <summary>
    /// Shows the sprite and hides the video view.
    /// </summary>
    private void SetImage(Sprite pSprite)
    {
        displayImage.sprite = pSprite;

        displayImage.gameObject.SetActive(true);
        displayVideo.gameObject.SetActive(false);
    }

    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        
        // The node is looked up under two names; if neither exists, Setup ends and the module
        // stays uninitialised, so Update never advances anything.
        DataNode node = DataManager.GetInstance().GetNode("dynamicScreenData");

        if(node == null)
        {
            node = DataManager.GetInstance().GetNode("dynamic_screen");
        }

        if (node == null)
        {
            yield break;
        }

        // Ids and times are parallel lists matched by index, and a missing time falls back to 10;
        // with three images and two times, the third gets 10.
        for ( int i =0; i < node.ContentNode[DynamicScreenModuleData.Images.Value].Count;i++)
        {
            float time = 10;
            if(node.ContentNode[DynamicScreenModuleData.Times.Value] != null && i< node.ContentNode[DynamicScreenModuleData.Times.Value].Count)
            {
                time = ((float)node.ContentNode[DynamicScreenModuleData.Times.Value][i]);
            }

            mediasToShow.Add(new MediaInfo((string)node.ContentNode[DynamicScreenModuleData.Images.Value][i], time));
        }

        // With no media, no canvas is created, leaving CanvasDynamic null so Activate and
        // Deactivate do nothing.
        if (mediasToShow.Count == 0)
        {
            yield break;
        }

        // Position, Rotation et Scale ne servent à rien
        CanvasDynamic = Instantiate(Resources.Load<GameObject>("DynamicScreenCanvas"));

        // The button hides the whole canvas, and Update then stops advancing media because it
        // checks activeSelf.
        CanvasDynamic.transform.Find("Background/TransparentButton").GetComponent<Button>().onClick.AddListener(() =>
       {
           // On clique n'importe quand sur le media ça désactive l'affichage.
           Deactivate();
       });

        displayImage = CanvasDynamic.transform.Find("Background/DisplayImage").GetComponent<Image>();
        displayVideo = CanvasDynamic.transform.Find("Background/DisplayVideo").GetComponent<RawImage>();
        iconImg = CanvasDynamic.transform.Find("Background/Touch").GetComponent<Image>();

        #region Style Position
        // Padding order is left, top, right, bottom: offsetMin takes left and bottom, offsetMax
        // the negated right and top, so (10, 20, 30, 40) gives (10, 40) and (-30, -20). Image and
        // video share the same padding.
        Vector4 lVec = pStyle.GetVec4(DynamicScreenModuleStyle.ViewPadding);
        (displayVideo.rectTransform).offsetMin = (displayImage.rectTransform).offsetMin = new Vector2(lVec.x, lVec.w);    // left, bottom
        (displayVideo.rectTransform).offsetMax = (displayImage.rectTransform).offsetMax = new Vector2(-lVec.z, -lVec.y);    // right, top

        lVec = pStyle.GetVec4(DynamicScreenModuleStyle.IconPadding);
        (iconImg.rectTransform).offsetMin = new Vector2(lVec.x, lVec.w);    // left, bottom
        (iconImg.rectTransform).offsetMax = new Vector2(-lVec.z, -lVec.y);    // right, top

        mSpriteDuration = pStyle.GetFloat(DynamicScreenModuleStyle.IconsTime);
        mIconSprites = pStyle.GetSpriteArray(DynamicScreenModuleStyle.Icons);

        // permet de changer l'icone de 'main' pour passer d'un state à l'autre
        if (mIconSprites != null && mIconSprites.Length > 0)
        {
            currentIcon = 0;
            iconImg.sprite = mIconSprites[currentIcon];
        }
        #endregion

        #region Player Vidéo

        // prepareCompleted is subscribed once here, so every later Prepare ends in playback.
        player = displayVideo.GetComponent<VideoPlayer>();
        player.prepareCompleted += Player_prepareCompleted;
        #endregion


        // Waits one frame before activating and showing the first media; SetVideo sizes its render
        // texture from displayVideo's rect at that moment.
        yield return null;

        Activate();

        // On initie au premier élément de la liste
        if (mediasToShow.Count > 0)
        {
            currentMedia = 0;
            // Starts the icon animation timer.
            lastChangeTime = Time.time;
            SetMedia(mediasToShow[currentMedia]);
        }

        // Set last, so Update only ever works on a fully built module.
        isInit = true;

    }




    public void Activate()
    {
        // Before Setup builds the canvas, or when there is no media, Activate and Deactivate have
        // no effect.
        if (CanvasDynamic != null)
        {
            CanvasDynamic.SetActive(true);
        }
    }

    public void Deactivate()
    {
        if (CanvasDynamic != null)
        {
            CanvasDynamic.SetActive(false);
        }
    }
    
    

    public bool SetMode(int pMode)
    {
        // The module has no modes, so every mode request reports success.
        return true;
    }

    public void UpdateLanguage() { }


    private void Update()
    {
        if(isInit )
        {
            // UpdateModule indexes mediasToShow without checking, so it only runs once the canvas
            // exists, is active and there is at least one media.
            if(CanvasDynamic != null  && CanvasDynamic.activeSelf && mediasToShow.Count != 0)
            {
                // Parce que parfois il se déclare activé à l'initialisation et pouf ça fait un gros slideshow dans le vide.
                UpdateModule();
            }
        }
        
    }

    public void UpdateModule()
    {
        // An image with time 10 switches once more than 10 seconds have passed since lastSwitch;
        // an existing video waits at least 5 seconds and then until the player stops playing.
        if ((Time.time - lastSwitch) > mediasToShow[currentMedia].TimeToShow && !player.isPlaying )    // Si l'image ou la vidéo est finie
        {
            // On change de media
            currentMedia++;
            if (currentMedia >= mediasToShow.Count)
            {
                currentMedia = 0;
            }
            SetMedia(mediasToShow[currentMedia]);
            
        }

        // The icon advances one sprite per mSpriteDuration, checked once per frame; with 0.2 and
        // four sprites a full cycle takes about 0.8 seconds.
        if (mIconSprites != null && mIconSprites.Length > 1)
        {
            // Permet d'animé l'icone de touch
            if ((Time.time - lastChangeTime) > mSpriteDuration)
            {
                currentIcon++;
                if (currentIcon >= mIconSprites.Length)
                {
                    currentIcon = 0;
                }

                lastChangeTime = Time.time;
                
                iconImg.sprite = mIconSprites[currentIcon];
            }
        }
    }
} //fin de la classe

/// <summary>
/// Style du module de medias dynamiques
/// </summary>
public class DynamicScreenModuleStyle : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Style; }
    /// <summary>
    /// The reference name ties these style keys to DynamicScreenModule.
    /// </summary>
    public override string GetRefClassName() { return "DynamicScreenModule"; }
    public override MenuType GetMenuType() { return MenuType.Module; }

    public DynamicScreenModuleStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.All) { }
    /// <summary>
    /// Read in Setup for both the image and the video view.
    /// </summary>
    public static DynamicScreenModuleStyle ViewPadding = new DynamicScreenModuleStyle("DynamicScreenModule_PaddingView", InfosType.Vector4, @"Bordures (left, top, right, bottom) de la zone de vue");
    public static DynamicScreenModuleStyle IconPadding = new DynamicScreenModuleStyle("DynamicScreenModule_PaddingIcon", InfosType.Vector4, @"Bordures (left, top, right, bottom) de l'icône de main");
    public static DynamicScreenModuleStyle Icons = new DynamicScreenModuleStyle("DynamicScreenModule_Icon", InfosType.ImageArray, @"Liste des images pour l'icon, plusieurs images possibles pour une animation");
    /// <summary>
    /// Read in Setup as the seconds each icon sprite stays before the next.
    /// </summary>
    public static DynamicScreenModuleStyle IconsTime = new DynamicScreenModuleStyle("DynamicScreenModule_IconTime", InfosType.Float, @"Temps entre 2 images");
}


/// <summary>
/// Data keys Setup reads from the dynamic screen node.
/// </summary>
public class DynamicScreenModuleData : InfosEnum
{
    public override EnumerationType GetEnumType() { return EnumerationType.Data; }
    public override string GetRefClassName() { return "DynamicScreenModule"; }
    public override MenuType GetMenuType() { return MenuType.Module; }

    public DynamicScreenModuleData(string name, InfosType type, string desc) : base(name, type, desc, Template.All) { }
    /// <summary>
    /// Setup indexes the node's content by this key's Value and casts each entry to a string media
    /// id.
    /// </summary>
    public static DynamicScreenModuleData Images = new DynamicScreenModuleData("images", InfosType.ImageArray, @"Liste des médias à afficher sur l'écran dynamique, ");
    /// <summary>
    /// Each entry is cast to float and matched to the image at the same index; missing entries fall
    /// back to 10, and MediaInfo overrides the value for videos.
    /// </summary>
    public static DynamicScreenModuleData Times = new DynamicScreenModuleData("times", InfosType.FloatArray, @"temps d'affichage associés à chaque media, en secondes (les vidéos ignorent cette valeur mais le nombre de temps et de media doit être identique, mettre -1 pour les videos");
}
