/*
 * Wraps a UI slider with altitude and distance labels found by object name in Awake, and reports a
 * value only while the user touches it. TouchDown and TouchUp toggle the sliding flag; the slider
 * starts hidden.
 */
using UnityEngine;

public class SliderScript : MonoBehaviour {
	private UnityEngine.UI.Slider slider;
	private UnityEngine.UI.Text altitudeLabel;
	private UnityEngine.UI.Text distanceLabel;
	private bool isSliding = false;

	void Awake () {
		slider = GetComponent<UnityEngine.UI.Slider>();
		altitudeLabel = GameObject.Find("Altitude").gameObject.GetComponent<UnityEngine.UI.Text> ();
		distanceLabel = GameObject.Find("Distance").gameObject.GetComponent<UnityEngine.UI.Text> ();
		hideSlider();
	}

	public void TouchDown() {
		isSliding = true;
	}

	public void TouchUp() {
		isSliding = false;
	}

	/// <summary>
	/// Returns -1 when idle, which lets callers tell playback from dragging.
	/// </summary>
	public float getTouchValue() {
		if (isSliding) {
			return slider.value;
		} else {
			return -1f;
		}
	}

	public void setValue(float newValue) {
		slider.value = newValue;
	}


	public void setAltitude(int altitude) {
		altitudeLabel.text = altitude.ToString() + "m";
	}

	public void setDistance(float distance) {
		// One decimal place; e.g. 2.36 becomes "2.4 Km".
		distanceLabel.text = distance.ToString("0.0") + " Km";
	}

	public void showSlider() {
		gameObject.SetActive (true);
	}

	public void hideSlider() {
		gameObject.SetActive (false);
	}
}
