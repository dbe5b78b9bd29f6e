// Stand-in for the Unity engine's player loop (not a Unity class): loads the host's scenes and runs their frames.
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine {
	public static class Runner {
		/// <summary>
		/// Every frame is 1/50 s of unscaled time here, while Unity's frame length varies.
		/// </summary>
		internal const int framesPerSecond = 50;
		public static Dictionary<string, Action> scenes = new();
		public static List<GameObject> objects = new();
		public static string scene;
		internal static string next;
		internal static List<(MonoBehaviour b, string m, float t, float r)> invokes = new();

		public static void Load(string name) {
			next = null;
			if (!scenes.ContainsKey(name)) {
				Debug.Log("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			foreach (var g in objects.ToArray()) Object.Kill(g);
			invokes.Clear();
			scene = name;
			scenes[name]();
			foreach (var b in Live()) b.Call("Awake");
		}

		public static void Run(float seconds) {
			for (int i = Math.Max(1, (int)Math.Round(seconds * framesPerSecond)); i > 0; i--) Frame();
		}

		public static void Key(string name, float seconds) {
			Input.down.Add(name);
			Input.held.Add(name);
			Run(seconds);
			Input.held.Remove(name);
		}

		public static void Click(string method, object arg) {
			foreach (var b in Live()) {
				if (b.GetType().GetMethod(method) == null) continue;
				b.Call(method, arg);
				EndFrame();
				return;
			}
			Debug.Log("nothing here has " + method);
		}

		public static void SendAll(string method, object arg) {
			foreach (var b in Live()) b.Call(method, arg);
		}

		internal static bool Send(GameObject g, string method, object arg) {
			bool any = false;
			foreach (var c in g.components.ToArray()) if (c is MonoBehaviour b) any |= b.Call(method, arg);
			return any;
		}

		public static string Show() {
			var count = new Dictionary<string, int>();
			var shown = "";
			foreach (var g in objects) {
				if (!g.activeInHierarchy) continue;
				count[g.name] = count.GetValueOrDefault(g.name) + 1;
				foreach (var c in g.components) {
					if (c is Text t) shown += g.name + ": " + t.text + "\n";
					if (c is Animator a) shown += g.name + " animator: " + string.Join(" ", a.values) + "\n";
				}
			}
			var s = "scene " + scene + ", timeScale " + Time.timeScale + "\n";
			foreach (var n in count) s += n.Key + (n.Value > 1 ? " x" + n.Value : "") + ", ";
			return s + "\n" + shown;
		}

		static List<MonoBehaviour> Live() {
			var live = new List<MonoBehaviour>();
			foreach (var g in objects) if (g.activeInHierarchy) foreach (var c in g.components) if (c is MonoBehaviour b && b.enabled) live.Add(b);
			return live;
		}

		static void Frame() {
			Time.unscaledTime += 1f / framesPerSecond;
			Time.deltaTime = Time.timeScale / framesPerSecond;
			Time.time += Time.deltaTime;
			Microphone.Record();
			foreach (var g in objects.ToArray()) {
				var body = g.GetComponent<Rigidbody2D>();
				if (body == null || !g.activeInHierarchy) continue;
				body.velocity = body.velocity + Vector2.down * (9.81f * body.gravityScale * Time.deltaTime);
				g.transform.position = g.transform.position + body.velocity * Time.deltaTime;
				Touch(body);
			}
			foreach (var b in Live()) {
				if (b.started) continue;
				b.started = true;
				b.Call("Start");
			}
			foreach (var b in Live()) b.Call("Update");
			for (int k = Due(); k >= 0; k = Due()) {
				var v = invokes[k];
				if (v.r > 0) invokes[k] = (v.b, v.m, v.t + v.r, v.r);
				else invokes.RemoveAt(k);
				v.b.Call(v.m);
			}
			EndFrame();
		}

		/// <summary>
		/// Only the moving body's object gets OnTriggerEnter2D, on any overlap and never an exit
		/// message, unlike Unity, which needs a trigger collider, tells both objects and sends
		/// OnTriggerExit2D.
		/// </summary>
		static void Touch(Rigidbody2D body) {
			var mine = body.GetComponent<Collider2D>();
			foreach (var g in objects.ToArray()) {
				var other = g.GetComponent<Collider2D>();
				if (other == null || other == mine || !g.activeInHierarchy) continue;
				if (!mine.Overlaps(other)) body.touching.Remove(other);
				else if (body.touching.Add(other)) Send(body.gameObject, "OnTriggerEnter2D", other);
			}
		}

		static int Due() {
			int k = -1;
			for (int i = 0; i < invokes.Count; i++) if (invokes[i].t <= Time.time && (k < 0 || invokes[i].t < invokes[k].t)) k = i;
			return k;
		}

		static void EndFrame() {
			Input.down.Clear();
			if (next != null) Load(next);
		}
	}
}
