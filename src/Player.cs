using UnityEngine;

/// <summary>
/// The player's saved progress, read from and written to PlayerPrefs on every use, so the values are
/// right even before InitializePlayer runs, and the values held for this session only.
/// </summary>
public class Player
{
	private static Player instance;
	
	public static Player Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new Player();
			}
			return instance;
		}
	}
	
	// Session values; the ad server's settings replace rateControl, adControl and showNewRatePopUp.
	public int lastScore;
	public string costumeUnlocked;
	public int rateControl = 3;
	public int adControl = 4;
	public string showNewRatePopUp = "NO";
	public string developerEmail;
	
	public string CURRENTCHARACTER
	{
		get { return PlayerPrefs.GetString("CURRENTCHARACTER", "rennovia"); }
		set { PlayerPrefs.SetString("CURRENTCHARACTER", value); }
	}
	
	public int HIGHSCORE { get { return PlayerPrefs.GetInt("HIGHSCORE"); } set { PlayerPrefs.SetInt("HIGHSCORE", value); } }
	public int TOTALATTEMPTS { get { return PlayerPrefs.GetInt("TOTALATTEMPTS"); } set { PlayerPrefs.SetInt("TOTALATTEMPTS", value); } }
	public int SOUNDENABLED { get { return PlayerPrefs.GetInt("SOUNDENABLED", 1); } set { PlayerPrefs.SetInt("SOUNDENABLED", value); } }
	public int SHOWADS { get { return PlayerPrefs.GetInt("SHOWADS", 1); } set { PlayerPrefs.SetInt("SHOWADS", value); } }
	public int ADCONTROL { get { return PlayerPrefs.GetInt("ADCONTROL"); } set { PlayerPrefs.SetInt("ADCONTROL", value); } }
	public int RATECOUNTER { get { return PlayerPrefs.GetInt("RATECOUNTER"); } set { PlayerPrefs.SetInt("RATECOUNTER", value); } }
	public int RATECLICKED { get { return PlayerPrefs.GetInt("RATECLICKED"); } set { PlayerPrefs.SetInt("RATECLICKED", value); } }
	public int TUTORIAL1SHOWN { get { return PlayerPrefs.GetInt("TUTORIAL1SHOWN"); } set { PlayerPrefs.SetInt("TUTORIAL1SHOWN", value); } }
	public int TUTORIAL2SHOWN { get { return PlayerPrefs.GetInt("TUTORIAL2SHOWN"); } set { PlayerPrefs.SetInt("TUTORIAL2SHOWN", value); } }
	public int CONTINUEBUTTON { get { return PlayerPrefs.GetInt("CONTINUEBUTTON"); } set { PlayerPrefs.SetInt("CONTINUEBUTTON", value); } }
	public int SHOWCOSTUMEUNLOCKED { get { return PlayerPrefs.GetInt("SHOWCOSTUMEUNLOCKED"); } set { PlayerPrefs.SetInt("SHOWCOSTUMEUNLOCKED", value); } }
	
	public bool IsOwned(string character)
	{
		return PlayerPrefs.GetInt("OWNED_" + character) == 1;
	}
	
	public void OwnCharacter(string character)
	{
		PlayerPrefs.SetInt("OWNED_" + character, 1);
	}
	
	/// <summary>
	/// A new player is saved with the default costume, which is owned from the start, sound and ads on.
	/// </summary>
	public void InitializePlayer()
	{
		if(!PlayerPrefs.HasKey("CURRENTCHARACTER"))
		{
			CURRENTCHARACTER = "rennovia";
			OwnCharacter("rennovia");
			SOUNDENABLED = 1;
			SHOWADS = 1;
			PlayerPrefs.Save();
		}
	}
}
