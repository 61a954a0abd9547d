/*
 * Switches the application between its 3D perspective view and a 2D tiled map shown by a
 * Map2DViewer. Setup builds the toggle panel, creates the viewer and finds the cameras and the
 * you-are-here marker. Each toggle change runs Toggle2DCartoEnum, which maps the camera height to
 * a map zoom on the way in and the zoom back to a height on the way out, moving the marker between
 * the map grid and the scene root. SnapPoiAndTracks puts the POI and track roots on the grid at a
 * zoom-dependent scale, and SetTrackSize adjusts line widths every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Terrain_AutoDDS;
using static NodeBehaviour;
using System.Collections.Generic;

public class VectorDouble
{
    public double x, y, z;
    public VectorDouble(double inx, double iny, double inz)
    {
        x = inx;
        y = iny;
        z = inz;
    }
}
/// <summary>
/// Style entry for the toggle panel's background color, read in Setup.
/// </summary>
public class Carto2DModuleStyle : InfosEnum
{
    public static Carto2DModuleStyle mainColor   = new Carto2DModuleStyle("CartoModule_MainColor", InfosEnum.InfosType.Color  , "Couleur de fond du toggle de passage 2D vers 3D");
    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }
    public override MenuType GetMenuType()
    {
        return MenuType.Module;
    }
    public override string GetRefClassName()
    {
        return "Carto2DModule";
    }

    public Carto2DModuleStyle(string name, InfosEnum.InfosType type, string desc)
        : base(name, type, desc, InfosEnum.Template.All)
    {
    }

}

public class Carto2DModule : MonoBehaviour, IModule
{
    public RectTransform Menu;
    public Map2DViewer Viewer;

    public CameraManager PerspCamera;
    public Camera OrthoCamera;
    public bool IsDisplaying2D = false;
    /// <summary>
    /// Map point under the screen center at the switch to 2D, used to center the map.
    /// </summary>
    private GPSCoords lCenter3DCoord;
    /// <summary>
    /// Found on each switch to 2D. The switch back to 3D and SetCamera2DOnTrack both use it, so
    /// they assume a switch to 2D has already happened.
    /// </summary>
    private WorldModule lManualWorld;
    private TrackModule tm;
    private POIModule pm;
    private YouAreHerePOI ym;
    /// <summary>
    /// Marker position captured once in Setup and restored on every return to 3D.
    /// </summary>
    private Vector3 ym3DPos;
    public Vector3 ym2DPos;
    public GPSCoords ymPosGPS;
    private SimulationModuleV2 simMdl;
    public Toggle lToggle;
    private DynamicCompassModule compassModule;
    /// <summary>
    /// Null when no Minimap clone exists, and every use checks for that.
    /// </summary>
    GameObject Minimap;
    /// <summary>
    /// Hook to react after the initialization of the application
    /// </summary>
    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        GameObject lCarto2DInterface;
        // Instantiates the Carto2DInterface object and returns its ICarto2DMenu component, with
        // the GameObject through the out parameter.
        ICarto2DMenu lCarto2DMenuInterface = (ICarto2DMenu)Utils.CreateObjectWithInterface("Carto2DInterface", typeof(ICarto2DMenu), out lCarto2DInterface);
        lCarto2DInterface.transform.SetParent(BaseApplication.GetInstance().MenuMgr.ModulesPart);
        lCarto2DInterface.transform.SetAsLastSibling();
        lCarto2DMenuInterface.Init(this);

        Menu = (RectTransform)lCarto2DInterface.transform;
        lToggle = Menu.Find("Background/Toggle").GetComponent<Toggle>();
        // Both listeners read isOn from the toggle itself. Every change switches the view and
        // locks the toggle for two seconds.
        lToggle.onValueChanged.AddListener((bool a) => { this.Toggle2DCarto(lToggle.isOn); });
        lToggle.onValueChanged.AddListener((bool c) => { this.EnableDisableButton(lToggle); });
        Style lStyle = Style.GetStyle("Carto2DModule");
        Menu.GetComponent<Carto2DMenu>().mBackGroundImage.color = lStyle.GetColor(Carto2DModuleStyle.mainColor);
        Viewer = Utils.CreateObjectWithComponent<Map2DViewer>("IGNMapViewer");
        Viewer.transform.SetParent(gameObject.transform);
        PerspCamera = FindAnyObjectByType<CameraManager>();
        OrthoCamera = FindAnyObjectByType<Map2DViewer>().GetComponentInChildren<Camera>();
        BaseApplication.GetModule<YouAreHerePOI>(out ym);
        ym3DPos = ym.transform.position;
        Viewer.gameObject.SetActive(false);
        Transform lMinimap = BaseApplication.GetInstance().MenuMgr.ModulesPart.Find("Minimap(Clone)");
        Minimap = lMinimap != null ? lMinimap.gameObject : null;
        yield return null;
    }

    /// <summary>
    /// Hook to react after frame rendering but before fixed framerate handling 
    /// </summary>
    private void FixedUpdate()
    {
        // While the toggle is interactable and a simulation module is known, the toggle is
        // disabled whenever a simulation is playing. In every other case the module reference is
        // looked up again.
        if (simMdl != null && lToggle.interactable)
        {
            lToggle.interactable = !simMdl.isPlaying;
            return;
        }
        BaseApplication.GetModule<SimulationModuleV2>(out simMdl);
    }

    public void UpdateLanguage()
    {

    }

    private void Update()
    {
        // Track widths depend on the orthographic size, so they are recomputed every frame.
        SetTrackSize();
        UpdateModule();
    }

    public void UpdateModule()
    {

    }

    public void Activate()
    {
        this.gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        this.gameObject.SetActive(false);
    }

    public bool SetMode(int pMode)
    {

        return true;
    }

    public void EnableDisableButton(Toggle toggle)
    {
        toggle.interactable = false;
        Debug.Log(toggle.interactable);
        StartCoroutine(EnableDisableButtonEnum(toggle));
    }

    /// <summary>
    /// Uses a realtime wait, so a paused or slowed Time.timeScale does not keep the toggle locked
    /// longer.
    /// </summary>
    public IEnumerator EnableDisableButtonEnum(Toggle toggle)
    {
        yield return new WaitForSecondsRealtime(2.0f);
        toggle.interactable = true;
    }

    public void Toggle2DCarto(bool pValue, bool calledFromSimulation = false)
    {
        StartCoroutine(Toggle2DCartoEnum(pValue, calledFromSimulation));
    }

    //================================================================================
    /**
    * @fn public IEnumerator Toggle2DCartoEnum(bool pValue)
    * @brief switch from two or three-dimensional view
    **/
    //================================================================================
    public IEnumerator Toggle2DCartoEnum(bool pValue, bool calledFromSimulation)
    {
        // Set before the switch finishes, so SetTrackSize in Update already uses the 2D branch
        // during the one-second wait.
        IsDisplaying2D = pValue;
        if (pValue == true)
        {
            // switch to map view
            if(Minimap != null)
            {
                Minimap.SetActive(false);
            }
            Viewer.gameObject.SetActive(true);
            lManualWorld = FindAnyObjectByType<Terrain_AutoDDS.WorldModule>();
            // These are looked up only when missing, while the 3D branch always looks them up
            // again.
            if (tm == null || pm == null)
            {
                BaseApplication.GetModule<TrackModule>(out tm);
                BaseApplication.GetModule<POIModule>(out pm);
            }
            // ScreenPointToRay ignores the z value, so the ray goes through the screen center. If
            // it hits nothing, only the viewer is shown and the camera, marker and compass changes
            // below are skipped.
            if (Physics.Raycast(PerspCamera.GetComponent<Camera>().ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, Mathf.Infinity)), out RaycastHit lHit, Mathf.Infinity))
            {
                lCenter3DCoord = lManualWorld.WorldToGPS(lHit.point);
                Viewer.gameObject.SetActive(true);

                //Activer les cameras du 2Dview
                Viewer.gameObject.transform.Find("MapOrg/Map Camera").GetComponent<Camera>().enabled = true;

                SetZoomAfterDisplay2D(lCenter3DCoord);
                PerspCamera.RotateCamAround(0.0f); //On annule la rotation de la camera sur elle même pour permettre le changement d'echelle sur les modeles 3D

                // Waits one realtime second before the ZoneModule camera is turned off.
                yield return new WaitForSecondsRealtime(1.0f);
                BaseApplication.GetInstance().CameraMgr.gameObject.transform.Find("ZoneModule").GetComponent<Camera>().enabled = false;

                ymPosGPS = lManualWorld.WorldToGPS(ym.WorldCoordinates);
                // While in 2D, the marker hangs under the map grid and is drawn with the
                // orthographic camera.
                ym.transform.parent = Viewer.grid.transform;

                ym.cam = OrthoCamera;

                if(compassModule == null)
                {
                    BaseApplication.GetModule<DynamicCompassModule>(out compassModule);
                }

                if (compassModule != null)
                {
                    compassModule.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // switch to 3d view
            if(Minimap != null)
            {
                Minimap.SetActive(true);
            }
             
            // Undoes SnapPoiAndTracks by putting both roots back at the scene root, at the origin,
            // with unit scale. That origin is the point SnapPoiAndTracks maps onto the grid.
            BaseApplication.GetModule<TrackModule>(out tm); 
            BaseApplication.GetModule<POIModule>(out pm);
            tm.transform.parent = null;
            tm.transform.position = new Vector3(0, 0, 0);
            tm.transform.localScale = Vector3.one;
            pm.transform.parent = null;
            pm.transform.position = Vector3.zero;
            pm.transform.localScale = Vector3.one;

            ym.transform.parent = null;
            ym.transform.position = ym3DPos;

            ym.cam = PerspCamera.GetCamera();


            // The perspective camera moves to the map's view only when no simulation is playing.
            if (simMdl == null || simMdl.isPlaying == false)
            {
                // Casts a ray from three quarters of the screen width at the top edge. Integer
                // division gives 1920 / 4 * 3 = 1440 and 1366 / 4 * 3 = 1023.
                if (Physics.Raycast(OrthoCamera.ScreenPointToRay(new Vector3(Screen.width/4*3, Screen.height, Mathf.Infinity)), out RaycastHit lHit, Mathf.Infinity))
                {
                    // The orthographic camera's local position, shifted by the hit object's z, is
                    // converted to Lambert 93 at the current zoom. The zoom then picks the middle
                    // GPS component through SetZoomAfterDisplay3D; for example, zoom 13 gives
                    // 7680.
                    WorldCoords lLambert93Coords = Viewer.SceneLocalCoordsToLambert93Coords(OrthoCamera.transform.localPosition - new Vector3(0.0f, 0.0f, lHit.transform.position.z), Viewer.currentZoom);
                    GPSCoords lNewGpsCoords = new GPSCoords((float)lLambert93Coords.x, SetZoomAfterDisplay3D(), (float)lLambert93Coords.y);
                    Vector3 lNewPos = lManualWorld.GPSToWorld(lNewGpsCoords);
                    PerspCamera.GoTo(lNewPos);
                }
            }
            // Turns the ZoneModule camera back on, then shuts down the map camera and hides the
            // viewer.
            BaseApplication.GetInstance().CameraMgr.gameObject.transform.Find("ZoneModule").GetComponent<Camera>().enabled = true;
            Viewer.gameObject.transform.Find("MapOrg/Map Camera").GetComponent<Camera>().enabled = false;
            Viewer.gameObject.SetActive(false);
            lManualWorld.gameObject.SetActive(true);
            if (compassModule != null)
            {
                compassModule.gameObject.SetActive(true);
            }
            SetTrackSize();
        }
        yield return null;
    }

    /// <summary>
    /// Fixed offsets per zoom for levels 11 to 15; any other zoom gives (0, 0).
    /// </summary>
    public Vector2 OffestOnZoom()
    {
        switch (Viewer.currentZoom)
        {
            case 11:
                return new Vector2(10000, 2000);

            case 12:
                return new Vector2(5000, 3500);

            case 13:
                return new Vector2(2500, 4000);

            case 14:
                return new Vector2(2500, 3500);

            case 15:
                return new Vector2(1500, 250);

            default:
                return new Vector2(0, 0);
        }
    }

    public void StartSetCamera2DOnTrack(DataNode lNode)
    {
        StartCoroutine(SetCamera2DOnTrack(lNode));
    }


    public IEnumerator SetCamera2DOnTrack(DataNode lNode)
    {
        // Waits one realtime second, then centers the map on the point under the ZoneModule
        // camera's screen center. It uses one zoom level below what the camera height alone would
        // pick.
        yield return new WaitForSecondsRealtime(1.0f);
        if (Physics.Raycast(PerspCamera.gameObject.transform.Find("ZoneModule").GetComponent<Camera>().ScreenPointToRay(new Vector3(Screen.width / 2, Screen.height / 2, Mathf.Infinity)), out RaycastHit lHit, Mathf.Infinity))
        {
            GPSCoords lgps = lManualWorld.WorldToGPS(lHit.point);
            SetZoomAfterDisplay2D(lgps, -1);
        }
    }

    /// <summary>
    /// Scale for the POI and track roots on the map grid. From zoom 11 to 14 the X/Z scale roughly
    /// doubles per level (0.0051 up to 0.04095), then it is 0.064 at 15 and 0.128 at 16, with Y
    /// fixed at 0.01. Every other zoom returns zero, which shrinks both roots to a point.
    /// </summary>
    private Vector3 SetScaleOnZoom(int zoom)
    {
        switch (zoom)
        {
            case 8:
                return new Vector3(0, 0, 0);

            case 9:
                return new Vector3(0, 0, 0);

            case 10:
                return new Vector3(0, 0, 0);

            case 11:
                return new Vector3(0.0051f, 0.01f, 0.0051f);

            case 12:
                return new Vector3(0.01025f, 0.01f, 0.01025f);

            case 13:
                return new Vector3(0.0205f, 0.01f, 0.0205f);

            case 14:
                return new Vector3(0.04095f, 0.01f, 0.04095f);

            case 15:
                return new Vector3(0.064f, 0.01f, 0.064f);

            case 16:
                return new Vector3(0.128f, 0.01f, 0.128f);

            case 17:
                return new Vector3(0, 0, 0);

            case 18:
                return new Vector3(0, 0, 0);
            default:
                return new Vector3(0, 0, 0);
        }
    }

    public void SetZoomAfterDisplay2D(GPSCoords coord, int toAddInZoom = 0)
    {
        // Thresholds on the perspective camera height: above 225 gives zoom 11, above 155 gives
        // 12, above 60 gives 13, above 25 gives 14, above 17 gives 15, and anything lower gives
        // 16. A height of 100 gives 13, or 12 with toAddInZoom = -1. The final else is reached
        // only for a NaN height.
        if (PerspCamera.transform.position.y > 225)
        {
            Viewer.currentZoom = 11 + toAddInZoom;
            Viewer.ChangeZoom(Viewer.currentZoom, coord.longitude, coord.latitude);
        }
        else if (PerspCamera.transform.position.y > 155)
        {
            Viewer.currentZoom = 12 + toAddInZoom;
            Viewer.ChangeZoom(Viewer.currentZoom, coord.longitude, coord.latitude);
        }
        else if (PerspCamera.transform.position.y > 60)
        {
            Viewer.currentZoom = 13 + toAddInZoom;
            Viewer.ChangeZoom(Viewer.currentZoom, coord.longitude, coord.latitude);
        }
        else if (PerspCamera.transform.position.y > 25)
        {
            Viewer.currentZoom = 14 + toAddInZoom;
            Viewer.ChangeZoom(Viewer.currentZoom, coord.longitude, coord.latitude);
        }
        else if (PerspCamera.transform.position.y > 17)
        {
            Viewer.currentZoom = 15 + toAddInZoom;
            Viewer.ChangeZoom(Viewer.currentZoom, coord.longitude, coord.latitude);
        }
        else if (PerspCamera.transform.position.y <= 17)
        {
            Viewer.currentZoom = 16 + toAddInZoom;
            Viewer.ChangeZoom(Viewer.currentZoom, coord.longitude, coord.latitude);
        }
        else
        {
            Viewer.currentZoom = 13 + toAddInZoom;
            Viewer.ChangeZoom(Viewer.currentZoom, coord.longitude, coord.latitude);
        }
    }

    /// <summary>
    /// Maps a map zoom back to the middle GPS component used when returning to 3D. Zooms 15 to 18
    /// give 2176, 14 gives 3200, 13 gives 7680, 12 gives 19840, 8 to 11 give 28800, and anything
    /// else gives 7680.
    /// </summary>
    public int SetZoomAfterDisplay3D()
    {
        switch (Viewer.currentZoom)
        {
            case 18:
                return 2176;
            case 17:
                return 2176;
            case 16:
                return 2176;
            case 15:
                return 2176;
            case 14:
                return 3200;
            case 13:
                return 7680;
            case 12:
                return 19840;
            case 11:
                return 28800;
            case 10:
                return 28800;
            case 9:
                return 28800;
            case 8:
                return 28800;
            default:
                return 7680;
        }
    }

    public void SnapPoiAndTracks()
    {
        // Converts the world origin to map scene coordinates, then makes them relative to the grid
        // by removing the grid's X and Z offset. Because the 3D branch puts both roots at the
        // origin, placing them here lines their content up with the map.
        GPSCoords lNewGpsCoords = lManualWorld.WorldToGPS(Vector3.zero);
        Vector3 ConvertedWorldPOS = Viewer.WorldCoordsToScene(lNewGpsCoords, Viewer.currentZoom, Viewer.grid.transform.localPosition);
        ConvertedWorldPOS -= new Vector3(Viewer.grid.localPosition.x, 0.0f, Viewer.grid.localPosition.z);
        BaseApplication.GetModule<TrackModule>(out tm);
        BaseApplication.GetModule<POIModule>(out pm);
        pm.transform.parent = Viewer.grid.transform;
        // The scale is read from the zoom at the time of the call.
        pm.transform.localScale = SetScaleOnZoom(Viewer.currentZoom);
        pm.transform.localPosition = ConvertedWorldPOS;

        tm.transform.parent = Viewer.grid.transform;
        tm.transform.localScale = SetScaleOnZoom(Viewer.currentZoom);
        tm.transform.localPosition = ConvertedWorldPOS;
        SetTrackSize();
    }
    public void EndSimulation()
    {
        // Looks up the simulation module fresh, so simMdl does not need to be set beforehand.
        BaseApplication.GetModule<SimulationModuleV2>(out simMdl);
        simMdl.Stop();
    }

    public void SetTrackSize()
    {
        // Reads tm, which is set after a switch to 2D or a call to SnapPoiAndTracks.
        if (IsDisplaying2D == true)
        {

            foreach (KeyValuePair<DataNode, GameObject> line in tm.mAllTracks)
            {
                // Inactive tracks are switched on briefly so that GetComponentsInChildren, which
                // skips inactive objects by default, finds their renderers. They are switched off
                // again afterwards.
                bool isWasInactif = false;
                if (line.Value.activeInHierarchy == false)
                {
                    line.Value.SetActive(true);
                    isWasInactif = true;

                }
                if (line.Value.GetComponent<MeshRenderer>())
                {
                    // The width grows with the orthographic size and is divided by the roots'
                    // scale to cancel it out. For example, size 200 at zoom 13 gives 0.55 * 2 /
                    // 0.0205 ≈ 53.7.
                    line.Value.GetComponent<MeshRenderer>().material.SetFloat("_Weight", (0.55f * (OrthoCamera.orthographicSize / 100.0f)) / tm.transform.localScale.x);
                }
                else
                {
                    MeshRenderer[] renderers = line.Value.GetComponentsInChildren<MeshRenderer>();

                    foreach (var rend in renderers)
                    {
                        rend.material.SetFloat("_Weight", (0.55f * (OrthoCamera.orthographicSize / 100.0f)) / tm.transform.localScale.x);
                    }
                }
                if (isWasInactif == true)
                {
                    line.Value.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // In 3D, every PritetroSelectable renderer gets the fixed weight 0.02.
            PritetroSelectable[] childsTrack3D = FindObjectsOfType<PritetroSelectable>();

            foreach (PritetroSelectable childTrack3D in childsTrack3D)
            {
                childTrack3D.GetComponent<Renderer>().material.SetFloat("_Weight", 0.02f);
            }
        }
    }
}

/// <summary>
/// Bundles a requested grid local position, the tile code of the grid origin, and the
/// requestedGridBLCorner world X and Y coordinates, kept as doubles.
/// </summary>
public struct RequestedTranslation
{
    public Vector3 requestedGridLocalPos;
    public Vector2 gridOrgTileCode;
    public double requestedGridBLCornerWorldXCoords;
    public double requestedGridBLCornerWorldYCoords;

    public RequestedTranslation(Vector3 v, Vector2 tc, double x, double y)
    {
        requestedGridLocalPos = v;
        gridOrgTileCode = tc;
        requestedGridBLCornerWorldXCoords = x;
        requestedGridBLCornerWorldYCoords = y;
    }
}
/// <summary>
/// A planar coordinate pair in double precision, formatted as "(x, y)".
/// </summary>
public struct WorldCoords
{
    public double x, y;
    public WorldCoords(double a, double b)
    {
        x = a;
        y = b;
    }
    public override string ToString()
    {
        return string.Format("(" + x + ", " + y + ")");
    }
}

/// <summary>
/// One map tile: an unlit textured quad parented to the map transform.
/// </summary>
public class Tile
{
    public WorldCoords wCoords;
    public GameObject go;
    public Transform transform;

    public Tile(Transform mapTransform, int x, int y, string tileName)
    {
        go = GameObject.CreatePrimitive(PrimitiveType.Quad);
        go.name = tileName;
        go.GetComponent<MeshRenderer>().material = new Material(Shader.Find("Unlit/Texture"));
        transform = go.transform;
        transform.SetParent(mapTransform);
        transform.localPosition = new Vector3(x, 0.0f, y);
        // Rotating the quad 90° about X turns its visible face upward, so it lies flat and is seen
        // from above.
        transform.localEulerAngles = new Vector3(90.0f, 0.0f, 0.0f);
    }

    /// <summary>
    /// The grid position is the local X and Z, which hold the constructor's x and y.
    /// </summary>
    public Vector2 GetGridCoords()
    {
        return new Vector2(transform.localPosition.x, transform.localPosition.z);
    }
}
