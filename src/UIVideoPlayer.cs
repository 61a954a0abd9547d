using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

// Lecteur vidéo d'interface : une RawImage qui montre la texture où le VideoPlayer rend la vidéo locale d'un média.
public class UIVideoPlayer : MonoBehaviour
{
    #region Attributs
    private VideoPlayer mPlayer;
    private bool mAutoPlay;
    private RenderTexture mTexture;
    #endregion

    #region Setup
    /// <summary>
    /// Must run before SetVideo, which uses mPlayer.
    /// </summary>
    public void Init(bool pAutoPlay)
    {
        mAutoPlay = pAutoPlay;
        if (!TryGetComponent(out mPlayer))
        {
            mPlayer = gameObject.AddComponent<VideoPlayer>();
        }
        // Nothing plays until SetVideo has set a url.
        mPlayer.playOnAwake = false;
        mPlayer.renderMode = VideoRenderMode.RenderTexture;
        // On a repeated Init the previous render texture is destroyed before it is replaced.
        if (mTexture != null)
        {
            Destroy(mTexture);
        }
        // Fixed 1920×1080 target with no depth buffer. Every video is rendered at this size.
        mTexture = new RenderTexture(1920, 1080, 0);
        mPlayer.targetTexture = mTexture;
        mPlayer.errorReceived += (pSource, pMessage) => { Debug.LogWarning("Lecture impossible de la vidéo " + pSource.url + " : " + pMessage); };

        if (!TryGetComponent(out RawImage lImage))
        {
            lImage = gameObject.AddComponent<RawImage>();
        }
        // The RawImage shows the texture the player renders into.
        lImage.texture = mPlayer.targetTexture;
    }

    // pUrl : l'url du média, dont le MediaManager donne le fichier téléchargé
    public void SetVideo(string pUrl)
    {
        mPlayer.url = MediaManager.GetInstance().GetVideo(pUrl);
        if (mAutoPlay)
        {
            mPlayer.Play();
        }
        else
        {
            // Without autoplay the video is only prepared, so Play can start it later.
            mPlayer.Prepare();
        }
    }

    // La texture de rendu part avec le lecteur
    void OnDestroy()
    {
        if (mTexture != null)
        {
            Destroy(mTexture);
        }
    }
    #endregion
}
