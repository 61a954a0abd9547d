using System;
using UnityEngine;
using UnityEngine.UI;

// La vue de simulation d'une randonnée (Brirelio), ouverte depuis sa fiche (AlbFicheRando) : un bandeau
// (simuBloc, que la fiche fait monter) qui lance ou met en pause le parcours simulé du tracé, et le retour à la fiche.
public class AlbSimulationView : MonoBehaviour
{
    public RectTransform simuBloc;
    public Button Back;
    public Button Play;
    public Text Title;

    public Action OnBack;

    DataNode mNode;
    bool mTrackSet;

    #region Création
    public static AlbSimulationView CreateSimulationView(DataNode pNode, Transform pParent, Style pStyle)
    {
        AlbSimulationView lView = Instantiate(Resources.Load<GameObject>("AlbSimulationView")).GetComponent<AlbSimulationView>();
        RectTransform lRect = lView.GetComponent<RectTransform>();
        lRect.SetParent(pParent);
        lRect.offsetMin = lRect.offsetMax = Vector2.zero;
        lRect.localScale = Vector3.one;
        lView.mNode = pNode;
        lView.Title.text = pNode.Name;
        lView.Title.color = pStyle.GetColor(AlbFicheRandoStyle.mainColor);
        // Caché sous l'écran jusqu'à l'ouverture
        lView.simuBloc.anchoredPosition = new Vector2(0, -250);
        lView.Back.onClick.AddListener(() => lView.OnBack?.Invoke());
        lView.Play.onClick.AddListener(lView.PlayOrPause);
        return lView;
    }
    #endregion

    #region Simulation
    void PlayOrPause()
    {
        if (!BaseApplication.GetModule(out SimulationModuleV2 lSimulation))
        {
            return;
        }
        if (!mTrackSet)
        {
            lSimulation.SetTrack(mNode);
            mTrackSet = true;
        }
        if (lSimulation.isPlaying)
        {
            lSimulation.Pause();
        }
        else
        {
            lSimulation.Play();
        }
    }

    // La simulation s'arrête quand la vue se ferme
    void OnDisable()
    {
        if (mTrackSet && BaseApplication.GetModule(out SimulationModuleV2 lSimulation))
        {
            lSimulation.Stop();
            lSimulation.UnsetTrack(mNode);
            mTrackSet = false;
        }
    }
    #endregion
}
