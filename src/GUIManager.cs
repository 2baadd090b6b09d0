/*
 * Manages menu panels as a navigation stack and routes button actions for sound, purchases,
 * ratings, social posts and leaderboards. Panels come from the panels list and are identified by
 * their ScreenName component's enum value. openScreen pushes a panel and shows it, a full-screen
 * panel first hides and clears everything below, and btnBack pops back. Start must run first: it
 * loads the Player, applies the sound setting and pushes panels[0], because every Peek used by
 * CURRENTPANEL and the helpers throws on an empty stack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
public class GUIManager : MonoBehaviour
{
	#region FIELDS
	
	List<string> handledAspectRatios;
	
	public List<GameObject> panels;
	
	
	
	public GameObject buttonSoundObject;

	public bool shown = false;
	
	public bool deletePreferences = false;
	#endregion
	#region ACCESSORS
	[HideInInspector]
	public string clickedPowerUp;
	
	/** 
	 * The panel on top of the stack
	 * 
	 **/
	private Stack<GameObject> navPanel = new Stack<GameObject>();
	
	public Sprite SoundOn;
	public Sprite SoundOff;
	public GameObject btnSound;
	#endregion
	public void moreGamesButton()
	{
		Application.OpenURL("http://www.moregames.example");
	}
	
	/// <summary>
	/// Mutes audio while the app is in the background. On return the stored setting decides, so a
	/// player who had sound off stays muted.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if(pauseStatus) SetSoundOff();
		else
		{
			if(Player.Instance.SOUNDENABLED == 1) SetSoundOn();
			else SetSoundOff();
		}
	}
	
	void Start()
	{
		// Wipes all saved preferences before InitializePlayer reads them, including the key
		// AdNetwork uses to detect a first launch.
		if(deletePreferences)
		{
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
		}
		
		
		Player.Instance.InitializePlayer();
		SetSound();
		
		
		
		StartGUI();
	}
	
	public void btnBack()
	{
		// The last panel stays, so the stack is never left empty.
		if(navPanel.Count == 1) return;
		GameObject lastPush = navPanel.Pop();
		
		lastPush.SetActive(false);
		
		showCurrentPanel();
		
		this.PlayButtonSound();
	}
	
	public void btnQuit()
	{
		Application.Quit();
	}
	public GameObject CURRENTPANEL
	{
		get
		{
			return navPanel.Peek();
		}
		set
		{
			
		}
	}
	
	private void hideCurrentPanel()
	{
		GameObject aPanel = navPanel.Peek();
		aPanel.SetActive(false);
	}
	
	private void clearStack()
	{
		// Every stacked panel is hidden, not just the top, since overlays leave the panels below
		// them active.
		foreach(GameObject aPanel in navPanel)
		{
			aPanel.SetActive(false);
		}
		navPanel.Clear();
	}
	
	private void showCurrentPanel()
	{
		GameObject aPanel = navPanel.Peek();
		aPanel.SetActive(true);
	}
	
	public void openScreenExplicitly(ScreenNameEnum screenName)
	{
		// Find returns null when no panel has that enum value, and the next line then throws. The
		// name check stops an already open screen from being pushed twice.
		GameObject foundPanel = panels.Find(panel=>panel.GetComponent<ScreenName>().screenName == screenName);
		if(navPanel.Peek().name != foundPanel.name)
		{
			openScreen(foundPanel);
		}
	}
	
	public void openScreen(GameObject screenToOpen)
	{
		bool fullScreen = screenToOpen.GetComponent<ScreenName>().fullScreen;
		// The panel is looked up again by enum value, so the list entry is what gets pushed even
		// if screenToOpen is another object with the same screen name.
		int index = panels.FindIndex(p => p.GetComponent<ScreenName>().screenName == screenToOpen.GetComponent<ScreenName>().screenName);
		// A full-screen panel replaces the whole stack. Any other panel is stacked on top and the
		// one beneath stays visible, e.g. Rate over the current screen leaves both active and Back
		// hides only Rate.
		if(fullScreen)
		{
			clearStack();
		}
		navPanel.Push(panels[index]);
		showCurrentPanel();
		this.PlayButtonSound();
	}
	
	public void PlayButtonSound()
	{
		// Unity's bool conversion is false for an unassigned or destroyed object, so the sound is
		// simply skipped then.
		if(buttonSoundObject)
		{
			buttonSoundObject.audio.Play();
		}
	}
	
	/// <summary>
	/// Applies the new state first, then stores it in the Player, where the pause handler and
	/// SetSound read it back.
	/// </summary>
	public void ToggleSound()
	{
		if(Player.Instance.SOUNDENABLED == 1)
		{
			this.SetSoundOff();
			Player.Instance.SOUNDENABLED = 0;
		}
		else
		{
			this.SetSoundOn();
			Player.Instance.SOUNDENABLED = 1;
		}
	}
	
	public void SetSound()
	{
		if(Player.Instance.SOUNDENABLED == 1)
		{
			this.SetSoundOn();
		}
		else
		{
			this.SetSoundOff();
		}
	}
	
	/// <summary>
	/// AudioListener.pause silences all audio, so this is a global mute and not only for button
	/// sounds.
	/// </summary>
	private void SetSoundOn()
	{
		btnSound.GetComponent<Image>().sprite = SoundOn;
		AudioListener.pause = false;
	}
	
	private void SetSoundOff()
	{
		btnSound.GetComponent<Image>().sprite = SoundOff;
		AudioListener.pause = true;
	}
	
	/// <summary>
	/// Shows the Loader overlay while the purchase runs. RemoveAdsSuccess and InAppPurchaseFailed
	/// pop it when it is on top.
	/// </summary>
	public void btnRemoveAdsClicked()
	{
		this.openScreenExplicitly(ScreenNameEnum.Loader);
		MRUtilitiesAndroid mRUtilities = GameObject.Find("MRUtilities").GetComponent<MRUtilitiesAndroid>();
		mRUtilities.purchase(MRUtilitiesAndroid.REMOVE_ADS);
	}
	
	public void RestorePurchases()
	{
		openScreenExplicitly(ScreenNameEnum.Loader);
		shown = false;
	}
	
	// Purchase Succeful
	[HideInInspector]
	public void RemoveAdsSuccess()
	{
		if(CURRENTPANEL.GetComponent<ScreenName>().screenName == ScreenNameEnum.Loader)
		{
			btnBack();
		}
		MRUtilitiesAndroid mRUtilities = GameObject.Find("MRUtilities").GetComponent<MRUtilitiesAndroid>();
		
		mRUtilities.HideSmartBanner();
		
		// SHOWADS 0 records that ads were removed, after the banner is hidden.
		Player.Instance.SHOWADS = 0;
	}
	
	[HideInInspector]
	public void CostumeUnlockedSuccessfully(string costume)
	{
		Debug.Log(costume+" Unlocked");
		Player.Instance.OwnCharacter(costume);
		// Only cowboy and the score-unlocked costumes map to an achievement; any other name is
		// owned without one.
		if(costume == "cowboy") ReportAchievement("ACHIEVEMENT_ID_COWBOY");
		else if(costume == "blink") ReportAchievement("ACHIEVEMENT_ID_BLINK");
		else if(costume == "hero") ReportAchievement("ACHIEVEMENT_ID_HERO");
		else if(costume == "astronaut") ReportAchievement("ACHIEVEMENT_ID_ASTRONAUT");
		else if(costume == "disco") ReportAchievement("ACHIEVEMENT_ID_DISCO");
		else if(costume == "shirtless") ReportAchievement("ACHIEVEMENT_ID_SHIRTLESS");
		else if(costume == "soldier") ReportAchievement("ACHIEVEMENT_ID_SOLDIER");
		else if(costume == "boss") ReportAchievement("ACHIEVEMENT_ID_BOSS");
		
		// GameObject.Find sees only active objects, so the store screen is refreshed only while it
		// is shown.
		if(GameObject.Find("Store")!=null)
		{
			GameObject.Find("Store").GetComponent<StoreScreenScript>().SetStoreScreen();
		}
		
		if(CURRENTPANEL.GetComponent<ScreenName>().screenName == ScreenNameEnum.Loader)
		{
			btnBack();
		}
	}
	public void OpenFacebookPage()
	{
		Application.OpenURL("fb://page/YOUR_FACEBOOK_PAGE_ID");
	}
	
	public void ReportAchievement(string achievementID)
	{
		GameObject.Find("MRUtilities").GetComponent<MRUtilitiesAndroid>().unlockAchievementById(achievementID);
	}
	
	public void ShowLeaderBoardUI(string leaderboardID)
	{
		// A call while signed out starts a sign-in rather than showing the board.
		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
		{
			GameObject.Find("MRUtilities").GetComponent<MRUtilitiesAndroid>().ShowLeaderBoardsUIByID(leaderboardID);
		}
		else if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED)
		{
			SA_Singleton<GooglePlayConnection>.instance.disconnect();	
		}
		else
		{
			SA_Singleton<GooglePlayConnection>.instance.connect();
		}
	}
	
	public void OpenTwitterPage()
	{
	}
	
	public void PostToFacebook()
	{
		MRUtilitiesAndroid mRUtilities = GameObject.Find("MRUtilities").GetComponent<MRUtilitiesAndroid>();
		mRUtilities.PostScreenShotOnFacebook("Camel Ride", "I scored "+Player.Instance.lastScore+" in Camel Ride! Can you beat me? #CamelRide \nhttp://short.example/camelride");
	}
	
	public void PostToFacebookNewCostume()
	{
		MRUtilitiesAndroid mRUtilities = GameObject.Find("MRUtilities").GetComponent<MRUtilitiesAndroid>();
		string unlockedCharacter = Player.Instance.costumeUnlocked;
		// The internal name blink is shown as Bling, so the post reads BLING after ToUpper; other
		// names are only uppercased.
		if(unlockedCharacter == "blink") unlockedCharacter = "Bling";
		mRUtilities.PostScreenShotOnFacebook("Camel Ride", "I just unlocked "+unlockedCharacter.ToUpper()+" costume in Camel Ride! #CamelRide\nhttp://short.example/camelride");
	}
	
	public void PostToTwitter()
	{
		MRUtilitiesAndroid mRUtilities = GameObject.Find("MRUtilities").GetComponent<MRUtilitiesAndroid>();
		mRUtilities.PostScreenShotOnTwitter("Camel Ride", "I scored "+Player.Instance.lastScore+" in Camel Ride! Can you beat me? #CamelRide \nhttp://short.example/camelride");
	}
	
	public void PostToTwitterNewCostume()
	{
		MRUtilitiesAndroid mRUtilities = GameObject.Find("MRUtilities").GetComponent<MRUtilitiesAndroid>();
		string unlockedCharacter = Player.Instance.costumeUnlocked;
		if(unlockedCharacter == "blink") unlockedCharacter = "Bling";
		mRUtilities.PostScreenShotOnTwitter("Camel Ride", "I just unlocked "+unlockedCharacter.ToUpper()+" costume in Camel Ride! #CamelRide\nhttp://short.example/camelride");
	}
	
	[HideInInspector]
	public void TestPurchaseSuccessful()
	{
		if(CURRENTPANEL.GetComponent<ScreenName>().screenName == ScreenNameEnum.Loader)
		{
			btnBack();
		}
	}
	
	[HideInInspector]
	public void InAppPurchaseFailed()
	{
		if(CURRENTPANEL.GetComponent<ScreenName>().screenName == ScreenNameEnum.Loader)
		{
			btnBack();
		}
	}
	
	private void StartGUI()
	{
		foreach(GameObject go in panels)
		{
			go.SetActive(false);
		}
		navPanel.Clear();
		// The first list entry is the starting screen, so panels must not be empty.
		navPanel.Push(panels[0]);
		showCurrentPanel();
	}
	
	public void RestartGame()
	{
		// Reloads the current scene; the AdNetwork object survives this through DontDestroyOnLoad.
		Application.LoadLevel(Application.loadedLevel);
	}
	
	public void AdClicked()
	{
		GameObject.Find("MRUtilities").GetComponent<MRUtilitiesAndroid>().ItemClicked();
	}
	
	public void AdClosed()
	{
		// Find only sees active objects, so this works only while the ad panel is showing.
		GameObject.Find("AdPanel").SetActive(false);
	}
	
	public void OpenRennoviaPapitoTwitter()
	{
		Application.OpenURL("twitter://user?screen_name=examplecreator");
	}
	public void BtnRateClicked()
	{
		// Makes the same choice as EndGameScript: the in-game Rate panel when showNewRatePopUp is
		// YES, otherwise the dialog from MRUtilitiesAndroid.
		if(Player.Instance.showNewRatePopUp == "YES") this.openScreenExplicitly(ScreenNameEnum.Rate);
		else GameObject.Find("MRUtilities").GetComponent<MRUtilitiesAndroid>().ShowRateDialoguePopUp();
	}
}
