// Stand-in for the Unity engine's player loop: scenes, Awake/Start/Update/LateUpdate, coroutines, destruction, cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		public static float Step = 1f / 30f;
		public static event Action TweenUpdate;
		public static event Action Unloading; // the scene's objects go: a reset or a scene load

		internal static List<GameObject> ourObjects = new List<GameObject>();
		static Dictionary<int, Action> ourScenes = new Dictionary<int, Action>();
		static List<Coroutine> ourCoroutines = new List<Coroutine>();
		static List<KeyValuePair<Object, float>> ourDoomed = new List<KeyValuePair<Object, float>>();
		static Dictionary<MonoBehaviour, Action[]> ourMessages = new Dictionary<MonoBehaviour, Action[]>();
		static bool ourQBuilding;
		static int? ourPendingScene;
		internal static int ourSceneIndex = -1;

		public static void RegisterScene(int buildIndex, Action build) { ourScenes[buildIndex] = build; }

		public static void Reset()
		{
			if (Unloading != null) Unloading();
			foreach (GameObject go in ourObjects.ToList()) destroyNow(go);
			ourCoroutines.Clear();
			ourDoomed.Clear();
			ourScenes.Clear();
			ourPendingScene = null;
			ourSceneIndex = -1;
			Time.time = 0;
			Application.QQuitRequested = false;
		}

		internal static void loadScene(int index) { ourPendingScene = index; }

		public static void Run(float seconds)
		{
			for (float end = Time.time + seconds - Step / 2; Time.time < end && !Application.QQuitRequested; )
				Tick(Step);
		}

		public static void Tick(float dt)
		{
			if (ourPendingScene.HasValue)
			{
				int index = ourPendingScene.Value;
				ourPendingScene = null;
				if (Unloading != null) Unloading();
				foreach (GameObject go in ourObjects.ToList()) destroyNow(go);
				ourSceneIndex = index;
				ourQBuilding = true;
				try { ourScenes[index](); }
				finally { ourQBuilding = false; }
				foreach (GameObject go in ourObjects.Where(go => go.transform.parent == null).ToList()) awaken(go);
			}
			Time.deltaTime = dt;
			Time.time += dt;
			List<MonoBehaviour> live = behaviours();
			foreach (MonoBehaviour b in live.Where(b => !b.myQStarted))
			{
				if (!running(b)) continue;
				b.myQStarted = true;
				MethodInfo start = b.message("Start");
				if (start == null) continue;
				if (start.ReturnType == typeof(IEnumerator))
					safely(() => b.StartCoroutine((IEnumerator)start.Invoke(b, null)));
				else
					safely(() => start.Invoke(b, null));
			}
			call(live, 0);
			stepCoroutines(false);
			if (TweenUpdate != null) safely(TweenUpdate);
			call(live, 1);
			stepCoroutines(true);
			foreach (var kvp in ourDoomed.Where(kvp => kvp.Value <= Time.time).ToList())
			{
				ourDoomed.Remove(kvp);
				destroyNow(kvp.Key);
			}
		}

		static List<MonoBehaviour> behaviours()
		{
			return ourObjects.SelectMany(go => go.myComponents.OfType<MonoBehaviour>()).ToList();
		}

		static bool running(MonoBehaviour b) { return b && b.enabled && b.gameObject.activeInHierarchy; }

		// Update (0) or LateUpdate (1) on the started, running behaviours
		static void call(List<MonoBehaviour> live, int which)
		{
			foreach (MonoBehaviour b in live)
			{
				if (!b.myQStarted || !running(b)) continue;
				Action[] messages;
				if (!ourMessages.TryGetValue(b, out messages))
				{
					messages = new Action[2];
					string[] names = { "Update", "LateUpdate" };
					for (int i = 0; i < 2; i++)
					{
						MethodInfo m = b.message(names[i]);
						if (m != null) messages[i] = (Action)m.CreateDelegate(typeof(Action), b);
					}
					ourMessages[b] = messages;
				}
				if (messages[which] != null) safely(messages[which]);
			}
		}

		internal static void safely(Action a)
		{
			try { a(); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (Exception e) { Debug.LogException(e); }
		}

		internal static void register(GameObject go) { ourObjects.Add(go); }

		// Awake on every behaviour under go that is active in the hierarchy and has not woken yet
		internal static void awaken(GameObject go)
		{
			if (ourQBuilding || !go.activeInHierarchy) return;
			foreach (MonoBehaviour b in go.myComponents.OfType<MonoBehaviour>().ToList())
			{
				if (b.myQAwoken || !b) continue;
				b.myQAwoken = true;
				MethodInfo awake = b.message("Awake");
				if (awake != null) safely(() => awake.Invoke(b, null));
			}
			foreach (Transform child in go.transform.myChildren.ToList())
				awaken(child.gameObject);
		}

		internal static void destroyLater(Object o, float t)
		{
			if (!ReferenceEquals(o, null)) ourDoomed.Add(new KeyValuePair<Object, float>(o, Time.time + t));
		}

		internal static void destroyNow(Object o)
		{
			if (ReferenceEquals(o, null) || o.myQDestroyed) return;
			GameObject go = o as GameObject;
			if (go == null)
			{
				Component c = o as Component;
				if (c != null) c.gameObject.myComponents.Remove(c);
				o.myQDestroyed = true;
				return;
			}
			foreach (Transform child in go.transform.myChildren.ToList()) destroyNow(child.gameObject);
			if (go.transform.parent != null) go.transform.parent.myChildren.Remove(go.transform);
			foreach (Component c in go.myComponents)
			{
				c.myQDestroyed = true;
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null) ourMessages.Remove(b);
			}
			go.myQDestroyed = true;
			ourObjects.Remove(go);
		}

		internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine() { myOwner = owner };
			co.myStack.Push(routine);
			ourCoroutines.Add(co);
			advance(co);
			return co;
		}

		static void finish(Coroutine co)
		{
			co.myQDone = true;
			ourCoroutines.Remove(co);
		}

		static void stepCoroutines(bool qEndOfFrame)
		{
			foreach (Coroutine co in ourCoroutines.ToList())
			{
				if (co.myQDone) continue;
				if (!co.myOwner || !co.myOwner.gameObject.activeInHierarchy) { finish(co); continue; }
				// WaitForEndOfFrame resumes right after LateUpdate in the same Tick, while Unity
				// resumes it after the frame has been rendered.
				if (co.myWait is WaitForEndOfFrame != qEndOfFrame) continue;
				if (co.myWait is WaitForSeconds && Time.time < co.myUntil) continue;
				if (co.myWait is Coroutine && !((Coroutine)co.myWait).myQDone) continue;
				advance(co);
			}
		}

		// Runs the coroutine up to its next yield
		static void advance(Coroutine co)
		{
			co.myWait = null;
			while (co.myStack.Count > 0)
			{
				IEnumerator top = co.myStack.Peek();
				bool qMore;
				try { qMore = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					finish(co);
					return;
				}
				if (!qMore) { co.myStack.Pop(); continue; }
				object wait = top.Current;
				if (wait is IEnumerator) { co.myStack.Push((IEnumerator)wait); continue; }
				co.myWait = wait;
				if (wait is WaitForSeconds) co.myUntil = Time.time + ((WaitForSeconds)wait).mySeconds;
				return;
			}
			finish(co);
		}

		// Instantiate: clones the hierarchy; fields that pointed inside the original point at the clone's own objects
		internal static Object clone(GameObject original, Object asked, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool qBuilding = ourQBuilding;
			ourQBuilding = true;
			GameObject copy;
			try
			{
				copy = cloneTree(original, map);
				foreach (var kvp in map.Where(kvp => kvp.Key is Component && !(kvp.Key is Transform)).ToList())
					copyFields(kvp.Key, kvp.Value, map);
			}
			finally { ourQBuilding = qBuilding; }
			copy.name = original.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.transform.localScale = original.transform.lossyScale;
			awaken(copy);
			return map[asked];
		}

		static GameObject cloneTree(GameObject original, Dictionary<Object, Object> map)
		{
			GameObject copy = original.transform is RectTransform ? new GameObject(original.name, typeof(RectTransform)) : new GameObject(original.name);
			copy.myQActiveSelf = original.myQActiveSelf;
			copy.layer = original.layer;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.localScale = original.transform.localScale;
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (Component c in original.myComponents.Skip(1))
				map[c] = copy.AddComponent(c.GetType());
			foreach (Transform child in original.transform.myChildren)
			{
				GameObject childCopy = cloneTree(child.gameObject, map);
				childCopy.transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		static void copyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly) continue;
					// Each public, non-readonly field is copied with only Object references and
					// array elements remapped, so Lists and other class instances are shared
					// between original and clone; Unity's Instantiate gives the clone its own
					// copies of serialized lists and serializable classes, and also copies
					// serialized private fields.
					f.SetValue(to, remap(f.GetValue(from), map));
				}
			}
		}

		static object remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			if (!ReferenceEquals(o, null)) return map.ContainsKey(o) ? map[o] : o;
			Array a = value as Array;
			if (a != null)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(remap(a.GetValue(i), map), i);
				return copy;
			}
			return value;
		}
	}
}
