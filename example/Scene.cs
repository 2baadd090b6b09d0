// The scenes, built in code with the names, Inspector fields and blank art that the scripts need.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds each level's objects in code and fills the Inspector fields their scripts read;
/// Engine.Load runs these builders before anything wakes, so every field is set by the time Awake
/// runs.
/// </summary>
public static class Scene
{
	/// <summary>
	/// Each name must match public fields on EndGameScript and, through a prefix, on
	/// CamelAnimation, because Set finds fields by name.
	/// </summary>
	public static readonly string[] costumes = { "rennovia", "cowboy", "blink", "hero", "astronaut", "disco", "shirtless", "soldier", "boss" };
	public const int groundLayer = 8;

	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		// The parent is set first because the parent setter keeps the world position; setting the
		// local position after it makes x and y relative to the parent.
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		return go;
	}

	static Text Label(string name, Transform parent, string text)
	{
		Text label = Make(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static void Box(GameObject go, float width, float height, bool trigger)
	{
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		box.isTrigger = trigger;
	}

	static void Set(object target, string field, object value)
	{
		// Only a public field of that exact name can be set, and any other name throws.
		target.GetType().GetField(field).SetValue(target, value);
	}

	/// <summary>Level 0: the services, kept across loads.</summary>
	public static void Services()
	{
		MRUtilitiesAndroid utilities = Make("MRUtilities").AddComponent<MRUtilitiesAndroid>();
		utilities.gameBundle = "com.example.runner";
		utilities.gameName = "Runner";
		utilities.platform = "android";
		utilities.unityAdsId = "1000001";
		utilities.admobBannerID = "banner-unit";
		utilities.admobInterstitialID = "interstitial-unit";
		Make("AdNetwork").AddComponent<AdNetwork>();
	}

	/// <summary>Level 1: the GUI, the track, the camel and the camera.</summary>
	public static void Game()
	{
		Transform canvas = Make("Canvas").transform;
		GUIManager gui = Make("GUIManager").AddComponent<GUIManager>();
		gui.panels = new List<GameObject>();
		gui.SoundOn = new Sprite("SoundOn");
		gui.SoundOff = new Sprite("SoundOff");
		gui.buttonSoundObject = Make("ButtonSound", gui.transform);
		gui.buttonSoundObject.AddComponent<AudioSource>();
		// There is one panel per ScreenNameEnum value, in Enum.GetValues order, so
		// panels[(int)screen] finds a screen only while the values run 0, 1, 2 and so on without
		// gaps.
		foreach(ScreenNameEnum screen in Enum.GetValues(typeof(ScreenNameEnum)))
		{
			GameObject panel = Make(screen.ToString(), canvas);
			ScreenName screenName = panel.AddComponent<ScreenName>();
			screenName.screenName = screen;
			screenName.fullScreen = screen == ScreenNameEnum.MainMenu || screen == ScreenNameEnum.GamePlay || screen == ScreenNameEnum.EndGame;
			// Only the MainMenu panel starts active; the others stay asleep until something
			// activates them, because Engine.Activate skips inactive objects.
			panel.SetActive(screen == ScreenNameEnum.MainMenu);
			gui.panels.Add(panel);
		}
		Transform menu = gui.panels[0].transform;
		gui.btnSound = Make("btnSound", menu);
		gui.btnSound.AddComponent<Image>();
		GameObject tapToStart = Label("lblTapToStart", menu, "Tap to start").gameObject;
		Transform adNetworkGUI = Make("AdNetworkGUI", menu).transform;
		Make("GameItemPrefab", adNetworkGUI, 0, -200).AddComponent<RawImage>();
		Label("lblTitle", adNetworkGUI, "More games");
		Make("Outline", adNetworkGUI);
		Label("lblGameName", adNetworkGUI, "");
		Transform adPanel = Make("AdPanel", menu).transform;
		Make("AdImage", adPanel).AddComponent<RawImage>();
		Label("lblAd", adPanel, "Ad");
		foreach(Transform t in adPanel) t.gameObject.SetActive(false);

		GameObject store = gui.panels[(int)ScreenNameEnum.Store];
		store.AddComponent<StoreScreenScript>();
		foreach(string costume in costumes) Label("Locked", Make(costume, store.transform).transform, costume + " locked");

		Transform gamePlay = gui.panels[(int)ScreenNameEnum.GamePlay].transform;
		GameObject continueGame = Make("ContinueGame", gamePlay);
		continueGame.SetActive(false);

		Transform endGame = gui.panels[(int)ScreenNameEnum.EndGame].transform;
		EndGameScript end = endGame.gameObject.AddComponent<EndGameScript>();
		end._GUI = gui;
		Label("lblScore", endGame, "");
		Label("lblHighScore", endGame, "");
		Label("lblTotalAttempts", endGame, "");
		end.continueButton = Label("btnContinue", endGame, "Continue").gameObject;
		end.characterMugshot = Make("Mugshot", endGame).AddComponent<Image>();
		// Each costume needs a public Sprite field of the same name, such as cowboy, which gets
		// that costume's mugshot.
		foreach(string costume in costumes) Set(end, costume, new Sprite(costume + "_mugshot"));
		Label("lblUnlocked", gui.panels[(int)ScreenNameEnum.CostumeUnlocked].transform, "New costume unlocked!");
		Label("lblRate", gui.panels[(int)ScreenNameEnum.Rate].transform, "Like the game? Rate us!");
		Label("lblLoading", gui.panels[(int)ScreenNameEnum.Loader].transform, "Loading...");
		Label("lblTutorial1", gui.panels[(int)ScreenNameEnum.InGameTutorial1].transform, "Tap to jump");
		Label("lblTutorial2", gui.panels[(int)ScreenNameEnum.InGameTutorial2].transform, "Hold to jump higher");

		GameManager manager = Make("GameManager").AddComponent<GameManager>();
		manager.componentSpeed = 4;
		manager.canvas = canvas.gameObject;
		manager.continueGame = continueGame;
		manager.lblCountdown = Label("lblCountdown", continueGame.transform, "");
		manager.lblScore = Label("lblScoreGameplay", gamePlay, "0");
		manager.startPoint = Make("StartPoint", null, -4, -2).transform;
		manager.componentsRoot = Make("ComponentsRoot");
		// The first three pieces stand where the start lays them, so the camel has ground before the
		// run starts, also while a continue counts down.
		for(int i = 0; i < 43; i++)
		{
			// The first three pieces sit 3.8 apart at x -4, -0.2 and 3.6, each 3.8 wide with its
			// EndPoint on the right edge at +1.9; the other forty wait hidden at x -20.
			GameObject piece = Make("Piece" + i, manager.componentsRoot.transform, i < 3 ? -4 + i * 3.8f : -20, -2);
			Make("EndPoint", piece.transform, 1.9f, 0);
			// From piece 4, every fourth piece (4, 8 ... 40) has a gap: two 1.3-wide grounds
			// centred at ±1.25 cover -1.9 to -0.6 and 0.6 to 1.9, leaving 1.2 open in the middle.
			if(i >= 3 && i % 4 == 0)
			{
				Ground(piece, -1.25f, 1.3f);
				Ground(piece, 1.25f, 1.3f);
			}
			else Ground(piece, 0, 3.8f);
			// Pieces 6, 10 ... 42 get a hurdle instead, so a gap and a hurdle never share a piece.
			if(i >= 3 && i % 4 == 2)
			{
				GameObject hurdle = Make("Hurdle", piece.transform, 0, 0.8f);
				hurdle.tag = "hurdle";
				Box(hurdle, 0.3f, 0.6f, true);
			}
			piece.SetActive(i < 3);
		}
		// The tutorial triggers stand 1.5 into pieces 1 and 2 and are ten units tall, so the camel
		// passes through them at any height.
		manager.tutorial1Trigger = Trigger("Tutorial1Trigger", manager.componentsRoot.transform.FindChild("Piece1"), "tutorial1trigger");
		manager.tutorial2Trigger = Trigger("Tutorial2Trigger", manager.componentsRoot.transform.FindChild("Piece2"), "tutorial2trigger");

		// On Piece1 the ground's top is at y -1.5 (piece at -2, box 1 high), so the camel's
		// 0.9-high box centred at -1.05 rests exactly on it.
		GameObject camel = Make("Camel", null, 0, -1.05f);
		manager.player = camel;
		camel.AddComponent<SpriteRenderer>();
		camel.AddComponent<Rigidbody2D>().gravityScale = 2;
		Box(camel, 0.6f, 0.9f, false);
		camel.AddComponent<CircleCollider2D>();
		camel.AddComponent<EdgeCollider2D>();
		Make("PlayerJumpSound", camel.transform).AddComponent<AudioSource>();
		Make("PlayerDieSound", camel.transform).AddComponent<AudioSource>();
		Charachter character = camel.AddComponent<Charachter>();
		character.tapToStart = tapToStart;
		// The ground check sits at local -0.45, which is world -1.5 at the start, on the ground's
		// top.
		character.groundCheck = Make("GroundCheck", camel.transform, 0, -0.45f).transform;
		// This layer mask has only bit 8 set, giving 256, which matches the layer that Ground
		// gives every ground box.
		character.ground = 1 << groundLayer;
		character.minJumpHeight = 7;
		character.jumpTime = 0.3f;
		CamelAnimation animation = camel.AddComponent<CamelAnimation>();
		animation.changeTime = 0.1f;
		foreach(string costume in costumes)
		{
			// The fields for rennovia use the prefix original, as in originalRunSprites; the other
			// costumes use their own name, as in cowboyRunSprites, filled with sprites cowboy_run0
			// to cowboy_run3.
			string prefix = costume == "rennovia" ? "original" : costume;
			Set(animation, prefix + "RunSprites", Sprites(costume + "_run", 4));
			Set(animation, prefix + "DieSprites", Sprites(costume + "_die", 3));
			Set(animation, prefix + "JumpUpSprite", new Sprite(costume + "_jumpUp"));
			Set(animation, prefix + "JumpDownSprite", new Sprite(costume + "_jumpDown"));
			Set(animation, prefix + "IdleSprite", new Sprite(costume + "_idle"));
		}

		FollowPlayer follow = Make("Main Camera", null, 2, 0).AddComponent<FollowPlayer>();
		follow.target = camel.transform;
	}

	/// <summary>The scene with BoyController: the boy and a hurdle ahead of him.</summary>
	public static void Boy()
	{
		// The boy stands at y -1.66 with the hurdle 3 units ahead at the same height; this scene
		// has no ground.
		GameObject boy = Make("Boy", null, 0, -1.66f);
		boy.AddComponent<Rigidbody2D>();
		Box(boy, 0.6f, 1, false);
		boy.AddComponent<BoyController>();
		GameObject hurdle = Make("Hurdle", null, 3, -1.66f);
		hurdle.tag = "hurdle";
		Box(hurdle, 0.3f, 0.6f, true);
	}

	static void Ground(GameObject piece, float x, float width)
	{
		GameObject ground = Make("Ground", piece.transform, x, 0);
		// Ground boxes must be on groundLayer, or the camel's ground mask does not see them.
		ground.layer = groundLayer;
		Box(ground, width, 1, false);
	}

	static GameObject Trigger(string name, Transform piece, string tag)
	{
		GameObject trigger = Make(name, piece, 1.5f, 0);
		trigger.tag = tag;
		Box(trigger, 0.2f, 10, true);
		return trigger;
	}

	static List<Sprite> Sprites(string name, int count)
	{
		List<Sprite> sprites = new List<Sprite>();
		for(int i = 0; i < count; i++) sprites.Add(new Sprite(name + i));
		return sprites;
	}
}
