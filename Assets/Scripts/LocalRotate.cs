/*
 * Spins the object about its local Y axis at LocalYDegPerSec degrees each second.
 */
using UnityEngine;

public class LocalRotate : MonoBehaviour {
	public float LocalYDegPerSec;

	void Update() {
		transform.Rotate(0, LocalYDegPerSec * Time.deltaTime, 0, Space.Self);
	}
};
