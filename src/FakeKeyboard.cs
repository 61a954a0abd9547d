using UnityEngine;
using UnityEngine.UI;

// Clavier à l'écran : chaque touche écrit dans le champ de saisie qu'il sert.
// Les touches sont les boutons du prefab : "Backspace" efface, "Space" met un espace, les autres écrivent leur texte.
public class FakeKeyboard : MonoBehaviour
{
    #region Attributs
    public static FakeKeyboard Instance { get; private set; }

    private InputField mField;
    #endregion

    #region Setup
    void Awake()
    {
        Instance = this;
        foreach (Button lKey in GetComponentsInChildren<Button>(true))
        {
            Button lPressed = lKey;
            lKey.onClick.AddListener(() => Press(lPressed));
        }
    }
    #endregion

    #region Affichage
    public void Display(InputField pField)
    {
        mField = pField;
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
    #endregion

    private void Press(Button pKey)
    {
        if (mField == null)
        {
            return;
        }
        switch (pKey.name)
        {
            case "Backspace":
                if (mField.text.Length > 0)
                {
                    mField.text = mField.text.Substring(0, mField.text.Length - 1);
                }
                break;
            case "Space":
                mField.text += " ";
                break;
            default:
                mField.text += pKey.GetComponentInChildren<Text>().text;
                break;
        }
    }
}
