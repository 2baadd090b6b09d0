/*
 * Tests the store, billing, ads, the house ad, cross promotion, Google Play, sharing and push
 * registration through the same Play harness. They read the tagged log lines each service writes,
 * such as [Billing] or [AdMob]. Purchase results are chosen ahead of time with SetTestAnswer on
 * AndroidInAppPurchaseManager.instance. The purchase is then started by opening Loader and
 * clicking purchase, and the test checks which screen is left afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServiceTests
{
	/// <summary>
	/// True when the costume's store entry shows its Locked child.
	/// </summary>
	static bool Locked(string costume)
	{
		return Play.Find(costume).transform.FindChild("Locked").gameObject.activeSelf;
	}

	/// <summary>
	/// Cowboy starts locked, and selecting it leaves the worn costume unchanged. A purchase with no
	/// answer set is cancelled, closes the Loader back to the store and keeps the lock. An answer
	/// of true gives the success dialog and the achievement and lets cowboy be worn. For HERO, an
	/// answer of false still unlocks it with its achievement, but without the success dialog.
	/// </summary>
	[Fact]
	public void Store_shows_locks_wears_owned_costumes_and_unlocks_only_what_is_paid_or_owned()
	{
		Play p = new Play();
		p.Do("click GUIManager openScreen Store");
		Assert.False(Locked("rennovia"));
		Assert.True(Locked("cowboy"));
		p.Do("click Store SelectCostume cowboy");
		Assert.Equal("rennovia", Player.Instance.CURRENTCHARACTER);
		string unpaid = p.Do("click GUIManager openScreenExplicitly Loader", "click MRUtilities purchase com.garnovo.cr.cowboy", "wait 0.1");
		Assert.Contains("[Billing] com.garnovo.cr.cowboy: User canceled: not paid", unpaid);
		Assert.Equal("Screens: MainMenu, Store", p.Screens());
		Assert.True(Locked("cowboy"));

		AndroidInAppPurchaseManager.instance.SetTestAnswer(MRUtilitiesAndroid.COWBOY, true);
		string paid = p.Do("click GUIManager openScreenExplicitly Loader", "click MRUtilities purchase com.garnovo.cr.cowboy", "wait 0.1");
		Assert.Contains("[Dialog] Purchase Succesful: You Unlocked COWBOY Costume!", paid);
		Assert.Contains("achievement unlocked: ACHIEVEMENT_ID_COWBOY", paid);
		Assert.Equal("Screens: MainMenu, Store", p.Screens());
		Assert.False(Locked("cowboy"));
		p.Do("click Store SelectCostume cowboy");
		Assert.Equal("cowboy", Player.Instance.CURRENTCHARACTER);

		AndroidInAppPurchaseManager.instance.SetTestAnswer(MRUtilitiesAndroid.HERO, false);
		string owned = p.Do("click GUIManager openScreenExplicitly Loader", "click MRUtilities purchase com.garnovo.cr.hero", "wait 0.1");
		Assert.Contains("achievement unlocked: ACHIEVEMENT_ID_HERO", owned);
		Assert.DoesNotContain("Purchase Succesful", owned);
		Assert.False(Locked("hero"));
		Assert.Equal("Screens: MainMenu, Store", p.Screens());
	}

	/// <summary>
	/// Unpaid, the Loader opens and closes within 0.1 s and SHOWADS stays 1. Paid, the banner
	/// hides, SHOWADS becomes 0, and a game over after the 5 s preload shows no interstitial. The
	/// test product is consumed both with the end screen up and after GUIManager is destroyed.
	/// admobTestMode does not stop the remove-ads purchase from setting SHOWADS to 0.
	/// </summary>
	[Fact]
	public void Remove_ads_closes_the_loader_when_unpaid_and_when_paid_hides_the_banner_and_keeps_ads_off()
	{
		Play p = new Play();
		p.Do("click GUIManager btnRemoveAdsClicked");
		Assert.Equal("Screens: MainMenu, Loader", p.Screens());
		p.Do("wait 0.1");
		Assert.Equal("Screens: MainMenu", p.Screens());
		Assert.Equal(1, Player.Instance.SHOWADS);

		AndroidInAppPurchaseManager.instance.SetTestAnswer(MRUtilitiesAndroid.REMOVE_ADS, true);
		Assert.Contains("[AdMob] banner hidden", p.Do("click GUIManager btnRemoveAdsClicked", "wait 0.1"));
		Assert.Equal("Screens: MainMenu", p.Screens());
		Assert.Equal(0, Player.Instance.SHOWADS);
		Assert.DoesNotContain("shows an interstitial", p.Do("wait 5", "click GameManager GameOver test", "wait 0.5"));

		AndroidInAppPurchaseManager.instance.SetTestAnswer(MRUtilitiesAndroid.TEST_PURCHASED, true);
		string test = p.Do("click GUIManager openScreenExplicitly Loader", "click MRUtilities purchase android.test.purchased", "wait 0.1");
		Assert.Contains("[Billing] android.test.purchased consumed", test);
		Assert.Equal("Screens: EndGame", p.Screens());
		Object.Destroy(Play.Find("GUIManager"));
		AndroidInAppPurchaseManager.instance.SetTestAnswer(MRUtilitiesAndroid.TEST_PURCHASED, true);
		Assert.Contains("[Billing] android.test.purchased consumed", p.Do("click MRUtilities purchase android.test.purchased", "wait 0.1"));

		p = new Play(level => { if(level == 0) Play.Get<MRUtilitiesAndroid>("MRUtilities").admobTestMode = true; });
		AndroidInAppPurchaseManager.instance.SetTestAnswer(MRUtilitiesAndroid.REMOVE_ADS, true);
		p.Do("click GUIManager btnRemoveAdsClicked", "wait 0.1");
		Assert.Equal(0, Player.Instance.SHOWADS);
	}

	/// <summary>
	/// Startup starts each ad network, shows the banner and takes developerEmail and a rateControl
	/// of 3 from the server settings. Interstitials preload at 5 s, not at 4.8 s. The first death
	/// shows AppLovin's interstitial, deaths 2 to 4 show none, and the fifth shows AdMob's, after
	/// which both load again.
	/// </summary>
	[Fact]
	public void Ads_start_take_the_server_settings_preload_after_5_s_and_show_on_deaths_1_and_5_with_backup()
	{
		Play p = new Play();
		foreach(string started in new[] { "[Unity Ads] started", "[AdMob] started", "[AdMob] banner shown", "[AppLovin] started" }) Assert.Contains(started, p.All);
		Assert.Equal("developer@example.com", Player.Instance.developerEmail);
		Assert.Equal(3, Player.Instance.rateControl);
		Assert.DoesNotContain("Preloaded", p.Do("wait 4.8"));
		string preload = p.Do("wait 0.2");
		Assert.Contains("AppLovin Preloaded", preload);
		Assert.Contains("[AdMob] interstitial loaded", preload);
		Assert.Contains("[AppLovin] shows an interstitial", p.Do("click GameManager GameOver test", "wait 0.5"));
		for(int death = 2; death <= 4; death++) Assert.DoesNotContain("interstitial", p.Do("click GameManager GameOver test", "wait 0.5"));
		string fifth = p.Do("click GameManager GameOver test", "wait 0.5");
		Assert.Contains("[AppLovin] interstitial preloaded", fifth);
		Assert.Contains("[AdMob] shows an interstitial", fifth);
		Assert.Contains("[AdMob] interstitial loaded", fifth);
	}

	/// <summary>
	/// The first launch sends a checkDownload request to the ad server. With firstTime set, the ad
	/// image stays hidden until about 4.2 s and then shows. A click opens the promoted game's store
	/// page and logs the click, and closing hides the panel.
	/// </summary>
	[Fact]
	public void House_ad_is_reported_on_first_launch_and_later_shown_clicked_and_closed()
	{
		Assert.Contains("[Ad server] GET www.adnetwork.example/AdNetwork/portal/checkDownload.php?requestFrom=com.example.runner", new Play().All);

		Play p = new Play(level => PlayerPrefs.SetInt("firstTime", 1));
		Assert.False(Play.Find("AdImage").activeSelf);
		p.Do("wait 4.2");
		Assert.True(Play.Find("AdImage").activeSelf);
		Assert.Equal("blank.png", Play.Get<RawImage>("AdImage").texture.name);
		string click = p.Do("click GUIManager AdClicked");
		Assert.Contains("[Phone] opens market://details?id=com.example.skyhopper", click);
		Assert.Contains("AdNetwork/portal/LogClick.php?requestFrom=com.example.runner&clickedName=com.example.skyhopper", click);
		p.Do("click GUIManager AdClosed");
		Assert.False(Play.Find("AdPanel").activeSelf);
	}

	/// <summary>
	/// Items are copied from the inactive GameItemPrefab, named with their index and placed 170
	/// apart starting at x 43, giving 43, 213 and 383. A click opens the item's store page and logs
	/// it.
	/// </summary>
	[Fact]
	public void Cross_promotion_panel_lays_out_named_items_with_images_and_logs_clicks()
	{
		Play p = new Play();
		p.Do("wait 0.1");
		Assert.True(Play.Find("AdNetworkGUI").activeSelf);
		Assert.False(Play.Find("GameItemPrefab").activeSelf);
		string[] names = { "Sky Hopper0", "Reef Diver1", "Brick Pilot2" };
		for(int i = 0; i < names.Length; i++)
		{
			Assert.Equal(43 + 170 * i, Play.Find(names[i]).transform.localPosition.x);
			Assert.Equal("blank.png", Play.Get<RawImage>(names[i]).texture.name);
		}
		string click = p.Do("click AdNetwork ItemClicked Reef Diver1");
		Assert.Contains("[Phone] opens market://details?id=com.example.reefdiver", click);
		Assert.Contains("AdNetwork/telranex/LogClick.php?requestFrom=com.evvirio.lcp&clickedName=com.example.reefdiver", click);

		// The list comes before the panel is in the scene.
		p = new Play(level => { if(level == 1) Play.Find("AdNetworkGUI").SetActive(false); });
		p.Do("wait 0.1");
		Play.Find("AdNetworkGUI").SetActive(true);
		p.Do("wait 0.1");
		// The last item still gets its image once the panel is turned on later.
		Assert.Equal("blank.png", Play.Get<RawImage>("Brick Pilot2").texture.name);
	}

	/// <summary>
	/// The first leaderboard request only signs the player in without showing the board; the second
	/// request shows it.
	/// </summary>
	[Fact]
	public void Google_Play_reports_achievements_signs_in_before_the_leaderboard_and_opens_the_lists()
	{
		Play p = new Play();
		Assert.Contains("[Google Play] achievement unlocked: ACHIEVEMENT_ID_HERO", p.Do("click GUIManager ReportAchievement ACHIEVEMENT_ID_HERO"));
		string first = p.Do("click GUIManager ShowLeaderBoardUI LEADERBOARD_ID_HIGHSCORE");
		Assert.Contains("[Google Play] player signed in", first);
		Assert.DoesNotContain("leaderboard screen", first);
		Assert.Contains("[Google Play] leaderboard screen: LEADERBOARD_ID_HIGHSCORE", p.Do("click GUIManager ShowLeaderBoardUI LEADERBOARD_ID_HIGHSCORE"));
		Assert.Contains("[Google Play] achievements screen", p.Do("click MRUtilities showAchievementsUI"));
		Assert.Contains("[Google Play] leaderboards screen", p.Do("click MRUtilities showLeaderBoardsUI"));
	}

	/// <summary>
	/// The Facebook post carries the score 30 text, the Twitter post a 1280x720 screenshot, and the
	/// new-costume post names BLING.
	/// </summary>
	[Fact]
	public void Sharing_posts_a_screenshot_with_the_score_or_the_new_costume()
	{
		Play p = new Play();
		p.Do("click GUIManager openScreenExplicitly EndGame", "click EndGame SetScreenStuff 30");
		string facebook = p.Do("click GUIManager PostToFacebook");
		Assert.Contains("[Share] to facebook.katana: ", facebook);
		Assert.Contains("I scored 30 in", facebook);
		Assert.Contains("screenshot 1280x720", p.Do("click GUIManager PostToTwitter"));
		string twitter = p.Do("click GUIManager PostToTwitterNewCostume");
		Assert.Contains("[Share] to twi: ", twitter);
		Assert.Contains("I just unlocked BLING costume", twitter);
	}

	/// <summary>
	/// The first launch registers a push id with the ad server. A saved pushregid pref skips
	/// registration. Unavailable services give Registration Failed, and a cleared gameName gives an
	/// error dialog.
	/// </summary>
	[Fact]
	public void Push_registers_on_the_first_online_launch_and_reports_failure_and_missing_names()
	{
		string first = new Play().All;
		Assert.Contains("[Ad server] GET www.adnetwork.example/Push Notifications/RegisterAndroidPushID.php?uniqueDeviceID=", first);
		Assert.Contains("&gcmRegID=gcm-", first);
		Assert.DoesNotContain("[Push]", new Play(level => PlayerPrefs.SetInt("pushregid", 1)).All);
		Assert.Contains("[Dialog] Registration Failed", new Play(level => GoogleCloudMessageService.servicesAvailable = false).All);
		Assert.Contains("[Dialog] Error: Set game name", new Play(level => { if(level == 0) Play.Get<MRUtilitiesAndroid>("MRUtilities").gameName = ""; }).All);
	}
}
