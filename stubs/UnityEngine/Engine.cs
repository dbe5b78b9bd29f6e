// Stand-in for the Unity engine: maths, time, screen, input, logging, preferences and scene loading.
using System.Collections.Generic;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public static Vector2 down => new Vector2(0, -1);

		public Vector2(float x, float y) => (this.x, this.y) = (x, y);

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public struct Quaternion {
		public static Quaternion identity;
	}

	public static class Mathf {
		public static float Abs(float f) => System.Math.Abs(f);
		public static float Clamp(float value, float min, float max) => System.Math.Clamp(value, min, max);
		public static float Clamp01(float value) => Clamp(value, 0, 1);
		public static float Pow(float f, float p) => (float)System.Math.Pow(f, p);
	}

	public static class Random {
		static System.Random random = new();

		public static int Range(int min, int max) => random.Next(min, max);
		public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
	}

	public static class Time {
		public static float timeScale = 1;
		public static float deltaTime;
		internal static float time, unscaledTime;
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 480 here, where Unity reports the real screen's width.
		/// </summary>
		public static int width = 480;
		public static int sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class Debug {
		public static void Log(object message) => System.Console.WriteLine(message);
	}

	public enum KeyCode { Escape }

	public static class Input {
		internal static HashSet<string> down = new(), held = new();
		public static Vector3 acceleration;

		public static bool GetKeyDown(string name) => down.Contains(name);
		public static bool GetKeyDown(KeyCode key) => GetKeyDown(key.ToString().ToLower());
		public static bool GetKey(string name) => held.Contains(name);
	}

	public static class Application {
		public static bool quitCalled;

		/// <summary>
		/// Only sets a flag here; a Unity player closes.
		/// </summary>
		public static void Quit() => quitCalled = true;
	}

	public static class PlayerPrefs {
		static Dictionary<string, int> ints = new();

		public static void SetInt(string key, int value) => ints[key] = value;
		public static int GetInt(string key) => ints.GetValueOrDefault(key);
	}
}

namespace UnityEngine.SceneManagement {
	public enum LoadSceneMode { Single, Additive }

	public static class SceneManager {
		/// <summary>
		/// The mode is ignored, so Additive also replaces the scene, unlike Unity.
		/// </summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Runner.next = sceneName;
	}
}
