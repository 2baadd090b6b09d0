/*
 * Fills the end-of-run screen and applies that run's results to the Player singleton.
 * SetScreenStuff records the score, unlocks costumes by score threshold, counts attempts, keeps
 * the high score and every so often prompts for a rating, all in one pass per finished run, so
 * calling it twice counts two attempts. OnEnable separately decides whether the continue button
 * shows.
 */
using UnityEngine;
using UnityEngine.UI;
public class EndGameScript : MonoBehaviour 
{
	
	private Text lblScore;
	private Text lblHighScore;
	private Text lblTotalAttempts;
	
	public GameObject continueButton;
	
	public Sprite rennovia;
	public Sprite cowboy;
	public Sprite blink;
	public Sprite hero;
	public Sprite astronaut;
	public Sprite disco;
	public Sprite shirtless;
	public Sprite soldier;
	public Sprite boss;
	
	public Image characterMugshot;
	
	public GUIManager _GUI;
	
	// Use this for initialization
	void Start () 
	{
	}
	
	public void ShowReplay()
	{
	}
	
	void OnEnable()
	{
		// A CONTINUEBUTTON value of 1 hides the button for this showing only, since the flag is
		// cleared straight away.
		if(Player.Instance.CONTINUEBUTTON == 1)
		{
			continueButton.SetActive(false);
			Player.Instance.CONTINUEBUTTON = 0;
		}
		else continueButton.SetActive(true);
	}
	
	public void SetScreenStuff(int score)
	{
		// Must be stored before CheckForCharacterUnlocks, which reads the score from lastScore
		// rather than from the argument.
		Player.Instance.lastScore = score;
		CheckForCharacterUnlocks();
		// CheckForCharacterUnlocks sets this when the run unlocked anything; clearing it here
		// makes the unlock screen open once.
		if(Player.Instance.SHOWCOSTUMEUNLOCKED == 1)
		{
			Player.Instance.SHOWCOSTUMEUNLOCKED = 0;
			GameObject.Find("GUIManager").GetComponent<GUIManager>().openScreenExplicitly(ScreenNameEnum.CostumeUnlocked);
		}
		
		Player.Instance.RATECOUNTER++;
		// Prompts on every rateControl-th finished run until the player has rated, e.g. with
		// rateControl 5 on the 5th, 10th and 15th. rateControl must not be zero, since the modulo
		// would throw.
		if(Player.Instance.RATECOUNTER%Player.Instance.rateControl == 0 && Player.Instance.RATECLICKED == 0)
		{
			if(Player.Instance.showNewRatePopUp == "YES")
			{_GUI.openScreenExplicitly(ScreenNameEnum.Rate);}
			else GameObject.Find("GUIManager").GetComponent<GUIManager>().BtnRateClicked();
		}
		
		// These labels are looked up by name on each call, so they must be active when it runs.
		lblScore = GameObject.Find("lblScore").GetComponent<Text>();
		lblHighScore = GameObject.Find("lblHighScore").GetComponent<Text>();
		lblTotalAttempts = GameObject.Find("lblTotalAttempts").GetComponent<Text>();
		
		// A character name not listed here leaves the mugshot's current sprite in place.
		if(Player.Instance.CURRENTCHARACTER == "rennovia") characterMugshot.sprite = rennovia;
		else if(Player.Instance.CURRENTCHARACTER == "cowboy") characterMugshot.sprite = cowboy;
		else if(Player.Instance.CURRENTCHARACTER == "blink") characterMugshot.sprite = blink;
		else if(Player.Instance.CURRENTCHARACTER == "hero") characterMugshot.sprite = hero;
		else if(Player.Instance.CURRENTCHARACTER == "shirtless") characterMugshot.sprite = shirtless;
		else if(Player.Instance.CURRENTCHARACTER == "disco") characterMugshot.sprite = disco;
		else if(Player.Instance.CURRENTCHARACTER == "soldier") characterMugshot.sprite = soldier;
		else if(Player.Instance.CURRENTCHARACTER == "astronaut") characterMugshot.sprite = astronaut;
		else if(Player.Instance.CURRENTCHARACTER == "boss") characterMugshot.sprite = boss;
		
		Player.Instance.TOTALATTEMPTS++;
		
		if(score > Player.Instance.HIGHSCORE) 
		{
			Player.Instance.HIGHSCORE = score;
		}		
		
		lblHighScore.text = "Best : "+Player.Instance.HIGHSCORE;
		lblTotalAttempts.text = Player.Instance.TOTALATTEMPTS+" Attempts";
		lblScore.text = score+"";
		// Submits the stored best rather than this run's score, and only while signed in to Google
		// Play.
		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
		{
			GameObject.Find("MRUtilities").GetComponent<MRUtilitiesAndroid>().submitScorebyID("LEADERBOARD_ID_HIGHSCORE", Player.Instance.HIGHSCORE);
		}
	}
	
