using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// Bloc d'une fiche : un titre et une grille de textes courts (un par valeur), chacun avec son style de texte.
public class TitleAndGridTextBloc : MonoBehaviour
{
    #region Infos
    /// <summary>
    /// Looks up the children "Title" and "Grid" by name, so the prefab must keep those names.
    /// </summary>
    public void SetInfos(string pTitle, List<string> pTexts, string pTitleStyle, string pTextStyle)
    {
        Text lTitle = transform.Find("Title").GetComponent<Text>();
        lTitle.text = pTitle;
        Style.ApplyOnText(pTitleStyle, lTitle);

        // La grille garde son premier texte comme modèle des suivants
        Transform lGrid = transform.Find("Grid");
        GameObject lModel = lGrid.GetChild(0).gameObject;
        // Runs backwards and stops before index 0. The first child is the model and is never
        // destroyed, so the next call can still copy it.
        for (int i = lGrid.childCount - 1; i > 0; i--)
        {
            Destroy(lGrid.GetChild(i).gameObject);
        }
        // With an empty list the model is only hidden, not removed, so a later call can reuse it.
        lModel.SetActive(pTexts.Count > 0);
        for (int i = 0; i < pTexts.Count; i++)
        {
            // Copies made with Instantiate carry the model's text and style until they are
            // overwritten below.
            GameObject lItem = i == 0 ? lModel : Instantiate(lModel, lGrid);
            Text lText = lItem.GetComponent<Text>();
            lText.text = pTexts[i];
            Style.ApplyOnText(pTextStyle, lText);
        }
    }
    #endregion
}
