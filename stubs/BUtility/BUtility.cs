// Stand-in for the BUtility plug-in: MathUtil's random helpers (drawing from UnityEngine.Random) and ListUtil.In.
using System.Collections.Generic;

namespace BUtility
{
	public static class MathUtil
	{
		// 0 to n-1.
		public static int RandomRange(int n) { return UnityEngine.Random.Range(0, n); }

		// -1 or +1.
		public static int RandomSign { get { return UnityEngine.Random.value < 0.5f ? -1 : 1; } }
	}

	public static class ListUtil
	{
		// Is the value one of those given?
		public static bool In<T>(this T value, params T[] values)
		{
			foreach (T v in values)
				if (EqualityComparer<T>.Default.Equals(value, v)) return true;
			return false;
		}
	}
}
