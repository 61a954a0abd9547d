/*
 * Animates a walker object along a selected track and keeps the camera, elevation profile and
 * slider in step with its progress. SetTrack loads the points into TrackUtils and shows the
 * profile; the first Play starts the FirstPlay coroutine, which builds the walker, aligns the
 * camera and then switches to following. Each frame UpdateModule reads the slider: a negative
 * value lets MoveWalker advance progress over time, while a value in 0..1 makes the slider set
 * progress directly. Progress is kept as animationFrac, a fraction of the track length, from which
 * distance and altitude are derived. Setup must run before any track is set, because it creates
 * the profile panel, camera reference and camera target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class SimulationModule : MonoBehaviour, IModule {
    /// <summary>
    /// Set true when FirstPlay finishes aligning; cleared by Stop. Play checks it to tell a resume
    /// from a first run.
    /// </summary>
    public bool isPlaying;
    public Transform walker;
    /// <summary>
    /// Transform placed ahead of the walker on the track; the camera follows it.
    /// </summary>
    private Transform walker_camera;
    private ICoordinatesSystem coordSystem;
    /// <summary>
    /// Overwritten in Setup to 80 times the coordinate scale, so this inline value applies only
    /// before Setup.
    /// </summary>
    public float baseSpeed = 140f;
    private float speedFactor = 1;
    private Text txt_speed;
    private CameraManager cam;

    TrackUtils mTrackUse;
    public SliderScript sliderScript;
    public ProfilElevationBase mProfil;
    /// <summary>
    /// Progress along the track, 0 at the start and 1 at the end; MoveWalker can push it a little
    /// past 1 before Stop fires.
    /// </summary>
    private float animationFrac;
    /// <summary>
    /// With Setup's scaling, this is 80 track metres per second times the x1..x16 factor, in scene
    /// units.
    /// </summary>
    private float speedInMeterPerSecond { get { return baseSpeed * speedFactor; } }

    /// <summary>
    /// While true, MoveWalker holds the walker in place unless forced.
    /// </summary>
    bool paused = true;
    private bool firstPlay = true;
    /// <summary>
    /// True while FirstPlay waits for alignment; UpdateModule skips all work meanwhile.
    /// </summary>
    private bool cameraMoving = false;
    private DataNode mCurrentData = null;
    /// <summary>
    /// Camera pose saved before following starts; Stop returns the camera to it.
    /// </summary>
    Vector3 savePos;
    Quaternion saveRot;
    Vector3 lSavePosition;
    /// <summary>
    /// Camera distance behind the walker and look-ahead distance, both set per speed factor in
    /// SetSpeedFactor.
    /// </summary>
    float viewDistance;
    float lookAtDistance;

    /// <summary>
    /// Tears down the simulation only when pNode is the current track. Stop(true) forces the reset
    /// even when not playing. Deactivate calls back into this method, but mCurrentData is already
    /// null by then, so the call ends there.
    /// </summary>
    public void UnsetTrack(DataNode pNode)
    {
        if (mCurrentData == pNode && mCurrentData != null)
        {
            if (mCurrentData.MapObject != null)
            {
                Stop(true);
                mCurrentData.MapObject.SetMode(MapObject.Mode.Hidden);
                mCurrentData = null;
                Deactivate();
                DynamicCompassModule lCompass;
                if (BaseApplication.GetModule<DynamicCompassModule>(out lCompass))
                {
                    // Moves the compass strip back to y=0, undoing the -75 offset that SetTrack
                    // applies.
                    lCompass.SetGeometry(new Rect(500,0,1920-500,75));
                }
            }
        }
    }

    public void SetTrack(DataNode data)
    {
        // Only Track objects flagged Simulable are accepted; anything else returns without
        // touching state.
        if (!(data.MapObject is Track) || !(data.MapObject as Track).Simulable)
            return;
        DynamicCompassModule lCompass;
        if (BaseApplication.GetModule<DynamicCompassModule>(out lCompass))
        {
            lCompass.SetGeometry(new Rect(500, -75, 1920 - 500, 75));
        }
        mCurrentData = data;
        // Reset so the next Play goes through FirstPlay from the track start.
        firstPlay = true;
        paused = true;
        animationFrac = 0;
        mTrackUse = new TrackUtils((data.MapObject as Track).Points);
        mProfil.SetProfile(mTrackUse.track);
        mProfil.Show();
        mCurrentData.MapObject.SetMode(MapObject.Mode.Selected);
        Activate();
        // Back to x1, which also refreshes the label, the camera follow speed and the view
        // distances.
        SetSpeedFactor(1);
        UpdateLanguage();
    }

    public void Activate()
    {
        gameObject.SetActive(true);
        paused = true;
    }
    public void Deactivate()
    {
        // Does nothing here unless a track is still current.
        UnsetTrack(mCurrentData);
        mProfil.Hide();
        gameObject.SetActive(false);
    }

    public float GetCoveredDistanceInKilometers()
    {
        return GetCoveredDistanceInMeters() * 0.001f;
    }
    public float GetCoveredDistanceInMeters()
    {
        // Fraction times track length in scene units, divided by scale to give metres; e.g. 0.25
        // of a 4000-unit track at scale 2 gives 500 m.
        return animationFrac * mTrackUse.TotalLength / coordSystem.Scale;
    }

    public float GetTargetAltitudeInMeters()
    {
        // Altitude is read from the profile at the segment index that holds the current fraction.
        return mProfil.GetAltitude(mTrackUse.GetSeg(animationFrac));
    }

    public void SetProgression(float progression)
    {
        // Clamped to 0..1; e.g. 1.3 becomes 1 and -0.2 becomes 0.
        progression = Mathf.Min(Mathf.Max(progression, 0), 1);
        animationFrac = progression;
    }
    //Play button
    public void Play()
    {
        // Ignored while the camera is still aligning.
        if (!cam.alignmentCompleted) return;
        mCurrentData.MapObject.SetMode(MapObject.Mode.Running);
        // Resume after a pause: isPlaying is already true, so only the paused flag, slider,
        // buttons and camera mode change.
        if (isPlaying)
        {
            paused = false;
            sliderScript.showSlider();
            mProfil.simuButtons.simuPlaying();
            cam.SetCamMode(CamMode.FollowTarget, walker_camera);
            isPlaying = true;
        }
        // First run after SetTrack or Stop: there is no walker yet, and the coroutine builds it.
        if (firstPlay)
        {
            StartCoroutine(FirstPlay());
        }
    }

    /// <summary>
    /// Places the walker at the start and waits for the camera to finish aligning before unpausing.
    /// Passing force to MoveWalker positions the walker and camera target while paused is still
    /// true, and it skips the end-of-track check.
    /// </summary>
    IEnumerator FirstPlay()
    {
        cameraMoving = true;
        CreateWalker();
        // Reapplies the current factor so that viewDistance and lookAtDistance are set before
        // MoveWalker uses them.
        SetSpeedFactor(speedFactor);
        MoveWalker(true);
        cam.AlignWithTrackBegining(walker_camera, false);
        savePos = cam.GetPos();
        saveRot = cam.GetRot();
        firstPlay = false;
        StatisticModule lStatModule;
        if (BaseApplication.GetModule<StatisticModule>(out lStatModule))
            lStatModule.RegisterSimulation(mCurrentData.Url);
        // Waits one frame before polling alignmentCompleted.
        yield return null;
        while (!cam.alignmentCompleted)
        {
            yield return null;
        }
        paused = false;
        sliderScript.showSlider();
        mProfil.simuButtons.simuPlaying();
        cam.SetCamMode(CamMode.FollowTarget, walker_camera);
        isPlaying = true;
        cameraMoving = false;
    }
    //Stop button
    public void Stop(bool isFromNavigate = false)
    {
        // Does nothing unless a walker exists, the simulation is playing and the camera is
        // aligned. A stop with isFromNavigate goes ahead anyway and first captures the current
        // camera pose, so the GoTo below keeps the camera where it is.
        if (walker == null || !isPlaying || !cam.alignmentCompleted)
        {
            if (!isFromNavigate)
            {
                return;
            }
            savePos = cam.GetPos();
            saveRot = cam.GetRot();
        }
        isPlaying = false;
        mCurrentData.MapObject.SetMode(MapObject.Mode.Selected);
        animationFrac = 0;
        // The walker is null if FirstPlay never ran, so only the camera target can be moved in
        // that case.
        if (walker != null) walker.position = mTrackUse.track[0];
        walker_camera.position = mTrackUse.track[0];
        paused = true;
        mProfil.simuButtons.simuStopped();
        mProfil.sliderScript.hideSlider();
        cam.GoTo(savePos, saveRot, false, CamMode.Basic, false);
        cam.RectView = cam.BaseRect;
        // The walker is destroyed below, so the next Play rebuilds it through FirstPlay.
        firstPlay = true;
        if (walker != null && walker.gameObject != null)
            Destroy(walker.gameObject);
    }
    //Pause button
    public void Pause()
    {
        // Ignored during alignment; the camera switches to orbiting with no target passed.
        if (!cam.alignmentCompleted) return;
        paused = true;
        mProfil.simuButtons.simuPaused();
        cam.SetCamMode(CamMode.RotateAround, null);
    }
    // Update is called once per frame
    void Update()
    {
        UpdateModule();
    }

    /// <summary>
    /// Builds the profile panel, with elevation at 260 px high or without it at 160 px high
    /// depending on the NoElevation config flag, and anchors it 500 px from the left of the main
    /// canvas. Then it wires the camera, the coordinate system, the camera target and the speed
    /// button.
    /// </summary>
    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        if (Config.GetModuleActivation("NoElevation", false)==false)
        {
            mProfil = Utils.CreateObjectWithComponent<ProfilElevationScript>("ProfilElevation");
            //Attach to main Canvas
            mProfil.gameObject.transform.SetParent(BaseApplication.GetInstance().MainCanvas.transform);
            mProfil.gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(500, 0);
            mProfil.gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
            mProfil.gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,260f);
            mProfil.gameObject.GetComponent<RectTransform>().localScale = Vector3.one;
        } else
        {
            mProfil = Utils.CreateObjectWithComponent<ProfilElevationScript_noElevation>("ProfilElevation_noElevation");
            //Attach to main Canvas
            mProfil.gameObject.transform.SetParent(BaseApplication.GetInstance().MainCanvas.transform);
            mProfil.gameObject.GetComponent<RectTransform>().offsetMin = new Vector2(500, 0);
            mProfil.gameObject.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
            mProfil.gameObject.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 160f);
            mProfil.gameObject.GetComponent<RectTransform>().localScale = Vector3.one;
        }
        cam = BaseApplication.GetInstance().CameraMgr;
        mProfil.Setup();
        sliderScript = mProfil.sliderScript;
        coordSystem = BaseApplication.GetInstance().CoordSystem;
        GameObject lCamWalker = new GameObject("walker");
        walker_camera = lCamWalker.transform;
        // 80 track metres per second in scene units; e.g. scale 0.5 gives 40 units per second.
        baseSpeed = 80 * coordSystem.Scale;
        // This is 0 whatever the scale.
        animationFrac = 0 * coordSystem.Scale;
        txt_speed = mProfil.SpeedButton.GetComponentInChildren<Text>();
        mProfil.SpeedButton.onClick.AddListener(() => { SpeedButtonClick(); });
        yield return null;
    }

    /// <summary>
    /// Uses the track style's custom 3D object for the simulation if there is one, otherwise
    /// instantiates the Arrow3D prefab from Resources. The walker is parented to this module at
    /// unit scale; UpdateWalkerScale resizes it later.
    /// </summary>
    void CreateWalker()
    {
        //Prepare Walker Object.
        string lPrefabName = "Arrow3D";
        GameObject custom3DRep = mCurrentData.Behaviour.MainStyle?.Get3DObject(TrackStyle.simulationObject);
        if (custom3DRep == null)
        {
            walker = Instantiate<GameObject>(Resources.Load<GameObject>(lPrefabName)).transform;
        } else
        {
            walker = custom3DRep.transform;
        }
        walker.localScale = Vector3.one;
        walker.SetParent(transform);
        walker.SetAsFirstSibling();
    }

    public void SpeedButtonClick()
    {
        if (txt_speed == null)
        {
            Debug.LogError("txtSpeed n'est pas initialisé!");
        }
        // Doubles the factor through 1, 2, 4, 8 and 16, then back to 1, because SetSpeedFactor
        // wraps anything above 16.
        SetSpeedFactor(speedFactor * 2);
    }

    /// <summary>
    /// Returns true for any value; values other than Enable and Disable change nothing.
    /// </summary>
    public bool SetMode(int pMode)
    {
        switch (pMode)
        {
            case (int)ModuleMode.Enable: Activate(); break;
            case (int)ModuleMode.Disable: Deactivate(); break;
        }
        return true;
    }
    
    public void UpdateModule()
    {
        if (mCurrentData == null || cameraMoving)
        {
            return;
        }
        // The profile panel is shown only while the menu shows this track's URL.
        mProfil.gameObject.SetActive(BaseApplication.GetInstance().MenuMgr.CurrentUrl == mCurrentData.Url);
        // -1 when the slider is not touched, otherwise the slider value in 0..1.
        float touchValue = sliderScript.getTouchValue();
        if (isPlaying && cam.alignmentCompleted && walker != null)
        {
            // While dragging, the slider position becomes the progress directly.
            if (touchValue >= 0)
            {
                animationFrac = touchValue;
                cam.SetCamMode(CamMode.FollowTarget, walker_camera);
            }
            else if (paused && !firstPlay && cam.alignmentCompleted)
            {
                cam.SetCamMode(CamMode.RotateAround, walker_camera);
            }
        }
        // With no touch, MoveWalker advances progress over time; while dragging,
        // MoveWalker_Selection places the walker without advancing it.
        if (walker != null)
        {
            if (touchValue < 0)
                MoveWalker();
            else
                MoveWalker_Selection();
        }


        sliderScript.setAltitude((int)GetTargetAltitudeInMeters());
        sliderScript.setDistance(GetCoveredDistanceInKilometers());
        // Writing progress back keeps the slider in step with the walker when it is not being
        // dragged.
        sliderScript.setValue(animationFrac);
        UpdateWalkerScale();
    }

    /// <summary>
    /// Sets the speed multiplier and wraps values above 16 back to 1. Powers of two from 1 to 16
    /// get preset camera distances and smoothing; e.g. x4 at scale 2 gives viewDistance 1000 and
    /// lookAtDistance 60. Other values keep the previous viewDistance and set lookAtDistance to 10
    /// times the scale.
    /// </summary>
    void SetSpeedFactor(float speed)
    {
        speedFactor = speed;
        if (speedFactor > 16)
            speedFactor = 1;
        txt_speed.text = "x " + speedFactor;
        cam.SetFollowSpeed((int)speedFactor);
        float lScale = BaseApplication.GetInstance().CoordSystem.Scale;
        lookAtDistance = 10f * lScale;
        switch ((int)speedFactor)
        {
            case 1: viewDistance = 300f * lScale; lookAtDistance = 15f * lScale; cam.smoothFactor = 0.5f; break;
            case 2: viewDistance = 400f * lScale; lookAtDistance = 20f * lScale; cam.smoothFactor = 0.55f; break;
            case 4: viewDistance = 500f * lScale; lookAtDistance = 30f * lScale; cam.smoothFactor = 0.6f; break;
            case 8: viewDistance = 800f * lScale; lookAtDistance = 60f * lScale; cam.smoothFactor = 0.75f; break;
            case 16: viewDistance = 1400f * lScale; lookAtDistance = 120f * lScale; cam.smoothFactor = 1.1f; break;
        }
    }

    void SetWalkerSpeed()
    {
        // Sets a child Animator's playback speed to the whole-number factor.
        if (walker.GetComponentInChildren<Animator>() != null)
            walker.GetComponentInChildren<Animator>().speed = (int)speedFactor;
    }

    /// <summary>
    /// Advances the walker and places the follow camera. The camera target sits 240 frames' worth
    /// of travel ahead. The camera sits viewDistance behind the walker along that direction, raised
    /// by tan(32°) times viewDistance, so it looks down at about 32°. The rotation eases 30% toward
    /// the travel direction on each call.
    /// </summary>
    void MoveWalker(bool force = false)
    {
        if (walker == null)
        {
            return;
        }
        Vector3 nAhead = Vector3.zero;
        if (!paused || force)
        {
            walker.position = mTrackUse.GetPosOnTrack(animationFrac, out nAhead);
            Quaternion lToRotation = walker.rotation;
            walker.LookAt(walker.position + nAhead);
            walker.rotation = Quaternion.Lerp(lToRotation, walker.rotation, 0.3f);
            float prochaineAnimTime = (animationFrac + speedInMeterPerSecond * 240f * (1f / mTrackUse.TotalLength) * Time.smoothDeltaTime);
            walker_camera.position = mTrackUse.GetPosOnTrack(prochaineAnimTime, out nAhead);
            if (lSavePosition == Vector3.zero) lSavePosition = walker.position;
            Vector3 vecCamToTrack = walker_camera.position - walker.position;
            Vector3 pos_camera = walker.position - vecCamToTrack.normalized * viewDistance;
            float alt_delta_max = (Mathf.Tan(32f * Mathf.Deg2Rad) * viewDistance);
            pos_camera.y += alt_delta_max;
            cam.follow_LookPosition = walker.position + vecCamToTrack.normalized * lookAtDistance;
            cam.follow_Position = pos_camera;
            // Step is speed times frame time over track length; e.g. 80 units/s on an 8000-unit
            // track with a 0.02 s frame adds 0.0002.
            animationFrac += speedInMeterPerSecond * (1 / mTrackUse.TotalLength) * Time.smoothDeltaTime;
            lSavePosition = walker_camera.position;
        }
        else
        {
            // Paused: the walker stays at the current progress and the camera target collapses
            // onto it.
            walker.position = mTrackUse.GetPosOnTrack(animationFrac, out nAhead);
            walker_camera.position = walker.position;
            cam.follow_LookPosition = walker.position;
        }
        // Stops once progress passes 1 by more than two frames of travel; the forced call from
        // FirstPlay never stops.
        if (animationFrac > 1 + speedInMeterPerSecond * (1 / mTrackUse.TotalLength) * Time.smoothDeltaTime * 2 && !force)
        {
            Stop();
        }
    }
    /// <summary>
    /// Runs while the slider is dragged: it places the walker at the slider's progress without
    /// advancing it. The camera stays at savePos with smoothing 1, and the walker turns 10% toward
    /// the travel direction per call.
    /// </summary>
    void MoveWalker_Selection()
    {
        Vector3 nAhead = Vector3.zero;
        if (!paused)
        {
            walker.position = mTrackUse.GetPosOnTrack(animationFrac, out nAhead);
            Quaternion lToRotation = walker.rotation;
            walker.LookAt(walker.position + nAhead);
            walker.rotation = Quaternion.Lerp(lToRotation, walker.rotation, 0.1f);
            float prochaineAnimTime = (animationFrac + speedInMeterPerSecond * 240f * (1f / mTrackUse.TotalLength) * Time.smoothDeltaTime);
            walker_camera.position = mTrackUse.GetPosOnTrack(prochaineAnimTime, out nAhead);
            if (lSavePosition == Vector3.zero) lSavePosition = walker.position;
            Vector3 vecCamToTrack = walker_camera.position - walker.position;
            Vector3 pos_camera = walker.position - vecCamToTrack.normalized * viewDistance;
            float alt_delta_max = (Mathf.Tan(32f * Mathf.Deg2Rad) * viewDistance);
            pos_camera.y += alt_delta_max;
            cam.follow_LookPosition = walker.position + vecCamToTrack.normalized * lookAtDistance;
            cam.follow_Position = savePos;
            lSavePosition = walker_camera.position;
            cam.smoothFactor = 1f;
        }
        else if (isPlaying)
        {
            walker.position = mTrackUse.GetPosOnTrack(animationFrac, out nAhead);
            walker_camera.position = walker.position;
            cam.follow_LookPosition = walker.position;
        }
        if (animationFrac > 1 + speedInMeterPerSecond * (1 / mTrackUse.TotalLength) * Time.smoothDeltaTime * 2)
        {
            Stop();
        }
    }

    private void UpdateWalkerScale()
    {
        if (walker != null)
        {
            // Scale grows with camera distance past 7.5 units and never drops below 1; e.g. 30
            // units away gives scale 4.
            walker.localScale = Vector3.one * Mathf.Max(1,Vector3.Distance(walker.position, cam.transform.position) / (7.5f));
        }
    }

    public void UpdateLanguage()
    {
        mProfil.UpdateLanguage();
    }
}
