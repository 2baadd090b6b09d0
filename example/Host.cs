// The engine's part that Unity plays on a phone: it loads the scenes, runs frames at 60 a second and
// turns typed commands into taps, button presses and the phone's own events.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

/// <summary>
/// Drives the engine's static state from typed commands, so each new Host replaces the last one;
/// every command that needs time runs its frames before Do returns.
/// </summary>
public class Host
{
	/// <summary>In the boy scene the touch area sends its events to BoyController.</summary>
	BoyController boy;

	/// <summary>Builds level 0 and asks for level 1; edit, if given, runs after each level is built, before it wakes.</summary>
	public Host(bool boy, string prefsFile = null, Action<int> edit = null)
	{
		// Invariant culture makes "wait 0.5" parse and positions print with a dot on any machine.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Engine.Reset();
		// Load records the file and clears the values; the Save on quit writes back to that file.
		if(prefsFile != null) PlayerPrefs.Load(prefsFile);
		Engine.levels[0] = () => { if(boy) Scene.Boy(); else Scene.Services(); if(edit != null) edit(0); };
		Engine.levels[1] = () => { Scene.Game(); if(edit != null) edit(1); };
		Engine.Load(0);
		// LoadLevel only marks level 1 as pending: the first frame loads it at its end, and the
		// second runs Start on its objects.
		if(!boy) Application.LoadLevel(1);
		Frames(2);
		if(boy) this.boy = GameObject.Find("Boy").GetComponent<BoyController>();
	}

	/// <summary>Runs one command line; false once the app has quit.</summary>
	public bool Do(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch(words.Length == 0 ? "" : words[0])
		{
		case "": break;
		// Seconds become frames at 60 a second, rounded: "wait 0.5" runs 30 frames, and "wait
		// 0.01" runs 1.
		case "wait": Frames((int)Math.Round(float.Parse(words[1]) * 60)); break;
		case "press":
			// The engine clears mouseDown when the frame ends, so exactly one Update sees the
			// press.
			Input.mouseDown = true;
			if(boy != null) boy.pressing(null);
			Frames(1);
			break;
		case "release":
			Input.mouseUp = true;
			if(boy != null) boy.notpressing(null);
			Frames(1);
			break;
		case "key":
			Input.key = words[1];
			Frames(1);
			break;
		case "click":
			// Words after the method join back into one argument, so "click Panel Show a b" passes
			// "a b"; the click runs inside the frame, before Update.
			Engine.Frame(() => Click(words[1], words[2], words.Length > 3 ? string.Join(" ", words.Skip(3)) : null));
			break;
		case "pause": Engine.Pause(true); break;
		case "resume": Engine.Pause(false); break;
		case "dialog":
			// Enum.TryParse also takes a number, so "dialog 1" means Skipped; any other word
			// answers the open rate popup.
			if(Enum.TryParse(words[1], out ShowResult result)) Advertisement.viewerResult = result;
			else if(AndroidRateUsPopUp.open != null) AndroidRateUsPopUp.open.Answer(Enum.Parse<AndroidDialogResult>(words[1]));
			else Console.WriteLine("No dialog is open.");
			break;
		case "show": Show(); break;
		case "quit": Application.quitRequested = true; break;
		default: Console.WriteLine("Commands: wait S, press, release, key NAME, click OBJECT METHOD [ARG], pause, resume, dialog RESULT, show, quit"); break;
		}
		// Prefs reach the file only once quit is requested.
		if(Application.quitRequested) PlayerPrefs.Save();
		return !Application.quitRequested;
	}

	void Frames(int count)
	{
		for(int i = 0; i < count && !Application.quitRequested; i++) Engine.Frame();
	}

	/// <summary>An active object by name, else any.</summary>
	static GameObject Find(string name)
	{
		// The fallback reaches inactive objects, such as the hidden ContinueGame panel; an active
		// object of that name wins.
		return GameObject.Find(name) ?? Engine.objects.Find(go => go.name == name);
	}

	static void Click(string objectName, string method, string arg)
	{
		GameObject go = Find(objectName);
		foreach(UnityEngine.Component c in go == null ? new System.Collections.Generic.List<UnityEngine.Component>() : go.GetComponents<UnityEngine.Component>())
		{
			// Components are searched in the order they were added, private methods included; only
			// the first component with such a method is called, even if the call throws.
			MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.Name == method);
			if(m == null) continue;
			object[] args = m.GetParameters().Select(p => Arg(p, arg)).ToArray();
			try
			{
				m.Invoke(c, args);
			}
			catch(TargetInvocationException ex)
			{
				Debug.LogError(ex.InnerException);
			}
			return;
		}
		Console.WriteLine("No " + method + " on " + objectName + ".");
	}

	static object Arg(ParameterInfo p, string arg)
	{
		Type type = p.ParameterType;
		// With no argument, a parameter gets its default, else zero or false for value types and
		// null for others.
		if(arg == null) return p.HasDefaultValue ? p.DefaultValue : type.IsValueType ? Activator.CreateInstance(type) : null;
		if(type.IsEnum) return Enum.Parse(type, arg);
		// Other types go through Convert.ChangeType, which reads numbers in the invariant culture
		// set at start.
		if(type == typeof(GameObject)) return Find(arg);
		return Convert.ChangeType(arg, type);
	}

	static void Show()
	{
		GameObject[] active = Engine.objects.Where(go => go.activeInHierarchy).ToArray();
		Console.WriteLine("Screens: " + string.Join(", ", active.Where(go => go.GetComponent<ScreenName>() != null).Select(go => go.name)));
		foreach(GameObject go in active.Where(go => go.GetComponent<Text>() != null)) Console.WriteLine("  " + go.name + ": " + go.GetComponent<Text>().text);
		foreach(GameObject go in active.Where(go => go.GetComponent<RawImage>() != null && go.GetComponent<RawImage>().texture != null)) Console.WriteLine("  " + go.name + " at " + go.transform.localPosition + ": image " + go.GetComponent<RawImage>().texture.name);
		foreach(GameObject go in active.Where(go => go.GetComponent<Rigidbody2D>() != null))
		{
			SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
			Console.WriteLine(go.name + " at " + go.transform.position + (sprite != null && sprite.sprite != null ? ", sprite " + sprite.sprite.name : ""));
		}
		GameObject camera = GameObject.Find("Main Camera");
		if(camera != null) Console.WriteLine("Main Camera at " + camera.transform.position);
		Console.WriteLine("Saved: " + string.Join(" ", PlayerPrefs.Entries()));
	}
}
