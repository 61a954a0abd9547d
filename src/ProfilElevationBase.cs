/*
 * Abstract elevation-profile panel: takes track points, shows or hides, gives altitude per segment
 * index, and holds the slider and buttons the simulation drives.
 */
using UnityEngine;

public abstract class ProfilElevationBase : MonoBehaviour {

	public SliderScript sliderScript;
	public SimuButtonScript simuButtons;
	public UnityEngine.UI.Button SpeedButton;

    public abstract void SetProfile(Vector3[] track);
    public abstract void Show();
    public abstract void Hide();
    public abstract void Setup();
    public abstract float GetAltitude(int value);
    public abstract void UpdateLanguage();
}
