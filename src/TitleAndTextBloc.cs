using UnityEngine;
using UnityEngine.UI;

// Bloc d'une fiche : un titre et un texte, chacun avec son style de texte.
public class TitleAndTextBloc : MonoBehaviour
{
    #region Infos
    public void SetInfos(string pTitle, string pText, string pTitleStyle, string pTextStyle)
    {
        Text lTitle = transform.Find("Title").GetComponent<Text>();
        Text lText = transform.Find("Text").GetComponent<Text>();
        lTitle.text = pTitle;
        lText.text = pText;
        Style.ApplyOnText(pTitleStyle, lTitle);
        Style.ApplyOnText(pTextStyle, lText);
    }
    #endregion
}