	void CheckForCharacterUnlocks()
	{
		int score = Player.Instance.lastScore;
		Debug.Log("Score ="+score);
		// The thresholds are separate checks, so one run can unlock several costumes. A score of
		// 120 unlocks blink, hero and astronaut if none are owned, and costumeUnlocked ends as
		// astronaut, the last one set. Owned costumes are skipped, so each achievement is reported
		// once.
		if(score >= 25 && !Player.Instance.IsOwned("blink"))
		{
			Player.Instance.OwnCharacter("blink");
			Player.Instance.costumeUnlocked = "blink";
			Player.Instance.SHOWCOSTUMEUNLOCKED = 1;
			_GUI.ReportAchievement("ACHIEVEMENT_ID_BLINK");
			Debug.Log("blink unlocked");
		}
		
		if(score >= 50 && !Player.Instance.IsOwned("hero"))
		{
			Player.Instance.OwnCharacter("hero");
			Player.Instance.costumeUnlocked = "hero";
			Player.Instance.SHOWCOSTUMEUNLOCKED = 1;
			_GUI.ReportAchievement("ACHIEVEMENT_ID_HERO");
			Debug.Log("hero unlocked");
		}
		
		if(score >= 100 && !Player.Instance.IsOwned("astronaut"))
		{
			Player.Instance.OwnCharacter("astronaut");
			Player.Instance.costumeUnlocked = "astronaut";
			Player.Instance.SHOWCOSTUMEUNLOCKED = 1;
			_GUI.ReportAchievement("ACHIEVEMENT_ID_ASTRONAUT");
			Debug.Log("astronaut unlocked");
		}
		
		if(score >= 150 && !Player.Instance.IsOwned("disco"))
		{
			Player.Instance.OwnCharacter("disco");
			Player.Instance.costumeUnlocked = "disco";
			Player.Instance.SHOWCOSTUMEUNLOCKED = 1;
			_GUI.ReportAchievement("ACHIEVEMENT_ID_DISCO");
			Debug.Log("disco unlocked");
		}
		
		if(score >= 250 && !Player.Instance.IsOwned("shirtless"))
		{
			Player.Instance.OwnCharacter("shirtless");
			Player.Instance.costumeUnlocked = "shirtless";
			Player.Instance.SHOWCOSTUMEUNLOCKED = 1;
			_GUI.ReportAchievement("ACHIEVEMENT_ID_SHIRTLESS");
			Debug.Log("shirtless unlocked");
		}
		
		if(score >= 350 && !Player.Instance.IsOwned("soldier"))
		{
			Player.Instance.OwnCharacter("soldier");
			Player.Instance.costumeUnlocked = "soldier";
			Player.Instance.SHOWCOSTUMEUNLOCKED = 1;
			_GUI.ReportAchievement("ACHIEVEMENT_ID_SOLDIER");
			Debug.Log("soldier unlocked");
		}
		
		if(score >= 500 && !Player.Instance.IsOwned("boss"))
		{
			Player.Instance.OwnCharacter("boss");
			Player.Instance.costumeUnlocked = "boss";
			Player.Instance.SHOWCOSTUMEUNLOCKED = 1;
			_GUI.ReportAchievement("ACHIEVEMENT_ID_BOSS");
			Debug.Log("boss unlocked");
		}
	}
}
