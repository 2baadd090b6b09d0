/*
 * Runs the Android side of a Unity game's services from one object that persists across scenes.
 * Awake sets up Unity Ads, an AdMob banner and interstitial, AppLovin, Chartboost, in-app billing,
 * Google Play events and push registration, then starts coroutines that talk to a remote portal.
 * SelectAdNetwork reads server XML that chooses which interstitial network ShowInterstitialAd uses
 * and whether AdMob acts as backup, and StartAdNetwork preloads that network after a delay. On
 * launches after the first, FetchAdNetwork downloads a list of promoted games, fetches their
 * images and places them on an AdPanel object. The billing callbacks are static and find the
 * GUIManager by object name to report unlocks or failures.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using UnityEngine.Advertisements;
using ChartboostSDK;
using UnionAssets.FLE;

public class MRUtilitiesAndroid : MonoBehaviour {
	
	/// <summary>
	/// Unlike the consts below, these are mutable statics, and the purchase handlers compare SKUs
	/// against their current values.
	/// </summary>
	[HideInInspector]
	public static string REMOVE_ADS = "com.garnovo.cr.removeads";
	[HideInInspector]
	public static string TEST_PURCHASED = "android.test.purchased";

	/// <summary>
	/// Reserved test product IDs; Awake registers all of them with the billing manager along with
	/// the costume SKUs.
	/// </summary>
	public const string ANDROID_TEST_PURCHASED = "android.test.purchased";
	public const string ANDROID_TEST_CANCELED = "android.test.canceled";
	public const string ANDROID_TEST_REFUNDED = "android.test.refunded";
	public const string ANDROID_TEST_ITEM_UNAVAILABLE = "android.test.item_unavailable";

	/// <summary>
	/// Costume SKUs are never consumed by the purchase handlers, so buying one again fails with
	/// Already Owned and OnProductPurchased unlocks that costume again.
	/// </summary>
	public const string COWBOY = "com.garnovo.cr.cowboy";
	public const string BLINK = "com.garnovo.cr.blink";
	public const string HERO = "com.garnovo.cr.hero";
	public const string ASTRONAUT = "com.garnovo.cr.astronaut";
	public const string DISCO = "com.garnovo.cr.disco";
	public const string SHIRTLESS = "com.garnovo.cr.shirtless";
	public const string SOLDIER = "com.garnovo.cr.soldier";
	public const string BOSS = "com.garnovo.cr.boss";

	//Set to true to clear all saved preferences on start
	public bool deletePrefs;

	//Bundle ID of the current game
	public string gameBundle;
	public string gameName;
	//Set your Unity Ads ID here which represents each game
	public string unityAdsId = string.Empty;
	//Set your Unity Ads Test Mode Here
	public bool unityAdsTestMode = false;

	//from each units enter what is the name of banner and interstitial unit here
	public string admobBannerID = string.Empty;
	public string admobInterstitialID = string.Empty;
	
	/// <summary>
	/// Created in Awake only when Player.Instance.SHOWADS is 1 and admobTestMode is off; otherwise
	/// it stays null, and ShowSmartBanner and HideSmartBanner check for that.
	/// </summary>
	private GoogleMobileAdBanner smartBanner;

	public bool admobTestMode = false;
	
	private static bool _isInited = false;

	private string urlBasic = "http://www.adnetwork.example/AdNetwork/portal/";
	/// <summary>
	/// Built in Awake from gameBundle, the device identifier and platform; FetchAdNetwork requests
	/// it.
	/// </summary>
	private string urlGame;
	/// <summary>
	/// Filled by FetchAdNetwork in response order; ItemClicked always uses element 0.
	/// </summary>
	private List<Game> Games;
	
	/// <summary>
	/// Keeps this default until SelectAdNetwork replaces it. StartAdNetwork and ShowInterstitialAd
	/// match only the exact strings "admob", "chartboost" and "applovin", so any other value turns
	/// interstitials off.
	/// </summary>
	private string adnetworkToUse = "admob"; //admob, chartboost, applovin etc
	/// <summary>
	/// Only the exact string "YES" turns on AdMob as a fallback.
	/// </summary>
	private string showAdmobAsBackup = "NO";
	private static string showTransactionFailMessages = "NO";

	//platform string
	public string platform;
	
	void Awake() {
		// When deletePrefs is set, Awake only clears PlayerPrefs and returns: no SDK is
		// initialised, no coroutine starts and the object is not kept across scenes.
		if(deletePrefs) {
			PlayerPrefs.DeleteAll();
			PlayerPrefs.Save();
			Debug.Log("Preferences Deleted");
			return;
		}
		
		//this game object is not destroyed across multiple scenes
		DontDestroyOnLoad(gameObject);
		
		// Has to be built before FetchAdNetwork starts at the end of Awake, because that coroutine
		// reads it.
		urlGame = "http://www.adnetwork.example/AdNetwork/portal/AdNetworkAndroid.php?requestFrom=" + gameBundle + "&deviceID=" 
			+ SystemInfo.deviceUniqueIdentifier + "&platform=" + platform;
		
		//Unity Ads Initialization
		if(unityAdsId != null && unityAdsId != string.Empty ) {
			Advertisement.Initialize(unityAdsId, unityAdsTestMode); 
		} else {
			Debug.Log("Please Set Unity Ads Game ID from Inspector");
		}
		
		//Set Admob Ad Visible or not depending on Player Script for non-premium player
		if(Player.Instance.SHOWADS == 1 && !admobTestMode) {
			
			// Missing IDs are only logged, and initialisation goes on with empty strings.
			if(admobBannerID == string.Empty) {
				Debug.Log("Please Set Admob Banner ID From Inspector");
			}
			
			if(admobInterstitialID == string.Empty) {
				Debug.Log("Please Set Admob Interstitial ID From Inspector");
			}
			
			//Admob
			AndroidAdMobController.instance.Init(admobBannerID);
			
			// The banner is anchored at top centre with a smart size, and this reference is the
			// only one ShowSmartBanner and HideSmartBanner use.
			smartBanner = AndroidAdMobController.instance.CreateAdBanner(TextAnchor.UpperCenter,
			                                                                 GADBannerSize.SMART_BANNER);
			
			AndroidAdMobController.instance.SetInterstisialsUnitID(admobInterstitialID);
			// Each time an interstitial opens, the next one starts loading, so a shown AdMob
			// interstitial is replaced without waiting for StartAdNetwork.
			AndroidAdMobController.instance.addEventListener("on_interstitial_ad_opened" , OnInterstisialsOpen);
		}	
		
		//AppLovin
		AppLovin.InitializeSdk();
		AppLovin.SetUnityAdListener("MRUtilities");
		
		//Chartboost
		Chartboost.didCloseInterstitial += didCloseInterstitial;
		// Together with didCloseInterstitial, this makes closing a Chartboost interstitial start
		// caching the next one.
		Chartboost.didCacheInterstitial += didCacheInterstitial;
		
		
		//In App Purchases
		AndroidInAppPurchaseManager.instance.addProduct(ANDROID_TEST_PURCHASED);
		// All products are added before loadStore, so the list is complete by the time billing
		// connects and OnBillingConnected asks for product details.
		AndroidInAppPurchaseManager.instance.addProduct(ANDROID_TEST_CANCELED);
		AndroidInAppPurchaseManager.instance.addProduct(ANDROID_TEST_REFUNDED);
		AndroidInAppPurchaseManager.instance.addProduct(ANDROID_TEST_ITEM_UNAVAILABLE);
		AndroidInAppPurchaseManager.instance.addProduct(MRUtilitiesAndroid.COWBOY);	
		AndroidInAppPurchaseManager.instance.addProduct(MRUtilitiesAndroid.BLINK);
		AndroidInAppPurchaseManager.instance.addProduct(MRUtilitiesAndroid.HERO);
		AndroidInAppPurchaseManager.instance.addProduct(MRUtilitiesAndroid.ASTRONAUT);
		AndroidInAppPurchaseManager.instance.addProduct(MRUtilitiesAndroid.DISCO);
		AndroidInAppPurchaseManager.instance.addProduct(MRUtilitiesAndroid.SHIRTLESS);
		AndroidInAppPurchaseManager.instance.addProduct(MRUtilitiesAndroid.SOLDIER);
		AndroidInAppPurchaseManager.instance.addProduct(MRUtilitiesAndroid.BOSS);

		
		// The handlers are static and do not depend on this instance; each one looks up GUIManager
		// by name when it runs.
		AndroidInAppPurchaseManager.ActionProductPurchased 		 += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed 		 += OnProductConsumed;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished 	 += OnBillingConnected;
		
		// Starts the billing connection; the chain continues in OnBillingConnected and then in
		// OnRetrieveProductsFinised.
		AndroidInAppPurchaseManager.instance.loadStore();
		
		//Google PLAY
		GooglePlayConnection.instance.addEventListener("player_connected", OnPlayerConnected);
		GooglePlayConnection.instance.addEventListener("player_disconnected", OnPlayerDisconnected);
		GooglePlayManager.instance.addEventListener("achievement_updated", OnAchievementUpdated);
		GooglePlayManager.instance.addEventListener("score_submited", OnScoreSubmited);
		GooglePlayManager.instance.addEventListener("score_request_received", OnScoreUpdated);

	    // Push registration happens only when gameName and gameBundle are both set, the device is
	    // on a carrier or LAN network, and no earlier successful registration has saved pushregid.
	    // If either name is missing, an error dialog is shown instead.
	    if(gameName != null && gameName != string.Empty) {
			if(gameBundle != null && gameBundle != string.Empty) {
				GoogleCloudMessageService.instance.addEventListener("cloud_message_service_registration_failed", OnRegFailed);
				GoogleCloudMessageService.instance.addEventListener("cloud_message_service_registration_recived", OnRegstred);

				if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
				   Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
					if(!PlayerPrefs.HasKey("pushregid")) {
						GoogleCloudMessageService.instance.RgisterDevice();
					}
				}
			} else {
				AndroidMessage.Create("Error", "Set game name and game bundle from Editor in MRUtilities");
			}
		} else {
			AndroidMessage.Create("Error", "Set game name and game bundle from Editor in MRUtilities");
		}


		// The two coroutines run concurrently: SelectAdNetwork sets the network and flags, and
		// StartAdNetwork waits five seconds before it reads them.
		StartCoroutine(SelectAdNetwork());
		StartCoroutine(StartAdNetwork());
		// On the very first launch only the download is reported and no promoted games are
		// fetched; FetchAdNetwork runs from the second launch on. The flag is set immediately, so
		// a first launch whose request never completes still counts as done.
		if(!PlayerPrefs.HasKey("firstTime")) {
			StartCoroutine(CheckDownload());
			PlayerPrefs.SetInt("firstTime", 1);
		} else {
			StartCoroutine(FetchAdNetwork());
		}
		
		
	}
	
	
	/// <summary>
	/// Waits for the end of the frame so rendering is complete before ReadPixels copies the whole
	/// screen into an RGB24 texture without mipmaps.
	/// </summary>
	IEnumerator PostFBScreenshot(string caption , string message) {
		yield return new WaitForEndOfFrame();
		
		int width  = Screen.width ;
		int height = Screen.height;
		
		Texture2D tex = new Texture2D(
			width,
			height,
			TextureFormat.RGB24,
			false
			);
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		// Apply commits the copied pixels to the texture before the texture is handed to the share
		// intent.
		tex.Apply();
		
		AndroidSocialGate.StartShareIntent (caption , message , tex , "facebook.katana");
		
		// The texture is destroyed right after the intent starts, so each call allocates and frees
		// one full-screen texture.
		Destroy (tex);
	}
	
	/// <summary>
	/// Captures the screen the same way as PostFBScreenshot; only the last argument to
	/// StartShareIntent differs.
	/// </summary>
	IEnumerator PostTWScreenshot(string caption , string message) {
		
		yield return new WaitForEndOfFrame();
		
		int width  = Screen.width ;
		int height = Screen.height;
		
		Texture2D tex = new Texture2D(
			width,
			height,
			TextureFormat.RGB24,
			false
			);
		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();

		AndroidSocialGate.StartShareIntent (caption , message , tex , "twi");
		
		Destroy (tex);
	}
	/// <summary>
	/// Called by StartAdNetwork at startup and again each time an interstitial opens.
	/// </summary>
	void LoadInterstitialAd()
	{
		AndroidAdMobController.instance.LoadInterstitialAd();
	}
	void OnInterstisialsOpen() {
		LoadInterstitialAd();
	}
	
	//Chartboost Delegate Methods
	void didCloseInterstitial(CBLocation location) {
		// Caches the next interstitial at the default location as soon as one closes, so
		// ShowInterstitialAd can find one ready on its next call.
		Chartboost.cacheInterstitial(CBLocation.Default);
	}
	
	void didCacheInterstitial(CBLocation location) {
		
	}
	//Chartboost Delegate Methods END
	
	//IAP
	static void OnProductPurchased (BillingResult result) {
		// A success goes to OnProcessingPurchasedProduct. An Already Owned failure grants
		// remove-ads or the matching costume again without a dialog, and only when GUIManager
		// exists. Any other failure calls InAppPurchaseFailed. For example, buying BOSS a second
		// time fails with Already Owned and calls CostumeUnlockedSuccessfully("boss").
		GameObject guiObject = GameObject.Find("GUIManager");
		GUIManager guiManager = guiObject ? guiObject.GetComponent<GUIManager>() : null;
		
		if(result.isSuccess) {
			//Processing Purchased
			OnProcessingPurchasedProduct(result.purchase);
		} else {
			if(result.message.Contains("Already Owned")) {
				if(guiManager) {
					Debug.Log(result.purchase.SKU + " ALready Owned");
					if(result.purchase.SKU == MRUtilitiesAndroid.REMOVE_ADS) {
						guiManager.RemoveAdsSuccess();
					} else if (result.purchase.SKU == MRUtilitiesAndroid.COWBOY) {
						guiManager.CostumeUnlockedSuccessfully("cowboy");
					} else if (result.purchase.SKU == MRUtilitiesAndroid.BLINK) {
						guiManager.CostumeUnlockedSuccessfully("blink");
					} else if (result.purchase.SKU == MRUtilitiesAndroid.HERO) {
						guiManager.CostumeUnlockedSuccessfully("hero");
					} else if (result.purchase.SKU == MRUtilitiesAndroid.ASTRONAUT) {
						guiManager.CostumeUnlockedSuccessfully("astronaut");
					} else if (result.purchase.SKU == MRUtilitiesAndroid.DISCO) {
						guiManager.CostumeUnlockedSuccessfully("disco");
					} else if (result.purchase.SKU == MRUtilitiesAndroid.SHIRTLESS) {
						guiManager.CostumeUnlockedSuccessfully("shirtless");
					} else if (result.purchase.SKU == MRUtilitiesAndroid.SOLDIER) {
						guiManager.CostumeUnlockedSuccessfully("soldier");
					} else if (result.purchase.SKU == MRUtilitiesAndroid.BOSS) {
						guiManager.CostumeUnlockedSuccessfully("boss");
					}
				
				
				}
			} else {
				if(guiManager) {
					guiManager.InAppPurchaseFailed();
				}
			}
		}
		
		Debug.Log("Purchased Responce: " + result.response.ToString() + " " + result.message);
		Debug.Log(result.purchase.originalJson);
	}
	
	
	/// <summary>
	/// Grants remove-ads and the costumes, which are never consumed, and shows a dialog for each
	/// costume. Every other SKU reaches the final branch and is consumed so that it can be bought
	/// again.
	/// </summary>
	static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase) {	
		GameObject guiObject = GameObject.Find("GUIManager");
		GUIManager guiManager = guiObject ? guiObject.GetComponent<GUIManager>() : null;
		
		// Without the GUI only a test purchase is handled; the others come back as Already Owned.
		if(!guiManager && purchase.SKU != MRUtilitiesAndroid.TEST_PURCHASED) {
			return;
		}
		
		// Unlike the costumes, remove-ads shows no dialog here.
		if(purchase.SKU == MRUtilitiesAndroid.REMOVE_ADS) {
			guiManager.RemoveAdsSuccess();
		} else if (purchase.SKU == MRUtilitiesAndroid.COWBOY) {
			guiManager.CostumeUnlockedSuccessfully("cowboy");
			AndroidMessage.Create("Purchase Succesful", "You Unlocked COWBOY Costume!");
		} else if (purchase.SKU == MRUtilitiesAndroid.BLINK) {
			guiManager.CostumeUnlockedSuccessfully("blink");
			AndroidMessage.Create("Purchase Succesful", "You Unlocked BLING Costume!");
		} else if (purchase.SKU == MRUtilitiesAndroid.HERO) {
			guiManager.CostumeUnlockedSuccessfully("hero");
			AndroidMessage.Create("Purchase Succesful", "You Unlocked HERO Costume!");
		} else if (purchase.SKU == MRUtilitiesAndroid.ASTRONAUT) {
			guiManager.CostumeUnlockedSuccessfully("astronaut");
			AndroidMessage.Create("Purchase Succesful", "You Unlocked ASTRONAUT Costume!");
		} else if (purchase.SKU == MRUtilitiesAndroid.DISCO) {
			guiManager.CostumeUnlockedSuccessfully("disco");
			AndroidMessage.Create("Purchase Succesful", "You Unlocked DISCO Costume!");
		} else if (purchase.SKU == MRUtilitiesAndroid.SHIRTLESS) {
			guiManager.CostumeUnlockedSuccessfully("shirtless");
			AndroidMessage.Create("Purchase Succesful", "You Unlocked SHIRTLESS Costume!");
		} else if (purchase.SKU == MRUtilitiesAndroid.SOLDIER) {
			guiManager.CostumeUnlockedSuccessfully("soldier");
			AndroidMessage.Create("Purchase Succesful", "You Unlocked SOLDIER Costume!");
		} else if (purchase.SKU == MRUtilitiesAndroid.BOSS) {
			guiManager.CostumeUnlockedSuccessfully("boss");
			AndroidMessage.Create("Purchase Succesful", "You Unlocked BOSS Costume!");
		} else {
			// Test SKUs and any unlisted product reach this branch. The GUIManager check is
			// repeated because a TEST_PURCHASED result passes the guard above even when no
			// GUIManager exists.
			if(purchase.SKU == MRUtilitiesAndroid.TEST_PURCHASED && guiManager) {
				guiManager.TestPurchaseSuccessful();
			}
			//Consume the Product
			consume(purchase.SKU);
		}
		
		
	}
	
	/// <summary>
	/// Success goes to OnProcessingConsumeProduct, which does nothing, so only a failure has a
	/// visible effect: it is reported as a failed purchase.
	/// </summary>
	static void OnProductConsumed(BillingResult result) {
		
		GameObject guiObject = GameObject.Find("GUIManager");
		GUIManager guiManager = guiObject ? guiObject.GetComponent<GUIManager>() : null;
		
		if(result.isSuccess) {
			OnProcessingConsumeProduct(result.purchase);
		} else if(guiManager) {
			guiManager.InAppPurchaseFailed();
		}
		Debug.Log("Cousume Responce: " + result.response.ToString() + " " + result.message);
	}
	
	static void OnBillingConnected(BillingResult result) {
		
		// Unsubscribes first so that a later setup event cannot start product retrieval a second
		// time.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
		if(result.isSuccess) {
			AndroidInAppPurchaseManager.instance.retrieveProducDetails();
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
		}
		Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
	}
	
	static void OnRetrieveProductsFinised(BillingResult result) {
		
		// Runs once and then unsubscribes. On success it logs the title and raw JSON of each
		// loaded product.
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;
		if(result.isSuccess) {
			_isInited = true;
			Debug.Log("Loaded products names");
			foreach(GoogleProductTemplate p in AndroidInAppPurchaseManager.instance.inventory.products) {
				Debug.Log(p.title);
				Debug.Log(p.originalJson);
			}
		}
		Debug.Log("Connection Responce: " + result.response.ToString() + " " + result.message);
	}
	
	static void consume(string SKU) {
		AndroidInAppPurchaseManager.instance.consume(SKU);
	}
	
	static void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase) {
		
	}
	//IAP END
	
	//Google Play Service
	private void Connect() {
		Debug.Log("GooglePlayManager State  -> " + GooglePlayConnection.state);
		
		// Toggles the connection: it disconnects when connected and calls connect from any other
		// state.
		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
			
			GooglePlayConnection.instance.disconnect();
		} else {
			GooglePlayConnection.instance.connect();
		}
	}
	
	
	private void OnPlayerDisconnected() {
	}
	
	private void OnPlayerConnected() {
	}
	
	private void OnAchievementUpdated(CEvent e) {
	}
	
	private void OnScoreSubmited(CEvent e) {
	}
	
	private void OnScoreUpdated() {
	}
	
	//Google Play Services END
	
	//CloudMassage Service
	private void OnRegFailed() {
		AndroidMessage.Create("Registration Failed", "Registration Failed");
	}
	
	private void OnRegstred() {
		// Saved only once registered, so a failed registration is tried again on the next launch.
		PlayerPrefs.SetInt("pushregid" , 1);
		// Reads the registration ID after the success event and sends it to the push server in a
		// coroutine.
		StartCoroutine(SendRegistrationIDToServer(GoogleCloudMessageService.instance.registrationId));
	}
	
	IEnumerator SendRegistrationIDToServer(string regID) {
		
		// gameName and gameBundle are URL-escaped, but the device identifier, regID and platform
		// go in unchanged. The response is awaited but never read.
		string url = "http://www.adnetwork.example/Push%20Notifications/RegisterAndroidPushID.php?uniqueDeviceID=" + SystemInfo.deviceUniqueIdentifier + 
			"&gcmRegID=" + regID + "&gameName=" + WWW.EscapeURL(gameName) + "&gameBundle=" + WWW.EscapeURL(gameBundle) + 
				"&platform=" + platform;
		
		Debug.Log(url);
		
		WWW www = new WWW(url);
		yield return www;
	}
	//Cloud Message Service END
	
	IEnumerator CheckDownload() {
		WWW www;
		
		// Reports the first launch; the response is not read.
		www = new WWW(urlBasic + "checkDownload.php?requestFrom=" + gameBundle + "&deviceID=" + SystemInfo.deviceUniqueIdentifier + 
			"&platform=" + platform);
		Debug.Log(www.url);
		yield return www;
	}
	
	
	IEnumerator SelectAdNetwork() {
		string url = "http://www.adnetwork.example/AdNetwork/Selection/SelectAdNetwork.php";
		WWW www = new WWW(url);
		yield return www;
		// An empty body leaves every default and Player setting unchanged.
		string xmlText = www.text;
		
		if(xmlText != string.Empty) {
			// The UTF-8 preamble decoded as a string is the byte order mark character, and it is
			// removed when the response starts with it.
			string _byteOrderMarkUtf8 = System.Text.Encoding.UTF8.GetString(
				System.Text.Encoding.UTF8.GetPreamble());
			
			if(xmlText.StartsWith(_byteOrderMarkUtf8)) {
				xmlText = xmlText.Remove(0, _byteOrderMarkUtf8.Length);
			}
			
			// Parsing succeeds only if the stripped response is a document without its first '<'.
			// A response that already starts with '<' becomes '<<', LoadXml throws, and the
			// coroutine ends with nothing changed.
			xmlText = "<" + xmlText;
			
			XmlDocument xml = new XmlDocument();
			// With no resolver, LoadXml does not fetch external DTDs or entities.
			xml.XmlResolver = null;
			xml.LoadXml(xmlText);
			
			XmlNode node;
			
			// Looks up the child element named after platform; for example, platform "Android"
			// reads /AdNetwork/Android. A missing node keeps the current value, as with every
			// lookup below.
			node = xml.SelectSingleNode("/AdNetwork/" + platform);
			if(node != null) {
				adnetworkToUse = node.InnerText;
			}
			
			node = xml.SelectSingleNode("/AdNetwork/AdControl");
			if(node != null) {
				// int.Parse throws on non-numeric text, which ends the coroutine and leaves the
				// later nodes unread; the same holds for RateControl.
				Player.Instance.adControl = int.Parse(node.InnerText);
			}
			
			node = xml.SelectSingleNode("/AdNetwork/ShowAdmobAsBackup");
			if(node != null) {
				showAdmobAsBackup = node.InnerText;
			}
			
			node = xml.SelectSingleNode("/AdNetwork/ShowTransactionFailMessage");
			if(node != null) {
				showTransactionFailMessages = node.InnerText;
			}
			
			node = xml.SelectSingleNode("/AdNetwork/ShowNewRatePopUp");
			if(node != null) {
				Player.Instance.showNewRatePopUp = node.InnerText;
			}
			
			node = xml.SelectSingleNode("/AdNetwork/RateControl");
			if (node != null) {
				Player.Instance.rateControl = int.Parse(node.InnerText);
			}
			
			node = xml.SelectSingleNode("/AdNetwork/DeveloperEmail");
			if (node != null) {
				Player.Instance.developerEmail = node.InnerText;
			}
		}
		
	}
	
	IEnumerator StartAdNetwork() {
		// The five-second wait gives SelectAdNetwork time to finish. If its response comes later,
		// the default admob network is preloaded, and the server's choice then affects only
		// ShowInterstitialAd.
		yield return new WaitForSeconds(5.0f);
		if(adnetworkToUse == "admob") {
			LoadInterstitialAd();
			Debug.Log("Admob Interstitial Loaded");
		} else if (adnetworkToUse == "chartboost") {
			Chartboost.cacheInterstitial(CBLocation.Default);
			Debug.Log("Chartboost Cached");
			// When Chartboost or AppLovin is chosen, AdMob is also loaded only if backup is on, so
			// ShowInterstitialAd has an ad to fall back to.
			if(showAdmobAsBackup == "YES") {
				Debug.Log("Admob also Loaded as backup");
				LoadInterstitialAd();
			}
		} else if (adnetworkToUse == "applovin") {
			AppLovin.PreloadInterstitial();
			Debug.Log("AppLovin Preloaded");
			if(showAdmobAsBackup == "YES") {
				Debug.Log("Admob also Loaded as backup");
				LoadInterstitialAd();
			}
		}
	}
	
	IEnumerator FetchAdNetwork() {
		
		WWW www = new WWW(urlGame);
		yield return www;
		string xmlText = www.text;
		
		if(xmlText != string.Empty) {
			
			string _byteOrderMarkUtf8 = System.Text.Encoding.UTF8.GetString(
				System.Text.Encoding.UTF8.GetPreamble());
			
			if(xmlText.StartsWith(_byteOrderMarkUtf8)) {
				xmlText = xmlText.Remove(0, _byteOrderMarkUtf8.Length);
			}
			
			// Uses the same BOM stripping and '<' prefix as SelectAdNetwork, so this response must
			// follow the same rule.
			xmlText = "<" + xmlText;
			
			Debug.Log("Fetch Text : " + xmlText);
			
			XmlDocument xml = new XmlDocument();
			xml.XmlResolver = null;
			xml.LoadXml(xmlText);
			
			XmlNodeList nodeList = xml.SelectNodes("/Games/Game");
			if(nodeList != null) {
				Games = new List<Game>();
				int index = 0;
				foreach(XmlNode n in nodeList) {
					Game game = new Game();
					// Each Game element needs Name, Bundle and Image children. A missing one makes
					// the indexer return null, the InnerText access throws, and the fetch stops
					// before any images are requested.
					game.Name = n["Name"].InnerText;
					game.Bundle = n["Bundle"].InnerText;
					game.ImageURL = n["Image"].InnerText;
					// Counts from 0 in document order.
					game.index = index++;
					Games.Add(game);
				}
				
				FetchImages();
				
			} else {
				Debug.Log("We dont have nodes");
			}
		}
		
	}
	
	void FetchImages() {
		// Starts one download per game at once, so downloads can finish in any order; i counts the
		// same way as game.index.
		int i = 0;
		foreach(Game game in Games) {
			Param param = new Param(game, i++);
			StartCoroutine(FetchSingleImage(param));
		}
	}
	
	IEnumerator FetchSingleImage(Param p) {
		
		// Image paths in the list are relative to urlBasic.
		string imageUrl = urlBasic + p.game.ImageURL;
		
		WWW www = new WWW(imageUrl);
		
		Debug.Log("End URL =" + imageUrl);
		
		yield return www;
		
		p.game.Image = www.texture;
		
		// After the download finishes, waits four seconds before placing the image.
		yield return new WaitForSeconds(4);
		
		StartCoroutine(SetImageOnGUI(p.game));
		
	}
	
	
	IEnumerator SetImageOnGUI(Game game) {
		// Polls every two seconds until an AdPanel object exists, then activates all its direct
		// children and sets the image on its AdImage child. Every game targets the same AdImage,
		// so with several games the last image to arrive stays visible.
		GameObject adPanel = GameObject.Find("AdPanel");
		
		if (adPanel != null) {
			foreach(Transform t in adPanel.transform) {
				t.gameObject.SetActive(true);
			}
			
			adPanel.transform.FindChild("AdImage").GetComponent<UnityEngine.UI.RawImage>().texture = game.Image;
		} else {
			yield return new WaitForSeconds(2);
			StartCoroutine(SetImageOnGUI(game));
		}
	}
	
	public void ItemClicked() {
		// Always opens the store page of the first listed game, then logs the click with that
		// game's bundle.
		Game game = Games[0];
		
		Application.OpenURL("market://details?id=" + game.Bundle);
		
		StartCoroutine(LogClick(game));
	}
	
	IEnumerator LogClick(Game game) {
		
		WWW www = new WWW(urlBasic + "LogClick.php?requestFrom=" + gameBundle + "&clickedName=" + game.Bundle + "&deviceID=" 
			+ SystemInfo.deviceUniqueIdentifier + "&platform=" + platform);
		yield return www;
	}
	
	/// <summary>
	/// Default arguments give an empty caption and an empty message.
	/// </summary>
	public void PostScreenShotOnFacebook(string caption = "" , string message = "") {
		StartCoroutine(PostFBScreenshot(caption, message));
	}
	
	public void PostScreenShotOnTwitter(string caption = "", string message = "") {
		StartCoroutine(PostTWScreenshot(caption, message));
	}
	
	//These Functions Can be Called From Game for showing Ads
	public void ShowUnityAd() {
		//show unity full screen ad
		if(Advertisement.isReady())
			Advertisement.Show();  
	}
	
	/// <summary>
	/// Shows the "rewardedVideoZone" placement only when Unity Ads reports ready; otherwise nothing
	/// happens, and no result callback is passed here.
	/// </summary>
	public void ShowUnityAdRewardedVideo() {
		//rewarded video for incentivised ad
		if(Advertisement.isReady())
			Advertisement.Show("rewardedVideoZone");
	}
	
	public void HideSmartBanner() {
		// No banner is made while ads are off or admob is in test mode.
		if(smartBanner != null) {
			smartBanner.Hide();
		}
	}
	
	public void ShowSmartBanner() {
		
		// Needs ads to be enabled and a banner to have been created in Awake.
		if(Player.Instance.SHOWADS == 1 && smartBanner != null) {
			smartBanner.Show();
		}
	}
	
	public void ShowInterstitialAd() {
		//Admob Interstitial Ad
		if(Player.Instance.SHOWADS == 1) {
			// Chartboost falls back to AdMob when nothing is cached. AppLovin starts a preload for
			// the next call and, when backup is on, shows AdMob right away.
			if(adnetworkToUse == "admob") {
				AndroidAdMobController.instance.ShowInterstitialAd();
			} else if (adnetworkToUse == "chartboost") {
				if(Chartboost.hasInterstitial(CBLocation.Default)) {
					Chartboost.showInterstitial(CBLocation.Default);
				} else {
					if(showAdmobAsBackup == "YES") {
						AndroidAdMobController.instance.ShowInterstitialAd();
					}
				}
			} else if (adnetworkToUse == "applovin") {
				if(AppLovin.HasPreloadedInterstitial()) {
					AppLovin.ShowInterstitial();
				} else {
					AppLovin.PreloadInterstitial();
					if(showAdmobAsBackup == "YES") {
						AndroidAdMobController.instance.ShowInterstitialAd();
					}
				}
			}
		}
	}
	
	//IAP Functions
	public void purchase(string SKU) {
		// The outcome arrives through OnProductPurchased.
		AndroidInAppPurchaseManager.instance.purchase(SKU);
	}
	//Google Play Service Functions
	public void showAchievementsUI() {
		// Like the other Google Play calls below, this runs only on a carrier or LAN connection
		// and does nothing when offline.
		if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
		   Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			GooglePlayManager.instance.ShowAchievementsUI();
		}
	}
	
	public void showLeaderBoardsUI() {
		if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
		   Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			GooglePlayManager.instance.ShowLeaderBoardsUI();
		}
	}

	public void ShowLeaderBoardsUIByID(string ID) {
		if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
		   Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			GooglePlayManager.instance.ShowLeaderBoardById(ID);
		}
	}
	
	public void unlockAchievementById(string achievementID) {
		if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
		   Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			GooglePlayManager.instance.UnlockAchievementById(achievementID);
		}
	}
	
	public void submitScorebyID(string leaderboardID, int score) {
		if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork ||
		   Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) {
			GooglePlayManager.instance.SubmitScoreById(leaderboardID, score);
		}
	}

	public void ShowRateDialoguePopUp() {
		
		// The pop-up links to this game's store page, built from gameBundle.
		AndroidRateUsPopUp popUp = AndroidRateUsPopUp.Create ("Rate Us",
		                                                      "Like the game? Please rate us!",
		                                                      
		                                                      "market://details?id="+gameBundle);
		
		popUp.OnComplete += OnRatePopUpClose;
	}
	
	private void OnRatePopUpClose(AndroidDialogResult result) {
		
		// RATED and DECLINED both store 1 and REMIND stores 0, so only Remind leaves RATECLICKED
		// at 0.
		switch(result) {
		case AndroidDialogResult.RATED:
		{
			Debug.Log ("Rate button pressed");
			Player.Instance.RATECLICKED = 1;
			break;
		}
		case AndroidDialogResult.REMIND:
		{
			Debug.Log ("Remind button pressed");
			Player.Instance.RATECLICKED = 0;
			break;
		}
		case AndroidDialogResult.DECLINED:
		{
			Debug.Log ("Decline button pressed");
			Player.Instance.RATECLICKED = 1;
			break;
		}
		}
	}

	/// <summary>
	/// One promoted game parsed from the list; Image is filled once its download finishes.
	/// </summary>
	private class Game {
		public string Name;
		public string Bundle;
		public string ImageURL;
		public Texture2D Image;
		public int index;
	}

	/// <summary>
	/// Pairs a game with its position for FetchSingleImage; the position equals game.index.
	/// </summary>
	private class Param {
		public Game game;
		public int index;
		
		public Param(Game game, int index) {
			this.game = game;
			this.index = index;
		}
	}
	
}
