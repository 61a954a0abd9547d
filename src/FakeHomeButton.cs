using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// Bouton invisible posé sur le bouton Accueil quand on quitte une fiche domaine pour l'un de ses enfants : la
// fiche garde alors ses filtres pour le retour. Un toucher rouvre la fiche puis va à l'accueil, pour que la fiche
// se ferme pour de bon (filtres remis à zéro, objets 3D cachés) ; elle détruit alors ce bouton.
public class FakeHomeButton : MonoBehaviour
{
    #region Attributs
    private string mFicheUrl;
    #endregion

    #region Setup
    public void Init(FicheDomaine pFiche)
    {
        mFicheUrl = pFiche.CurrentData.Url;
        MenuManager lMenuMgr = BaseApplication.GetInstance().MenuMgr;
        RectTransform lRT = gameObject.AddComponent<RectTransform>();
        lRT.SetParent(lMenuMgr.transform.Find("Menu/NavigationButtons/HomeButton"), false);
        lRT.anchorMin = Vector2.zero;
        lRT.anchorMax = Vector2.one;
        lRT.offsetMin = lRT.offsetMax = Vector2.zero;
        gameObject.AddComponent<Image>().color = new Color(0, 0, 0, 0);
        gameObject.AddComponent<Button>().onClick.AddListener(() => { StartCoroutine(GoHome()); });
    }
    #endregion

    #region Navigation
    private IEnumerator GoHome()
    {
        MenuManager lMenuMgr = BaseApplication.GetInstance().MenuMgr;
        // Une navigation demandée pendant une autre est ignorée : on redemande à chaque image
        while (lMenuMgr.CurrentUrl != mFicheUrl)
        {
            lMenuMgr.NavigateTo(mFicheUrl);
            yield return null;
        }
        while (lMenuMgr.CurrentUrl != lMenuMgr.StartArbo)
        {
            lMenuMgr.NavigateTo(lMenuMgr.StartArbo);
            yield return null;
        }
    }
    #endregion
}
