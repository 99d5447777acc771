/*
 * Drives one pie-menu option through two Images: one shows the option's sprite, turned about z,
 * and one uses its fill amount to show selection or a countdown. qSelected sets the fill once,
 * countdownTimer animates it from full to empty, and stopCountdown ends that animation early and
 * restores a full fill.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PieMenuOption : MonoBehaviour
{
	private bool myQSelected;
	private float myTimerPercent;
	private Tweener myTimerTween;
	public Image mySelectTimer;
	public Image myOptionIcon;

	void Start()
	{
	}

	//----------------------------------------------------------------------
	// Decides whether this option appears selected or not:
	//----------------------------------------------------------------------
	public void qSelected(bool qSelected, float percent = 0)
	{
		myQSelected = qSelected;
		myTimerPercent = percent;
		// Selection overrides the percent: qSelected(true, 0.25f) shows a full fill, while
		// qSelected(false, 0.25f) shows a quarter fill.
		mySelectTimer.fillAmount = myQSelected ? 1f : percent;
	}

	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	public void countdownTimer(float duration)
	{
		// The linear ease drains the fill at a steady rate, so a 2 s duration loses about half the
		// fill each second; OnComplete snaps the fill back to full.
		myTimerTween = DOTween.To(v => {mySelectTimer.fillAmount = v;}, 1f, 0f, duration+0.03f).SetEase(Ease.Linear).OnComplete(() => {mySelectTimer.fillAmount = 1f;});
	}

	//----------------------------------------------------------------------
	//----------------------------------------------------------------------
	public void stopCountdown()
	{
		// Kill(false) stops the tween without completing it, so its OnComplete does not run and
		// the next line sets the full fill itself.
		myTimerTween.Kill(false);
		mySelectTimer.fillAmount = 1f;	
	}

	//----------------------------------------------------------------------
	// Sets the sprite that appears for this option, and its local angle
	//----------------------------------------------------------------------
	public void setOption(Sprite option, float angle = 0)
	{	
		myOptionIcon.sprite = option;
		// Sets the world rotation, so any rotation inherited from the parent is replaced.
		myOptionIcon.transform.rotation = Quaternion.Euler(0f, 0f, angle);
	}	
}
