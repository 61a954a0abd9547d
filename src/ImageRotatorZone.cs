/*
 * Lets a pointer dragging across a strip turn the camera, and scrolls the strip's RawImage texture
 * to follow the camera yaw. Only the pointer that starts a drag is tracked until it ends. Update
 * finds the camera, RectTransform and RawImage on its first frame, then sets the texture offset on
 * every frame after that.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ImageRotatorZone : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// -1 before any drag, the dragging pointer's id during one, and int.MinValue afterwards.
    /// </summary>
    public int currentPointerId = -1;

    public float textureDelta = 0.25f;

    bool rotate = false;

    RectTransform rectTr;
    RawImage rawImg;
    Camera cam;

    public float tilingX;
    public float offsetX;

    public void OnBeginDrag(PointerEventData eventData)
    {
        // A second pointer that starts while another is dragging is ignored.
        if (this.rotate)
        {
            return;
        }
        this.rotate = true;
        currentPointerId = eventData.pointerId;
    }
    public void OnDrag(PointerEventData eventData)
    {
        if (this.rotate && eventData.pointerId == currentPointerId)
        {
            var angle = cam.fieldOfView * Mathf.Deg2Rad;
            var verticalFov = 2f * Mathf.Atan(Mathf.Tan(angle / 2) * cam.aspect);
            var fov = Mathf.Rad2Deg * verticalFov;     // 2*arctan(np.tan(np.radians(FOV) / 2) * aspect)

            // Horizontal movement as a fraction of the strip width, scaled by the horizontal field
            // of view. For example, 40 pixels on a 400-pixel strip with a 91.5-degree view turns
            // the camera by -9.15 degrees. The touch position is also passed to the touch manager
            // as one to ignore.
            var deltaAngle = (eventData.delta.x / rectTr.rect.size.x );
            var angleCam = fov * deltaAngle;


            BaseApplication.GetInstance().CameraMgr.RotateCamAround(-angleCam);
            BaseApplication.GetInstance().TouchMng.AddIgnoredPosition(eventData.position);

        }
    }
    public void OnEndDrag(PointerEventData eventData)
    {
		if (eventData.pointerId == currentPointerId)
		{
            currentPointerId = int.MinValue;
            rotate = false;
        }
    }

    private void Update()
    {
        if (rawImg != null)
        {
            var camera = BaseApplication.GetInstance().CameraMgr.GetCamera();
            var angle = camera.fieldOfView * Mathf.Deg2Rad;
            var verticalFov = 2f * Mathf.Atan(Mathf.Tan(angle / 2) * camera.aspect);


            var y = camera.transform.eulerAngles.y;
            // Adding 360000 before the modulo keeps negative angles positive; a yaw of 90 moves
            // the slice start 0.25 of the texture away from textureDelta.
            y = (y + 360000) % 360;
            var x = y / 360f;
            var r = rawImg.uvRect;
            r.x = textureDelta + x;
            rawImg.uvRect = r;
        }
        else
        {
            cam = BaseApplication.GetInstance().CameraMgr.GetCamera();

            rectTr = GetComponent<RectTransform>();
            // GetComponentInChildren also searches this object, so a RawImage on the same object
            // is found.
            rawImg = GetComponentInChildren<RawImage>();
        }
    }
}
