// Stand-in for the Unity engine: objects, components and transforms.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o) => o != null && !o.destroyed;

		/// <summary>
		/// Only a GameObject can be cloned here, and clones get no Awake, nor Start when the copied
		/// component had already started, unlike Unity, which takes any Object and calls both on
		/// the clone.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var g = Copy((GameObject)original, null);
			g.name += "(Clone)";
			g.transform.position = position;
			return g;
		}

		static GameObject Copy(GameObject o, Transform parent) {
			var g = new GameObject(o.name);
			g.active = o.active;
			g.transform.SetParent(parent);
			g.transform.localPosition = o.transform.localPosition;
			g.transform.localScale = o.transform.localScale;
			foreach (var c in o.components) {
				if (c is Transform) continue;
				var k = (Component)c.MemberwiseClone();
				k.gameObject = g;
				g.components.Add(k);
			}
			foreach (Transform t in o.transform) Copy(t.gameObject, g.transform);
			return g;
		}

		/// <summary>
		/// Destruction happens at once here, while Unity defers it to the end of the frame.
		/// </summary>
		public static void Destroy(Object obj) {
			var g = (GameObject)obj;
			g.transform.SetParent(null);
			Kill(g);
		}

		internal static void Kill(GameObject g) {
			g.destroyed = true;
			Runner.objects.Remove(g);
			foreach (var c in g.components) c.destroyed = true;
			foreach (Transform t in g.transform) Kill(t.gameObject);
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new();
		internal bool active = true;
		public Transform transform { get; }
		public GameObject gameObject => this;
		public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Runner.objects.Add(this);
		}

		public void SetActive(bool value) => active = value;

		public T GetComponent<T>() {
			foreach (var c in components) if (c is T t) return t;
			return default;
		}

		public T AddComponent<T>() where T : Component, new() {
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public T GetComponent<T>() => gameObject.GetComponent<T>();

		public void SendMessage(string methodName, object value = null) {
			if (!Runner.Send(gameObject, methodName, value)) Debug.Log("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		internal bool Call(string method, object arg = null) {
			var m = GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
			if (m == null) return false;
			m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
			return true;
		}

		public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Runner.invokes.Add((this, methodName, Time.time + time, repeatRate));
		public void CancelInvoke(string methodName) => Runner.invokes.RemoveAll(v => v.b == this && v.m == methodName);
	}

	public class Transform : Component, IEnumerable {
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal Transform parent;
		List<Transform> children = new();

		/// <summary>
		/// Scale and rotation are ignored, unlike Unity.
		/// </summary>
		public Vector3 position {
			get => parent == null ? localPosition : parent.position + localPosition;
			set => localPosition = parent == null ? value : value - parent.position;
		}

		public void SetParent(Transform p) {
			var world = position;
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
			position = world;
		}

		public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	}
}
