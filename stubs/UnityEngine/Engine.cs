// A plain stand-in for the Unity engine: the frame, scenes, assets, saved values, input, sound and UI.
// Application.Frame, Application.scenes, Resources.Add and the Input setters belong to the stand-in
// alone: the host that plays the engine's part calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }
	public enum KeyCode { Space, UpArrow, DownArrow, LeftShift, LeftControl, T, V }

	public static class Application
	{
		internal class Routine { public MonoBehaviour owner; public IEnumerator body; public double at; }
		static readonly List<Routine> routines = new List<Routine>();
		internal static readonly List<(GameObject obj, double at)> destroys = new List<(GameObject, double)>();
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static string pending;
		static long frames;
		internal const float step = 0.02f;
		internal static double time => frames * (double)step;

		/// <summary>
		/// Always LinuxPlayer in this stub, unlike Unity, which reports the platform actually
		/// running.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
		public static int targetFrameRate;
		public static string loadedLevelName = "";
		/// <summary>
		/// Returns nothing here and takes effect at the end of the next Frame, unlike Unity, which
		/// returns an AsyncOperation.
		/// </summary>
		public static void LoadLevelAsync(string name) => pending = name;

		internal static void Resume(Routine r)
		{
			routines.Remove(r);
			if (!r.body.MoveNext()) return;
			r.at = time + (r.body.Current is WaitForSeconds w ? Math.Max(w.seconds, 0.001) : step);
			routines.Add(r);
		}

		// One frame, one physics step of 0.02 s.
		public static void Frame()
		{
			var scripts = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(m => m.enabled).ToArray();
			foreach (var m in scripts.Where(m => !m.started)) { m.started = true; m.Run("Start"); }
			Call(scripts, "FixedUpdate");
			Physics.Step();
			Call(scripts, "Update");
			foreach (var r in routines.ToArray())
				if (!r.owner.Alive) routines.Remove(r);
				else if (r.at <= time + 1e-6) Resume(r);
			Call(scripts, "LateUpdate");
			frames++;
			Input.EndFrame();
			foreach (var d in destroys.Where(d => d.at <= time + 1e-6).ToArray()) { destroys.Remove(d); Remove(d.obj); }
			if (pending == null) return;
			GameObject.all.ToList().ForEach(Remove);
			(loadedLevelName, pending) = (pending, null);
			scenes[loadedLevelName]();
		}

		static void Call(MonoBehaviour[] scripts, string method)
		{
			foreach (var m in scripts)
				if (m.Alive && m.enabled && m.gameObject.activeInHierarchy) m.Run(method);
		}

		static void Remove(GameObject g)
		{
			g.transform.parent?.children.Remove(g.transform);
			foreach (var t in g.transform.Tree()) { t.gameObject.destroyed = true; GameObject.all.Remove(t.gameObject); }
		}
	}

	public static class Resources
	{
		static readonly Dictionary<string, List<Object>> folders = new Dictionary<string, List<Object>>();
		public static void Add(string folder, params Object[] assets)
		{
			foreach (var t in assets.OfType<GameObject>().SelectMany(g => g.transform.Tree())) GameObject.all.Remove(t.gameObject);
			(folders.TryGetValue(folder, out var list) ? list : folders[folder] = new List<Object>()).AddRange(assets);
		}
		public static T[] LoadAll<T>(string folder) => folders.TryGetValue(folder, out var list) ? list.OfType<T>().ToArray() : new T[0];
		public static T Load<T>(string path) => LoadAll<T>(path).FirstOrDefault();
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Values live only in memory and vanish when the process ends, unlike Unity, which keeps
		/// them between runs.
		/// </summary>
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static T Get<T>(string key, T missing) => values.TryGetValue(key, out var v) && v is T t ? t : missing;
		public static int GetInt(string key) => Get(key, 0);
		public static float GetFloat(string key) => Get(key, 0f);
		public static string GetString(string key) => Get(key, "");
		public static void SetInt(string key, int v) => values[key] = v;
		public static void SetFloat(string key, float v) => values[key] = v;
		public static void SetString(string key, string v) => values[key] = v;
		public static void DeleteAll() => values.Clear();
	}

	public struct Touch { public Vector2 position, deltaPosition; }

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 acceleration;
		public static Touch[] touches = new Touch[0];
		public static int touchCount => touches.Length;
		public static Touch GetTouch(int i) => touches[i];
		public static bool GetKey(KeyCode k) => held.Contains(k);
		public static bool GetKeyDown(KeyCode k) => down.Contains(k);
		public static bool GetKeyUp(KeyCode k) => up.Contains(k);
		/// <summary>
		/// An axis never set gives 0 here, unlike Unity, which throws for a name missing from its
		/// input settings.
		/// </summary>
		public static float GetAxis(string name) => axes.TryGetValue(name, out var v) ? v : 0;
		public static void SetAxis(string name, float value) => axes[name] = value;
		public static void SetKey(KeyCode k, bool pressed)
		{
			if (pressed ? held.Add(k) : held.Remove(k)) (pressed ? down : up).Add(k);
		}
		internal static void EndFrame() { down.Clear(); up.Clear(); }
	}

	public static class Screen
	{
		/// <summary>
		/// Always 600 here, unlike Unity, which gives the current screen height in pixels.
		/// </summary>
		public static int height => 600;
	}

	public class Material : Object
	{
		public Color color;
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1, volume = 1;
		public bool loop;
		bool playing;
		double started;
		public bool isPlaying => playing && (loop || Application.time < started + (clip == null ? 0 : clip.length));
		public void Play() { playing = true; started = Application.time; }
		public void Stop() => playing = false;
	}

	public class ParticleSystem : Component
	{
		public Color startColor;
		public int particleCount;
		public void Emit(int count) => particleCount += count;
	}
}

namespace UnityEngine.UI
{
	public class Text : Component { public string text; }
	public class Image : Component { public Color color = new Color(1, 1, 1); }
}
