/*
 * Adds a button that runs code from an external assembly. Setup reads the "ExternalApp" style, and
 * when it names a DLL, builds an image button stretched over the menu's modules area and inset by
 * the style offset. It loads that assembly from the Managed folder under Application.dataPath and
 * adds its Launch type as a component on this GameObject. A click then sends an Execute message to
 * this GameObject's components.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;
using System.IO;

public class ExternalAppModule : MonoBehaviour  , IModule
{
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
        // No modes are supported, so every mode request reports failure.
        return false;
    }

    public System.Collections.IEnumerator Setup(Style pStyle, List<DataNode> pNode = null, string pLanguage = "fr")
    {
        // The style is fetched by name; the pStyle parameter is not used.
        Style style = Style.GetStyle("ExternalApp");

        // Without a DLL name, no button is created and no assembly is loaded.
        if (!style.InfoExistAndNotNullOrEmpty(ExternalAppStyle.DllName))
            yield break;

        GameObject newModule = new GameObject("ExtAppButton");

        RectTransform newModuleRect = newModule.AddComponent<RectTransform>();
        newModuleRect.SetParent(BaseApplication.GetInstance().MenuMgr.ModulesPart);
        newModuleRect.localScale = Vector3.one;
        newModuleRect.anchorMin = Vector2.zero;
        newModuleRect.anchorMax = Vector2.one;

        Vector4 offset = style.GetVec4(ExternalAppStyle.Offset);

        Image img = newModule.AddComponent<Image>();
        img.sprite = style.GetSprite(ExternalAppStyle.Image);

        Button btn = newModule.AddComponent<Button>();

        // Offset order is left, top, right, bottom: offsetMin takes left and bottom, offsetMax the
        // negated right and top.
        newModuleRect.offsetMin = new Vector2(offset.x, offset.w);
        newModuleRect.offsetMax = new Vector2(-offset.z, -offset.y);

        Assembly assemb = Assembly.LoadFile(Path.Combine(Application.dataPath, "Managed", style.GetString(ExternalAppStyle.DllName)));
        System.Type myType = assemb.GetType("Launch");
        // The loaded Launch type is attached to this GameObject, which is where ButtonClicked's
        // SendMessage looks for Execute.
        gameObject.AddComponent(myType);

        btn.onClick.AddListener(ButtonClicked);
        
        yield break;
    }

    void ButtonClicked()
    {
        SendMessage("Execute");
    }


    // Functions
    public void UpdateModule()
    {

    }

    public void UpdateLanguage()
    {

    }

}
