// Stand-in for Unity's player loop, scene loading and the engine's static services (Time, Input,
// Debug, PlayerPrefs, Application, SystemInfo, Screen). Engine itself has no Unity counterpart: it is
// what the host calls to build levels and run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class Engine
	{
		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public string method;
			public object wait;
			public float until;
			public int frame;
		}

		public static List<GameObject> objects = new List<GameObject>();
		/// <summary>The host's builder for each level.</summary>
		public static Dictionary<int, Action> levels = new Dictionary<int, Action>();
		internal static List<Routine> routines = new List<Routine>();
		internal static List<Routine> invokes = new List<Routine>();
		static List<Action> later = new List<Action>();
		static bool building;
		static int frame;
		internal static int pendingLevel = -1;

		public static void Reset()
		{
			objects.Clear();
			levels.Clear();
			routines.Clear();
			invokes.Clear();
			later.Clear();
			frame = 0;
			Time.time = 0;
			pendingLevel = -1;
			Application.quitRequested = false;
			AudioListener.pause = false;
		}

		/// <summary>Destroys what is not kept, builds the level, then wakes what it built.</summary>
		public static void Load(int level)
		{
			foreach(GameObject go in objects.ToArray()) if(go.transform.parent == null && !go.kept) Object.Destroy(go);
			int first = objects.Count;
			building = true;
			levels[level]();
			building = false;
			Application.loadedLevel = level;
			foreach(GameObject go in objects.GetRange(first, objects.Count - first)) if(go.transform.parent == null) Activate(go);
		}

		/// <summary>Runs a service's answer at the end of the next frame.</summary>
		public static void Later(Action answer)
		{
			later.Add(answer);
		}

		public static void Pause(bool paused)
		{
			foreach(MonoBehaviour mb in Behaviours()) Send(mb, "OnApplicationPause", paused);
		}

		/// <summary>Runs one frame; input, if given, runs where Unity reads touches and buttons, before Update.</summary>
		public static void Frame(Action input = null)
		{
			frame++;
			// Every frame lasts exactly 1/60 second times timeScale, unlike Unity, where deltaTime
			// is the measured frame time.
			Time.deltaTime = Time.smoothDeltaTime = Time.fixedDeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			List<Action> answers = new List<Action>(later);
			later.Clear();
			foreach(MonoBehaviour mb in Behaviours()) if(!mb.started)
			{
				mb.started = true;
				Send(mb, "Start");
			}
			// No FixedUpdate message is ever sent, unlike Unity, which calls it on each physics
			// step.
			Physics2D.Step();
			if(input != null) input();
			foreach(MonoBehaviour mb in Behaviours()) if(mb.started) Send(mb, "Update");
			foreach(Routine call in invokes.ToArray()) if(Time.time >= call.until)
			{
				invokes.Remove(call);
				if(call.owner) Send(call.owner, call.method);
			}
			Resume(false);
			foreach(MonoBehaviour mb in Behaviours()) if(mb.started) Send(mb, "LateUpdate");
			Resume(true);
			foreach(Action answer in answers) answer();
			Input.mouseDown = Input.mouseUp = false;
			Input.key = null;
			if(pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				Load(level);
			}
		}

		internal static void Activate(GameObject go)
		{
			if(building || !go.active) return;
			foreach(MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
			{
				if(!mb.awoken)
				{
					mb.awoken = true;
					Send(mb, "Awake");
				}
				Send(mb, "OnEnable");
			}
			foreach(Transform child in go.transform) Activate(child.gameObject);
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> found = new List<MonoBehaviour>();
			foreach(GameObject go in objects.ToArray()) if(go.activeInHierarchy) foreach(MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) if(mb.awoken) found.Add(mb);
			return found;
		}

		/// <summary>Calls a message by name; an exception is printed and ends only this call.</summary>
		internal static void Send(Component target, string method, params object[] args)
		{
			MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if(m == null) return;
			try
			{
				m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
			}
			catch(TargetInvocationException e)
			{
				Debug.LogError(e.InnerException);
			}
		}

		internal static void Step(Routine r)
		{
			try
			{
				if(!r.body.MoveNext()) return;
			}
			catch(Exception e)
			{
				Debug.LogError(e);
				return;
			}
			r.wait = r.body.Current;
			r.frame = frame;
			if(r.wait is WaitForSeconds w) r.until = Time.time + w.seconds;
			routines.Add(r);
		}

		static void Resume(bool endOfFrame)
		{
			foreach(Routine r in routines.ToArray())
			{
				if(!r.owner || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
				else if((r.frame < frame || endOfFrame) && (r.wait is WaitForEndOfFrame) == endOfFrame && !(r.wait is WaitForSeconds && Time.time < r.until))
				{
					routines.Remove(r);
					Step(r);
				}
			}
		}
	}

	public static class Time
	{
		public static float deltaTime;
		public static float smoothDeltaTime;
		public static float timeScale = 1;
		public static float fixedDeltaTime = 1f / 60;
		public static float time;
	}

	/// <summary>The host sets these for one frame.</summary>
	public static class Input
	{
		public static bool mouseDown;
		public static bool mouseUp;
		public static string key;

		public static bool GetKeyDown(string name) { return key == name; }
		/// <summary>
		/// The button number is ignored, so every button reports the same press, unlike Unity,
		/// which tracks each button separately.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return mouseDown; }
		public static bool GetMouseButtonUp(int button) { return mouseUp; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class PlayerPrefs
	{
		static SortedDictionary<string, object> values = new SortedDictionary<string, object>();
		/// <summary>Where Save writes; null keeps the values in memory only.</summary>
		public static string file;

		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }

		/// <summary>Each saved value as "key=value" ("key=\"text\"" for a string).</summary>
		public static List<string> Entries()
		{
			List<string> lines = new List<string>();
			foreach(KeyValuePair<string, object> p in values) lines.Add(p.Key + "=" + (p.Value is string ? "\"" + p.Value + "\"" : p.Value));
			return lines;
		}

		public static void Save()
		{
			// Writes only when Load has given a file, unlike Unity, which always saves to the
			// device's storage.
			if(file != null) File.WriteAllLines(file, Entries());
		}

		public static void Load(string path)
		{
			file = path;
			values.Clear();
			if(!File.Exists(path)) return;
			foreach(string line in File.ReadAllLines(path))
			{
				string[] kv = line.Split('=', 2);
				if(kv[1].StartsWith("\"")) values[kv[0]] = kv[1].Trim('"');
				else values[kv[0]] = int.Parse(kv[1]);
			}
		}
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		public static int loadedLevel;
		public static bool quitRequested;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>The level is loaded at the end of the frame.</summary>
		public static void LoadLevel(int index) { Engine.pendingLevel = index; }
		public static void OpenURL(string url) { Console.WriteLine("[Phone] opens " + url); }

		public static void Quit()
		{
			Console.WriteLine("[Phone] the app quits");
			quitRequested = true;
		}
	}

	public static class SystemInfo
	{
		public static readonly string deviceUniqueIdentifier = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed sizes, unlike Unity, which reports the device's screen.
		/// </summary>
		public static int width = 1280;
		public static int height = 720;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame
	{
	}
}
