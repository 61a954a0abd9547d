using UnityEngine;

// Posé sur un objet 3D cliquable de la carte : l'objet de carte qu'il représente
public class PritetroSelectable : MonoBehaviour
{
    public MapObject mapObj;
    public bool isClickable = true;
}
