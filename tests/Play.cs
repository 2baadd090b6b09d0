using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start of the app through the example's host, with the ad server stand-in running
/// in-process behind the http_proxy setting, and everything printed since the start.
/// </summary>
public class Play
{
	static readonly StringWriter log = new StringWriter();
	public readonly Host host;

	static Play()
	{
		Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:8077");
		Environment.SetEnvironmentVariable("no_proxy", "");
		new Thread(() => { try { Assembly.Load("AdServer").EntryPoint.Invoke(null, new object[] { new string[0] }); } catch(Exception) { } }) { IsBackground = true }.Start();
		for(int i = 0; i < 100; i++)
		{
			try { new TcpClient("127.0.0.1", 8077).Dispose(); break; }
			catch(SocketException) { Thread.Sleep(100); }
		}
		Console.SetOut(log);
	}

	public Play(Action<int> edit = null, bool boy = false, string prefsFile = null)
	{
		StandIns.Reset();
		typeof(Player).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		PlayerPrefs.DeleteAll();
		PlayerPrefs.file = null;
		log.GetStringBuilder().Clear();
		host = new Host(boy, prefsFile, edit);
	}

	public string All { get { return log.ToString(); } }

	/// <summary>Runs the command lines and returns what they printed.</summary>
	public string Do(params string[] lines)
	{
		int start = log.GetStringBuilder().Length;
		foreach(string line in lines) host.Do(line);
		return All.Substring(start);
	}

	public string Screens()
	{
		return Do("show").Split('\n')[0];
	}

	public static GameObject Find(string name)
	{
		return Engine.objects.Find(go => go.name == name);
	}

	public static T Get<T>(string name)
	{
		return Find(name).GetComponent<T>();
	}

	public static string Text(string name)
	{
		return Get<UnityEngine.UI.Text>(name).text;
	}

	public static void NoTutorials()
	{
		PlayerPrefs.SetInt("TUTORIAL1SHOWN", 1);
		PlayerPrefs.SetInt("TUTORIAL2SHOWN", 1);
	}

	/// <summary>An edit that takes the hurdles and gaps out of the track.</summary>
	public static void Hazardless(int level)
	{
		foreach(GameObject go in Engine.objects.ToArray())
		{
			if(go.name == "Hurdle") go.SetActive(false);
			if(go.name != "Ground") continue;
			go.transform.localPosition = new Vector3(0, 0, 0);
			go.GetComponent<BoxCollider2D>().size = new Vector2(3.8f, 1);
		}
	}

	/// <summary>The pieces on the track, left to right.</summary>
	public static List<Transform> ActivePieces()
	{
		return Engine.objects.Where(go => go.activeInHierarchy && go.transform.parent == Find("ComponentsRoot").transform).Select(go => go.transform).OrderBy(t => t.position.x).ToList();
	}

	public static void AssertLaidInARow(List<Transform> pieces)
	{
		for(int i = 1; i < pieces.Count; i++) Assert.Equal(pieces[i - 1].FindChild("EndPoint").position.x + 1.9f, pieces[i].position.x, 2);
	}
}
