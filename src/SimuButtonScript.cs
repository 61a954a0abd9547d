/*
 * Turns start, play, pause and stop clicks into SimulationModule calls, then swaps which of the
 * four buttons are visible. Each click handler does nothing if the simulation module is not
 * registered or the camera is in a mode that does not fit the action.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimuButtonScript : MonoBehaviour {
    public Button startButton;
    public Button playButton;
    public Button pauseButton;
    public Button stopButton;

    public void playOrStartClicked () {
        SimulationModule lModuleSimu;
        if (BaseApplication.GetModule<SimulationModule>(out lModuleSimu))
        {
            // Play is accepted only in the Basic view that Stop returns to, or the RotateAround
            // view that Pause sets.
            if (BaseApplication.GetInstance().CameraMgr.Mode == CamMode.Basic ||
                BaseApplication.GetInstance().CameraMgr.Mode == CamMode.RotateAround)
            {
                lModuleSimu.Play();
                simuPlaying();
            }
        }
    }

    public void stopClicked () {
        SimulationModule lModuleSimu;
        if (BaseApplication.GetModule<SimulationModule>(out lModuleSimu))
        {
            // Stop is accepted while following the walker or while orbiting it after a pause, but
            // not from Basic.
            if (BaseApplication.GetInstance().CameraMgr.Mode == CamMode.FollowTarget ||
                BaseApplication.GetInstance().CameraMgr.Mode == CamMode.RotateAround)
            {
                lModuleSimu.Stop(false);
                simuStopped();
            }
        }
    }

    public void pauseClicked () {
        SimulationModule lModuleSimu;
        if (BaseApplication.GetModule<SimulationModule>(out lModuleSimu))
        {
            // Pause is accepted only while the camera follows the walker.
            if (BaseApplication.GetInstance().CameraMgr.Mode == CamMode.FollowTarget)
            {
                lModuleSimu.Pause();
                simuPaused();
            }
        }
    }

    /// <summary>
    /// Running state: only pause and stop are offered.
    /// </summary>
    public void simuPlaying () { 
		startButton.gameObject.SetActive (false);
		playButton.gameObject.SetActive (false);
		pauseButton.gameObject.SetActive (true);
		stopButton.gameObject.SetActive (true);
	}
	
	public void simuStopped () {
		startButton.gameObject.SetActive (true);
		playButton.gameObject.SetActive (false);
		pauseButton.gameObject.SetActive (false);
		stopButton.gameObject.SetActive (false);
	}
	
	public void simuPaused () {
		startButton.gameObject.SetActive (false);
		playButton.gameObject.SetActive (true);
		pauseButton.gameObject.SetActive (false);
		stopButton.gameObject.SetActive (true);
	}
}
