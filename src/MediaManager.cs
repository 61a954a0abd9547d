/*
 * Downloads every media file referenced by data nodes, styles, configuration and landmark lists
 * into a local Media folder, then serves those files by id as textures, sprites, meshes, fonts,
 * asset-bundle objects, videos or paths. Setup drives the flow. DownloadAllMedia gathers and
 * filters the URLs. Downloading fetches up to ten at a time into .tmp files through DownloadFile,
 * which can shrink images and make thumbnails, and then copies each surviving .tmp over its final
 * file. LoadLocalMedia maps each file name without extension to its full path, and the getters
 * look ids up in that map, so they find media only after Setup has finished.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UnityEngine;
using SimpleJSON;
using UnityEngine.Networking;

public class MediaManager
{
    private const string pritetroDefaultPath = "https://media.example/App/Projects/Default";
    private const string cIdKey = "id";
    private const string cUrlKey = "url";

    /// <summary>
    /// Maps a file name without extension to a full local path. LoadLocalMedia fills it from the
    /// Media folder at the end of Setup; before Setup runs it is null, which is why several getters
    /// test it for null.
    /// </summary>
    private Dictionary<string, string> mLocalUrlById;
    static MediaManager mInstance = null;

    public string MediaFolder { get; private set; }

    /// <summary>
    /// URLs whose downloaded images are converted and may get thumbnails. Each DownloadAllMedia
    /// call rebuilds it, and it may hold the same URL more than once because it is only queried
    /// with Contains.
    /// </summary>
    private List<string> urlsToResize = new List<string>();
    /// <summary>
    /// .tmp paths whose download, conversion or thumbnail step failed. The copy pass in Downloading
    /// still deletes them but never copies them over the final file.
    /// </summary>
    private readonly List<string> m_FilesToDelete = new List<string>();

    /// <summary>
    /// Downloads currently in flight. Downloading stops starting new ones at ten, and each
    /// DownloadFile branch lowers the count once.
    /// </summary>
    private int m_DownloadCount;

    /// <summary>
    /// Number of URLs finished, skipped or failed; it is only used for the progress text.
    /// </summary>
    private int m_DownloadFinish;

    /// <summary>
    /// Set from the Thumbnails module flag in Setup. It gates thumbnail creation both for fresh
    /// downloads and for files already on disk.
    /// </summary>
    private bool m_GenerateThumbnail;

    /// <summary>
    /// Creates the single instance on first call. The constructor also creates the Media folder, so
    /// the first call touches the disk.
    /// </summary>
    public static MediaManager GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new MediaManager();
        }

        return mInstance;
    }

    private MediaManager()
    {
        // In production the Media folder sits under the parent of the working directory instead of
        // inside it. CreateDirectory does nothing when the folder already exists.
        string MediaPath = Directory.GetCurrentDirectory();
        if (UtilsProd.IsProduction())
        {
            MediaPath = Directory.GetParent(Directory.GetCurrentDirectory()).FullName;
        }

        MediaFolder = Path.Combine(MediaPath, "Media");
        Directory.CreateDirectory(MediaFolder);
    }

    /// <summary>
    /// Must run, and be waited on as a coroutine, before any getter is used. It resets the id map,
    /// reads the thumbnail flag that the download steps consult, downloads, then rebuilds the map
    /// from whatever files ended up in the Media folder.
    /// </summary>
    public IEnumerator Setup()
    {
        mLocalUrlById = new Dictionary<string, string>();

        LoadingManager.SetInfo("T\u00e9l\u00e9chargements des nouvelles donn\u00e9es ...");
        m_GenerateThumbnail = Config.GetModuleActivation("Thumbnails");

        Stopwatch lTime = new Stopwatch();
        lTime.Start();

        // Waits for the whole download pass, including the copy of .tmp files, so LoadLocalMedia
        // below sees final file names.
        yield return CoroutineObject.GetInstance().StartCoroutine(DownloadAllMedia());

        lTime.Stop();
        UnityEngine.Debug.Log("T\u00e9l\u00e9chargement des m\u00e9dias ! " + lTime.ElapsedMilliseconds + "ms");

        LoadLocalMedia();
    }

    #region DOWNLOAD MEDIA
    /// <summary>
    /// Collects URLs into a set so each is downloaded once, and rewrites http: to https: for node
    /// and style URLs but not for landmark or Config.GetURLs entries. It records which node each
    /// URL came from for error messages, and marks media whose update flag is true for forced
    /// re-download.
    /// </summary>
    public IEnumerator DownloadAllMedia()
    {
        Stopwatch timer = new Stopwatch();
        timer.Start();
        HashSet<string> lUrlsToForceUpdate = new HashSet<string>();

        HashSet<string> lUrlsToDownload = new HashSet<string> ();
        Dictionary<string, DataNode> associatedNode = new Dictionary<string, DataNode>();

        lUrlsToDownload.UnionWith(GetLandmarksFiles());

        // Reset here because Downloading and DownloadFile read it to decide which files to convert
        // and thumbnail.
        urlsToResize = new List<string>();

        UnityEngine.Debug.Log(timer.ElapsedMilliseconds + " : download all media");

        foreach (DataNode lDataNode in DataManager.GetInstance().GetAllNode())
        {
            if (lDataNode.ContentNode != null && lDataNode.ContentNode["images"] != null)
            {
                for (int i = 0; i < lDataNode.ContentNode["images"].Count; i++)
                {
                    // Every entry of images is treated as an image to resize; a later node using
                    // the same URL overwrites the associated node.
                    var url = ((string)lDataNode.ContentNode["images"][i]).Replace("http:", "https:");
                    lUrlsToDownload.Add(url);
                    urlsToResize.Add(url);
                    associatedNode[url] = lDataNode;
                }
            }

            if (lDataNode.ContentNode != null && lDataNode.ContentNode["medias"] != null)
            {
                for (int i = 0; i < lDataNode.ContentNode["medias"].Count; i++)
                {
                    string lUrl = (string)lDataNode.ContentNode["medias"][i][cUrlKey];
                    if (string.IsNullOrEmpty(lUrl))
                    {
                        continue;
                    }
                    string url = lUrl.Replace("http:", "https:");

                    // An update value of true forces a download even when the final file already
                    // exists.
                    if (lDataNode.ContentNode["medias"][i]["update"].AsBool)
                    {
                        lUrlsToForceUpdate.Add(url);
                    }

                    lUrlsToDownload.Add(url);
                    associatedNode[url] = lDataNode;

                    if (url.ToLower().Contains(".jpg") || url.ToLower().Contains(".jpeg") || url.ToLower().Contains(".png") || url.ToLower().Contains(".bmp"))
                    {
                        urlsToResize.Add(url);
                    }
                }
            }

            if (lDataNode.ContentNode != null && lDataNode.ContentNode["video"] != null)
            {
                string lUrl = ((string)lDataNode.ContentNode["video"]).Replace("http:", "https:");
                
                lUrlsToDownload.Add(lUrl);
                associatedNode[lUrl] = lDataNode;
            }

            if (lDataNode.ContentNode != null && !string.IsNullOrEmpty((string)lDataNode.ContentNode["pdf"]))
            {
                string lUrl = ((string)lDataNode.ContentNode["pdf"]).Replace("http:", "https:");

                lUrlsToDownload.Add(lUrl);
                associatedNode[lUrl] = lDataNode;
            }
        }

        UnityEngine.Debug.Log(timer.ElapsedMilliseconds + " : end download  all");

        List<Style> allStyles = Style.GetAllStyles();
        for (int i = 0; i < allStyles.Count; i++)
        {
            var urls = allStyles[i].GetAllValues();
            for (int j = 0; j < urls.Count; j++)
            {
                // Only style values that look like http or https URLs are downloaded; other values
                // are left alone.
                if (urls[j].StartsWith("http"))
                {
                    string url = urls[j].Replace("http:", "https:");
                    lUrlsToDownload.Add(url);
                }
            }
        }
        lUrlsToDownload.UnionWith(Config.GetURLs());
        UnityEngine.Debug.Log(timer.ElapsedMilliseconds + " : end download  all 2");

        //On vérifie que les url ne pointe pas sur des dossiers
        string debugURL = "";
        foreach (string url in lUrlsToDownload)
        {
            if (Path.GetFileName(url) == "")
            {
                if (associatedNode.ContainsKey(url))
                {
                    var node = associatedNode[url];
                    debugURL += "Cette url est associée à un chemin vide: « " + url + " ». Le nœud associé a pour identifiant: « " + node.Id + " » et pour nom « " + node.Name + " ».\n";
                } else
                {
                    debugURL += "Cette url est associée à un chemin vide: « " + url + " ».\n";
                }
            }
        }
        //L'invalidité est vérifiée, maintenant on peut clean la liste et c'est assez performant.
        int removeCount = lUrlsToDownload.RemoveWhere(url => Path.GetFileName(url) == "");
        if (removeCount > 0)
        {
            UnityEngine.Debug.LogError(string.Format("MediaManager.DownloadAllMedia : présence de {0} url(s)", removeCount) + "pointant vers un dossier au lieu de pointer vers un ficher.\n"+debugURL);
        }
        // The forced URLs are passed as a list, so Downloading checks membership by linear search.
        yield return CoroutineObject.GetInstance().StartCoroutine(Downloading(lUrlsToDownload.ToList(), lUrlsToForceUpdate.ToList()));

    }
    #endregion

    #region DOWNLOAD
    /// <summary>
    /// Runs two passes. The first starts downloads into .tmp files, at most ten at once, handles
    /// files already present inline, then waits for all downloads to finish. The second moves each
    /// .tmp over its final name. Both passes must derive the same local path from a URL, so their
    /// path rules must stay identical.
    /// </summary>
    private IEnumerator Downloading(List<string> urls, List<string> forceUrls)
    {
        m_FilesToDelete.Clear();
        m_DownloadFinish = 0;
        m_DownloadCount = 0;
        int lateralDownloadCount = 10;
        int thumbnailCount = 0;
        LoadingManager.isDownloading = true;
        Stopwatch timer = new Stopwatch();
        timer.Start();
        for (int i = 0; i < urls.Count; i++)
        {
            // Polls each frame until a running DownloadFile finishes. The progress text shows
            // m_DownloadFinish over the URL count; for example, 37 of 50 gives 74 % through the 00
            // % format.
            while (m_DownloadCount >= lateralDownloadCount)
            {
                LoadingManager.SetInfo("T\u00e9l\u00e9chargement des fichiers : " + (m_DownloadFinish / (float)urls.Count).ToString("00 %") + "\n(" + m_DownloadFinish + "/" + urls.Count + " fichiers)");
                yield return null;
            }

            string lFileName = Path.GetFileName(urls[i]);

            string lPath = Path.Combine(MediaFolder, lFileName).Replace("%", "_");
            if (lPath.Contains('?'))
            {
                lPath = lPath.Substring(0, lPath.IndexOf('?'));
            }
            string tmpLPath = lPath + ".tmp";

            // Downloads when the file is missing or forced. A URL that starts with neither http
            // nor file falls through and is treated as already present.
            if (!File.Exists(lPath) || forceUrls.Contains(urls[i]))
            {
                if (urls[i].StartsWith("http") || urls[i].StartsWith("file"))
                {
                    // Started without waiting. DownloadFile itself lowers m_DownloadCount and
                    // raises m_DownloadFinish, so this loop does not count the URL as finished.
                    CoroutineObject.GetInstance().StartCoroutine(DownloadFile(urls[i], tmpLPath, urlsToResize.Contains(urls[i])));
                    m_DownloadCount++;
                    continue;
                }
            }

            // Files already on disk get only a thumbnail here, not a conversion. thumbnailCount %
            // 20 is 0 before any thumbnail is made and after every 20th, so the loop yields a
            // frame at those points.
            if (urlsToResize.Contains(urls[i]) && m_GenerateThumbnail)
            {
                if(GenerateThumbnails(lPath))
                    thumbnailCount++;
                if(thumbnailCount %  20 == 0)
                    yield return null;
            }

            m_DownloadFinish++;
        }
        // Waits for every started DownloadFile before the copy pass, so no .tmp file is copied
        // while it is still being written.
        while (m_DownloadCount > 0)
        {
            LoadingManager.SetInfo("T\u00e9l\u00e9chargement des fichiers : " + (m_DownloadFinish / (float)urls.Count).ToString("00 %") + "\n(" + m_DownloadFinish + "/" + urls.Count + " fichiers)");
            yield return null;
        }

        // Copy everything
        for (int i = 0; i < urls.Count; i++)
        {
            string lFileName = Path.GetFileName(urls[i]);

            string lPath = Path.Combine(MediaFolder, lFileName).Replace("%", "_");
            if (lPath.Contains('?'))
            {
                lPath = lPath.Substring(0, lPath.IndexOf('?'));
            }

            // A .tmp listed in m_FilesToDelete is deleted without being copied, so a failed
            // download keeps any earlier final file. A delete failure is only logged, and one
            // frame is yielded per URL.
            if (File.Exists(lPath + ".tmp"))
            {
                if (!m_FilesToDelete.Contains(lPath + ".tmp"))
                {
                    File.Copy(lPath + ".tmp", lPath, true);
                }
                try
                {
                    File.Delete(lPath + ".tmp");
                }
                catch (System.Exception ex)
                {
                    UnityEngine.Debug.LogError("La suppression de ce fichier à échouée : " + lPath + ".tmp" + " ===> " + ex.Message);
                }
            }

            yield return null;
        }

        LoadingManager.isDownloading = false;

    }

    /// <summary>
    /// Downloads url into path, a .tmp path, unless that file already exists, then optionally
    /// converts it and makes a thumbnail. Every branch lowers m_DownloadCount and raises
    /// m_DownloadFinish exactly once; Downloading waits on that counter and would stall forever if
    /// a branch skipped the decrement.
    /// </summary>
    private IEnumerator DownloadFile(string url, string path, bool resize = false)
    {
        // Line breaks are removed from the path before it is used as a file name.
        path = path.Replace("\r\n", "");
        path = path.Replace("\r", "");
        path = path.Replace("\n", "");

        if (!File.Exists(path))
        {
            using var request = new UnityWebRequest(url);
            try
            {
                // DownloadHandlerFile can throw ArgumentException for the path. The file is then
                // marked for deletion and counted as finished without any request being sent.
                request.downloadHandler = new DownloadHandlerFile(path);
            }
            catch(System.ArgumentException e)
            {
                m_FilesToDelete.Add(path);
                string errorText = "Erreur du chargement de l’image: « " + url + " » erreur: « " + e + " ».";
                UnityEngine.Debug.LogWarning(errorText);
                m_DownloadCount--;
                m_DownloadFinish++;
                UnityEngine.Debug.LogError(errorText);
                yield break;
            }
            
            yield return request.SendWebRequest();

            // A failed request marks the .tmp file so the copy pass deletes it instead of copying
            // it.
            if (request.result != UnityWebRequest.Result.Success)
            {
                m_FilesToDelete.Add(path);
                UnityEngine.Debug.LogWarning("Erreur du chargement de l’image: « " + url + " » erreur: « " + request.error + " ».");
            }
            else
            {
                UnityEngine.Debug.Log("Média téléchargé : " + url);
                try
                {
                    if (resize)
                    {
                        ConvertAndResizeImage(path, urlsToResize.Contains(url));
                        if (m_GenerateThumbnail)
                        {
                            GenerateThumbnails(path);
                        }
                    }
                }
                catch
                {
                    // Any exception from conversion or thumbnail creation marks the .tmp file so
                    // it is never copied.
                    m_FilesToDelete.Add(path);
                }
            }
            m_DownloadCount--;
            m_DownloadFinish++;
        }
        else
        {
            // A .tmp left from an earlier run is reused without downloading and is only converted.
            try
            {
                if (resize)
                {
                    ConvertAndResizeImage(path, urlsToResize.Contains(url));
                    if (m_GenerateThumbnail)
                    {
                        GenerateThumbnails(path);
                    }
                }
            }
            catch
            {
                m_FilesToDelete.Add(path);
            }

            m_DownloadCount--;
            m_DownloadFinish++;
        }
    }

    /// <summary>
    /// Only jpg, jpeg, png or bmp paths are converted, judged case-insensitively after removing
    /// .tmp, so photo.JPG.tmp qualifies, while paths containing landmarknames are skipped.
    /// Conversion fits the image within 2048 by 2048 at quality 90, and a failure marks the path so
    /// its .tmp is not copied.
    /// </summary>
    private void ConvertAndResizeImage(string lPath, bool resize)
    {
        if (lPath.ToLower().Replace(".tmp", "").EndsWith("jpg") ||
            lPath.ToLower().Replace(".tmp", "").EndsWith("jpeg") ||
            lPath.ToLower().Replace(".tmp", "").EndsWith("png") ||
            lPath.ToLower().Replace(".tmp", "").EndsWith("bmp"))
        {
            if (!lPath.ToLower().Contains("landmarknames"))
            {
                try
                {
                    TexturesUtils.ConvertImage(lPath, MAX_DISPLAY_IMAGE_SIZE, MAX_DISPLAY_IMAGE_SIZE, resize, QUALITY_TO_SAVE);
                }
                catch (System.Exception e)
                {
                    UnityEngine.Debug.LogWarning("Error when convert : " + e.GetType() + " : " + e.Message + "\nStackTrace : " + e.StackTrace);
                    m_FilesToDelete.Add(lPath);
                }
            }
        }
    }

    /// <summary>
    /// The thumbnail is named after the final file, not the .tmp: Media/b.jpg.tmp gives
    /// Media/b_thumbnail.jpg, 210 wide and 138 high. Returns true only when a new thumbnail is
    /// written; an existing one is kept.
    /// </summary>
    private bool GenerateThumbnails(string pOriginalPath)
    {
        string thumbnailPath = ThumbnailPathFromOriginalPath(pOriginalPath.Replace(".tmp", ""));

        if (!File.Exists(thumbnailPath))
        {
            int height = THUMBNAIL_SIZE;
            int width = ThumbnailWidth;
            TexturesUtils.GenerateThumbnail(pOriginalPath, thumbnailPath, width, height, QUALITY_TO_SAVE);
            return true;
        }

        return false;
    }
    #endregion

    #region LOAD MEDIA
    /// <summary>
    /// Keys are file names without extension, so b.jpg and b.png share the key b and the first one
    /// listed by Directory.GetFiles wins. Thumbnails get their own keys, such as b_thumbnail.
    /// </summary>
    private void LoadLocalMedia()
    {
        var files = Directory.GetFiles(MediaFolder);
        foreach (string file in files)
        {
            var nameOfFile =  Path.GetFileNameWithoutExtension(file);
            if (!mLocalUrlById.ContainsKey(nameOfFile))
            {
                mLocalUrlById.Add(nameOfFile, file);
            }
        }
    }

    /// <summary>
    /// Adds one id-to-url pair from a JSON node. Dictionary.Add throws if the id is already
    /// present.
    /// </summary>
    private void LoadMedia(SimpleJSON.JSONNode pNode)
    {
        if (pNode[cIdKey] != null && pNode[cUrlKey] != null)
        {
            mLocalUrlById.Add((string)pNode[cIdKey], (string)pNode[cUrlKey]);
        }
    }
    #endregion

    #region URL
    /// <summary>
    /// Builds two URLs per landmark entry, a texture and an info file named after the entry, under
    /// LandmarksUrl, or under a built-in default when LandmarksUrl is null.
    /// </summary>
    private List<string> GetLandmarksFiles()
    {
        List<string> urls = new List<string>();

        string[] lDptLandmarks = Config.Modules.GetDptLandmarks();
        string domain = Config.Modules.LandmarksUrl ?? "https://media.example/App/Projects/fullLandmark_v2/";
        for (int i = 0; i < lDptLandmarks.Length; i++)
        {
            urls.Add(Path.Combine(domain, lDptLandmarks[i] + "_landmarks_texture.png"));
            urls.Add(Path.Combine(domain, lDptLandmarks[i] + "_landmarks_infos.json"));
        }

        return urls;
    }
    #endregion

    #region GETTER MEDIA
    /// <summary>
    /// The sprite covers the whole texture with a centred pivot; it is null when no texture can be
    /// loaded.
    /// </summary>
    public Sprite GetSprite(string id, FilterMode filter = FilterMode.Bilinear, TextureWrapMode wrap = TextureWrapMode.Repeat)
    {
        Texture2D tex = GetTexture(id, filter, wrap);
        if (tex == null)
        {
            return null;
        }

        Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        sprite.name = tex.name;
        return sprite;
    }

    /// <summary>
    /// Reads a binary mesh. Four Int32 counts for vertices, triangle indices, normals and UVs come
    /// first, then the raw data of each block in that order. A vertex or normal takes 12 bytes, an
    /// index 4 and a UV 8, so 100 vertices take 1200 bytes.
    /// </summary>
    private Mesh Deserialize(string file)
    {

        FileStream filestream = new FileStream(file, FileMode.Open);
        BinaryReader binaryReader = new BinaryReader(filestream);

        int vectorLength = binaryReader.ReadInt32();
        int triangleLength = binaryReader.ReadInt32();
        int normalLength = binaryReader.ReadInt32();
        int uvLength = binaryReader.ReadInt32();

        Vector3[] vectors = new Vector3[vectorLength];
        int[] triangles = new int[triangleLength];
        Vector3[] normals = new Vector3[normalLength];
        Vector2[] uvs = new Vector2[uvLength];

        byte[] byteArray = binaryReader.ReadBytes(vectors.Length * 3 * 4);
        float[] floatArray = new float[vectors.Length * 3];
        System.Buffer.BlockCopy(byteArray, 0, floatArray, 0, byteArray.Length);
        for (int i = 0; i < vectors.Length; i++)
        {
            vectors[i] = new Vector3(floatArray[i * 3], floatArray[i * 3 + 1], floatArray[i * 3 + 2]);
        }
        byteArray = binaryReader.ReadBytes(triangles.Length * 4);
        System.Buffer.BlockCopy(byteArray, 0, triangles, 0, byteArray.Length);
        byteArray = binaryReader.ReadBytes(normals.Length * 3 * 4);
        floatArray = new float[normals.Length * 3];
        System.Buffer.BlockCopy(byteArray, 0, floatArray, 0, byteArray.Length);
        for (int i = 0; i < normals.Length; i++)
        {
            normals[i] = new Vector3(floatArray[i * 3], floatArray[i * 3 + 1], floatArray[i * 3 + 2]);
        }
        byteArray = binaryReader.ReadBytes(uvs.Length * 2 * 4);
        floatArray = new float[uvs.Length * 2];
        System.Buffer.BlockCopy(byteArray, 0, floatArray, 0, byteArray.Length);
        for (int i = 0; i < uvs.Length; i++)
        {
            uvs[i] = new Vector2(floatArray[i * 2], floatArray[i * 2 + 1]);
        }

        Mesh mesh = new Mesh();
        // 32-bit indices allow more than 65535 vertices. Vertices are assigned before triangles
        // because Unity checks indices against the vertex count.
        mesh.indexFormat = UnityEngine.Rendering.IndexFormat.UInt32;
        mesh.vertices = vectors;
        mesh.triangles = triangles;
        mesh.normals = normals;
        mesh.uv = uvs;

        binaryReader.Close();
        filestream.Close();

        return mesh;
    }

    /// <summary>
    /// Tries the id as given, then its name without extension, removing .obj from the stored path
    /// in that second case. It logs and returns null when no key matches or the file is missing.
    /// </summary>
    public Mesh GetMesh(string pId)
    {
        if (mLocalUrlById.ContainsKey(pId))
        {
            string lFile = mLocalUrlById[pId];
            if (File.Exists(lFile))
            {
                return Deserialize(lFile);
            }
            else
            {
                UnityEngine.Debug.Log("No file : " + lFile);
                return null;
            }
        }

        string id = Path.GetFileNameWithoutExtension(pId);
        if (mLocalUrlById.ContainsKey(id))
        {
            string lFile = mLocalUrlById[id].Replace(".obj", "");
            if (File.Exists(lFile))
            {
                return Deserialize(lFile);
            }
            else
            {
                UnityEngine.Debug.Log("No file : " + lFile);
                return null;
            }
        }

        UnityEngine.Debug.LogWarning("No mesh for id : " + pId);
        return null;
    }
    
    private static Texture2D failImage;
    /// <summary>
    /// Built once and cached in a static field; GetTexture compares loaded textures against it.
    /// </summary>
    private static Texture2D GetFailImage()
    {
        if (failImage == null)
        {
            failImage = new Texture2D(1, 1);
            var buffer = new byte[0];
            failImage.LoadImage(buffer);
        }
        return failImage;
    }

    /// <summary>
    /// Inserts _thumbnail before the extension, so Media/b.jpg becomes Media/b_thumbnail.jpg. A
    /// path without a dot makes Substring throw; the exception is caught and the path comes back
    /// unchanged.
    /// </summary>
    public static string ThumbnailPathFromOriginalPath(string pImgPath)
    {
        string thumbnailPath = pImgPath;
        try
        {
            string fileExt = pImgPath.Substring(pImgPath.LastIndexOf('.'));
            thumbnailPath = pImgPath.Replace(fileExt, THUMBNAIL_SUFFIX + fileExt);
        }
        catch
        {
        }

        return thumbnailPath;
    }

    /// <summary>
    /// Ids that were not found in the map, each recorded once.
    /// </summary>
    public static List<string> idAlreadyLog = new List<string>();

    public Texture2D GetTexture(string pId, FilterMode filter = FilterMode.Bilinear, TextureWrapMode wrap = TextureWrapMode.Repeat, bool getThumbnail = false)
    {
        if (string.IsNullOrEmpty(pId))
        {
            return null;
        }
        string PathId = "";

        if (pId.Contains('?'))
        {
            pId = pId.Substring(0, pId.IndexOf('?'));
        }

        pId = Path.GetFileNameWithoutExtension(pId).Replace("%", "_");

        string file = "";
        if (mLocalUrlById != null && mLocalUrlById.ContainsKey(pId))
        {
            file = mLocalUrlById[pId];
        }
        else if (!idAlreadyLog.Contains(pId))
        {
            idAlreadyLog.Add(pId);
        }

        // With getThumbnail the thumbnail file is used when it exists; otherwise the original is
        // kept and a warning is logged.
        if (getThumbnail)
        {
            try
            {
                string thumbnailPath = ThumbnailPathFromOriginalPath(file);

                if (File.Exists(thumbnailPath))
                {
                    file = thumbnailPath;
                }
                else
                {
                    UnityEngine.Debug.LogWarning("No thumbnail for : " + file);
                }
            }
            catch (System.Exception e)
            {
                UnityEngine.Debug.LogError("Error when create thumbnail : " + e.Message);
            }
        }

        Texture2D tex = TexturesUtils.TextureFromFile(file, filter, wrap);

        if (tex != null)
        {
            tex.name = PathId;
        }

        // An 8 by 8 texture whose pixels all equal those of the cached fail image is treated as a
        // failed load and replaced by null.
        if (tex != null && tex.width == 8 && tex.height == 8 && CompareTexture(tex, GetFailImage()))
        {
            tex = null;
        }

        return tex;
    }

    /// <summary>
    /// Compares pixel by pixel; textures with different pixel counts are unequal.
    /// </summary>
    bool CompareTexture(Texture2D first, Texture2D second)
    {
        Color[] pixels1 = first.GetPixels();
        Color[] pixels2 = second.GetPixels();

        if (pixels1.Length != pixels2.Length)
        {
            return false;
        }

        for (int i = 0; i < pixels1.Length; i++)
        {
            if (pixels1[i] != pixels2[i])
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Uses the same key rules as GetTexture. Returns null for a null or empty id and an empty
    /// string when the id is unknown.
    /// </summary>
    public string GetTextureFilePath(string pId)
    {
        if (string.IsNullOrEmpty(pId))
        {
            return null;
        }

        if (pId.Contains('?'))
        {
            pId = pId.Substring(0, pId.IndexOf('?'));
        }

        pId = Path.GetFileNameWithoutExtension(pId).Replace("%", "_");

        string file = "";
        if (mLocalUrlById != null && mLocalUrlById.ContainsKey(pId))
        {
            file = mLocalUrlById[pId];
        }

        return file;
    }

    /// <summary>
    /// Returns the thumbnail path when that file exists, else the original path, or an empty string
    /// for an unknown id.
    /// </summary>
    public string GetThumbnailPath(string pId)
    {
        if (string.IsNullOrEmpty(pId))
        {
            return null;
        }

        if (pId.Contains('?'))
        {
            pId = pId.Substring(0, pId.IndexOf('?'));
        }

        pId = Path.GetFileNameWithoutExtension(pId).Replace("%", "_");

        string file = "";
        if (mLocalUrlById != null && mLocalUrlById.ContainsKey(pId))
        {
            file = mLocalUrlById[pId];
        }

        string thumbnailPath = ThumbnailPathFromOriginalPath(file);
        if (File.Exists(thumbnailPath))
        {
            file = thumbnailPath;
        }

        return file;
    }

    /// <summary>
    /// Unlike the texture getters, this does not replace % in the key. An unknown id falls back to
    /// the URL itself, and the extension test is case-sensitive, so .MP4 does not count as a video.
    /// </summary>
    public bool IsVideo(string URL)
    {
        if (URL.Contains('?'))
        {
            URL = URL.Substring(0, URL.IndexOf('?'));
        }

        string id = Path.GetFileNameWithoutExtension(URL);

        string path = URL;
        if (mLocalUrlById != null && mLocalUrlById.ContainsKey(id))
        {
            path = mLocalUrlById[id];
        }

        return path.EndsWith(".avi") || path.EndsWith(".mp4") || path.EndsWith(".m4v");
    }

    /// <summary>
    /// Returns an empty string when the id is unknown or its file no longer exists.
    /// </summary>
    public string GetVideo(string URL)
    {
        if (URL.Contains('?'))
        {
            URL = URL.Substring(0, URL.IndexOf('?'));
        }
        string id = Path.GetFileNameWithoutExtension(URL);
        string file = "";
        if (mLocalUrlById != null && mLocalUrlById.ContainsKey(id))
        {
            file = mLocalUrlById[id];
        }

        if (!File.Exists(file))
        {
            UnityEngine.Debug.LogWarning("No video for : " + id);
            file = "";
        }

        return file;
    }

    /// <summary>
    /// Looks up the name without extension and does not strip a query. An unknown id returns the
    /// input unchanged.
    /// </summary>
    public string GetFile(string pId)
    {
        string file = pId;
        string fileName= Path.GetFileNameWithoutExtension(pId);
        if (mLocalUrlById != null && mLocalUrlById.ContainsKey(fileName))
        {
            file = mLocalUrlById[fileName];
        }

        return file;
    }

    /// <summary>
    /// Scans the folder directly instead of using the map. When several files end with the name,
    /// the last one listed wins; when none do, the input is returned.
    /// </summary>
    public string GetRawFile(string pId)
    {
        string file = pId;
        string FileName = Path.GetFileName(pId);
        var filesLocal = Directory.GetFiles(MediaFolder);
        foreach (string fileLocal in filesLocal)
        {
            if (fileLocal.EndsWith(FileName))
            {
                file = fileLocal;
            }
        }

        return file;
    }
    #endregion

    #region GET RESSOURCE
    /// <summary>
    /// Tries the id as given, then without extension, then a Font under Resources/Fonts. From a
    /// bundle it takes the first Font and unloads the bundle with false, so the loaded font stays
    /// usable. It uses the map without a null check, so Setup must have run.
    /// </summary>
    public Font GetFont(string pId)
    {
        if (string.IsNullOrEmpty(pId))
        {
            return null;
        }
        if (!mLocalUrlById.ContainsKey(pId))
        {
            pId = Path.GetFileNameWithoutExtension(pId);
            if (!mLocalUrlById.ContainsKey(pId))
            {
                Font fontRes = Resources.Load<Font>("Fonts/" + pId);
                if (fontRes != null)
                {
                    return fontRes;
                }

                UnityEngine.Debug.LogError("No gameobject for : " + pId);
                return null;
            }
        }

        AssetBundle assetBundle = AssetBundle.LoadFromFile(mLocalUrlById[pId]);
        if (assetBundle == null)
        {
            UnityEngine.Debug.LogError("Failed to load AssetBundle !");
            return null;
        }

        Font font = assetBundle.LoadAllAssets<Font>()[0];
        assetBundle.Unload(false);

        return font;
    }

    /// <summary>
    /// Uses the same lookup as GetFont but without the Resources fallback. It instantiates the
    /// asset named pName, gives the instance that name and unloads the bundle while keeping the
    /// loaded assets.
    /// </summary>
    public GameObject GetGameObjectFromAssetBundle(string pId, string pName)
    {
        if (string.IsNullOrEmpty(pId))
        {
            return null;
        }
        if (!mLocalUrlById.ContainsKey(pId))
        {
            pId = Path.GetFileNameWithoutExtension(pId);
            if (!mLocalUrlById.ContainsKey(pId))
            {
                UnityEngine.Debug.LogError("No gameobject for : " + pId);
                return null;
            }
        }

        AssetBundle assetBundle = AssetBundle.LoadFromFile(mLocalUrlById[pId]);
        if (assetBundle == null)
        {
            UnityEngine.Debug.LogError("Failed to load AssetBundle !");
            return null;
        }

        GameObject instantiateGameObj = Object.Instantiate(assetBundle.LoadAsset<GameObject>(pName));
        instantiateGameObj.name = pName;

        assetBundle.Unload(false);

        return instantiateGameObj;
    }
    #endregion

    #region CONST
    /// <summary>
    /// Image limits: converted images fit within 2048 by 2048, thumbnails are 210 wide by 138 high,
    /// and both are saved at quality 90.
    /// </summary>
    const int MAX_DISPLAY_IMAGE_SIZE = 2048;
    const int THUMBNAIL_SIZE = 138;
    const int QUALITY_TO_SAVE = 90;
    const string THUMBNAIL_SUFFIX = "_thumbnail";
    const int ThumbnailWidth = 210;
    #endregion
}
