// Stand-in for the iTween plug-in: MoveTo along a "path", run as a tween of the DOTween stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class iTween
{
	public enum EaseType { easeInOutSine }

	// Keys read: "path" (Vector3[]), "movetopath" (bool, default true: first go from where the object is),
	// "islocal" (bool), "time" (seconds, default 1), "easetype" (EaseType; none: linear), "oncomplete" (System.Action).
	public static void MoveTo(GameObject target, Hashtable args)
	{
		Transform t = target.transform;
		bool qLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
		List<Vector3> points = new List<Vector3>();
		Tweener move = new Tweener(t, args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f, () => {
			if (!args.ContainsKey("movetopath") || (bool)args["movetopath"])
				points.Add(qLocal ? t.localPosition : t.position);
			points.AddRange((Vector3[])args["path"]);
			return 0;
		}, e => {
			Vector3 p = ShortcutExtensions.pointAt(points, e);
			if (qLocal) t.localPosition = p; else t.position = p;
		});
		move.SetEase(args.ContainsKey("easetype") ? Ease.InOutSine : Ease.Linear).OnComplete(args["oncomplete"] as Action);
	}

	// Turns name, value, name, value... into a table.
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}
}
