/*
 * Dims a set of lights toward a goal percentage. Awake records each light's authored intensity and
 * spot angle as the 100% values. setLightPercent jumps straight to a level, while
 * changeLightPercent only sets a goal that Update eases toward. Below CUTOFF the light objects are
 * disabled.
 */
using UnityEngine;
using BUtility;

public class ViewRoomLights : MonoBehaviour {
	// Inputs
	public Light[] Lights;

	// Internal states
	private float[] Intensities;
	private float[] Angles;

	// Private Vars
	private float myGoalPercent;
	private static float CUTOFF = 0.02f;
	private float myCurrentPercent = 1.0f;
	private bool myLightsOn = true;

	public void Awake() {
		// Initialize
		Intensities = new float[Lights.Length];
		Angles = new float[Lights.Length];
		for(int idx = 0; idx < Lights.Length; idx++) {
			Intensities[idx] = Lights[idx].intensity;
			Angles[idx] = Lights[idx].spotAngle;
		}
	}

	public void setLightPercent(float percent) {
		// Jumps at once and scales only intensity; spot angles catch up on the next Update.
		myGoalPercent = myCurrentPercent = Mathf.Clamp01(percent);
		// Uses the unclamped argument, so anything under 0.02, negatives included, switches the
		// lights off.
		myLightsOn = percent >= CUTOFF;
		for(int idx = 0; idx < Lights.Length; idx++) {
			Lights[idx].intensity = myCurrentPercent * Intensities[idx];
			Lights[idx].gameObject.SetActive(myLightsOn);
		}
	}

	public void changeLightPercent(float percent) {
		myGoalPercent = Mathf.Clamp01(percent);
	}

	// Update is called once per frame
	public void Update() {
		// Lerp
		myCurrentPercent = Mathf.Lerp(myCurrentPercent, myGoalPercent, Time.deltaTime * 0.4f);

		// OPTIMIZATION: Turn off lights if percent is close to zero!
		// Optimization - turn lights off when they're barely visible!
		if(myCurrentPercent < CUTOFF && myLightsOn) {
			myLightsOn = false;
			foreach(Light L in Lights) {
				L.gameObject.SetActive(false);
			}
		} else if(myCurrentPercent >= CUTOFF && !myLightsOn) {
			myLightsOn = true;
			foreach(Light L in Lights) {
				L.gameObject.SetActive(true);
			}
		}

		if(myLightsOn) {
			for(int idx = 0; idx < Lights.Length; idx++) {
				Lights[idx].intensity = Intensities[idx] * myCurrentPercent;
				// The cone narrows with brightness: at 0.5 a 60° spot becomes 30°.
				Lights[idx].spotAngle = Angles[idx] * myCurrentPercent;
			}
		}
	}
};
