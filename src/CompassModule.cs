/*
 * Compass UI module whose Setup turns its own object into a UI element that fills the main canvas
 * and caches the camera manager's transform. Activate and Deactivate only toggle the object, and
 * the per-frame UpdateModule hook has an empty body. CompassModuleStyle lists the style keys that
 * belong to it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Style keys that belong to the module menu, each naming CompassModule as its reference class.
/// </summary>
public class CompassModuleStyle : InfosEnum
{
    public static CompassModuleStyle Background = new CompassModuleStyle("CompassModule_BackgroundImage", InfosEnum.InfosType.Image, "Image de fond");
    public static CompassModuleStyle FrontImage = new CompassModuleStyle("CompassModule_FrontImage", InfosEnum.InfosType.Image, "Image front");
    public static CompassModuleStyle Position = new CompassModuleStyle("CompassModule_Position", InfosEnum.InfosType.Vector2, "Position de la boussole");
    public static CompassModuleStyle Size = new CompassModuleStyle("CompassModule_Size", InfosEnum.InfosType.Vector2, "Position de la boussole");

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
        return "CompassModule";
    }

    public CompassModuleStyle(string name, InfosType type, string desc) : base(name, type, desc, Template.All, null)
    {
    }
}

public class CompassModule : MonoBehaviour, IModule
{
    private Transform camTransform;

    public Image compassMobilePart;
    public Image compassStaticPart;

    public IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
	{
        
        // Adding a RectTransform replaces the plain Transform. Anchors from zero to one with zero
        // offsets stretch it over the whole canvas, and unit scale undoes any scale picked up when
        // it is parented.
        var rectTransform = gameObject.AddComponent<RectTransform>();
        rectTransform.SetParent(BaseApplication.GetInstance().MainCanvas.transform);
        rectTransform.anchorMin = new Vector2(0, 0);
        rectTransform.anchorMax = new Vector2(1, 1);
        rectTransform.offsetMin = Vector2.zero;
        rectTransform.offsetMax = Vector2.zero;
        rectTransform.localScale = Vector3.one;

        // Cached for later reads, so Setup has to run before anything uses it.
        camTransform = BaseApplication.GetInstance().CameraMgr.transform;

        yield return null;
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

    public void UpdateModule()
    {

    }

	private void Update()
	{
        UpdateModule();
	}

	public void UpdateLanguage()
    {
        
    }
}
