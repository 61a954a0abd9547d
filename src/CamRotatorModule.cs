/*
 * Builds a strip anchored at the bottom of the main canvas that shows a horizontally repeating
 * texture as a compass band. The visible slice is the camera's horizontal field of view as a
 * fraction of a full 360-degree turn. CamRotatorModuleStyle supplies the style keys that Setup
 * reads. Setup creates the UI objects and attaches an ImageRotatorZone, which scrolls the slice
 * with the camera yaw and turns the camera when the strip is dragged. Every frame UpdateModule
 * shows the strip only in basic camera mode while the simulation profile object is inactive. Setup
 * must run before Update or PointerIdUse, because both use objects it creates.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Policy;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// Style keys read by CamRotatorModule.Setup; each is built with Template.All and names
/// CamRotatorModule as its reference class.
/// </summary>
public class CamRotatorModuleStyle : InfosEnum
{
    public static CamRotatorModuleStyle Background = new CamRotatorModuleStyle("CamRotatorModule_BackgroundImage", InfosEnum.InfosType.Image, "Image de fond");
    public static CamRotatorModuleStyle FrontImage = new CamRotatorModuleStyle("CamRotatorModule_FrontImage", InfosEnum.InfosType.Image, "Image front");
    public static CamRotatorModuleStyle CenterImage = new CamRotatorModuleStyle("CamRotatorModule_CenterImage", InfosEnum.InfosType.Image, "Image Center");
    public static CamRotatorModuleStyle Position = new CamRotatorModuleStyle("CamRotatorModule_Position", InfosEnum.InfosType.Vector2, "Position de la boussole");
    public static CamRotatorModuleStyle Size = new CamRotatorModuleStyle("CamRotatorModule_Size", InfosEnum.InfosType.Vector2, "Taille de la boussole");

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "CamRotatorModule";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Module;
    }

    public CamRotatorModuleStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.All, null)
    {
    }

}

public class CamRotatorModule : MonoBehaviour, IModule
{
    RawImage mImg;

    GameObject RotatorUI;

    ImageRotatorZone imgRotator;

    public void Activate()
    {
    }

    public void Deactivate()
    {
    }

    public bool SetMode(int pMode)
    {
        return true;
    }

    /// <summary>
    /// Pointer id of the drag currently turning the camera: -1 before any drag, and int.MinValue
    /// after one ends; it reads the zone created in Setup.
    /// </summary>
    public int PointerIdUse { get { 
            return imgRotator.currentPointerId; } }

    private void Update()
	{
        UpdateModule();
	}

    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        RotatorUI = new GameObject("RotatorBg");
        // Layer 5 is Unity's built-in UI layer; SetAsLastSibling draws the strip above the canvas
        // children added before it.
        RotatorUI.layer = 5;
        RotatorUI.transform.SetParent(BaseApplication.GetInstance().MainCanvas.transform);
        RotatorUI.transform.SetAsLastSibling();

        var texture1D = pStyle.GetTexture2D(CamRotatorModuleStyle.FrontImage, FilterMode.Trilinear, TextureWrapMode.Repeat);
        // Unity's fieldOfView is vertical, and these lines turn it into the horizontal angle: with
        // 60 degrees and aspect 16/9, tan(30)·1.778 ≈ 1.026 and atan ≈ 45.7, so fov ≈ 91.5 and
        // ratio ≈ 0.254, the share of a full turn the camera sees.
        var angle = BaseApplication.GetInstance().CameraMgr.GetCamera().fieldOfView * Mathf.Deg2Rad;
        var verticalFov = 2f * Mathf.Atan(Mathf.Tan(angle / 2) * BaseApplication.GetInstance().CameraMgr.GetCamera().aspect);
        var fov = Mathf.Rad2Deg * verticalFov;     // 2*arctan(np.tan(np.radians(FOV) / 2) * aspect)
        var ratio = (fov / 360f);

		var size = pStyle.GetVec2(CamRotatorModuleStyle.Size).x;

		// Height keeps the visible slice at the texture's own aspect: a 2048×64 texture at size
		// 400 shows 0.254·2048 ≈ 520 texels across 400 pixels, so height = 400 / 0.254 · 64 / 2048
		// ≈ 49.
		var height = size / ratio * texture1D.height / texture1D.width;

        // Parent image
        GameObject center = new GameObject("center");
        center.transform.SetParent(RotatorUI.transform);

        //rotation center
        Image centerImg = center.AddComponent<Image>();
        centerImg.sprite = pStyle.GetSprite(CamRotatorModuleStyle.CenterImage);
		centerImg.rectTransform.anchorMin = Vector2.zero;
		centerImg.rectTransform.anchorMax = new Vector2(1.0f, 1.0f);
		centerImg.rectTransform.offsetMin = Vector2.zero;
		centerImg.rectTransform.offsetMax = Vector2.zero;
		centerImg.preserveAspect = true;
		// The center overlay ignores raycasts, so it never takes pointer events meant for the
		// dragging zone.
		var canvG = center.AddComponent<CanvasGroup>();
        canvG.blocksRaycasts = false;

        //Background panel
		Image panel = RotatorUI.AddComponent<Image>();
        panel.sprite = pStyle.GetSprite(CamRotatorModuleStyle.Background);

        var rectTransform = panel.rectTransform;
		rectTransform.localScale = Vector3.one;
		// Anchors and pivot sit at the bottom center, so the Position entry is an offset from the
		// bottom middle of the canvas.
		rectTransform.anchorMin = rectTransform.anchorMax = rectTransform.pivot = new Vector2(.5f, 0);
		rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size);
		rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
		rectTransform.anchoredPosition3D = pStyle.GetVec3(CamRotatorModuleStyle.Position);

        //motor
		var go = new GameObject("RotatorImage");
		go.transform.SetParent(rectTransform);

		imgRotator = go.AddComponent<ImageRotatorZone>();
		mImg = go.AddComponent<RawImage>();

		mImg.rectTransform.anchorMax = new Vector2(1.0f, 1.0f);
		mImg.rectTransform.anchorMin = new Vector2(0.0f, 0.0f);

		mImg.rectTransform.offsetMin = new Vector2(0.0f, 0.0f);
		mImg.rectTransform.offsetMax = new Vector2(0.0f, 0.0f);

		mImg.texture = texture1D;
		// The slice is ratio wide and centered on u = 0; negative u is valid because the texture
		// uses Repeat wrap. textureDelta stores this start so the zone can add the yaw fraction to
		// it each frame.
		mImg.uvRect = new Rect(-ratio / 2f, 0, ratio, 1);
        imgRotator.textureDelta = mImg.uvRect.x;
   

		yield return null;
	}

    private void OnClick()
    {
        BaseApplication.GetInstance().CameraMgr.AnimateRotAround(90, 0.5f);
    }

    public void UpdateModule()
    {
        var isTravel = false;
        // If there is no SimulationModule, the strip counts as not travelling.
        if (BaseApplication.GetModule<SimulationModule>(out var sim))
        {
            isTravel = sim.mProfil.gameObject.activeSelf;
        }

        RotatorUI.SetActive(BaseApplication.GetInstance().CameraMgr.Mode == CamMode.Basic && !isTravel);
    }

    public void UpdateLanguage()
    {
        
    }
}
