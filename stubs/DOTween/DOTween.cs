// Stand-in for the DOTween plug-in's core (DG.Tweening.DOTween, Tweener, the enums): tweens run on PlayerLoop.TweenUpdate.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease { Linear, InQuad, OutQuad, InOutSine, OutBack, OutElastic }
	public enum PathType { CatmullRom }
	public enum PathMode { Full3D, TopDown2D }
	public enum RotateMode { Fast, LocalAxisAdd }

	public static class TweenExtensions
	{
		// An extension, as in DOTween: a tween that was never made is killed quietly
		public static void Kill(this Tweener t, bool complete = false)
		{
			if (t != null) t.kill(complete);
		}
	}

	public static class DOTween
	{
		private static List<Tweener> myTweens = new List<Tweener>();

		// Virtual tween: calls setter with the value going from startValue to endValue.
		public static Tweener To(Action<float> setter, float startValue, float endValue, float duration)
		{
			return new Tweener(null, duration, () => Mathf.Abs(endValue - startValue),
				e => setter(startValue + (endValue - startValue) * e));
		}

		// Kills the tweens of that target (a GameObject also stands for its transform); returns how many.
		public static int Kill(object target)
		{
			GameObject go = target as GameObject;
			Transform tr = go != null ? go.transform : null;
			int count = 0;
			foreach (Tweener t in myTweens.ToArray()) {
				if (t.active && (Equals(t.target, target) || (tr != null && Equals(t.target, tr)))) {
					t.kill(false);
					count++;
				}
			}
			return count;
		}

		internal static void add(Tweener t)
		{
			// Re-hooking each time keeps us subscribed even if the engine cleared its events.
			PlayerLoop.TweenUpdate -= update;
			PlayerLoop.TweenUpdate += update;
			PlayerLoop.Unloading -= reset;
			PlayerLoop.Unloading += reset;
			myTweens.Add(t);
		}

		private static void update()
		{
			foreach (Tweener t in myTweens.ToArray())
				t.step(Time.time);
			myTweens.RemoveAll(t => !t.active);
		}

		private static void reset()
		{
			myTweens.Clear();
		}

		internal static float ease(Ease ease, float t)
		{
			switch (ease) {
			case Ease.InQuad: return t * t;
			case Ease.OutQuad: return -t * (t - 2);
			case Ease.InOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1);
			case Ease.OutBack:
				const float s = 1.70158f;
				t -= 1;
				return t * t * ((s + 1) * t + s) + 1;
			case Ease.OutElastic:
				if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
				const float p = 0.3f;
				return Mathf.Pow(2, -10 * t) * Mathf.Sin((t - p / 4) * (2 * Mathf.PI) / p) + 1;
			default: return t;
			}
		}
	}

	public class Tweener
	{
		internal object target;
		internal float lookAhead = -1;
		private Func<float> myStartup;   // captures the start values, returns the distance to cover
		private Action<float> myApply;   // applies an eased fraction
		private float myCreatedAt, myDelay, myDuration;
		private int myLoops = 1;
		private Ease myEase = Ease.OutQuad;   // DOTween's default ease
		private bool mySpeedBased, myStarted, myDone;
		private Action myOnStart, myOnComplete;

		internal Tweener(object target, float duration, Func<float> startup, Action<float> apply)
		{
			this.target = target;
			myDuration = duration;
			myStartup = startup;
			myApply = apply;
			myCreatedAt = Time.time;
			DOTween.add(this);
		}

		public Tweener SetEase(Ease ease) { myEase = ease; return this; }
		public Tweener SetDelay(float delay) { myDelay = delay; return this; }
		public Tweener OnStart(Action action) { myOnStart = action; return this; }
		public Tweener OnComplete(Action action) { myOnComplete = action; return this; }
		// loops = -1: forever.
		public Tweener SetLoops(int loops) { myLoops = loops == 0 ? 1 : loops; return this; }
		// The duration is then read as units per second.
		public Tweener SetSpeedBased(bool isSpeedBased) { mySpeedBased = isSpeedBased; return this; }
		// Path tweens turn toward a point lookAhead (fraction of the path) further on.
		public Tweener SetLookAt(float lookAhead) { this.lookAhead = lookAhead; return this; }

		internal bool active { get { return !myDone; } }

		internal void kill(bool complete)
		{
			if (myDone) return;
			if (!complete) { myDone = true; return; }
			if (!myStarted) start();
			if (!myDone) finish();
		}

		public CustomYieldInstruction WaitForCompletion() { return new TweenWait(this); }

		internal void step(float now)
		{
			if (myDone) return;
			if (targetGone()) { myDone = true; return; }
			float elapsed = now - myCreatedAt - myDelay;
			if (elapsed < 0) return;
			if (!myStarted) {
				start();
				if (myDone) return;
			}
			if (myDuration <= 0 || (myLoops > 0 && elapsed >= myDuration * myLoops)) {
				finish();
				return;
			}
			apply((elapsed % myDuration) / myDuration);
		}

		private void start()
		{
			myStarted = true;
			float distance = myStartup();
			if (mySpeedBased) myDuration = myDuration > 0 ? distance / myDuration : 0;
			call(myOnStart);
		}

		private void finish()
		{
			apply(1);
			if (myDone) return;
			myDone = true;
			call(myOnComplete);
		}

		private void apply(float fraction)
		{
			try {
				myApply(DOTween.ease(myEase, fraction));
			} catch (Exception e) {
				Debug.LogException(e);
				myDone = true;
			}
		}

		private static void call(Action action)
		{
			if (action == null) return;
			try {
				action();
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}

		private bool targetGone()
		{
			UnityEngine.Object o = target as UnityEngine.Object;
			if (o is null) return false;
			if (o == null) return true;
			Component c = o as Component;
			return c != null && c.gameObject == null;
		}

		private class TweenWait : CustomYieldInstruction
		{
			private Tweener myTween;
			public TweenWait(Tweener tween) { myTween = tween; }
			public override bool keepWaiting { get { return myTween.active; } }
		}
	}
}
