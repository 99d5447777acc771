/*
 * Drives one player's seat on screen: a pie menu of options, the in-hand gem count, the chest
 * money, the Ignot count, an optional expected-value readout, a thieving-monkey animation, a catch
 * minigame, and the end-of-game ribbon with achievement badges. Start hides every element and
 * hooks a tap on the expected-value label to toggle it. showOptions stores the option list and
 * callback that optionMenuCb later reads, so it must run before the menu reports a selection.
 * setInHand refreshes the expected value, because that figure depends on the hand.
 */
using TouchScript.Hit;
using TouchScript.Gestures;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class ViewPlayer : MonoBehaviour {
	/// <summary>
	/// Seat index: passed back to every option callback and used to index
	/// Logic.I.State.myPotentialPlayers and Logic.I.setAsAI.
	/// </summary>
	public int TablePosition;

	//////////////////////////////////////////////////
	[Header("Game Elements")]
	//////////////////////////////////////////////////

	public PieMenu OptionMenu;

	public GameObject HandIcon, HandGemsText, HandGemIcon;
	public Text ExpectedValue;

	public GameObject ChestIcon, ChestMoneyText, IgnotIcon, IgnotCountText;

	//////////////////////////////////////////////////
	[Header("Adventures")]
	//////////////////////////////////////////////////

	public ViewMiniGameCatch CatchGame;
	public GameObject ThievingMonkey;

	//////////////////////////////////////////////////
	[Header("Game Over Ribbon")]
	//////////////////////////////////////////////////

	public GameObject PlaceRibbon;
	public GameObject AchievementTimid;
	public GameObject AchievementMostGemsLost, AchievementHighestScore, AchievementDeepestExplored, AchievementBold, AchievementSkynet;

	private bool myQShowExpectedValue;

	void Start() {
		OptionMenu.gameObject.SetActive(false);

		HandIcon.SetActive(false);
		HandGemsText.SetActive(false);
		HandGemIcon.SetActive(false);

		ThievingMonkey.SetActive(false);
		CatchGame.gameObject.SetActive(false);

		ChestIcon.SetActive(false);
		ChestMoneyText.SetActive(false);
		IgnotIcon.SetActive(false);
		IgnotCountText.SetActive(false);

		PlaceRibbon.SetActive(false);
		AchievementTimid.SetActive(false);
		AchievementMostGemsLost.SetActive(false);
		AchievementHighestScore.SetActive(false);
		AchievementDeepestExplored.SetActive(false);
		AchievementBold.SetActive(false);
		AchievementSkynet.SetActive(false);

		myQShowExpectedValue = false;
		ExpectedValue.text = string.Empty;
		// Each tap flips the flag and redraws, so the label alternates between empty and the
		// current expected value.
		ExpectedValue.GetComponent<TapGesture>().Tapped += (object sender, EventArgs e) => {
			toggleExpectedValue();
		};
	}


	//////////////////////////////////////////////////
	// Options
	//////////////////////////////////////////////////

	public void showOptions(List<Model.Options> options, Action<int, Model.Options?> cb, params float[] turnAngles) {
		// A null list only hides the menu; the options and callback stored by an earlier call stay
		// in place.
		if(options == null) {
			OptionMenu.gameObject.SetActive(false);
			return;
		}

		OptionMenu.gameObject.SetActive(true);

		View view = Logic.I.GameView;
		// Six pie slots; slot 1 starts with the AI-controlled icon, and the loop below fills the
		// others.
		Sprite[] icons =  new Sprite[6] {
			null, view.OptionIcons[(int)Model.Options.AI_CONTROLLED], null, null, null, null
		};

		for(int n = 0; n < options.Count; n++) {
			if(options[n] != Model.Options.BLANK) {
				// Options are laid around the pie backwards: n=0 goes to slot 0, n=1 to slot 5,
				// n=2 to slot 4. BLANK leaves its slot null. With six or more options, n=5
				// overwrites the AI slot and n=6 wraps back to slot 0.
				icons[(6 - n) % 6] = view.OptionIcons[(int)options[n]];
			}
		}

		OptionMenu.options(icons, optionMenuCb, turnAngles);

		myOptions = options.ToArray();
		myCallback = cb;
	}

	public void optionMenuIcon(Sprite icon) {
		OptionMenu.currentIcon(icon);
	}


	//////////////////////////////////////////////////
	// Pie menu options
	//////////////////////////////////////////////////

	private Model.Options[] myOptions;
	private Action<int, Model.Options?> myCallback;

	/// <summary>
	/// Index -1 reports null, with NULL_SELECTION when selected and SELECTING otherwise. Selecting
	/// slot 1 marks the seat as AI. Any other selected slot clears AI and returns the matching
	/// option. An unselected slot other than -1 leaves option at BLANK and calls nothing. The
	/// option variable only chooses the centre icon.
	/// </summary>
	private void optionMenuCb(int index, bool qSelected) {
		View view = Logic.I.GameView;
		Model.Options option = Model.Options.BLANK;

		if(index == -1) {
			if(qSelected) {
				option = Model.Options.NULL_SELECTION;
				myCallback(TablePosition, null);
			} else {
				option = Model.Options.SELECTING;
				myCallback(TablePosition, null);
			}
		} else if(index == 1 && qSelected) {
			option = Model.Options.AI_CONTROLLED;
			Logic.I.setAsAI(TablePosition, true);
			myCallback(TablePosition, null);
		} else if(qSelected) {
			option = Model.Options.NON_NULL_SELECTION;
			Logic.I.setAsAI(TablePosition, false);
			// (6 - index) % 6 reverses the mapping used in showOptions: slot 5 gives options[1],
			// slot 4 gives options[2], slot 0 gives options[0].
			myCallback(TablePosition, myOptions[(6 - index) % 6]);
		}

		// OptionIcons is indexed by enum value, so it needs an entry for each status value used
		// here, BLANK included.
		OptionMenu.currentIcon(view.OptionIcons[(int)option]);
	}


	//////////////////////////////////////////////////
	// Timer control
	//////////////////////////////////////////////////

	public void countdown(float duration) {
		OptionMenu.Center.countdownTimer(duration);
	}

	public void stopCountdown() {
		OptionMenu.Center.stopCountdown();
	}


	//////////////////////////////////////////////////
	// Hand control
	//////////////////////////////////////////////////

	public void setInHand(int value) {
		// Zero or negative hides all three hand elements; the text is still written, so it holds
		// the last value.
		HandIcon.SetActive(value > 0);
		HandGemsText.SetActive(value > 0);
		HandGemIcon.SetActive(value > 0);

		HandGemsText.GetComponent<Text>().text = value.ToString();

		updateExpectedValue();
	}

	public void setInChest(int value) {
		ChestIcon.SetActive(value > 0);
		ChestMoneyText.SetActive(value > 0);

		// Shown as a dollar amount, e.g. 25 becomes "$25"; the label is hidden when the value is 0
		// or less.
		ChestMoneyText.GetComponent<Text>().text = "$" + value;
	}

	public void setIgnot(int value) {
		IgnotIcon.SetActive(value > 0);
		IgnotCountText.SetActive(value > 0);

		IgnotCountText.GetComponent<Text>().text = "x" + value;
	}

	public void animateThievingMonkey() {
		ThievingMonkey.SetActive(true);

		Image monkeyImage = ThievingMonkey.GetComponent<Image>();
		RectTransform monkeyRect = ThievingMonkey.GetComponent<RectTransform>();

		// Arcs from 128 left and 64 up, through the local origin, to 128 right and 64 up over 1.5
		// s, then hides itself. With movetopath false, iTween does not first move the object to
		// the start of the path.
		iTween.MoveTo(ThievingMonkey, iTween.Hash(
			"path", new Vector3[] { 128 * Vector3.left + 64 * Vector3.up, Vector3.zero, 128 * Vector3.right + 64 * Vector3.up },
			"movetopath", false,
			"islocal", true,
			"time", 1.5f,
			"easetype", iTween.EaseType.easeInOutSine,
			"oncomplete", (Action)(() => { ThievingMonkey.SetActive(false); })
		));
	}

	public void showTossCatchMinigame(bool qVisible) {
		if(qVisible) {
			CatchGame.gameObject.SetActive(true);
			// Starts 300 units below and rises to 100 above with an OutBack overshoot; the hide
			// branch slides it to zero in 0.25 s before deactivating it. The hand gem and Ignot
			// icons hidden here are not re-shown by the hide branch.
			CatchGame.GetComponent<RectTransform>().localPosition = 300 * Vector3.down;
			CatchGame.GetComponent<RectTransform>().DOLocalMove(100 * Vector3.up, 1.0f).SetEase(Ease.OutBack);

			HandGemIcon.SetActive(false);
			IgnotIcon.SetActive(false);
		} else {
			CatchGame.GetComponent<RectTransform>().DOLocalMove(Vector3.zero, 0.25f)
				.SetEase(Ease.Linear)
				.OnComplete(() => { CatchGame.gameObject.SetActive(false); });
		}
	}

	public void playTossCatch(List<ViewMiniGameCatch.TossedObject> tossedObjs, int difficulty) {
		CatchGame.startGame(tossedObjs, difficulty);
	}

	public void toggleExpectedValue() {
		myQShowExpectedValue = !myQShowExpectedValue;
		updateExpectedValue();
	}

	public void updateExpectedValue() {
		if(!myQShowExpectedValue) {
			ExpectedValue.text = string.Empty;
		} else {
			float expectedValue = Logic.I.State.myPotentialPlayers[TablePosition].expectedValue();
			string sign = (expectedValue >= 0) ? "+" : string.Empty;
			// One decimal place, with "+" for zero and above: 2.34 gives "+2.3", 0 gives "+0.0",
			// -0.5 gives "-0.5".
			ExpectedValue.text = sign + expectedValue.ToString("F1");
		}
	}

	public void showRibbon(Sprite s, bool qLarge = true) {
		PlaceRibbon.SetActive(true);
		PlaceRibbon.GetComponent<Image>().sprite = s;

		HandIcon.SetActive(false);
		HandGemsText.SetActive(false);
		HandGemIcon.SetActive(false);
		// This deactivates the whole label object, so later toggles only change the text of an
		// inactive label.
		ExpectedValue.gameObject.SetActive(false);
	}

	/// <summary>
	/// Each flag shows or hides its matching badge independently.
	/// </summary>
	public void showAchievements(bool qTimid, bool qMostLost, bool qHighestScore, bool qDeepestExplored, bool qBold, bool qSkynet) {
		AchievementTimid.SetActive(qTimid);
		AchievementMostGemsLost.SetActive(qMostLost);
		AchievementHighestScore.SetActive(qHighestScore);
		AchievementDeepestExplored.SetActive(qDeepestExplored);
		AchievementBold.SetActive(qBold);
		AchievementSkynet.SetActive(qSkynet);

	}
}
