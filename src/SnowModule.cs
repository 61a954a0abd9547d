/*
 * Adds a snow button and a radial slider that drive the terrain's winter cover. Setup builds the
 * UI only when the world manager is the terrain world module; otherwise worldModule stays null and
 * SwitchSnow returns at once. The main button, and a second button inside the slider, toggle snow
 * by switching the world mode, label, slider visibility and icon tint. Moving the slider places
 * the snow line between the world's maximum and minimum altitudes. SwitchSnowFromMenu lets an
 * options menu request a state without toggling twice.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class SnowModuleStyle : InfosEnum {

    public SnowModuleStyle(string name, InfosType type, string description) : base(name, type, description, Template.All)
    {
    }

    public override EnumerationType GetEnumType()
    {
        return EnumerationType.Style;
    }

    public override string GetRefClassName()
    {
        return "SnowModule";
    }

    public override MenuType GetMenuType()
    {
        return MenuType.Module;
    }

    public static SnowModuleStyle position =  new SnowModuleStyle("SnowModule_position", InfosType.Vector2,
                                                "Position du bouton dans l'�cran (r�f : top right");
}


public class SnowModule : MonoBehaviour, IModule {

    public float altitudeMin = 150f;
    public float altitudeMax = 300f;

    public float smooth = 10f;
    Text buttonTxt;
    GameObject SliderPart;

    Terrain_AutoDDS.WorldModule worldModule;
    RectTransform ButtonAndSlider;

    public bool snowOn;

    public Image iconColor;

    //doit afficher le slider de controle de la neige
    //et le lui bouger
    public IEnumerator Setup(Style pStyle, System.Collections.Generic.List<DataNode> pNode = null, string pLanguage = "fr")
    {
        if(BaseApplication.GetInstance().WorldMng is Terrain_AutoDDS.WorldModule){
            worldModule = BaseApplication.GetInstance().WorldMng as Terrain_AutoDDS.WorldModule;
        }else{
            yield break;
        }

        altitudeMin = worldModule.GetMinAltitude();
        altitudeMax = worldModule.GetMaxAltitude();
        // The transition band is a tenth of the altitude range; for 200 to 2200 it is 200.
        smooth = (altitudeMax - altitudeMin)*0.1f;

        GameObject lButtonPanel;
        // The application type picks one of two button prefabs. The second prefab is shifted 80
        // units below the style position and moved first among its siblings.
        if(!(BaseApplication.GetInstance() is ValvovoApp)){
            lButtonPanel = Instantiate<GameObject>(Resources.Load<GameObject>("SnowButton"), BaseApplication.GetInstance().MenuMgr.ModulesPart);
            buttonTxt = lButtonPanel.GetComponentInChildren<Text>();
            ButtonAndSlider = lButtonPanel.transform as RectTransform;
            ButtonAndSlider.anchoredPosition = Style.GetStyle("SnowModule").GetVec2(SnowModuleStyle.position);
        }else{
            lButtonPanel = Instantiate<GameObject>(Resources.Load<GameObject>("VtkSnowButton"), BaseApplication.GetInstance().MenuMgr.ModulesPart);
            buttonTxt = lButtonPanel.GetComponentInChildren<Text>();
            ButtonAndSlider = lButtonPanel.transform as RectTransform;
            ButtonAndSlider.anchoredPosition = Style.GetStyle("SnowModule").GetVec2(SnowModuleStyle.position) + new Vector2(0, -80);
            ButtonAndSlider.SetAsFirstSibling();
        }

        ButtonAndSlider.GetComponentInChildren<SnowButton>().onClick.AddListener(SwitchSnow);

        RadialSliderSnow lSlider = ButtonAndSlider.GetComponentInChildren<RadialSliderSnow>();
        // Starts at full amount, which ChangeSnowCover maps to altitudeMin.
        lSlider.SetAmount(1);
        lSlider.onValueChanged = ChangeSnowCover;
        SliderPart = ButtonAndSlider.transform.Find("RadialSlider").gameObject;
        SliderPart.SetActive(false);
        // includeInactive is true because SliderPart was hidden on the line before.
        SliderPart.GetComponentInChildren<SnowButton>(true).onClick.AddListener(SwitchSnow);

        iconColor = lButtonPanel.transform.Find("Background/Image").GetComponent<Image>();
        yield break;
    }

    // pour faire la maj dans le menu option
    public void SwitchSnowFromMenu(bool activateSnow){
        // Toggles only when the requested state differs from snowOn, so repeating the same request
        // changes nothing.
        if((!snowOn && activateSnow) || (snowOn && !activateSnow)){
            SwitchSnow();
        }
    }

    void SwitchSnow(){
        if(worldModule == null){
            return;
        }

        if(snowOn){
            // World mode 3 is set when snow turns on and mode 2 when it turns off.
            worldModule.SetMode(2);
            snowOn = false;
            buttonTxt.text = LanguageManager.GetValue("SnowModule");
            SliderPart.SetActive(false);
            iconColor.color = Color.white;
        }
        else{
            snowOn = true;
            worldModule.SetMode(3);
            buttonTxt.text = LanguageManager.GetValue("SnowModule");
            SliderPart.SetActive(true);

            iconColor.color = new Color(140/255f, 248/255f, 1f);
        }
    }

    void ChangeSnowCover(float amount){
        // Amount 0 puts the snow line at altitudeMax and amount 1 at altitudeMin. With 200 to
        // 2200, amount 0.25 gives 1700.
        worldModule.SetWinterCover(Mathf.Lerp(altitudeMax, altitudeMin, amount), smooth);
    }

    public void UpdateModule() {

    }


    void Update() {
        UpdateModule();
    }

    public void UpdateLanguage() {
        if(buttonTxt){
            buttonTxt.text = LanguageManager.GetValue("SnowModule");
        }
    }

    public void Activate() {
        gameObject.SetActive(true);
    }

    public void Deactivate() {
        gameObject.SetActive(false);
    }

    public bool SetMode(int pMode) {
        return true;
    }
}
