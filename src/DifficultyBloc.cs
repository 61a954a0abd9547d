using UnityEngine;
using UnityEngine.UI;

// Bloc de difficulté d'une fiche : son titre et une jauge de pMax icônes dont les pValue premières sont allumées
public class DifficultyBloc : MonoBehaviour
{
    public void SetInfos(string pTitle, Sprite pOn, Sprite pOff, int pValue, Color pBackground, string pTextStyle, int pMax)
    {
        Text lText = GetComponentInChildren<Text>(true);
        lText.text = pTitle;
        Style.ApplyOnText(pTextStyle, lText);
        GetComponent<Image>().color = pBackground;

        Transform lGauge = transform.Find("Gauge");
        for (int i = 0; i < pMax; i++)
        {
            Image lIcon = new GameObject(i < pValue ? "On" : "Off").AddComponent<Image>();
            lIcon.transform.SetParent(lGauge, false);
            lIcon.sprite = i < pValue ? pOn : pOff;
        }
    }
}
