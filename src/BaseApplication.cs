/*
 * Boots the application as an abstract Unity component. Awake publishes the static instance and
 * lifts the frame cap. The Start coroutine then sets the screen resolution, downloads and loads
 * data, builds the world, camera and touch managers, and creates each feature module in a fixed
 * order through Time and DefaultSetup, moving the loading bars as it goes. Modules are stored per
 * language in mAllModules, and GetModule looks them up for the current language, then for "fr".
 * Subclasses supply InitApp, called once camera and touch exist, and StartApp, awaited after every
 * module is built. SwitchApplication resets configuration, data and style, then reloads a scene
 * while keeping the viewer object alive.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Diagnostics;

public abstract class BaseApplication : MonoBehaviour
{
    //Singleton
    protected static BaseApplication mInstance;
    /// <summary>
    /// Returns the instance stored by Awake, so it is null until a subclass's Awake has run;
    /// GetModule reads fields through it without a null check, so it must not be called before
    /// then.
    /// </summary>
    public static BaseApplication GetInstance()
    {
        return mInstance;
    }

    /// <summary>
    /// Filled step by step in Start: Disp3D first, WorldMng and CoordSystem by SetupWorld,
    /// CameraMgr by SetupCamera, TouchMng by SetupTouch; each stays null until its step has run.
    /// </summary>
    public IWorldManager WorldMng { get; protected set; }
    public ICoordinatesSystem CoordSystem { get; protected set; }
    public Displayer3D Disp3D { get; protected set; }
    public TouchManager TouchMng { get; protected set; }
    public CameraManager CameraMgr { get; protected set; }
    /// <summary>
    /// Nothing in this class assigns MenuMgr or MainCanvas, but Start calls MenuMgr.Setup right
    /// after InitApp and SetupDownloadModule parents to MainCanvas, so a subclass has to set both
    /// before those points.
    /// </summary>
    public MenuManager MenuMgr { get; protected set; }
    public Canvas MainCanvas { get; protected set; }

    /// <summary>
    /// SetupWorld overwrites this on every run, so a value set in the inspector has no effect once
    /// the world is built.
    /// </summary>
    public bool useTestTerrain;

    /// <summary>
    /// Either created by SetupWorld or taken from a WorldModule already in the scene; SetupCamera
    /// parents it under the camera, and SwitchApplication detaches it so it survives the scene
    /// change.
    /// </summary>
    protected GameObject viewer;

    [Tooltip("Permet d’accéder au rendu 3D de la caméra.\n Définissez ici une texture pour rendre la scène en cas de besoin.\nLe faite de la définir ne veux pas dire que la 3D sera rendu dans cette texture.\nPour ce faire il faudra indiquer à la caméra de l’utiliser.\nVoir la fonction CameraManager.ActivateRenderTexture3D.\nN’oubliez pas d’ajuster la résolution de la texture de rendu à la résolution de l’application.")]
    public RenderTexture renderTexture3D;
    [Tooltip("Lorsque l’application est inutilisée, la 3D est offustquée.\n La dernière image du rendu avant offuscation est affichée dans la composante RawImage de l’instance de ce Prefab.La texture de l’image sera affectée de l’instance renderTexture3D.")]
    public GameObject inactivityPrefabScreen;
    /// <summary>
    /// OnDisable clears its node list.
    /// </summary>
    [Tooltip("Permet de placer les objets 3D qui devront plus être rendu quand l’application est inactive. ")]
    public Hide3D inactivityHide3D;

    protected bool mIsSwitchingState;

    /// <summary>
    /// Keyed by language code. A module set up without a language is added to every language list,
    /// so one instance is shared; per-language modules are added only to their own list; the
    /// download module is kept only under "fr".
    /// </summary>
    protected Dictionary<string, List<IModule>> mAllModules = new Dictionary<string, List<IModule>>();

    /// <summary>
    /// Called in Start once the camera and touch managers exist, before MenuMgr.Setup and before
    /// most feature modules are created.
    /// </summary>
    protected abstract void InitApp();

    /// <summary>
    /// Awaited after all modules are built and the language is set to "fr"; the loading screen only
    /// closes after it finishes.
    /// </summary>
    protected abstract IEnumerator StartApp();

    #region Unity functions
    protected virtual void Awake()
    {
        UnityEngine.Debug.Log("Is in production : " + UtilsProd.IsProduction());

        // App related
        mInstance = this;
        // vSync off and no frame cap while loading; the end of Start restores vSync 1 and 60 fps.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = -1;


        // Read data
        Config.Terrain.ReadTerrainData();
    }

    protected virtual IEnumerator Start()
    {
        // Awaited first so that every Config value read below, starting with the screen
        // resolution, comes from the latest configuration.
        yield return Config.DownloadNewVersion();

        // Init App
        if (Config.Other.ScreenResolution != Vector2Int.zero)
        {
            // A configured resolution wins; otherwise two templates get portrait 1080x1920 and all
            // others landscape 1920x1080, always fullscreen.
            Screen.SetResolution(Config.Other.ScreenResolution.x, Config.Other.ScreenResolution.y, true);
        }
        else
        {
            if (Config.Other.Template == "Evlalin" || Config.Other.Template == "Valvovo")
            {
                Screen.SetResolution(1080, 1920, true);
            }
            else
            {
                Screen.SetResolution(1920, 1080, true);
            }
        }

        // Covers the whole startup including StartApp; its total is appended to the load-time
        // summary.
        Stopwatch lGlobalWatch = new Stopwatch();
        lGlobalWatch.Start();

        Cursor.visible = false;
        Disp3D = new Displayer3D();
        // One frame passes before the loading screen is first updated.
        yield return null;

        LoadingManager.SetInfo("Démarrage de l'application...");
        LoadingManager.SetMainCompletion(0f, true);
        LoadingManager.SetSecondCompletion(0f, false);

        Stopwatch lStopWatch = new Stopwatch();
        // Each step sets the message and main bar and resets the secondary bar to 0; Time does the
        // same for every wrapped setup.
        LoadingManager.SetInfo("Téléchargement des données...");
        LoadingManager.SetMainCompletion(0.15f, true);
        LoadingManager.SetSecondCompletion(0f, false);
        lStopWatch.Start();
        // Data is downloaded before the world and data managers load, so they can use it.
        yield return StartCoroutine(DataDownloader.Setup());
        lStopWatch.Stop();
        loadTimes.Add(string.Format("Datas downloading done in {0}ms", lStopWatch.ElapsedMilliseconds));

        yield return StartCoroutine(Time(SetupWorld, "WorldManager", "Chargement du monde ...", 0.02f));

        LoadingManager.SetInfo("Chargement des données ...");
        LoadingManager.SetMainCompletion(0.25f, true);
        LoadingManager.SetSecondCompletion(0f, false);

        // The same stopwatch is reused for each timed block; Restart here and Reset plus Start
        // below both restart it from zero.
        lStopWatch.Restart();
        //Create a new dataManager
        yield return StartCoroutine(DataManager.GetInstance().Setup());
        lStopWatch.Stop();
        loadTimes.Add(string.Format("Datas loading done in {0}ms", lStopWatch.ElapsedMilliseconds));

        // These modules get no language, so DefaultSetup passes them the "fr" nodes and registers
        // one shared instance under every configured language.
        yield return StartCoroutine(Time(
            DefaultSetup<GTFSModule>,
            "GTFSModule",
            "Récupération des infos GTFS...",
            0.1f));

        yield return StartCoroutine(Time(
            DefaultSetup<GMapsModule>,
            "GMaps Module",
            "Récupération des infos GMaps...",
            0.2f));

        yield return StartCoroutine(Time(
            DefaultSetup<CitizModule>,
            "Citiz Module",
            "Récupération des infos Citiz ...",
            0.25f));

        yield return StartCoroutine(Time(
            DefaultSetup<InstantSystemModule>,
            "InstantSystem Module",
            "Récupération des infos InstantSystem ...",
            0.25f));

        LoadingManager.SetInfo("Chargement des médias ...");
        LoadingManager.SetMainCompletion(0.4f, true);
        LoadingManager.SetSecondCompletion(0f, false);
        lStopWatch.Reset();
        lStopWatch.Start();

        //Create a new media Manager
        yield return StartCoroutine(MediaManager.GetInstance().Setup());
        lStopWatch.Stop();
        loadTimes.Add(string.Format("Medias loading done in {0}ms", lStopWatch.ElapsedMilliseconds));

        //As we can reload the app without exit, this items can allready be instanciate
        WorldMng.SetNoDataTile();
        // Called after media loading; SetupWorld must already have set WorldMng, or these calls
        // fail.
        WorldMng.SetTree();
        WorldMng.SetWater();

        // Initiate Camera and Touch Manager
        yield return StartCoroutine(Time(
        SetupCamera,
        "CameraManager",
        "Chargement du module de vision ...",
        0.5f));

        yield return StartCoroutine(Time(
        SetupTouch,
        "TouchManager",
        "Module d'interaction utilisateur en cours de chargement ...",
        0.51f));
        // InitApp runs here, after camera and touch and before the menu, so menu setup can rely on
        // what it creates.
        InitApp();

        MenuMgr.Setup();

        yield return StartCoroutine(Time(
        DefaultSetup<BorderingCloudsModule>,
        "BorderingCloudsModule",
        "BorderingCloudsModule ...",
        0.53f));


        //Initiate POI module
        yield return StartCoroutine(ModuleSelector<POIModule, POIClusterModule>("POIModule", "POIClusterModule",
            "Chargement des points à visiter ...",
            0.53f));


        //Initiate Trax Module
        foreach (string language in Config.Flux.GetLanguages())
        {
            // One TrackModule per language, each built from that language's nodes and registered
            // only in that language's list.
            yield return StartCoroutine(Time(
            DefaultSetup<TrackModule>,
            "TrackModule",
            "Chargement des chemins ...",
            0.6f,
            true,
            language));
        }

        //Initiate zone when the POI module is already created to be inside it (Only for webGL)
        yield return StartCoroutine(Time(
        DefaultSetup<ZoneModule>,
        "ZoneModule",
        "Chargement des zones ...",
        0.7f));

        // Initiate 3D Object Module
        yield return StartCoroutine(Time(
        DefaultSetup<Object3DModule>,
        "Object3DModule",
        "Chargement des objets 3D ...",
        0.8f));
        //Initiate Landmark, simple only for bbox
        yield return StartCoroutine(Time(
        DefaultSetup<LandmarkModule>,
        "LandmarkModule",
        "Chargement du nom des villes ...",
        0.8f));

        // Initiate Weather Module
        yield return StartCoroutine(Time(
        DefaultSetup<WeatherModule>,
        "WeatherModule",
        "Récupération de la météo ...",
        0.81f));

        yield return StartCoroutine(Time(
        DefaultSetup<SimulationModule>,
        "SimulationModule",
        "Module de visite en cours de chargement ...",
        0.83f));

        yield return StartCoroutine(Time(
        DefaultSetup<SimulationModuleV2>,
        "SimulationModuleV2",
        "Module de visite en cours de chargement ...",
        0.83f));

        // Initiate POV Module
        yield return StartCoroutine(Time(
         DefaultSetup<POVModule>,
         "POVModule",
         "Nous cherchons les meilleures vues ...",
         0.84f));

        // Initiate Statistical Module
        yield return StartCoroutine(Time(
            DefaultSetup<StatisticModule>,
            "StatisticModule",
            "Module statistique, initialisation ...",
            0.85f));

        yield return StartCoroutine(Time(
         DefaultSetup<OpenCloseModule>,
         "OpenCloseModule",
         "Chargement des ouverture/fermerture ...",
         0.87f));

        // Initiate You Are Here
        yield return StartCoroutine(Time(
            DefaultSetup<YouAreHerePOI>,
            "YouAreHerePOI",
            "Nous vous recherchons ...",
            0.9f));

        // Initiate Usefull Info
        yield return StartCoroutine(Time(
         DefaultSetup<UsefullInfoModule>,
         "UsefullInfoModule",
         "Chargements du module d'in ...",
         0.9f));

        // Initiate Dynamic Screen
        yield return StartCoroutine(Time(
        DefaultSetup<DynamicScreenModule>,
        "DynamicScreenModule",
        "Chargement de l'écran dynamique ...",
        0.91f));

        // Initiate Compass
        yield return StartCoroutine(Time(
            DefaultSetup<CamRotatorModule>,
            "RotatorModule",
            "Recherche du nord ...",
            0.95f, false));

        // Initiate Webcam Module
        yield return StartCoroutine(Time(
                DefaultSetup<WebcamModule>,
                "WebcamModule",
                "WebcamModule ...",
                0.98f));

        // Passing false means the module is created only if the configuration turns it on
        // explicitly; the other calls default to on.
        yield return StartCoroutine(Time(
            DefaultSetup<IsochroneModule>,
            "IsochroneModule",
            "Module isochrone ...",
            0.98f, false));
        yield return StartCoroutine(Time(
            DefaultSetup<JourneyModule>,
            "JourneyModule",
            "Module trajet ...",
            0.98f, false));

        yield return StartCoroutine(Time(
           DefaultSetup<DynamicCompassModule>,
           "DynamicCompassModule",
           "Module boussole...",
           0.99f));

        yield return StartCoroutine(Time(
            DefaultSetup<AvailabilityModule>,
            "AvailabilityModule",
            "Module des disponibilités...",
            0.99f));

        yield return StartCoroutine(Time(
           DefaultSetup<MobilityModule>,
           "MobilityModule",
           "Module mobilité ...",
           0.99f,
           false));

        yield return StartCoroutine(Time(
           DefaultSetup<PDFModule>,
           "PDFModule",
           "PDFModule ...",
           0.99f,
           false));

        yield return StartCoroutine(Time(
           DefaultSetup<ExternalAppModule>,
           "ExternalAppModule",
           "ExternalAppModule ...",
           0.99f));

        yield return StartCoroutine(Time(
           DefaultSetup<SnowModule>,
           "SnowModule",
           "ExternalAppModule ...",
           0.99f, false));

        yield return StartCoroutine(Time(
           DefaultSetup<ViewerPDFModule>,
           "ViewerPDFModule",
           "ViewerPDFModule ...",
           0.99f));
        yield return StartCoroutine(Time(
           DefaultSetup<PDFMap2D>,
           "PDFMap2D",
           "Pdf de la cartographie 2D ...",
           0.99f));

        yield return StartCoroutine(Time(
           DefaultSetup<MinimapModule>,
           "MinimapModule",
           "Mini map ...",
           0.99f));

        yield return StartCoroutine(Time(
           DefaultSetup<Carto2DModule>,
           "Carto2D",
           "Chargement de la cartographie 2D...",
           0.99f, false));

        yield return StartCoroutine(Time(
           DefaultSetup<SatisfactionModule>,
           "SatisfactionModule",
           "Préparations des retours ...",
           0.99f,
           false));

        yield return StartCoroutine(Time(
           DefaultSetup<SearchEngineModule>,
           "SearchEngineModule",
           "Moteur de recherche ...",
           0.99f,
           false));

        //Initialize DownloadModule
        yield return StartCoroutine(Time(SetupDownloadModule,
            "DlModule",
            "Chargement du module de mails...",
            0.99f));

        // Records a start event and begins the repeating run event, only when the statistics
        // module was created.
        if (GetModule(out StatisticModule statMod))
        {
            statMod.RegisterEvent("StartApp");
            StartCoroutine(RegisterEventStat());
        }

        // Applies the configured default snow state through the same path the menu uses.
        if (GetModule(out SnowModule snow))
        {
            snow.SwitchSnowFromMenu(Config.Terrain.GetSnowDefaultActivationState());
        }




        // Setup is ok ! Setting first language selected !
        LanguageManager.GetInstance().SetLanguage("fr", true);

        // Awaited, so the summary, cube map and frame-rate reset below wait until the subclass
        // start has finished.
        yield return StartCoroutine(StartApp());

        lGlobalWatch.Stop();

        // Identifiers gathered by the media manager while loading are reported once, in a single
        // warning.
        if (MediaManager.idAlreadyLog.Count > 0)
        {
            string idNotFound = "Les textures avec les identifiants suivants n'ont pas été trouvés : ";
            foreach (string id in MediaManager.idAlreadyLog)
            {
                idNotFound += "\n" + id;
            }
            UnityEngine.Debug.LogWarning(idNotFound);
        }

        // Prints every entry added by Time and by the timed blocks, followed by the global total.
        if (loadTimes.Count > 0)
        {
            string loadTimesMessage = "Temps de chargement : ";
            foreach (string loadTimeMessage in loadTimes)
            {
                loadTimesMessage += "\n" + loadTimeMessage;
            }
            loadTimesMessage += string.Format("\nTemps total de chargement : {0}ms", lGlobalWatch.ElapsedMilliseconds);
            UnityEngine.Debug.Log(loadTimesMessage);
        }

        WorldMng.SetCubeMap();

        LoadingManager.Close();

        // Loading is over, so the frame rate is capped again at vSync 1 and 60 fps.
        QualitySettings.vSyncCount = 1;
        Application.targetFrameRate = 60;

        // Inactivity is measured from the end of loading instead of the app's start time.
        MenuMgr.lastInteractionTime = UnityEngine.Time.time;
    }

    /// <summary>
    /// Expects inactivityHide3D to be assigned; its node list is emptied whenever this component is
    /// disabled.
    /// </summary>
    protected void OnDisable()
    {
        inactivityHide3D.nodes.Clear();
    }
    #endregion

    #region Events functions

    /// <summary>
    /// Waits 30*60 = 1800 seconds, records "AppRun", then starts a fresh copy of itself; the chain
    /// stops once the statistics module can no longer be found.
    /// </summary>
    private IEnumerator RegisterEventStat()
    {
        yield return new WaitForSeconds(30 * 60);

        if (GetModule(out StatisticModule statMod))
        {
            statMod.RegisterEvent("AppRun");
            StartCoroutine(RegisterEventStat());
        }
    }
    #endregion

    #region Getter

    /// <summary>
    /// Returns the first registered module assignable to T, checking the current language list
    /// first, then "fr". Example: with "en" current, the download module, stored only under "fr",
    /// is still found by the second loop. Returns false with default(T) when neither list has a
    /// match.
    /// </summary>
    public static bool GetModule<T>(out T module)
    {
        BaseApplication app = GetInstance();
        module = default(T);

        if (app.mAllModules != null && app.mAllModules.ContainsKey(LanguageManager.CurrentLanguage))
        {
            foreach (IModule current in app.mAllModules[LanguageManager.CurrentLanguage])
            {
                if (current is T)
                {
                    // The cast goes through object because T is not constrained to IModule.
                    module = (T)(object)current;
                    return true;
                }
            }
        }

        if (app.mAllModules != null && app.mAllModules.ContainsKey("fr"))
        {
            foreach (IModule current in app.mAllModules["fr"])
            {
                if (current is T)
                {
                    module = (T)(object)current;
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns a copy, so callers can change the list without altering the registry; the indexer
    /// throws KeyNotFoundException when the current language has no entry.
    /// </summary>
    public List<IModule> GetModules()
    {
        return new List<IModule>(mAllModules[LanguageManager.CurrentLanguage]);
    }

    #endregion

    #region Initiate Functions

    /// <summary>
    /// Builds one module on a new GameObject named GameObjectName, awaits its Setup with the style
    /// and nodes for that name, registers it, and then deactivates it. GameObjectName is also the
    /// key for activation and style, so it has to match the configuration.
    /// </summary>
    protected IEnumerator DefaultSetup<T>(string GameObjectName, bool isActiveByDefault = true, string pLanguage = null)
              where T : MonoBehaviour, IModule
    {
        // A disabled module is neither created nor registered, so GetModule returns false for it
        // later.
        if (!Config.GetModuleActivation(GameObjectName, isActiveByDefault))
        {
            yield break;
        }

        GameObject obj = new GameObject(GameObjectName);
        T module = obj.AddComponent<T>();

        if (pLanguage == null)
        {
            // With no language, setup uses the "fr" nodes and the "fr" language.
            yield return StartCoroutine(module.Setup(Style.GetStyle(GameObjectName), DataManager.GetInstance().GetAllNode(), "fr"));
        }
        else
        {
            yield return StartCoroutine(module.Setup(Style.GetStyle(GameObjectName), DataManager.GetInstance().GetAllNode(pLanguage), pLanguage));
        }

        // With no language given, the same instance goes into every configured language list;
        // otherwise it goes only into its own list, which is created on first use.
        if (string.IsNullOrEmpty(pLanguage))
        {
            foreach (string language in Config.Flux.GetLanguages())
            {
                if (!mAllModules.ContainsKey(language))
                {
                    mAllModules.Add(language, new List<IModule>());
                }
                mAllModules[language].Add(module);
            }
        }
        else
        {
            if (!mAllModules.ContainsKey(pLanguage))
            {
                mAllModules.Add(pLanguage, new List<IModule>());
            }
            mAllModules[pLanguage].Add(module);
        }

        // Every module starts deactivated after registration; activation is left to later code.
        module.Deactivate();
    }

    /// <summary>
    /// For each language, builds the cluster variant U when its name is enabled in the config
    /// (default off), otherwise T. T then goes through DefaultSetup, so the config can still
    /// disable it by name.
    /// </summary>
    private IEnumerator ModuleSelector<T, U>(string moduleNameA, string moduleNameB, string description, float progression)
              where T : MonoBehaviour, IModule where U : MonoBehaviour, IModule
    {
        foreach (string language in Config.Flux.GetLanguages())
        {
            if (Config.GetModuleActivation(moduleNameB, false))
            {
                yield return StartCoroutine(Time(
                DefaultSetup<U>,
                moduleNameB,
                description,
                progression,
                true,
                language));
            }
            else
            {
                yield return StartCoroutine(Time(
                DefaultSetup<T>,
                moduleNameA,
                description,
                progression,
                true,
                language));
            }
        }

    }

    /// <summary>
    /// Wraps one setup step: updates the loading text and bars, waits a frame so the screen can
    /// show them, then awaits pSetup and records its duration in loadTimes under objName.
    /// </summary>
    protected IEnumerator Time(Setup pSetup, string objName, string pDisplayMsg, float pMainCompletion, bool isActiveByDefault = true, string pLanguage = null)
    {
        LoadingManager.SetInfo(pDisplayMsg);
        LoadingManager.SetMainCompletion(pMainCompletion);
        LoadingManager.SetSecondCompletion(0f, false);
        yield return null;
        Stopwatch lWatch = new Stopwatch();
        lWatch.Start();
        yield return StartCoroutine(pSetup(objName, isActiveByDefault, pLanguage));
        lWatch.Stop();
        loadTimes.Add(string.Format(objName + " done in {0}ms", lWatch.ElapsedMilliseconds));
    }

    /// <summary>
    /// DefaultSetup&lt;T&gt; and the Setup* methods share this signature, so Start can pass any of
    /// them to Time.
    /// </summary>
    protected delegate IEnumerator Setup(string pObjName = "", bool isActiveByDefault = true, string pLanguage = null);

    /// <summary>
    /// Picks and builds the world manager, then waits until it reports ready. The configured data
    /// paths decide between the test world and the configured terrain format.
    /// </summary>
    protected IEnumerator SetupWorld(string name, bool isActiveByDefault = true, string pLanguage = null)
    {
        useTestTerrain = false;

        // Any missing RGB or elevation folder or no-data file switches to the test world; the
        // min/max file is only checked when its path is non-empty.
        useTestTerrain = useTestTerrain || !System.IO.Directory.Exists(Config.Terrain.rgbDataPath);
        useTestTerrain = useTestTerrain || !System.IO.Directory.Exists(Config.Terrain.mntDataPath);
        useTestTerrain = useTestTerrain || !System.IO.File.Exists(Config.Terrain.mntNodataFilePath);
        useTestTerrain = useTestTerrain || !System.IO.File.Exists(Config.Terrain.rgbNodataFilePath);
        //minmaxfilepath could be "" when using format WMTS and wmtsGenerateMinMaxJson == false
        useTestTerrain = useTestTerrain || (Config.Terrain.minmaxfilepath != "" && !System.IO.File.Exists(Config.Terrain.minmaxfilepath));

        // A WorldModule already in the scene is reused as is: its viewer and coordinate system are
        // taken, and Setup, Activate and the readiness wait are all skipped.
        Terrain_AutoDDS.WorldModule worldModule = FindFirstObjectByType<Terrain_AutoDDS.WorldModule>();
        if (worldModule != null)
        {
            WorldMng = worldModule;
            viewer = worldModule.viewer.gameObject;
            CoordSystem = worldModule.gameObject.GetComponent<ICoordinatesSystem>();
            yield break;
        }

        GameObject obj = new GameObject(name);
        viewer = new GameObject("Viewer");
        if (useTestTerrain)
        {
            WorldMng = obj.AddComponent<WorldManager_Test>();
        }
        else
        {
            switch (Config.Terrain.TerrainFormat)
            {
                case "NoTerrain":
                    WorldMng = obj.AddComponent<WorldManager_Test>();
                    break;
                case "Manual":
                    WorldMng = obj.AddComponent<ManualWorld>();
                    break;
                default:
                    // The default branch covers every other format; this manager is the only one
                    // given the viewer transform.
                    WorldMng = obj.AddComponent<Terrain_AutoDDS.WorldModule>();
                    (WorldMng as Terrain_AutoDDS.WorldModule).viewer = viewer.transform;
                    break;
            }
        }
        // Read from the same object as the manager, so it is null when the chosen component does
        // not implement ICoordinatesSystem.
        CoordSystem = obj.GetComponent<ICoordinatesSystem>();

        // A failed Setup only changes the loading message; Activate and the readiness loop below
        // still run.
        try
        {
            WorldMng.Setup(Style.GetStyle("WorldModule"));
        }
        catch
        {
            LoadingManager.SetInfo("Une erreur est survenue au chargement du monde, vérifier la configuration.");
        }

        WorldMng.Activate();
        // Yields one frame at a time until the world manager reports ready, then one more frame.
        while (!WorldMng.IsReady())
        {
            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// Setup receives CameraMgr, so this has to run after SetupCamera, which is the order Start
    /// uses.
    /// </summary>
    protected IEnumerator SetupTouch(string pName, bool isActiveByDefault = true, string pLanguage = null)
    {
        GameObject obj = new GameObject(pName);
        TouchMng = obj.AddComponent<TouchManager>();
        TouchMng.Setup(CameraMgr);
        TouchMng.Activate();
        yield return null;
    }

    /// <summary>
    /// Reapplies the configured resolution in FullScreenWindow mode at the current refresh rate,
    /// only when it differs from the current one, then builds the camera manager on top of
    /// WorldMng.
    /// </summary>
    protected IEnumerator SetupCamera(string pName, bool isActiveByDefault = true, string pLanguage = null)
    {
        Vector2 screenConf = Config.Other.ScreenResolution;
        if (screenConf != Vector2.zero)
        {
            Resolution new_resolution = new Resolution();
            new_resolution.width = (int)screenConf.x;
            new_resolution.height = (int)screenConf.y;
            new_resolution.refreshRateRatio = Screen.currentResolution.refreshRateRatio;

            if (new_resolution.width != Screen.currentResolution.width || new_resolution.height != Screen.currentResolution.height)
            {
                Screen.SetResolution(new_resolution.width, new_resolution.height, FullScreenMode.FullScreenWindow, new_resolution.refreshRateRatio);

            }
        }

        GameObject obj = new GameObject(pName);
        CameraMgr = obj.AddComponent<CameraManager>();
        CameraMgr.Setup(WorldMng);
        // Parented with zero local position and rotation, the viewer follows the camera exactly;
        // SetViewerPosition's local mode is relative to this parent.
        viewer.transform.SetParent(CameraMgr.transform);
        viewer.transform.localPosition = Vector3.zero;
        viewer.transform.localRotation = Quaternion.identity;
        CameraMgr.Activate();
        yield return null;
    }

    protected IEnumerator SetupDownloadModule(string pName, bool isActiveByDefault = true, string pLanguage = null)
    {
        // Scales the UI against a 1920-pixel width, e.g. a 1080-wide screen gives 1080/1920 =
        // 0.5625.
        float factor = (Screen.width / 1920f);

        // Loaded from Resources and stretched to fill the canvas; unlike DefaultSetup, no
        // activation setting is checked and the name arguments are not used.
        GameObject dlModuleObj = Instantiate(Resources.Load<GameObject>("DownloadModule"));
        dlModuleObj.transform.SetParent(MainCanvas.transform);
        dlModuleObj.GetComponent<RectTransform>().offsetMin = Vector2.zero;
        dlModuleObj.GetComponent<RectTransform>().offsetMax = Vector2.zero;
        dlModuleObj.transform.localScale = Vector3.one * factor;

        DownloadModule dlModule = dlModuleObj.GetComponent<DownloadModule>();
        yield return dlModule.Setup(Style.GetStyle("DownloadModule"), null, "fr");
        dlModule.Deactivate();
        if (!mAllModules.ContainsKey("fr"))
        {
            mAllModules.Add("fr", new List<IModule>());
        }
        // Registered only under "fr"; other languages reach it through the fallback in GetModule.
        mAllModules["fr"].Add(dlModule);
        yield return null;
    }


    #endregion

    #region Setter

    /// <summary>
    /// Swaps configuration and style, resets cached data and menu state, and loads the template
    /// selection scene.
    /// </summary>
    public void SwitchApplication(string configPath = "", string stylePath = "")
    {
        LoadingManager.SetInfo("Chargement de l'application");

        Config.ChangeConfiguration(configPath);
        DataManager.GetInstance().Reset();
        Style.Reset(stylePath);

        viewer.transform.SetParent(null);
        // DontDestroyOnLoad only applies to root objects, so the viewer is detached from the
        // camera first; it then survives the scene load.
        DontDestroyOnLoad(viewer);

        SimpleListMenu.ClearSavePosition();
        BaseListBehavior.ClearStock();

        SceneManager.LoadScene("SelectTemplate");
    }

    /// <summary>
    /// Sets the local position, relative to the camera parent once SetupCamera has run, when
    /// requested; otherwise sets the world position.
    /// </summary>
    public void SetViewerPosition(Vector3 pPosition, bool setLocalPosition = false)
    {
        if (setLocalPosition)
        {
            viewer.transform.localPosition = pPosition;
            return;
        }

        viewer.transform.position = pPosition;
    }

    #endregion

    /// <summary>
    /// Filled during Start by Time and the timed blocks, and printed once after StartApp.
    /// </summary>
    private List<string> loadTimes = new List<string>();
}
