/*
 * Shows a room's loot value on every label and scales the loot model by level. A value of 0, or a
 * deactivate call, fades this object's ViewRoomLights to zero and hides the labels.
 */
using UnityEngine;
using DG.Tweening;

public class ViewRoomLoot : MonoBehaviour {
	public TextMesh[] LootValueLabel;
	public Transform LootModelTransform;
	public Transform LootTransform;
	/// <summary>
	/// Scales for levels 0 to 2; any other level is out of range.
	/// </summary>
	private static float[] myLevelScales = new float[]{0.67f, 1.0f, 1.33f};

	public void setLootValue(int level, int val) {
		foreach(TextMesh tm in LootValueLabel) {
			tm.text = "$" + val;
		}
		LootModelTransform.localScale = Vector3.one * myLevelScales[level];
		if(val == 0) {
			deactivate();
		}
	}

	/// <summary>
	/// Turns off every particle system under the loot and returns the loot object.
	/// </summary>
	public GameObject getDeparticledLoot() {
		foreach(ParticleSystem ps in LootTransform.GetComponentsInChildren<ParticleSystem>()) {
			ps.gameObject.SetActive(false);
		}
		return LootTransform.gameObject;
	}

	public void deactivate() {
		GetComponent<ViewRoomLights>().changeLightPercent(0);
		foreach(TextMesh tm in LootValueLabel) {
			tm.gameObject.SetActive(false);
		}
	}
};
