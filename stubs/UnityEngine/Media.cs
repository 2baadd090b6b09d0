// Stand-in for Unity's media and UI types (Sprite, SpriteRenderer, Texture2D, AudioSource,
// AudioListener, Animator, UnityEngine.UI, UnityEngine.EventSystems) and for WWW, which makes a real
// HTTP GET, so the standard http_proxy setting can point the game's server names at this machine.
// Nothing is drawn: sounds are printed, and textures and sprites are named blanks.
using System;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class Sprite : Object
	{
		public Sprite(string name) { this.name = name; }
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) { }

		public void ReadPixels(Rect source, int destX, int destY)
		{
			name = "screenshot " + source.width + "x" + source.height;
		}

		public void Apply()
		{
		}
	}

	public class AudioSource : Component
	{
		public void Play()
		{
			Console.WriteLine("[Sound] " + gameObject.name + (AudioListener.pause ? " (muted)" : ""));
		}
	}

	public static class AudioListener
	{
		public static bool pause;
	}

	public class Animator : Behaviour
	{
	}

	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
		public string url;
		/// <summary>The body of a successful reply, "" otherwise.</summary>
		public string text = "";

		public WWW(string url)
		{
			this.url = url;
			try
			{
				HttpResponseMessage reply = client.GetAsync(url).Result;
				if(reply.IsSuccessStatusCode) text = Encoding.UTF8.GetString(reply.Content.ReadAsByteArrayAsync().Result);
			}
			catch(Exception e)
			{
				Console.WriteLine("[Network] " + url + " failed: " + e.GetBaseException().Message);
			}
		}

		public Texture2D texture
		{
			get { return new Texture2D(2, 2) { name = text == "" ? "failed download" : url.Substring(url.LastIndexOf('/') + 1) }; }
		}

		public static string EscapeURL(string s)
		{
			return Uri.EscapeDataString(s);
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
	}

	public class Image : Component
	{
		public Sprite sprite;
	}

	public class RawImage : Component
	{
		public Texture texture;
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler
	{
	}

	public class BaseEventData
	{
	}
}
