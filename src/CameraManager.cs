/*
 * Setup must run first: it adds the Camera that the other members use, sets altitude bounds from
 * the configuration and places the view over the kiosk. GoTo and SetCamMode share the mMove
 * coroutine, and Mode decides what runs. Move holds Mode at GoTo while animating, Pan works only
 * in Basic, and LateUpdate drives FollowTarget and RotateAround every frame. The follow_ fields
 * are written from outside and read by LateUpdate and AlignWithTrackBegining.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// La caméra de la carte 3D : placement, déplacements animés, suivi d'une cible et rotation autour du point visé
public class CameraManager : MonoBehaviour
{
    /// <summary>
    /// Seconds taken by an animated GoTo. A non-animated GoTo passes 0, so the Move loop never runs
    /// and the camera snaps at once, inside the GoTo call itself.
    /// </summary>
    const float cGoToDuration = 1f;
    /// <summary>
    /// Degrees per second turned in RotateAround mode.
    /// </summary>
    const float cRotateAroundSpeed = 5f;

    /// <summary>
    /// Set in Setup in world units. Together with maxAltitude it also clamps the distance picked by
    /// CenteringCoordsOn for a set of points.
    /// </summary>
    public float minAltitudeAboveTerrain;
    public float maxAltitude;
    public float smoothFactor = 1f;
    public Vector3 follow_Position;
    public Vector3 follow_LookPosition;
    /// <summary>
    /// Goes false in AlignWithTrackBegining and back to true only when the Move it starts reaches
    /// its end.
    /// </summary>
    public bool alignmentCompleted = true;

    public CamMode Mode { get; private set; } = CamMode.Basic;
    public Rect BaseRect { get; private set; } = new Rect(0, 0, 1, 1);

    public Rect RectView
    {
        get { return mCamera.rect; }
        set { mCamera.rect = value; }
    }

    Camera mCamera;
    IWorldManager mWorld;
    Transform mTarget;
    /// <summary>
    /// Multiplies smoothFactor in LateUpdate, so a speed of 2 closes the gap to the follow point
    /// twice as fast.
    /// </summary>
    int mFollowSpeed = 1;
    Coroutine mMove;
    Coroutine mRotAround;

    #region Setup
    public void Setup(IWorldManager pWorld)
    {
        mWorld = pWorld;
        mCamera = gameObject.AddComponent<Camera>();
        mCamera.nearClipPlane = Config.Camera.NearPlane;
        mCamera.farClipPlane = Config.Camera.FarPlane;
        gameObject.tag = "MainCamera";

        // Configured altitudes are multiplied by the world scale to become world units.
        minAltitudeAboveTerrain = Config.Camera.MinAltAboveTerrain * pWorld.Scale;
        maxAltitude = Config.Camera.MaxAltAboveTerrain * pWorld.Scale;

        // Vue de départ : la borne, au milieu des altitudes permises
        transform.eulerAngles = Config.Camera.InitialRotation;
        // The kiosk's GPS coordinates are turned into a world point and projected vertically onto
        // the terrain; [0] is the single point passed in.
        Vector3 lKiosk = pWorld.VerticalProjectPositionsOnTerrain(new[] { BaseApplication.GetInstance().CoordSystem.GPSToWorld(Config.Other.TabCoord) })[0];
        // The camera starts halfway between the allowed altitudes. For example, with bounds of 50
        // and 1000 it sits 525 units back along its forward from the kiosk.
        transform.position = CenteringCoordsOn(lKiosk, (minAltitudeAboveTerrain + maxAltitude) / 2);
    }

    public void Activate()
    {
        gameObject.SetActive(true);
        mCamera.enabled = true;
    }

    public Camera GetCamera()
    {
        return mCamera;
    }

    public Ray ScreenPointToRay(Vector2 pPosition)
    {
        return mCamera.ScreenPointToRay(pPosition);
    }

    public void SetRectView(Rect pWithMap, Rect pWithoutMap)
    {
        BaseRect = pWithMap;
        RectView = pWithMap;
    }

    public Vector3 GetPos()
    {
        return transform.position;
    }

    public Quaternion GetRot()
    {
        return transform.rotation;
    }
    #endregion

    #region Centering
    // Position d'où la caméra, avec son orientation actuelle, voit pTarget à la distance pDistance
    public Vector3 CenteringCoordsOn(Vector3 pTarget, float pDistance)
    {
        // This steps back along the view direction. With forward (0,-1,0) and a distance of 100,
        // the result is 100 units straight above pTarget.
        return pTarget - transform.forward * pDistance;
    }

    // Position d'où la caméra voit tous les points
    public Vector3 CenteringCoordsOn(Vector3[] pPoints)
    {
        // The box starts at the first point with zero size, so an empty array throws here.
        Bounds lBounds = new Bounds(pPoints[0], Vector3.zero);
        foreach (Vector3 p in pPoints)
        {
            lBounds.Encapsulate(p);
        }
        // The half field of view in radians is reduced by the aspect ratio only when the screen is
        // taller than wide. Example: 60° at aspect 1.5 gives 30°, and an extent of 100 needs 100 /
        // tan 30° ≈ 173 before clamping.
        float lHalfFov = mCamera.fieldOfView * 0.5f * Mathf.Deg2Rad * Mathf.Min(1, mCamera.aspect);
        float lDistance = lBounds.extents.magnitude / Mathf.Tan(lHalfFov);
        return CenteringCoordsOn(lBounds.center, Mathf.Clamp(lDistance, minAltitudeAboveTerrain, maxAltitude));
    }

    public Vector3 CenteringCoordsOn(List<Vector3> pPoints)
    {
        return CenteringCoordsOn(pPoints.ToArray());
    }
    #endregion

    #region Moves
    // pResetRotation : reprend l'orientation initiale en gardant le même point visé
    public void GoTo(Vector3 pPosition, bool pAnimate = true, CamMode pMode = CamMode.Basic, bool pResetRotation = false)
    {
        GoTo(pPosition, transform.rotation, pAnimate, pMode, pResetRotation);
    }

    public void GoTo(Vector3 pPosition, Quaternion pRotation, bool pAnimate, CamMode pMode, bool pResetRotation)
    {
        // The aim point is taken along the current forward from the target position. The camera is
        // then put back at the same distance from that point, along the initial rotation. If the
        // ray misses the terrain, only the rotation changes.
        if (pResetRotation)
        {
            pRotation = Quaternion.Euler(Config.Camera.InitialRotation);
            if (mWorld.RaycastOnTerrain(new Ray(pPosition, transform.forward), out Vector3 lAim))
            {
                pPosition = lAim - pRotation * Vector3.forward * Vector3.Distance(lAim, pPosition);
            }
        }
        // Stopping the previous move keeps two Move coroutines from fighting. The new one starts
        // from wherever the camera stands now.
        if (mMove != null)
        {
            StopCoroutine(mMove);
        }
        mMove = StartCoroutine(Move(pPosition, pRotation, pAnimate ? cGoToDuration : 0, pMode));
    }

    IEnumerator Move(Vector3 pPosition, Quaternion pRotation, float pDuration, CamMode pMode)
    {
        Mode = CamMode.GoTo;
        Vector3 lStartPos = transform.position;
        Quaternion lStartRot = transform.rotation;
        for (float t = 0; t < pDuration; t += Time.deltaTime)
        {
            // Hermite easing starts and ends slowly. The final assignments after the loop land
            // exactly on the target, whatever the frame timing.
            float k = Mathfx.Hermite(0, 1, t / pDuration);
            transform.position = Vector3.Lerp(lStartPos, pPosition, k);
            transform.rotation = Quaternion.Slerp(lStartRot, pRotation, k);
            yield return null;
        }
        transform.position = pPosition;
        transform.rotation = pRotation;
        Mode = pMode;
        alignmentCompleted = true;
        mMove = null;
    }

    /// <summary>
    /// Cancelling a running Move matters here, otherwise its end would overwrite the mode set now.
    /// </summary>
    public void SetCamMode(CamMode pMode, Transform pTarget)
    {
        if (mMove != null)
        {
            StopCoroutine(mMove);
            mMove = null;
        }
        Mode = pMode;
        mTarget = pTarget;
    }

    public void SetFollowSpeed(int pSpeed)
    {
        mFollowSpeed = pSpeed;
    }

    // Se place derrière la cible, vers la position de suivi, en regardant le point de suivi
    public void AlignWithTrackBegining(Transform pTarget, bool pAnimate)
    {
        mTarget = pTarget;
        alignmentCompleted = false;
        // follow_Position and follow_LookPosition must already be set. The camera ends in Basic
        // mode.
        GoTo(follow_Position, Quaternion.LookRotation(follow_LookPosition - follow_Position), pAnimate, CamMode.Basic, false);
    }

    // Glisse la carte : le point du sol sous pFrom passe sous pTo, tant que le point visé reste dans les limites
    public void Pan(Vector2 pFrom, Vector2 pTo)
    {
        // Pan only happens in Basic mode, and both screen points must hit the terrain. The y part
        // is zeroed so altitude never changes. With the ground at x 10 under pFrom and x 12 under
        // pTo, the camera moves −2 in x.
        if (Mode == CamMode.Basic && mWorld.RaycastOnTerrain(ScreenPointToRay(pFrom), out Vector3 lFrom) && mWorld.RaycastOnTerrain(ScreenPointToRay(pTo), out Vector3 lTo))
        {
            Vector3 lMove = new Vector3(lFrom.x - lTo.x, 0, lFrom.z - lTo.z);
            // The move is refused as a whole if the aim point after it falls outside the
            // Config.Camera.Limits shape, or if the aim ray misses the terrain.
            if (mWorld.RaycastOnTerrain(new Ray(transform.position + lMove, transform.forward), out Vector3 lAim) && Geometry.InsideShape(lAim, Config.Camera.Limits))
            {
                transform.position += lMove;
            }
        }
    }
    #endregion

    #region Rotation around
    // Tourne autour de l'axe vertical passant par le point visé
    public void RotateCamAround(float pAngle)
    {
        // The pivot is the target in any mode other than Basic when a target exists. Otherwise it
        // is the terrain under the view centre, and failing that the camera itself, which then
        // turns in place.
        Vector3 lPivot = transform.position;
        if (mTarget != null && Mode != CamMode.Basic)
        {
            lPivot = mTarget.position;
        }
        else if (mWorld.RaycastOnTerrain(new Ray(transform.position, transform.forward), out Vector3 lAim))
        {
            lPivot = lAim;
        }
        Quaternion lTurn = Quaternion.AngleAxis(pAngle, Vector3.up);
        // Turning both the offset and the orientation by the same rotation keeps the pivot at the
        // same spot on screen.
        transform.position = lPivot + lTurn * (transform.position - lPivot);
        transform.rotation = lTurn * transform.rotation;
    }

    public void AnimateRotAround(float pAngle, float pDuration)
    {
        AbortRotAroundAnimation();
        mRotAround = StartCoroutine(RotAround(pAngle, pDuration));
    }

    IEnumerator RotAround(float pAngle, float pDuration)
    {
        // Only the increment since the last frame is applied, so the total is exactly pAngle. For
        // example, eased values 10 then 35 give steps of 10 and 25, and the last call adds what
        // remains.
        float lDone = 0;
        for (float t = 0; t < pDuration; t += Time.deltaTime)
        {
            float lNow = Mathfx.Hermite(0, pAngle, t / pDuration);
            RotateCamAround(lNow - lDone);
            lDone = lNow;
            yield return null;
        }
        RotateCamAround(pAngle - lDone);
        mRotAround = null;
    }

    public void AbortRotAroundAnimation()
    {
        if (mRotAround != null)
        {
            StopCoroutine(mRotAround);
            mRotAround = null;
        }
    }
    #endregion

    /// <summary>
    /// LateUpdate runs after every Update, so follow points changed this frame are already in
    /// place.
    /// </summary>
    void LateUpdate()
    {
        if (Mode == CamMode.FollowTarget)
        {
            // k is the share of the remaining gap covered this frame. With deltaTime 0.02,
            // smoothFactor 1 and speed 5, k is 0.1; the clamp stops overshoot when k would exceed
            // 1.
            float k = Mathf.Clamp01(Time.deltaTime * smoothFactor * mFollowSpeed);
            transform.position = Vector3.Lerp(transform.position, follow_Position, k);
            // LookRotation of a zero vector is avoided when the camera already stands on the look
            // point.
            if (follow_LookPosition != transform.position)
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(follow_LookPosition - transform.position), k);
            }
        }
        else if (Mode == CamMode.RotateAround)
        {
            RotateCamAround(cRotateAroundSpeed * Time.deltaTime);
        }
    }
}
