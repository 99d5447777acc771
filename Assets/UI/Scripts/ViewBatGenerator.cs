/*
 * Pools BatCount bats that are created inactive, then flies them along jittered Catmull-Rom paths
 * with DOTween. In the main menu, a looping coroutine launches the whole pool along a fixed path
 * every 30 seconds. During play, swarm launches one flight that follows a room's chain of first
 * previous rooms until a room has none. Both flights reuse the same pooled bats by index, and each
 * launch plays the swarm audio and then fades it out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ViewBatGenerator : MonoBehaviour
{
	public bool QMainMenu = false;
	[Header("Prefabs")]
	public GameObject BatPrefab;
	public AudioSource BatSwarmAudio;
	public int BatCount = 50;
	
	private List<GameObject> Bats = new List<GameObject>();
	// Use this for initialization
	void Start ()
	{
		for (int i=0; i<BatCount; i++)
		{
			GameObject newBat = Instantiate(BatPrefab, Vector3.right*20, Quaternion.identity) as GameObject;
			newBat.SetActive(false);
			Bats.Add(newBat);
		}
		if (QMainMenu)
			StartCoroutine(periodicSwarm());
	}

	//---------------------------------------------
	// This is only used in the Main Menu.
	//---------------------------------------------
	private IEnumerator periodicSwarm()
	{
		// The first menu swarm waits 5 s. After that, each pass launches bats about 0.01 s apart
		// and then waits 30 s.
		yield return new WaitForSeconds(5f);

		List<Vector3> originalPath = new List<Vector3>();
		originalPath.Add(new Vector3(10, 0, -1.2f));
		originalPath.Add(new Vector3(5, 1.5f, -1.2f));
		originalPath.Add(new Vector3(0, 0, -1.2f));
		while (true)
		{
			for (int i=0; i<BatCount; i++)
			{
				// Take the main path of the swarm and then vary it a bit:
				List<Vector3> batPath = new List<Vector3>(originalPath);
				for (int j=0; j<batPath.Count; j++)
					batPath[j] += new Vector3(-1.5f + 3f*UnityEngine.Random.value, -1.5f + 3f*UnityEngine.Random.value, -0.3f + 0.6f*UnityEngine.Random.value);
				batPath.Add(new Vector3(-5f, -3f + 6f*UnityEngine.Random.value, -1.5f));

				// Activate a single bat and then get it moving:
				GameObject bat = Bats[i];
				bat.SetActive(true);
				bat.transform.position = batPath[0];
				// SetSpeedBased turns the 6–7 value into a speed in units per second instead of a
				// duration.
				bat.transform.DOPath(batPath.ToArray(), 6f + UnityEngine.Random.value, PathType.CatmullRom).SetLookAt(0.01f).SetEase(Ease.Linear).SetSpeedBased(true);
				// The child spins once through 360°, delayed by 0.5 s plus 0.04 s per index, so
				// bat 10 starts spinning at 0.9 s.
				bat.transform.GetChild(0).DOLocalRotate(Vector3.forward*360, 1f, RotateMode.LocalAxisAdd).SetDelay(0.5f + 0.04f*i);
				yield return new WaitForSeconds(0.01f);
			}
			BatSwarmAudio.volume = 0.6f;
			BatSwarmAudio.Play();
			BatSwarmAudio.DOFade(0f, 3f).SetDelay(2f);

			yield return new WaitForSeconds(30f);
		}
	}

	//---------------------------------------------
	//---------------------------------------------
	// This is triggered when swarming begins:
	//---------------------------------------------
	public void swarm(ModelRoom r)
	{
		StartCoroutine(wakeAndSwarm(r));
	}

	//---------------------------------------------
	//---------------------------------------------
	//---------------------------------------------
	private IEnumerator wakeAndSwarm(ModelRoom r)
	{
		// compute the room path back to the chimney:
		List<Vector3> originalPath = new List<Vector3>();
		while (r != null)
		{
			// Uses 6 units per grid cell, as View.g2v does; the path runs from the given room back
			// along PrevRooms[0] until a room has no previous room.
			originalPath.Add(new Vector3(6*r.Pos.X, 6*r.Pos.Y, -1.5f));
			r = r.PrevRooms.Count > 0 ? r.PrevRooms[0] : null;
		}

		Tweener firstBatTween = null;
		for (int i=0; i<BatCount; i++)
		{
			// Take the main path of the swarm and then vary it a bit:
			List<Vector3> batPath = new List<Vector3>(originalPath);
			for (int j=0; j<batPath.Count; j++)
				batPath[j] += new Vector3(-1.5f + 3f*UnityEngine.Random.value, -1.5f + 3f*UnityEngine.Random.value, -0.1f + 0.2f*UnityEngine.Random.value);
			// Each bat starts 6 units to the right of the first room, before the jittered points.
			batPath.Insert(0, originalPath[0] + Vector3.right*6f);
			batPath.Add(new Vector3(-5f, -3f + 6f*UnityEngine.Random.value, -1.5f));

			// Activate a single bat and then get it moving:
			GameObject bat = Bats[i];
			bat.SetActive(true);
			bat.transform.position = batPath[0];
			Tweener tween = bat.transform.DOPath(batPath.ToArray(), 15f + UnityEngine.Random.value, PathType.CatmullRom).SetLookAt(0.01f).SetEase(Ease.Linear).SetSpeedBased(true);
			// Spins four times, with the first spin delayed by 1 s plus 0.2 s per index, so bat 5
			// starts at 2 s.
			bat.transform.GetChild(0).DOLocalRotate(Vector3.forward*360, 1f, RotateMode.LocalAxisAdd).SetDelay(1f + 0.2f*i).SetLoops(4);

			if (i == 0)
				firstBatTween = tween;

			yield return new WaitForSeconds(0.01f);
		}
		BatSwarmAudio.volume = 0.6f;
		BatSwarmAudio.Play();
		// Only the first bat's flight is awaited before the audio fades out over 3 s.
		yield return firstBatTween.WaitForCompletion();
		BatSwarmAudio.DOFade(0f, 3f);
	}
}
