// Stand-in for Google Play games (GooglePlayConnection, GPConnectionState, GooglePlayManager) and
// cloud messaging (GoogleCloudMessageService): sign-in state, achievements, scores and the list
// screens are printed, and the events the game listens to are fired.
using System;
using UnityEngine;

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTED }

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public static GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;

	public void connect()
	{
		state = GPConnectionState.STATE_CONNECTED;
		Console.WriteLine("[Google Play] player signed in");
		dispatch("player_connected");
	}

	public void disconnect()
	{
		state = GPConnectionState.STATE_DISCONNECTED;
		Console.WriteLine("[Google Play] player signed out");
		dispatch("player_disconnected");
	}
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	public void UnlockAchievementById(string achievementId)
	{
		Console.WriteLine("[Google Play] achievement unlocked: " + achievementId);
		dispatch("achievement_updated", achievementId);
	}

	public void SubmitScoreById(string leaderboardId, int score)
	{
		Console.WriteLine("[Google Play] score " + score + " submitted to " + leaderboardId);
		dispatch("score_submited", score);
	}

	public void ShowAchievementsUI() { Console.WriteLine("[Google Play] achievements screen"); }
	public void ShowLeaderBoardsUI() { Console.WriteLine("[Google Play] leaderboards screen"); }
	public void ShowLeaderBoardById(string leaderboardId) { Console.WriteLine("[Google Play] leaderboard screen: " + leaderboardId); }
}

public class GoogleCloudMessageService : SA_Singleton<GoogleCloudMessageService>
{
	/// <summary>Whether the phone has Google's services; without them registration fails.</summary>
	public static bool servicesAvailable = true;
	public string registrationId;

	public void RgisterDevice()
	{
		if(!servicesAvailable)
		{
			dispatch("cloud_message_service_registration_failed");
			return;
		}
		registrationId = "gcm-" + SystemInfo.deviceUniqueIdentifier.Substring(0, 12);
		Console.WriteLine("[Push] device registered as " + registrationId);
		dispatch("cloud_message_service_registration_recived");
	}
}
