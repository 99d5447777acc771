// Stand-in for DOTween's shortcut extensions (DG.Tweening.ShortcutExtensions) on Transform and AudioSource.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
		{
			return vector(t, () => t.position, v => t.position = v, endValue, duration);
		}

		public static Tweener DOMoveY(this Transform t, float endValue, float duration)
		{
			float start = 0;
			return new Tweener(t, duration, () => { start = t.position.y; return Mathf.Abs(endValue - start); },
				e => { Vector3 p = t.position; p.y = start + (endValue - start) * e; t.position = p; });
		}

		public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
		{
			return vector(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
		}

		public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
		{
			float start = 0;
			return new Tweener(t, duration, () => { start = t.localPosition.x; return Mathf.Abs(endValue - start); },
				e => { Vector3 p = t.localPosition; p.x = start + (endValue - start) * e; t.localPosition = p; });
		}

		public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
		{
			return vector(t, () => t.localScale, v => t.localScale = v, endValue, duration);
		}

		public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return rotation(t, () => t.rotation, q => t.rotation = q, endValue, duration, mode);
		}

		public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return rotation(t, () => t.localRotation, q => t.localRotation = q, endValue, duration, mode);
		}

		public static Tweener DOFade(this AudioSource a, float endValue, float duration)
		{
			float start = 0;
			return new Tweener(a, duration, () => { start = a.volume; return Mathf.Abs(endValue - start); },
				e => a.volume = start + (endValue - start) * e);
		}

		// Moves through the waypoints, starting from where the transform is; the path is made of
		// straight segments (CatmullRom is not curved here) and is covered at even speed.
		public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType,
			PathMode pathMode = PathMode.Full3D, int resolution = 10)
		{
			// pathMode and resolution are accepted but never read in this stub. In DOTween,
			// resolution sets how finely a curved path is sampled, and pathMode decides how
			// SetLookAt orients the object.
			List<Vector3> points = new List<Vector3>();
			Tweener tween = null;
			tween = new Tweener(t, duration, () => {
				points.Add(t.position);
				points.AddRange(path);
				return length(points);
			}, e => {
				Vector3 p = pointAt(points, e);
				if (tween.lookAhead >= 0) {
					// Turns in the table's plane (XY), the object's x axis toward the way ahead.
					Vector3 dir = pointAt(points, Mathf.Min(e + tween.lookAhead, 1)) - p;
					if (dir.x != 0 || dir.y != 0) t.rotation = Quaternion.Euler(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
				}
				t.position = p;
			});
			return tween;
		}

		private static float length(List<Vector3> points)
		{
			float total = 0;
			for (int i = 1; i < points.Count; i++)
				total += Vector3.Distance(points[i - 1], points[i]);
			return total;
		}

		// The point that fraction (0 to 1) of the way along the straight segments.
		internal static Vector3 pointAt(List<Vector3> points, float fraction)
		{
			float d = fraction * length(points);
			for (int i = 1; i < points.Count; i++) {
				float l = Vector3.Distance(points[i - 1], points[i]);
				if (d <= l && l > 0)
					return points[i - 1] + (points[i] - points[i - 1]) * (d / l);
				d -= l;
			}
			return points[points.Count - 1];
		}

		private static Tweener vector(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float duration)
		{
			Vector3 start = Vector3.zero;
			return new Tweener(t, duration, () => { start = get(); return Vector3.Distance(start, endValue); },
				e => set(start + (endValue - start) * e));
		}

		// Fast: each Euler angle the shortest way to the end one. LocalAxisAdd: turns by endValue (degrees) about the local axes.
		private static Tweener rotation(Transform t, Func<Quaternion> get, Action<Quaternion> set, Vector3 endValue,
			float duration, RotateMode mode)
		{
			Quaternion start = Quaternion.identity;
			Vector3 from = Vector3.zero, by = endValue;
			return new Tweener(t, duration, () => {
				start = get();
				if (mode == RotateMode.Fast) {
					from = start.eulerAngles;
					by = new Vector3(shortest(endValue.x - from.x), shortest(endValue.y - from.y), shortest(endValue.z - from.z));
				}
				return by.magnitude;
			}, e => set(mode == RotateMode.LocalAxisAdd ? start * Quaternion.Euler(by * e) : Quaternion.Euler(from + by * e)));
		}

		private static float shortest(float degrees)
		{
			degrees %= 360;
			return degrees > 180 ? degrees - 360 : degrees <= -180 ? degrees + 360 : degrees;
		}
	}
}
