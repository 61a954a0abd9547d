using System.Collections.Generic;
using UnityEngine;

// Les objets 3D qui ne sont plus rendus quand la borne est inactive : ils suivent l'activation de cet objet
public class Hide3D : MonoBehaviour
{
    public List<GameObject> nodes = new List<GameObject>();

    void OnEnable()
    {
        nodes.ForEach(n => n.SetActive(true));
    }

    void OnDisable()
    {
        nodes.ForEach(n => n.SetActive(false));
    }
}
