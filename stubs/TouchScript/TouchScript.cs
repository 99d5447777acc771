// Stand-in for the TouchScript plug-in: tap and meta gestures whose device side (Tap, Begin, Move, End) the host calls.
using System;
using UnityEngine;

namespace TouchScript
{
	public class TouchPoint
	{
		public Vector2 Position { get; private set; }   // screen pixels
		public TouchPoint(Vector2 position) { Position = position; }
	}

	internal static class Raise
	{
		// Calls each handler on its own, so that one that throws does not stop the others.
		public static void Each<T>(EventHandler<T> handlers, object sender, T args)
		{
			if (handlers == null) return;
			foreach (EventHandler<T> handler in handlers.GetInvocationList()) {
				try {
					handler(sender, args);
				} catch (Exception e) {
					Debug.LogException(e);
				}
			}
		}
	}
}

namespace TouchScript.Hit
{
	// What a touch hit (the real plug-in's hit-test result).
	public struct TouchHit
	{
	}
}

namespace TouchScript.Gestures
{
	public class TapGesture : MonoBehaviour
	{
		public event EventHandler<EventArgs> Tapped;

		// Device side: a tap on this object.
		public void Tap()
		{
			if (gameObject.activeInHierarchy && enabled) Raise.Each(Tapped, this, EventArgs.Empty);
		}
	}

	public class MetaGestureEventArgs : EventArgs
	{
		public TouchPoint Touch { get; private set; }
		public MetaGestureEventArgs(TouchPoint touch) { Touch = touch; }
	}

	public class MetaGesture : MonoBehaviour
	{
		public event EventHandler<MetaGestureEventArgs> TouchBegan;
		public event EventHandler<MetaGestureEventArgs> TouchMoved;
		public event EventHandler<MetaGestureEventArgs> TouchEnded;

		// Device side: a touch going down, moving and lifting at these screen positions.
		public void Begin(Vector2 screenPos) { raise(TouchBegan, screenPos); }
		public void Move(Vector2 screenPos) { raise(TouchMoved, screenPos); }
		public void End(Vector2 screenPos) { raise(TouchEnded, screenPos); }

		private void raise(EventHandler<MetaGestureEventArgs> handlers, Vector2 screenPos)
		{
			if (gameObject.activeInHierarchy && enabled) Raise.Each(handlers, this, new MetaGestureEventArgs(new TouchPoint(screenPos)));
		}
	}
}
