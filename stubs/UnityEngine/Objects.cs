// A plain stand-in for the Unity engine: objects, components, transforms and scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public virtual string name { get; set; }
		internal bool destroyed;
		internal virtual bool Alive => !destroyed;
		public static bool operator ==(Object a, Object b) => (a is null || !a.Alive) ? (b is null || !b.Alive) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);

		// A fresh copy of the whole hierarchy; fields that point into it point at the copy, the rest stays shared.
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<object, object>();
			foreach (var g in original.transform.Tree().Select(t => t.gameObject))
			{
				map[g] = g.MemberwiseClone();
				foreach (var c in g.components) map[c] = c.MemberwiseClone();
			}
			foreach (var copy in map.Values)
			{
				for (var type = copy.GetType(); type != null; type = type.BaseType)
					foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						var value = f.GetValue(copy);
						if (value != null && map.TryGetValue(value, out var mapped)) f.SetValue(copy, mapped);
						else if (value is IList list)
						{
							var fresh = value is Array array ? (IList)array.Clone() : (IList)Activator.CreateInstance(value.GetType(), value);
							for (int i = 0; i < fresh.Count; i++)
								if (fresh[i] != null && map.TryGetValue(fresh[i], out var item)) fresh[i] = item;
							f.SetValue(copy, fresh);
						}
					}
				if (copy is GameObject g) GameObject.all.Add(g);
			}
			var result = (GameObject)map[original];
			result.name = original.name + "(Clone)";
			result.transform.position = position;
			result.transform.rotation = rotation;
			return result;
		}

		public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object =>
			GameObject.all.Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

		/// <summary>
		/// Only a GameObject may be passed here: a component throws InvalidCastException, unlike
		/// Unity, which destroys just that component.
		/// </summary>
		public static void Destroy(Object obj, float t = 0) => Application.destroys.Add(((GameObject)obj, Application.time + t));
	}

	public class GameObject : Object
	{
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		bool active = true;
		public Transform transform;
		public string tag = "Untagged";

		public GameObject(string name = "GameObject", params Type[] types)
		{
			this.name = name;
			AddComponent(transform = types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
			all.Add(this);
		}

		T AddComponent<T>(T c) where T : Component { c.gameObject = this; components.Add(c); return c; }
		/// <summary>
		/// Adding a script calls neither Awake nor OnEnable in this stub, unlike Unity, which calls
		/// them at once on an active object.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() => AddComponent(new T());
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// SetActive calls no OnEnable or OnDisable here, unlike Unity, which calls them on the
		/// object's scripts.
		/// </summary>
		public void SetActive(bool value) => active = value;
		public bool CompareTag(string t) => tag == t;

		public static GameObject Find(string path)
		{
			var parts = path.Split('/', 2);
			var root = all.FirstOrDefault(g => g.transform.parent is null && g.name == parts[0] && g.activeInHierarchy);
			var found = root is null || parts.Length == 1 ? root : root.transform.Find(parts[1])?.gameObject;
			return found != null && found.activeInHierarchy ? found : null;
		}

		public static GameObject FindGameObjectWithTag(string t) => all.FirstOrDefault(g => g.tag == t && g.activeInHierarchy);

		public void SendMessage(string method, object value = null)
		{
			if (!Message(method, value)) Console.WriteLine($"SendMessage {method} has no receiver!");
		}

		// Calls the named method, public or private, on each script of this object.
		internal bool Message(string method, object value = null) => components.OfType<MonoBehaviour>().ToArray().Count(c => c.Run(method, value)) > 0;
	}

	public class Component : Object
	{
		public GameObject gameObject;
		internal override bool Alive => gameObject.Alive;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public bool CompareTag(string t) => gameObject.CompareTag(t);
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition;
		internal Quaternion localRotation = Quaternion.identity;

		public Transform parent { get => parentTransform; set => SetParent(value); }
		public void SetParent(Transform p)
		{
			var (pos, rot) = (position, rotation);
			parentTransform?.children.Remove(this);
			parentTransform = p;
			p?.children.Add(this);
			position = pos;
			rotation = rot;
		}

		public Vector3 position
		{
			get => parent is null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent is null ? value : parent.rotation.inverse * (value - parent.position);
		}
		public Quaternion rotation
		{
			get => parent is null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent is null ? value : parent.rotation.inverse * value;
		}
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value.x, value.y, value.z); }
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 up => rotation * Vector3.up;
		public int childCount => children.Count;
		public Transform GetChild(int i) => children[i];
		public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);
		public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);
		public Vector3 InverseTransformDirection(Vector3 v) => rotation.inverse * v;
		internal IEnumerable<Transform> Tree() => new[] { this }.Concat(children.SelectMany(c => c.Tree()));
		public Transform Find(string path) =>
			path.Split('/').Aggregate(this, (t, part) => t?.children.FirstOrDefault(c => c.gameObject.name == part));
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition;
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		/// <summary>
		/// Returns nothing in this stub, unlike Unity, which returns a Coroutine for StopCoroutine.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) => Application.Resume(new Application.Routine { owner = this, body = routine });

		// Calls a method of this script by name, public or private, with the value converted to its parameter's type.
		internal bool Run(string method, object value = null)
		{
			var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) return false;
			var ps = m.GetParameters();
			try
			{
				// A value of another type is converted to the parameter's type here, so a typed
				// string reaches a float parameter; Unity's SendMessage passes it unchanged.
				if (m.Invoke(this, ps.Length == 0 ? null : new[] { value == null || ps[0].ParameterType.IsInstanceOfType(value) ? value : Convert.ChangeType(value, ps[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) }) is IEnumerator routine)
					StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				// As the engine does, a script's error is logged and the frame goes on.
				Console.WriteLine($"{GetType().Name}.{method}: {e.InnerException.Message}");
			}
			return true;
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main => GameObject.all.Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
			.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}
}
