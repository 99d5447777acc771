// Stand-in for Unity's UI module (UnityEngine.UI Text, Image, Button; UnityEngine.Events UnityEvent).
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		List<UnityAction> myListeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { myListeners.Add(call); }

		public void Invoke()
		{
			foreach (UnityAction call in myListeners.ToArray())
				call();
		}
	}
}

namespace UnityEngine.UI
{
	public class CanvasRenderer
	{
		float myFrom = 1f, myTo = 1f, myStart, myDuration;

		public void fade(float alpha, float duration)
		{
			myFrom = GetAlpha();
			myTo = alpha;
			myStart = Time.time;
			myDuration = duration;
		}

		public float GetAlpha()
		{
			return myDuration <= 0 ? myTo : Mathf.Lerp(myFrom, myTo, (Time.time - myStart) / myDuration);
		}
	}

	public class Graphic : Behaviour
	{
		public CanvasRenderer canvasRenderer { get; } = new CanvasRenderer();

		/// <summary>
		/// This stub ignores ignoreTimeScale and always fades by Time.time, unlike Unity, which
		/// uses unscaled time when it is true.
		/// </summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { canvasRenderer.fade(alpha, duration); }
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		public float fillAmount = 1f;
	}

	public class Button : Behaviour
	{
		public class ButtonClickedEvent : Events.UnityEvent
		{
		}
	}
}
