/*
 * Controls a player token: it moves along a tweened path, swaps its sprite, grows with its share,
 * and can draw a textured line to its player area. Awake creates one line per token from the
 * prefab and keeps it hidden. When the line is on, LateUpdate redraws it each frame.
 * showLine(true) needs a non-null playerArea, because LateUpdate reads it and looks up its
 * "In-Hand Icon" child.
 */
using UnityEngine;
using DG.Tweening;

public class ViewPlayerToken : MonoBehaviour {
	//////////////////////////////////////////////////
	[Header("Prefabs")]
	//////////////////////////////////////////////////

	public GameObject TexturedLinePrefab;


	private TexturedLine myLine;
	private Transform myPlayerArea;
	private bool myQShowLine;

	private SpriteRenderer myRenderer;
	private Transform myTransform;

	void Awake() {
		myRenderer = GetComponentInChildren<SpriteRenderer>();

		myLine = Instantiate(TexturedLinePrefab).GetComponent<TexturedLine>();
		myLine.gameObject.SetActive(false);
		myQShowLine = false;

		myTransform = GetComponent<Transform>();
	}

	void LateUpdate() {
		if(!myQShowLine) {
			return;
		}

		float depth = Logic.I.GameView.OverlayCanvas.planeDistance;

		// Past this world x, the line runs from the token to the hand icon; otherwise it collapses
		// to a zero-length line at the player area.
		if(transform.position.x > -3.64) {
			myLine.setLine(transform.position, myPlayerArea.Find("In-Hand Icon").position, depth + 0.25f, 0.03f);
		} else {
			myLine.setLine(myPlayerArea.position, myPlayerArea.position, depth + 0.25f, 0.03f);
		}
	}

	public void showLine(bool qShow, Transform playerArea = null) {
		myQShowLine = qShow;
		myPlayerArea = playerArea;
		myLine.gameObject.SetActive(qShow);
	}

	public void moveTo(float delay, float duration, params Vector3[] pos) {
		// Smooth Catmull-Rom path through the given points, at 25 samples per segment, facing
		// slightly ahead along the path.
		transform.DOPath(pos, duration, PathType.CatmullRom, PathMode.TopDown2D, 25)
			.SetDelay(delay)
			.SetEase(Ease.OutQuad)
			.SetLookAt(0.001f);
	}

	public void replaceIcon(Sprite icon) {
		myRenderer.sprite = icon;
	}

	public void resize(int share) {
		// Each share adds a third of the base size: share 0 gives 1.0, share 3 gives 1.99, reached
		// with an elastic ease over 2.5 s.
		float shareSize = 1.0f + 0.33f * share;

		transform.DOScale(shareSize * Vector3.one, 2.5f).SetEase(Ease.OutElastic);
	}
};
