/*
 * Runs a three-card shuffle dialog. initDialog resets the card positions and sets the labels,
 * values and swap count for part 1, 2 or 3. doTheMonte starts a coroutine that flips the cards
 * face down, swaps them at random, then shows the pick labels. value(slot) reports the value of
 * the card now in that slot, and flipBack turns the cards face up and then hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class ViewThreeCardDialog : MonoBehaviour {
	public Text Title;

	public GameObject[] Cards = new GameObject[3];
	public Text[] CardText = new Text[3];
	public Image[] CardGemImage = new Image[3];
	public GameObject[] CardLabels = new GameObject[3];

	/// <summary>
	/// myMap[slot] is the index of the card currently in that slot; it starts as the identity.
	/// </summary>
	private int[] myMap = new int[3];
	private int[] myCardValue = new int[3];
	private int mySwaps;
	private Vector3[] myStartingLocations = new Vector3[3];


	private void Awake() {
		for(int i = 0; i < 3; i++) {
			myStartingLocations[i] = Cards[i].transform.localPosition;
		}
	}

	public void initDialog(int part) {
		AudioManager.sayCarnie(0);
		Title.text = "Keep your eye\non the prize!";
		foreach(GameObject go in CardLabels) {
			go.SetActive(false);
		}
		for(int i = 0; i < 3; i++) {
			Cards[i].transform.localPosition = myStartingLocations[i];
		}

		CardText[0].text = "Win\n2   ";
		CardText[1].text = "Win\n1   ";
		CardText[2].text = "Lose\n0   ";

		if(part == 2) {
			CardText[2].text = "Lose\n2   ";
		} else if(part == 3) {
			CardText[2].text = "Lose\n4   ";
		}

		// Part 2 uses 9 swaps and a losing card worth -2, part 3 uses 12 swaps and -4, and any
		// other part uses 6 swaps and 0.
		mySwaps = 6;

		myCardValue[0] = 2;
		myCardValue[1] = 1;
		myCardValue[2] = 0;

		if(part == 2) {
			mySwaps = 9;
			myCardValue[2] = -2;
		} else if(part == 3) {
			mySwaps = 12;
			myCardValue[2] = -4;
		}


		for(int i = 0; i < 3; i++) {
			myMap[i] = i;
		}
	}

	public void doTheMonte() {
		StartCoroutine(perform());
	}

	IEnumerator perform() {
		yield return new WaitForSeconds(3.5f);
		AudioManager.playCardFlip();
		// Scale x tweens from 1 to -1, mirroring the cards; text and gems hide once x reaches 0 or
		// below, so the cards read as face down.
		DOTween.To((x) => {
			for(int i = 0; i < 3; i++) {
				Cards[i].transform.localScale = new Vector3(x, 1, 1);
				CardText[i].gameObject.SetActive(x > 0);
				CardGemImage[i].gameObject.SetActive(x > 0);
			}
		}, 1, -1, 0.5f).SetEase(Ease.InOutSine);
		yield return new WaitForSeconds(0.6f);
		AudioManager.sayCarnie(1);

		// The swaps share 3 seconds: 6 swaps take 0.5 s each, 12 take 0.25 s. Each move tween is
		// 0.05 s shorter, so it ends before the next swap starts.
		float deltaTime = 3.0f / mySwaps;
		WaitForSeconds wait = new WaitForSeconds(deltaTime);
		for(int i = 0; i < mySwaps; i++) {
			int A = BUtility.MathUtil.RandomRange(3);
			int B = BUtility.MathUtil.RandomRange(2);
			// When B is at or above A it is bumped by one, so B never equals A; for example A=1
			// and B=1 gives B=2.
			if(B >= A) B++;

			// Cards are looked up through myMap before the swap, and myMap is swapped after, so
			// the slot-to-card map stays in step with where the cards now sit.
			Transform cardA = Cards[myMap[A]].transform;
			Transform cardB = Cards[myMap[B]].transform;

			Vector3 pointA = cardA.localPosition;
			Vector3 pointB = cardB.localPosition;

			int temp = myMap[A];
			myMap[A] = myMap[B];
			myMap[B] = temp;

			DOTween.To((x) => {
				// The cards pass on opposite arcs, one 50 units above and one 50 below at the
				// midpoint, where sin(πx) peaks.
				cardA.localPosition = Vector2.Lerp(pointA, pointB, x) + 50 * Vector2.up * Mathf.Sin(Mathf.PI * x);
				cardB.localPosition = Vector2.Lerp(pointB, pointA, x) - 50 * Vector2.up * Mathf.Sin(Mathf.PI * x);
			}, 0, 1, deltaTime - 0.05f).SetEase(Ease.InOutSine);

			yield return wait;
		}
		AudioManager.sayCarnie(2);
		Title.text = "To stay, pick a\ncard... any card.";
		foreach(GameObject go in CardLabels) {
			go.SetActive(true);
		}
		yield return null;
	}

	public void flipBack() {
		AudioManager.playCardFlip();
		DOTween.To((x) => {
			// x runs from -1 to 4 over 2.5 s at 2 units per second and is clamped, so the flip
			// completes after 1 s and the cards stay face up for 1.5 s before the dialog hides.
			x = Mathf.Clamp(x, -1, 1);
			for(int i = 0; i < 3; i++) {
				Cards[i].transform.localScale = new Vector3(x, 1, 1);
				CardText[i].gameObject.SetActive(x > 0);
				CardGemImage[i].gameObject.SetActive(x > 0);
			}
		}, -1, 4, 2.5f).SetEase(Ease.Linear)
			.OnComplete(() => {
				gameObject.SetActive(false);
			});
	}

	public int value(int card) {
		// For example, after one swap of slots 0 and 2, myMap is {2,1,0}, so value(0) returns the
		// losing card's value.
		return myCardValue[myMap[card]];
	}
};
