/*
 * Keeps an object at a roughly steady on-screen size. Each frame it turns the object along the
 * camera's forward direction, restarts from baseScale, and divides the scale down once a fixed
 * world offset spans more than 11 screen pixels. Start gathers the camera, an optional BoxCollider
 * and an optional minimum scale, all of which Update relies on.
 */
using UnityEngine;

//ce script permet de redimentionner un objet en fonction de la distance avec la caméra pour qu’il stagne sur une superficie a l’écran
public class ResizeObjectWithDistance : MonoBehaviour
{
    public Vector3 baseScale = new Vector3(1.0f, 1.0f, 1.0f);
    public Vector3 minScaleLimit = Vector3.zero;
    public float farSizeFactor = 0.4f;
    public bool useFakePerspective = true;

    public bool resizeCollider = false;
    Vector3 baseColliderSize;

    public bool lookAtCam = false;

    BoxCollider box = null;

    Camera cam = null;

    public void Activate()
    {
        gameObject.SetActive(true);
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public bool SetMode(int pMode)
    {
        return true;
    }

    public void Start()
    {
        cam = BaseApplication.GetInstance().CameraMgr.GetCamera();

        if (resizeCollider)
        {
            box = gameObject.GetComponent<BoxCollider>();
            if (box == null)
            {
                box = gameObject.transform.parent.GetComponent<BoxCollider>();
            }
            baseColliderSize = box.size;
        }

        for (int i = 0; i < transform.childCount; i++)
        {
            string objName = transform.GetChild(i).name;

            float minScale;
            if (objName.StartsWith("MinScale="))
            {
                if (float.TryParse(objName.Replace("MinScale=", ""), out minScale))
                {
                    // A child named like "MinScale=0.5" sets a floor of 0.5 on every axis; if
                    // several children match, the last one parsed wins.
                    minScaleLimit = Vector3.one * minScale;
                }
            }
        }
    }

    // Update is called once per frame
    public void Update()
    {
        Vector3 fwd = cam.transform.forward;
        Vector3 dist = cam.transform.right * 44;


        Vector3 pA = transform.position + fwd;

        if (lookAtCam)
        {
            transform.LookAt(new Vector3(pA.x, pA.y, pA.z));
        }
        else
        {
            transform.LookAt(new Vector3(pA.x, transform.position.y, pA.z));
        }
        transform.localScale = baseScale;


        Vector3 pScreenA = cam.WorldToScreenPoint(transform.position);
        // MagA is the screen-space length, in pixels, of a 44-unit offset along the camera's right
        // axis at this object's position, so it grows as the camera comes closer.
        float MagA = (cam.WorldToScreenPoint(transform.position + dist) - pScreenA).magnitude;
        float MagMax = 11;
        if (MagA > MagMax)
        {
            // Example: MagA = 33 gives a factor of 3, so the object shrinks to a third of
            // baseScale and the offset again spans about 11 pixels.
            float mFactor = Mathf.Max(MagA / MagMax, 1);
            transform.localScale /= mFactor;

            if (useFakePerspective)
            {
                Vector2 A = new Vector2(cam.transform.position.x, cam.transform.position.z);
                Vector2 B = new Vector2(transform.position.x, transform.position.z);

                float dis = (A - B).magnitude;
                // A horizontal distance of 300 gives (600 - 300) / 600 = 0.5 and a multiplier of
                // 0.65; at 600 or more the multiplier bottoms out at 0.1, and at 0 it reaches 1.2.
                transform.localScale *= (1 * Mathf.Lerp(0.1f, 1.2f, Mathf.Clamp01((600 - dis) / 600)));
            }

            transform.localScale = Vector3.Max(transform.localScale, minScaleLimit);
        }

        if (box != null)
        {
            box.size = Vector3.Scale(baseColliderSize, transform.localScale);
        }
    }
}
