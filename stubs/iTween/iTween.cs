// Stand-in for the iTween plug-in: MoveTo along a "path", run on PlayerLoop.TweenUpdate.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween
{
	public enum EaseType { easeInOutSine }

	private static List<iTween> myMoves = new List<iTween>();

	private GameObject myTarget;
	private bool myLocal;
	private float myCreatedAt, myTime;
	private EaseType? myEase;
	private Action myOnComplete;
	private List<Vector3> myPoints = new List<Vector3>();
	private List<float> myLengths = new List<float>();
	private float myTotal;

	// Keys read: "path" (Vector3[]), "movetopath" (bool, default true: first go from where the object is),
	// "islocal" (bool), "time" (seconds, default 1), "easetype" (EaseType; none: linear), "oncomplete" (System.Action).
	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween move = new iTween();
		move.myTarget = target;
		move.myLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
		move.myTime = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
		move.myEase = args.ContainsKey("easetype") ? (EaseType?)args["easetype"] : null;
		move.myOnComplete = args["oncomplete"] as Action;
		if (!args.ContainsKey("movetopath") || (bool)args["movetopath"])
			move.myPoints.Add(move.position);
		move.myPoints.AddRange((Vector3[])args["path"]);
		for (int i = 1; i < move.myPoints.Count; i++) {
			move.myLengths.Add(Vector3.Distance(move.myPoints[i - 1], move.myPoints[i]));
			move.myTotal += move.myLengths[i - 1];
		}
		move.myCreatedAt = Time.time;
		PlayerLoop.TweenUpdate -= update;
		PlayerLoop.TweenUpdate += update;
		PlayerLoop.Resetting -= reset;
		PlayerLoop.Resetting += reset;
		myMoves.Add(move);
	}

	// Turns name, value, name, value... into a table.
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	private Vector3 position {
		get { return myLocal ? myTarget.transform.localPosition : myTarget.transform.position; }
		set { if (myLocal) myTarget.transform.localPosition = value; else myTarget.transform.position = value; }
	}

	private static void update()
	{
		foreach (iTween move in myMoves.ToArray()) {
			if (move.myTarget == null || move.step(Time.time - move.myCreatedAt))
				myMoves.Remove(move);
		}
	}

	private static void reset()
	{
		myMoves.Clear();
	}

	// Returns true when done.
	private bool step(float elapsed)
	{
		bool done = myTime <= 0 || elapsed >= myTime;
		float t = done ? 1 : elapsed / myTime;
		if (myEase == EaseType.easeInOutSine)
			t = -0.5f * (Mathf.Cos(Mathf.PI * t) - 1);
		float d = t * myTotal;
		Vector3 p = myPoints[myPoints.Count - 1];
		for (int i = 0; i < myLengths.Count; i++) {
			if (d <= myLengths[i] && myLengths[i] > 0) {
				p = myPoints[i] + (myPoints[i + 1] - myPoints[i]) * (d / myLengths[i]);
				break;
			}
			d -= myLengths[i];
		}
		position = p;
		if (done && myOnComplete != null) {
			try {
				myOnComplete();
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}
		return done;
	}
}
