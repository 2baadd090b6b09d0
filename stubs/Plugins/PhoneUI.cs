// Stand-in for the phone's own screens (AndroidMessage, AndroidRateUsPopUp, AndroidDialogResult,
// AndroidSocialGate): dialogs and the share sheet are printed; the rate dialog waits for the
// host's answer.
using System;
using UnityEngine;

public class AndroidMessage
{
	public static AndroidMessage Create(string title, string message)
	{
		Console.WriteLine("[Dialog] " + title + ": " + message);
		return new AndroidMessage();
	}
}

public enum AndroidDialogResult { RATED, REMIND, DECLINED }

public class AndroidRateUsPopUp
{
	/// <summary>The dialog on screen, waiting for Answer.</summary>
	public static AndroidRateUsPopUp open;
	public event Action<AndroidDialogResult> OnComplete;
	string url;

	public static AndroidRateUsPopUp Create(string title, string message, string url)
	{
		Console.WriteLine("[Dialog] " + title + ": " + message + " [RATED / REMIND / DECLINED]");
		open = new AndroidRateUsPopUp { url = url };
		return open;
	}

	public void Answer(AndroidDialogResult result)
	{
		open = null;
		if(result == AndroidDialogResult.RATED) Application.OpenURL(url);
		if(OnComplete != null) OnComplete(result);
	}
}

public static class AndroidSocialGate
{
	public static void StartShareIntent(string caption, string message, Texture2D texture, string packageNamePattern)
	{
		Console.WriteLine("[Share] to " + packageNamePattern + ": " + caption + " | " + message + " | " + texture.name);
	}
}
