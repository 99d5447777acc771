// Stand-in for the UniExtensions plug-in: its random source, list and GameObject extensions, and ExtCoroutine.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UniExtensions
{
	public static class Rnd
	{
		public static System.Random rnd = new System.Random();
	}

	public static class ListExtensions
	{
		// Fisher-Yates with Rnd.rnd, so a seeded game shuffles the same way.
		public static void Shuffle<T>(this IList<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--) {
				int j = Rnd.rnd.Next(i + 1);
				T temp = list[i];
				list[i] = list[j];
				list[j] = temp;
			}
		}

		// Removes and returns the last item.
		public static T Pop<T>(this List<T> list)
		{
			T last = list[list.Count - 1];
			list.RemoveAt(list.Count - 1);
			return last;
		}
	}

	public static class GameObjectExtensions
	{
		// Puts the object and all its descendants on that layer.
		public static void SetLayer(this GameObject go, int layer)
		{
			go.layer = layer;
			foreach (Transform child in go.transform)
				child.gameObject.SetLayer(layer);
		}
	}
}

namespace UniExtensions.Async
{
	// A coroutine that can be stopped from outside: run GetEnumerator() with StartCoroutine, end it with Abort().
	public class ExtCoroutine
	{
		private IEnumerator myRoutine;
		private bool myAborted;

		public ExtCoroutine(IEnumerator routine) { myRoutine = routine; }

		public void Abort() { myAborted = true; }

		public IEnumerator GetEnumerator()
		{
			while (!myAborted && myRoutine.MoveNext())
				yield return myRoutine.Current;
		}
	}
}
