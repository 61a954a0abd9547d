/*
 * Plays a simulated walk along a track: a marker (the walker) advances each frame, and a hidden
 * target point ahead of it steers a following camera. SetTrack loads a simulable track and builds
 * a TrackUtils over its points. Play runs FirstPlay once, which spawns the walker, picks a speed
 * factor from track length, aligns the camera with the start and unpauses only once alignment
 * completes. Update drives MoveWalker, which advances animationFrac from 0 at the start toward 1
 * at the end. Stop resets everything and destroys the walker, either on request or when the end is
 * reached. Setup must run first, because it caches the camera manager and coordinate system that
 * every other method uses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class SimulationModuleV2 : MonoBehaviour, IModule {

    public float speedFactor { get; private set; } = 1f;

    /// <summary>
    /// Overwritten in Setup with 80 times the coordinate scale, so this default only holds before
    /// Setup.
    /// </summary>
    public float baseSpeed = 140;
    public bool Paused { get; private set; } = true;
    public bool isPlaying;
    public Transform walker;

    // En cas de play/pause on ne peut rien déplacer la "cam" pendant le mouvement
    private Transform walker_camera;

    // --------------------------------------  Gestion de la piste -------------------------------------- //
    private ICoordinatesSystem coordSystem;
    private CameraManager cam;
    private TrackUtils mTrackUse;
    /// <summary>
    /// Progress as a fraction of TotalLength: 0 at the first point and 1 at the last. MoveWalker
    /// lets it run slightly past 1 before ending.
    /// </summary>
    public float animationFrac;

    /// <summary>
    /// While true, the next Play starts FirstPlay. SetTrack and Stop set it, so each new run
    /// respawns the walker and realigns the camera.
    /// </summary>
    private bool firstPlay= true;
    /// <summary>
    /// True while FirstPlay waits for the camera alignment; UpdateModule skips all movement
    /// meanwhile.
    /// </summary>
    public bool cameraMoving;

    public event EventHandler<EventArgs> simulationEnded;

    /// <summary>
    /// Altitude actuelle
    /// </summary>
    public float CurrentElevation {
        get{
            Vector3 v;
            return mTrackUse.GetPosOnTrack(animationFrac, out v).y/BaseApplication.GetInstance().CoordSystem.Scale;
        }
    }

    /// <summary>
    /// Distance parcourue en km
    /// </summary>
    public float CoveredDistanceInKilometers {
        get{
            return CoveredDistanceInMeters * 0.001f;
        }
    }

    /// <summary>
    /// Distance parcourue en m
    /// </summary>
    public float CoveredDistanceInMeters {
        get{
            // Example: animationFrac 0.5 on a track of 20000 scene units with scale 2 gives 5000
            // m, so CoveredDistanceInKilometers reads 5.
            return animationFrac * mTrackUse.TotalLength/coordSystem.Scale;
        }
    }

    /// <summary>
    /// Travel per second used by MoveWalker. With baseSpeed 80×scale and factor 4, it is 320×scale
    /// per second.
    /// </summary>
    private float speedInMeterPerSecond {
        get{
            return baseSpeed * speedFactor;
        }
    }

    DataNode mCurrentData = null;

    // Variable de la cam
    Vector3 savePos;
    Quaternion saveRot;

    float viewDistance;
    float lookAtDistance;

    Vector3 lSavePosition = Vector3.zero;


    /// <summary>
    ///     /!\ le track peut être null /!\
    /// </summary>
    public void UnsetTrack(DataNode pNode)
    {
        // Acts only when the node being removed is the loaded one, so unsetting another track
        // leaves a running simulation alone.
        if(mCurrentData == pNode && mCurrentData != null)
        {
            Stop();
            mCurrentData.MapObject.SetMode(MapObject.Mode.Disabled);
            Deactivate();
        }
    }

    /// <summary>
    /// Permet de passer la singletonproxy en mode "actif"
    /// </summary>
    /// <param name="data">Un track simulable</param>
    public void SetTrack(DataNode data){
        // Non-track nodes and tracks not marked simulable are ignored, and the current state stays
        // as it was.
        if(!(data.MapObject is Track) || !(data.MapObject as Track).Simulable)
        {
            return;
        }

        mCurrentData = data;
        firstPlay = true;
        Paused = true;
        animationFrac = 0;

        mTrackUse = new TrackUtils((data.MapObject as Track).Points);

        mCurrentData.MapObject.SetMode(MapObject.Mode.Idle);
        Activate();
        UpdateLanguage();
    }

    public void Activate(){
        gameObject.SetActive(true);
        Paused = true;
    }

    public void Deactivate(){
        gameObject.SetActive(false);
    }

    public void SetProgression(float progression){
        progression = Mathf.Min(Mathf.Max(progression, 0), 1);
        animationFrac = progression;
    }

    /// <summary>
    /// Reprendre la simulation
    /// </summary>
    public void Play(){
        // Play, Pause and Stop do nothing while the camera is still aligning, so a click during
        // the FirstPlay move is dropped.
        if(!cam.alignmentCompleted)
            return;

        mCurrentData.MapObject.SetMode(MapObject.Mode.Simulation);

        if (isPlaying){
            Paused = false;
            cam.SetCamMode(CamMode.FollowTarget, walker_camera);
            isPlaying = true;
        }
        Carto2DModule carto2d;
        if(BaseApplication.GetModule(out carto2d) && carto2d.IsDisplaying2D){
            carto2d.lToggle.isOn = false;
        }

        if(firstPlay)
            StartCoroutine(FirstPlay());
    }

    IEnumerator FirstPlay(){
        //si l'utilisateur essaye de stop la camera le temps qu'elle se déplace vers le début de la piste ça marche pas
        cameraMoving = true;
        CreateWalker();
        // Track length in km: TotalLength divided by scale gives metres, then ×0.001. Example: 10
        // km is at least 6 and below 12, so the factor is 2; 40 km gets 16.
        float lDistance = mTrackUse.TotalLength / BaseApplication.GetInstance().CoordSystem.Scale * 0.001f;
        if(lDistance < 6)
            SetSpeedFactor(1);
        else if(lDistance < 12)
            SetSpeedFactor(2);
        else if(lDistance < 24)
            SetSpeedFactor(4);
        else if(lDistance < 36)
            SetSpeedFactor(8);
        else
            SetSpeedFactor(16);
    
        // le premier déplacement ne s'ajuste ps avec le speedFactor
        MoveWalker(true);

        cam.AlignWithTrackBegining(walker_camera, true);
        // This pose is what Stop later returns the camera to.
        savePos = cam.GetPos();
        saveRot = cam.GetRot();
        firstPlay = false;

        StatisticModule statMod;
        if(BaseApplication.GetModule(out statMod))
        {
            statMod.RegisterSimulation(mCurrentData.Url);
        }

        yield return null;
        while(!cam.alignmentCompleted)
        {
            yield return null;
        }

        // Movement starts only here. cameraMoving is cleared last, so UpdateModule resumes with
        // Paused already false.
        Paused = false;
        cam.SetCamMode(CamMode.FollowTarget, walker_camera);
        isPlaying = true;
        cameraMoving = false;
    }

    /// <summary>
    /// A utiliser quand la simulation a fini et qu'on veut repartir du début
    /// </summary>
    public void Stop(){
        if(walker == null || !isPlaying || !cam.alignmentCompleted)
            return;

        isPlaying = false;
        Carto2DModule carto2d;
        if(BaseApplication.GetModule(out carto2d))
        {
            carto2d.lToggle.interactable = true;
        }

        mCurrentData.MapObject.SetMode(MapObject.Mode.Idle);
        // mettre la simulation au début
        animationFrac = 0;
        // Both the walker and its camera target go back to the first track point before the walker
        // object is destroyed below.
        walker.position = mTrackUse.track[0];
        walker_camera.position = mTrackUse.track[0];
        Paused = true;
        //reset la caméra de l'utilisateur
        cam.GoTo(savePos, saveRot, false, CamMode.Basic, false);
        cam.RectView = cam.BaseRect;
        firstPlay = true;

        if(walker != null && walker.gameObject != null)
            Destroy(walker.gameObject);
    }

    /// <summary>
    /// Mettre en pause au milieu de la simulation
    /// </summary>
    public void Pause(){
        if(!cam.alignmentCompleted)
            return;
        Paused = true;
        cam.SetCamMode(CamMode.RotateAround, null);
    }

    void Update (){
        UpdateModule();
    }

    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        cam = BaseApplication.GetInstance().CameraMgr;
        coordSystem = BaseApplication.GetInstance().CoordSystem;

        // Created once in Setup and never destroyed by Stop, unlike the walker.
        walker_camera = new GameObject("walker").transform;

        baseSpeed = 80 * coordSystem.Scale;
        animationFrac = 0 * coordSystem.Scale;
        yield break;
    }

    private void CreateWalker() {
        string pObjectToInstanciate = "Arrow3D";
        if(mCurrentData != null && mCurrentData.Behaviour.MainStyle != null && mCurrentData.Behaviour.MainStyle.InfoExistAndNotNullOrEmpty(TrackStyle.simulationObject)){
            pObjectToInstanciate = mCurrentData.Behaviour.MainStyle.GetString(TrackStyle.simulationObject);
        }


        // A 3D object supplied by the style is used as is. Otherwise the named prefab, or
        // "Arrow3D" by default, is loaded from Resources and instantiated.
        GameObject lLoadedObject = mCurrentData.Behaviour.MainStyle?.Get3DObject(TrackStyle.simulationObject);
        if(lLoadedObject == null) {
            walker = Instantiate <GameObject>(Resources.Load <GameObject>(pObjectToInstanciate)).transform;
        } else {
            walker = lLoadedObject.transform;
        }

        walker.localScale = Vector3.one;
        walker.SetParent(this.transform);
        walker.SetAsFirstSibling();
    }

    public bool SetMode(int pMode) {
        switch(pMode) {
            case (int)ModuleMode.Enable:
                Activate();
                break;
            case (int)ModuleMode.Disable:
                Deactivate();
                break;
            default:
                break;
        }
        return true;
    }

    // ******************************** Update ********************************//
    // ******************************************************************************************
    public void UpdateModule() {
        if(mCurrentData == null || cameraMoving)
            return;

        // Faire tourner la piste
        if(walker != null) {
            MoveWalker(false);
        }
        UpdateWalkerScale();
    }


    public void SetSpeedFactor(float speed){
        speedFactor = speed;
        // Values above 16 wrap to 1, so doubling through 1, 2, 4, 8 and 16 cycles back to 1.
        if(speedFactor > 16)
            speedFactor = 1;


        cam.SetFollowSpeed((int)speedFactor);

        float lCoordSystemScale = BaseApplication.GetInstance().CoordSystem.Scale;
        // Default look-ahead for factors without a case below. Such factors, for example 3, keep
        // the previous viewDistance and smoothFactor.
        lookAtDistance = 10 * lCoordSystemScale;
        switch((int)speedFactor){
            case 1:
                viewDistance = 300 * lCoordSystemScale;
                lookAtDistance = 15 * lCoordSystemScale;
                cam.smoothFactor = .5f;
                break;
            case 2:
                viewDistance = 400 * lCoordSystemScale;
                lookAtDistance = 20 * lCoordSystemScale;
                cam.smoothFactor = .55f;
                break;
            case 4:
                viewDistance = 500 * lCoordSystemScale;
                lookAtDistance = 30 * lCoordSystemScale;
                cam.smoothFactor = .6f;
                break;
            case 8:
                viewDistance = 800 * lCoordSystemScale;
                lookAtDistance = 60 * lCoordSystemScale;
                cam.smoothFactor = .75f;
                break;
            case 16:
                viewDistance = 1400 * lCoordSystemScale;
                lookAtDistance = 120 * lCoordSystemScale;
                cam.smoothFactor = 1.1f;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Déplacer le walker suivant la vitesse et la translatioon du track
    /// </summary>
    private void MoveWalker(bool force = false) {
        if(walker == null)
            return;
        Vector3 lDir = Vector3.zero;

        // Non-short-circuit OR of the two flags; a forced move takes this branch even when paused.
        if(!Paused|force)
        {
            // déplacement walker
            walker.position = mTrackUse.GetPosOnTrack(animationFrac, out lDir);
            Quaternion savedRot = walker.rotation;
            walker.LookAt(walker.position + lDir);
            // Turns the walker only 30% of the way toward the new heading on each call, which
            // smooths sharp corners.
            walker.rotation = Quaternion.Lerp(savedRot, walker.rotation, .3f);

            // déplacement walker cam
            float nextFrac = animationFrac + speedInMeterPerSecond * 240 * (1f/mTrackUse.TotalLength) * Time.smoothDeltaTime;
            walker_camera.position = mTrackUse.GetPosOnTrack(nextFrac, out lDir);

            // déplacement camera mménadj
            if(lSavePosition == Vector3.zero) {
                lSavePosition = walker.position;
            }

            Vector3 lPointToPosVector = walker_camera.position - walker.position;
            Vector3 lPosition = walker.position - lPointToPosVector.normalized * viewDistance;

            // A lift of tan 32° × viewDistance puts the camera about 32° above a walker on level
            // track. For viewDistance 300, the lift is about 187.
            float lOffset = Mathf.Tan(32 * Mathf.Deg2Rad) * viewDistance;
            lPosition.y += lOffset;

            cam.follow_LookPosition = walker.position + lPointToPosVector.normalized * lookAtDistance;
            cam.follow_Position = lPosition;

            animationFrac += speedInMeterPerSecond * (1f/mTrackUse.TotalLength) * Time.smoothDeltaTime;

            lSavePosition = walker_camera.position;
        }
        else 
        {
            walker.position = mTrackUse.GetPosOnTrack(animationFrac, out lDir);

            walker_camera.position = walker.position;
            cam.follow_LookPosition = walker.position;
        }

        // la simulation est finie (on utilise 2*frameduration pour détecter la fin de la simulation)
        if(animationFrac > 1f + speedInMeterPerSecond * (1f/mTrackUse.TotalLength) * Time.smoothDeltaTime * 2 && !force){
            if(simulationEnded != null){
                simulationEnded(this, null);
            }
            Stop();
        }
    }

    private void UpdateWalkerScale() {
        if (walker != null) {
            // At distance 75 from the camera the scale is 10; below 7.5 it stays 1.
            walker.localScale = Vector3.one * Mathf.Max(1, Vector3.Distance(walker.position, cam.transform.position) / 7.5f);
        }
    }

    public void UpdateLanguage()
    {
    }
}
