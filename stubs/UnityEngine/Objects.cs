// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool myQDestroyed;
		public virtual string name { get; set; }

		static bool dead(Object o) { return ReferenceEquals(o, null) || o.myQDestroyed; }

		public static bool operator ==(Object a, Object b) { return dead(a) || dead(b) ? dead(a) && dead(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !dead(o); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && myQDestroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name; }

		public static void Destroy(Object o, float t = 0f) { PlayerLoop.destroyLater(o, t); }
		public static void DestroyImmediate(Object o) { PlayerLoop.destroyNow(o); }

		public static T Instantiate<T>(T original) where T : Object
		{
			GameObject go = original as GameObject ?? ((Component)(object)original).gameObject;
			return (T)PlayerLoop.clone(go, original, go.transform.position, go.transform.rotation);
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return PlayerLoop.ourObjects.Where(go => go.activeInHierarchy).SelectMany(go => go.myComponents.OfType<T>()).ToArray();
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject go = original as GameObject ?? ((Component)original).gameObject;
			return PlayerLoop.clone(go, original, position, rotation);
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> myComponents = new List<Component>();
		internal bool myQActiveSelf = true;
		public int layer;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Transform t = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			t.gameObject = this;
			myComponents.Add(t);
			PlayerLoop.register(this);
			foreach (Type c in components.Where(c => !typeof(Transform).IsAssignableFrom(c)))
				AddComponent(c);
		}

		public Transform transform { get { return (Transform)myComponents[0]; } }
		public bool activeSelf { get { return myQActiveSelf; } }
		public bool activeInHierarchy { get { return myQActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			bool was = activeInHierarchy;
			myQActiveSelf = value;
			// Only Awake is sent when the object becomes active; Unity also sends OnEnable here
			// and OnDisable on deactivation, which this stub never calls.
			if (!was && activeInHierarchy)
				PlayerLoop.awaken(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform))
			{
				// a UI object: its Transform becomes a RectTransform
				RectTransform rt = new RectTransform() { gameObject = this };
				rt.copyFrom(transform);
				myComponents[0] = rt;
				return rt;
			}
			Component c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			myComponents.Add(c);
			if (activeInHierarchy)
				PlayerLoop.awaken(this);
			return c;
		}

		public T GetComponent<T>() { return myComponents.OfType<T>().FirstOrDefault(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>(myComponents.OfType<T>());
			foreach (Transform child in transform.myChildren)
				if (includeInactive || child.gameObject.activeInHierarchy)
					found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
			return found.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public static GameObject Find(string name)
		{
			return PlayerLoop.ourObjects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field here, so enabling or disabling sends no OnEnable or OnDisable as Unity's
		/// property does; the loop just skips Start, Update and LateUpdate while it is false.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool myQAwoken, myQStarted;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.Log("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return PlayerLoop.startCoroutine(this, routine);
		}

		// Awake, Start, Update and LateUpdate as the script declares them, at any access level
		internal MethodInfo message(string name)
		{
			for (Type t = GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if (m != null) return m;
			}
			return null;
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal List<Transform> myChildren = new List<Transform>();
		Transform myParent;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal void copyFrom(Transform t)
		{
			localPosition = t.localPosition; localRotation = t.localRotation; localScale = t.localScale;
			myChildren = t.myChildren;
			myParent = t.myParent;
			if (myParent != null) myParent.myChildren[myParent.myChildren.IndexOf(t)] = this;
			foreach (Transform c in myChildren) c.myParent = this;
		}

		public Transform parent { get { return myParent; } set { SetParent(value); } }
		public Transform GetChild(int index) { return myChildren[index]; }
		public IEnumerator GetEnumerator() { return myChildren.ToList().GetEnumerator(); }

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (myParent != null) myParent.myChildren.Remove(this);
			myParent = p;
			if (p != null) p.myChildren.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return myParent == null ? local : myParent.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }
		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }

		public Vector3 position
		{
			get { return myParent == null ? localPosition : myParent.TransformPoint(localPosition); }
			set { localPosition = myParent == null ? value : myParent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return myParent == null ? localRotation : myParent.rotation * localRotation; }
			set { localRotation = myParent == null ? value : Quaternion.Inverse(myParent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return myParent == null ? localScale : Vector3.Scale(myParent.lossyScale, localScale); } }

		public void Rotate(float x, float y, float z, Space relativeTo = Space.Self)
		{
			if (relativeTo == Space.Self)
				localRotation = localRotation * Quaternion.Euler(x, y, z);
			else
				rotation = Quaternion.Euler(x, y, z) * rotation;
		}

		public void Translate(float x, float y, float z, Space relativeTo = Space.Self)
		{
			Vector3 v = new Vector3(x, y, z);
			position += relativeTo == Space.Self ? rotation * v : v;
		}

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				t = t.myChildren.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		[Obsolete("FindChild has been deprecated. Use Find instead (UnityUpgradable) -> Find([mscorlib] System.String)", false)]
		public Transform FindChild(string path) { return Find(path); }
	}

	public class RectTransform : Transform
	{
	}

	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour myOwner;
		internal Stack<IEnumerator> myStack = new Stack<IEnumerator>();
		internal object myWait;
		internal float myUntil;
		internal bool myQDone;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float mySeconds;
		public WaitForSeconds(float seconds) { mySeconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		Func<bool> myPredicate;
		public WaitWhile(Func<bool> predicate) { myPredicate = predicate; }
		public override bool keepWaiting { get { return myPredicate(); } }
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute
	{
		/// <summary>
		/// The header text is ignored in this stub; Unity shows it above the field in the
		/// Inspector.
		/// </summary>
		public HeaderAttribute(string header) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class RangeAttribute : Attribute
	{
		/// <summary>
		/// The limits are ignored here; in Unity they make the Inspector show the field as a slider
		/// between them.
		/// </summary>
		public RangeAttribute(float min, float max) { }
	}
}
