/*
 * Positions the 2D/3D toggle panel and shows its accessibility image whenever the toggle is
 * locked.
 */
using UnityEngine;
using UnityEngine.UI;

public class Carto2DMenu : MonoBehaviour, ICarto2DMenu
{
    public bool mIsAccessible;
    public Image mAccessibleImage;
    public Image mBackGroundImage;
    public Toggle mToggle;

    public void Init(Carto2DModule module)
    {
        gameObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0.0f, -120.0f);
        mIsAccessible = true;
        // The block position comes from the Satisfaction module's BlocPosition config when that is
        // set, otherwise (-100, -270). It replaces the anchored position set above.
        Vector3 lBlocPos = new Vector3(-100, -270);
        if (!string.IsNullOrEmpty(Config.Modules.Satisfaction.BlocPosition))
        {
            lBlocPos = Utils.Str2Vec3(Config.Modules.Satisfaction.BlocPosition);
        }
        GetComponent<RectTransform>().anchoredPosition = lBlocPos;
    }

    public void FixedUpdate()
    {
        mAccessibleImage.gameObject.SetActive(!mToggle.interactable);
    }
}
