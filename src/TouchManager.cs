using System.Collections.Generic;
using UnityEngine;

// Le toucher sur la carte (la souris, que Unity simule aussi pour les doigts) : un appui bref est un clic
// transmis au gestionnaire de menus, un glissé déplace la caméra ; un appui sur l'interface n'agit pas sur la carte
public class TouchManager : MonoBehaviour
{
    const float cTapMaxMove = 10f;

    CameraManager mCamera;
    List<Vector2> mIgnoredPositions = new List<Vector2>();
    bool mPressed;
    bool mDragging;
    Vector2 mDown;
    Vector2 mLast;

    public void Setup(CameraManager pCamera)
    {
        mCamera = pCamera;
    }

    public void Activate()
    {
        enabled = true;
    }

    // Position d'un glissé déjà pris par l'interface : le toucher en cours n'agit plus sur la carte
    public void AddIgnoredPosition(Vector2 pPosition)
    {
        mIgnoredPositions.Add(pPosition);
    }

    void Update()
    {
        Vector2 lPosition = Input.mousePosition;
        if (mIgnoredPositions.Exists(p => (p - lPosition).magnitude < cTapMaxMove))
        {
            mPressed = false;
        }
        mIgnoredPositions.Clear();

        if (Input.GetMouseButtonDown(0))
        {
            mPressed = !Utils.IsPointerOverUIObject(false);
            mDragging = false;
            mDown = mLast = lPosition;
        }
        else if (mPressed && Input.GetMouseButton(0))
        {
            mDragging |= (lPosition - mDown).magnitude > cTapMaxMove;
            if (mDragging)
            {
                mCamera.Pan(mLast, lPosition);
            }
            mLast = lPosition;
        }
        else if (mPressed && Input.GetMouseButtonUp(0))
        {
            mPressed = false;
            if (!mDragging)
            {
                BaseApplication.GetInstance().MenuMgr.OnTouchClick(lPosition);
            }
        }
    }
}
