/*
 * Base component for the menu layer: it navigates between data nodes, resolves screen taps into a
 * selection, and switches to a frozen screenshot after inactivity. Start creates a "Trash" holder,
 * caches the application and camera, builds a hidden inactivity RawImage fed by the app's 3D
 * render texture, and starts CheckTimeOut, which runs every frame. OnTouchClick turns a tap into a
 * ray, prefers a clickable Point, then the nearest selectable Track, then ZoneSelection; each path
 * ends in NavigateTo on the app's MenuMgr. CreateMenu and CreateFirstMenu build menus from a
 * template name, and subclasses supply Setup, NavigateTo(string) and UpdateLanguage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public abstract class MenuManager : MonoBehaviour
{
    #region Events
    /// <summary>
    /// Static, so listeners subscribe without a reference to a manager instance; the sender passed
    /// is the manager that raised it, and the argument is the menu being opened.
    /// </summary>
    public static event EventHandler<IMenu<InfosEnum, InfosEnum>> OpenFicheEventHandler;
    public void OnOpenFiche(IMenu<InfosEnum, InfosEnum> iSource)
    { 
        OpenFicheEventHandler?.Invoke(this, iSource);
    }

    public static event EventHandler<IMenu<InfosEnum, InfosEnum>> CloseFicheEventHandler;
    public void OnCloseFiche(IMenu<InfosEnum, InfosEnum> iSource)
    { 
        CloseFicheEventHandler?.Invoke(this, iSource);
    }
    #endregion

    #region Start
    // Start is called before the first frame update
    void Start()
    {
        // Each started manager creates its own root-level "Trash" object and exposes its transform
        // through the Trash property.
        GameObject lTrash = new GameObject("Trash");
        Trash = lTrash.transform;

        _app = BaseApplication.GetInstance();
        _camera = _app.CameraMgr.GetCamera();
        // The inactivity image is parented under this manager and moved to sibling index 0, so it
        // is drawn behind the other UI children. It starts hidden until CheckTimeOut shows it.
        _imageInactiveScreen = Instantiate(_app.inactivityPrefabScreen, transform).GetComponent<RawImage>();
        // This is the same render texture that CheckTimeOut blits the capture into, so the
        // RawImage shows the last captured frame.
        _rttInactiveScreen = _app.renderTexture3D;
        _imageInactiveScreen.texture = _rttInactiveScreen;
        _imageInactiveScreen.transform.SetSiblingIndex(0);
        _imageInactiveScreen.gameObject.SetActive(false);

        // Must stay after the fields above are set, because the coroutine reads _app and
        // _imageInactiveScreen on its first frame and then loops for the object's lifetime.
        StartCoroutine(CheckTimeOut());
    }


    /// <summary>
    /// Returns the child named "ModuleParts" when present, otherwise this transform; the "as" cast
    /// gives null if the found transform is not a RectTransform.
    /// </summary>
    public RectTransform ModulesPart {
        get {
            if (transform.Find("ModuleParts") != null)
            {
                return transform.Find("ModuleParts") as RectTransform;
            }
            else
            {
                return transform as RectTransform;
            }
        }
    }

    public abstract void Setup();

    /// <summary>
    /// Forwards the node's Url to the abstract string overload, so pNode must not be null.
    /// </summary>
    public virtual void NavigateTo(DataNode pNode) {
        NavigateTo(pNode.Url);
    }
    public abstract void NavigateTo(string url);

    public Transform Trash { get; protected set; }

    /// <summary>
    /// CheckTimeOut compares CurrentUrl with StartArbo to decide whether a timeout must navigate
    /// back; both arbo paths default to the root "/".
    /// </summary>
    public string CurrentUrl { get; protected set; }
    public string NextUrl { get; protected set; }
    public string StartArbo { get; protected set; } = "/";
    public string HomeArbo { get; protected set; } = "/";

    public abstract void UpdateLanguage();
    #endregion
    #region Actions
    /// <summary>
    /// Resolution order is: UI hit aborts, a cluster click handles the tap alone, the first
    /// clickable Point wins, otherwise the selectable Track nearest on screen within 40 pixels,
    /// otherwise a zone under the tap.
    /// </summary>
    public virtual void OnTouchClick(Vector2 pPosition) {
        // dont touch clic if over ui
        if (Utils.IsPointerOverUIObject(UIMaskZone.Contains(pPosition)))
            return;

        Vector2 pos = pPosition;
        Ray ray;

        Carto2DModule carto2d;
        // With a Carto2D module in 2D mode the tap is cast from its orthographic camera; in every
        // other case the camera manager builds the ray.
        if (BaseApplication.GetModule(out carto2d))
        {
            if (carto2d.IsDisplaying2D)
            {
                ray = carto2d.OrthoCamera.ScreenPointToRay(pos);
            }
            else
            {
                ray = _app.CameraMgr.ScreenPointToRay(pos);
            }
            
        }
        else
        {
            ray = _app.CameraMgr.ScreenPointToRay(pos);
        }

        // Moving the origin back 10 units lets RaycastAll also hit colliders lying just in front
        // of the camera's own position.
        ray.origin -= ray.direction * 10;

        // RaycastAll does not sort hits by distance, so "first hit" below means first in the
        // returned array, not nearest.
        RaycastHit[] hits = Physics.RaycastAll(ray);

        List<MapObject> listHit = new List<MapObject>();


        // The origin is restored so the terrain raycasts in the track and zone steps use the real
        // tap ray.
        ray.origin += ray.direction * 10;
        bool hitOnDetected = false;
        for (int i = 0; i < hits.Length; i++)
        {
            // The selectable may sit on a child of the collider's object, hence the search in
            // children.
            PritetroSelectable selectable = hits[i].collider.gameObject.GetComponentInChildren<PritetroSelectable>();


            if (selectable !=null)
            {
                // The first hit carrying a ClusterClick handles the tap and ends the method,
                // before any other hit is considered.
                if (selectable.GetComponent<ClusterClick>() != null)
                {
                    selectable.GetComponent<ClusterClick>().OnSelection();
                    return;
                }
                listHit.Add(selectable.mapObj);
            }
        }
       
        if (!hitOnDetected)
        {
            if (listHit.Count > 0)
            {
                // par défaut on va sur le premier hit trouvé
                MapObject cur, hitObj = listHit[0];

                // sauf si un stretch est dans ces hits
                List<Track> listStretch = new List<Track>();

                bool noPointWasTouched = true;
                // The loop stops at the first clickable Point; Tracks are gathered only until
                // then, which does not matter because a found Point skips the track step.
                foreach (MapObject mo in listHit)
                {
                    // si un Point est touché il est prioritaire par rapport aux caches des Track
                    if (mo is Point && mo.gameObject != null && mo.gameObject.GetComponentInChildren<PritetroSelectable>().isClickable)
                    {
                        hitObj = mo;
                        noPointWasTouched = false;
                        break;
                    }

                    if (mo is Track)
                    {
                        Track trk = mo as Track;
                        // A Track is kept unless its data explicitly sets "selectable" to false;
                        // missing data or a missing entry counts as selectable.
                        if (trk.Data == null || trk.Data.ModulesNode[ModulesInfos.selectable.Value] == null || trk.Data.ModulesNode[ModulesInfos.selectable.Value].AsBool)
                        {
                            listStretch.Add(trk);
                        }
                        
                    }
                }

                // Runs only when no Point won and at least one selectable Track was hit; the tap
                // is first projected onto the terrain.
                if (noPointWasTouched && listStretch.Count > 0)
                {
                    // si on touch une trace proche on calcul la distance de la trace la plus proche
                    Vector3 wpTouched;
                    _app.WorldMng.RaycastOnTerrain(ray, out wpTouched);

                    float shortestDist = float.MaxValue;
                    float dist;
                    Vector3 nearestPoint = Vector3.zero;
                    for (int i = 0; i < listStretch.Count; i++)
                    {
                        // Keeps the track with the smallest world distance to the touched point;
                        // for example, with distances 12 and 5, the second track and its nearest
                        // point win.
                        Vector3 wpNearest = Mathfx.GetNearestPoint(wpTouched, listStretch[i].Points, out dist);
                        if (dist < shortestDist)
                        {
                            hitObj = listStretch[i];
                            shortestDist = dist;
                            nearestPoint = wpNearest;
                        }
                    }
                    // Unlike the ray choice above, the 3D case here uses Carto2D's perspective
                    // camera when that module exists, and the camera manager only without it.
                    Camera currentCam = null;
                    //Onglet Carto2D focus
                    //gestion caméra orthographique et perspective
                    if (BaseApplication.GetModule(out carto2d))
                    {
                        if (carto2d.IsDisplaying2D)
                        {
                            currentCam = carto2d.OrthoCamera;
                        }
                        else
                        {
                            currentCam = carto2d.PerspCamera.GetCamera();

                        }
                    }
                    else
                    {
                        currentCam = _app.CameraMgr.GetCamera();
                    }
                    // Both points are projected and their z is zeroed so the distance below is a
                    // pure pixel distance on screen.
                    Vector3 ptOnScreen = currentCam.WorldToScreenPoint(wpTouched);
                    Vector3 nearPtOnScreen = currentCam.WorldToScreenPoint(nearestPoint);
                    ptOnScreen.z = 0;
                    nearPtOnScreen.z = 0;

                    // puis on vérifie que c'est assez proche (rayon de 40 pixels)
                    if (Vector3.Distance(ptOnScreen, nearPtOnScreen) > 40)
                    {
                        // pas vraiment "proche" si on est en carto2d, il faut zoomer pour choisir !
                        // -- sinon
                        if (!carto2d || !carto2d.IsDisplaying2D)
                        { 
                            // c'est pas assez proche, on annule la sélection de la trace
                            ZoneSelection(ray);
                            // In 3D a tap 55 pixels from the nearest track falls back to zone
                            // selection, while in Carto2D's 2D mode the same tap still selects the
                            // track.
                            return;
                        }
                    }
                }

                cur = hitObj;
                // An explicit selectable=false on the chosen object swallows the tap; it then
                // neither navigates nor falls back to zone selection.
                if (cur != null && cur.Data != null && cur.Data.ModulesNode[ModulesInfos.selectable.Value] != null && cur.Data.ModulesNode[ModulesInfos.selectable.Value].AsBool == false)
                {
                    // nothing to do...
                }
                else if (cur != null && cur.Data != null)
                {
                    string url = cur.Data.Url;
                    // Navigation goes through the application's MenuMgr rather than this instance.
                    _app.MenuMgr.NavigateTo(url);
                    return;
                }
            }
            else
            {
                // No selectable object was hit, so the tap tries the terrain zones.
                ZoneSelection(ray);
            }
        }
    }

    /// <summary>
    /// Needs a terrain hit with a hit object and a ZoneModule; of the zones returned for the point
    /// it navigates to the first, and does nothing when the array is empty.
    /// </summary>
    protected virtual void ZoneSelection(Ray pRay)
    {
        ZoneModule zoneModule;
        if (_app.WorldMng.RaycastOnTerrain(pRay, out Vector3 point, out GameObject hitObj))
        {
            if (BaseApplication.GetModule(out zoneModule) && hitObj != null)
            {
                DataNode[] touchedZone = zoneModule.GetHorizontallyNearestZoneFromWorldPoint(point);
                if (touchedZone.Length > 0)
                {
                    string url = touchedZone[0].Url;
                    _app.MenuMgr.NavigateTo(url);
                }
            }
        }

    }
    #endregion
    #region Timout

    // Get info from the RTT camera and copy its image to another buffer
    RenderTexture CaptureScreen(int width, int height, bool alpha)
    {
        // With alpha the capture uses ARGB32 and clears to transparent black; otherwise it keeps
        // the default format and the camera's own clear settings.
        RenderTextureFormat rttFormat = alpha ? RenderTextureFormat.ARGB32 : RenderTextureFormat.Default;
        // Temporary texture with a 32-bit depth buffer; the caller owns it and must release it
        // with ReleaseTemporary.
        RenderTexture rttResult = RenderTexture.GetTemporary(width, height, 32, rttFormat);
        // Without any camera the temporary texture is returned without being rendered into.
        if (Camera.allCameras.Length > 0)
        { 
            // Only the first entry of Camera.allCameras is rendered into the capture.
            Camera cRef = Camera.allCameras[0];
            CameraClearFlags oldCC = cRef.clearFlags;
            Color oldBg = cRef.backgroundColor;
            RenderTexture oldRtt = cRef.targetTexture;
            cRef.clearFlags = alpha ? CameraClearFlags.SolidColor : oldCC;
            cRef.backgroundColor = alpha ? new Color(0f, 0f, 0f, 0f) : oldBg;
            cRef.targetTexture = rttResult;
            cRef.Render();
            // The camera's clear flags, background and target are restored so its normal rendering
            // is unchanged after the capture.
            cRef.clearFlags = oldCC;
            cRef.backgroundColor = oldBg;
            cRef.targetTexture = oldRtt;
        }

        return rttResult;
    }
    /// <summary>
    /// Starting at float.MaxValue makes the elapsed time hugely negative, so no timeout fires
    /// before the first touch or mouse press.
    /// </summary>
    public float lastInteractionTime = float.MaxValue;
    protected IEnumerator CheckTimeOut()
    {
        while (true)
        {
            // A held touch or left button refreshes the timestamp on every frame it is held.
            if (Input.touchCount > 0 || Input.GetMouseButton(0))
                lastInteractionTime = Time.time;

            // Requiring the 3D view to be active means the timeout actions run once per timeout;
            // after the 3D view is hidden this branch no longer matches.
            if (Time.time - lastInteractionTime > Config.Other.Timeout && _app.inactivityHide3D.gameObject.activeInHierarchy)
            {
                if (CurrentUrl != StartArbo)
                {
                    NavigateTo(StartArbo);
                    // Resetting the timer here makes the next frame's else branch reactivate the
                    // 3D view and hide the captured image, so the frozen screen stays up only on a
                    // timeout where no navigation was needed.
                    lastInteractionTime = Time.time;
                }
                MobilityModule mobilityModule;
                if (BaseApplication.GetModule(out mobilityModule))
                {
                    mobilityModule.UpdateMenu("/");
                }

                DynamicScreenModule dynamicScreen;
                if (BaseApplication.GetModule(out dynamicScreen))
                {
                    dynamicScreen.Activate(); // relancement de la vidéo introductive
                }

                SnowModule snowModule;
                if (BaseApplication.GetModule(out snowModule))
                {
                    snowModule.SwitchSnowFromMenu(Config.Terrain.GetSnowDefaultActivationState());
                }

                if (_app.inactivityHide3D.gameObject.activeInHierarchy)
                {
                    // The two-second wait lets the navigation and module resets above render
                    // before the frame is captured.
                    float waitDuration = 2; // attendre 2s avant screenshot!

                    yield return new WaitForSeconds(waitDuration);

                    RenderTexture lCapture = CaptureScreen(Screen.width, Screen.height, false);
                    // The capture is copied into the render texture shown by the inactivity image
                    // and released at once, since it came from the temporary pool.
                    Graphics.Blit(lCapture, _rttInactiveScreen);
                    RenderTexture.ReleaseTemporary(lCapture);

                    _imageInactiveScreen.gameObject.SetActive(true);
                    // The captured image is shown before the 3D view is hidden.
                    _app.inactivityHide3D.gameObject.SetActive(false);
                }
            }
            else if (Time.time - lastInteractionTime <= Config.Other.Timeout && !_app.inactivityHide3D.gameObject.activeInHierarchy)
            {
                // Any interaction within the timeout while the 3D view is hidden restores it and
                // removes the frozen image.
                _app.inactivityHide3D.gameObject.SetActive(true);
                _imageInactiveScreen.gameObject.SetActive(false);
            }

            // Yielding null resumes the loop on the next frame.
            yield return null;
        }
    }
    #endregion
    /// <summary>
    /// With the default empty rect, Contains returns false for every tap position.
    /// </summary>
    public Rect UIMaskZone = new Rect(0, 0, 0, 0);

    private BaseApplication _app;
    private UnityEngine.Camera _camera;
    private RawImage _imageInactiveScreen;
    private RenderTexture _rttInactiveScreen;
    #region Creator
    /// <summary>
    /// The template is taken from the node, switched to a paged list when a simple list has more
    /// than 20 children and paging is on (21 children switches, 20 does not), and overrideTemplate
    /// beats both. With a null node the template stays empty, so node.Children is never read.
    /// </summary>
    public IMenu<InfosEnum, InfosEnum> CreateMenu(DataNode node, Transform parent, string overrideTemplate = "", string defaultStyle = "default")
    {
        // Template
        string template = "";
        if (node != null)
        {
            template = node.Behaviour.MainTemplate;
        }
        if (template == "SimpleListMenu" && Config.GetModuleActivation("Paging", false) && node.Children.Count > 20)
        {
            template = "PagedListMenu";
        }

        if (!string.IsNullOrEmpty(overrideTemplate))
        {
            // variante du pattern Factory
            // because headerMenu is somewhat not the same kind of menu as popupMenu, the NavManager may override the template name choice.
            template = overrideTemplate;
        }

        // Style
        Style style = Style.GetStyle(defaultStyle);
        // A node's MainStyle replaces the named default style; the default is used only when node
        // is null.
        if (node != null)
        {
            style = node.Behaviour.MainStyle;
        }

        // Instanciation d'objet
        IMenu<InfosEnum, InfosEnum> menu = null;
        // The object is created by template name and must implement IMenu; after Init, a menu
        // without a RectTr is discarded and reported as a failure.
        object result = Utils.CreateObjectWithInterface(template, typeof(IMenu<InfosEnum, InfosEnum>), out _);
        if (result != null)
        {
            menu = (IMenu<InfosEnum, InfosEnum>)result;
            if (menu != null)
            {
                menu.Init(node, parent, style);
                if (menu.RectTr == null)
                {
                    menu = null;
                }
            }
        }

        if (menu == null)
        {
            // The null-conditional reads keep the warning working when node is null.
            Debug.LogWarning("Échec de la création du menu " + template + " pour le nœud " + node?.Name + "(id:" + node?.Id + ") ");
        }

        return menu;
    }

    /// <summary>
    /// Unlike CreateMenu, there is no RectTr check; after Init the RectTr is reparented to parent
    /// and, if it has a Button, clicking it calls this manager's NavigateTo with node.Url. A failed
    /// creation returns null.
    /// </summary>
    public IMenu<InfosEnum, InfosEnum> CreateFirstMenu(DataNode node, Transform parent, string templateName, Style style)
    {
        IMenu<InfosEnum, InfosEnum> result = (IMenu<InfosEnum, InfosEnum>)Utils.CreateObjectWithInterface(templateName, typeof(IMenu<InfosEnum, InfosEnum>), out _);
        if (result != null)
        {
            result.Init(node, parent, style);
            result.RectTr.SetParent(parent);
            if (result.RectTr.TryGetComponent<Button>(out Button btn))
            {
                btn.onClick.AddListener(() => { NavigateTo(node.Url); });
            }
        }

        return result;
    }
    /// <summary>
    /// Loads the node's template prefab from Resources and returns IsPopup of its first component
    /// implementing IMenu; a missing prefab or no such component gives false.
    /// </summary>
    public virtual bool IsPopupMenu(DataNode node)
    {
        GameObject goMenu = Resources.Load<GameObject>(node.Behaviour.MainTemplate);
        if (goMenu != null)
        {
            Component[] components = goMenu.GetComponents<Component>();
            foreach (Component comp in components)
            {
                if (Utils.IsAssignableFrom(comp.GetType(), typeof(IMenu<InfosEnum, InfosEnum>)))
                {
                    return (comp as IMenu<InfosEnum, InfosEnum>).IsPopup;
                }
            }
        }

        return false; // ne devrait pas arriver?
    }
    #endregion
}
