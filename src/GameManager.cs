/*
 * Runs an endless side-scroller: level pieces scroll left, are recycled as they leave the screen,
 * and the score rises once per second; it also handles game over, continuing after a rewarded
 * video, and tutorial pauses. The pieces are the children of componentsRoot. FillComponents loads
 * them into the components pool, and each placement moves one piece from the pool into
 * activeComponents, 1.9 units past the previous piece's EndPoint child. Update moves the active
 * pieces and, when the oldest piece's EndPoint passes startPoint, hides it and adds a random piece
 * after lastComponentInQueue. A finished video stores "continue" and "continueScore" in
 * PlayerPrefs and reloads the scene, after which Start resumes through ContinueGameWorker and a
 * 3-2-1 countdown. gameRunning gates Update and is set by starting, game over and the tutorials.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class GameManager : MonoBehaviour
{
	/// <summary>
	/// Leftward speed of the pieces in units per second; it is scaled by Time.deltaTime each frame.
	/// </summary>
	public float componentSpeed;
	/// <summary>
	/// Rightmost placed piece. GenerateNextComponent reads its EndPoint, so it must be set before
	/// the first call, which Start and StartGameNow do.
	/// </summary>
	GameObject lastComponentInQueue;
	[HideInInspector]
	public bool gameRunning = false;
	public GameObject player;
	public GameObject canvas;
	
	/// <summary>
	/// Pool of pieces not on screen. FillComponents rebuilds it from every child of componentsRoot,
	/// active ones included.
	/// </summary>
	List<GameObject> components;
	/// <summary>
	/// Pieces in placement order, so index 0 is always the oldest, leftmost piece.
	/// </summary>
	List<GameObject> activeComponents;
	
	public Transform startPoint;
	
	public GameObject componentsRoot;
	

	public GameObject continueGame;
	public Text lblCountdown;
	/// <summary>
	/// Seconds since the last score point. It resets to 0 rather than subtracting 1, so any
	/// leftover fraction of a second is dropped.
	/// </summary>
	public float time = 0.0f;
	public Text lblScore;
	int scoreInt = 0;

	/// <summary>
	/// Shared field used as the loop counter in GenerateNextComponent.
	/// </summary>
	int i = 0;

	public GameObject tutorial1Trigger;
	public GameObject tutorial2Trigger;
 
	float score = 0;

	GUIManager _GUI;

	GameObject component;

	public bool testMode = false;

	/// <summary>
	/// Placement cursor shared by Start, GenerateNextComponent and StartGameNow.
	/// </summary>
	Vector2 position;

	int totalComponents;

	/// <summary>
	/// Empties or creates the pool, then adds every direct child of componentsRoot, whether it is
	/// active or not.
	/// </summary>
	void FillComponents()
	{
		if(components != null)
		{
			components.Clear ();
		}
		else
		{
			components = new List<GameObject>();
		}
		
		foreach(Transform component in componentsRoot.transform)
		{
			components.Add(component.gameObject);
		}
	}

	void Update()
	{
		if(gameRunning)
		{
			// At 60 fps about 60 frames pass before time reaches 1 and one point is added.
			time += 1f * Time.deltaTime;

			if (time >= 1f)
			{
				score+=1;
				
				if(lblScore)
					lblScore.text = ((int)score).ToString();
				
				time = 0.0f;
			}
			
			foreach(GameObject activeComponent in activeComponents)
			{
				activeComponent.transform.Translate(new Vector2(-componentSpeed * Time.deltaTime, 0));
			}
			
			// Once the oldest piece's EndPoint is left of startPoint it is hidden and the next piece is
			// placed after the last one.
			if(activeComponents.Count > 0 && activeComponents[0].transform.FindChild("EndPoint").position.x < startPoint.position.x)
			{
				// The passed piece is handed on so that GenerateNextComponent can keep it out of a
				// refilled pool.
				GameObject passed = activeComponents[0];
				passed.SetActive(false);
				RemoveFromActiveComponents(passed);
				GenerateNextComponent(passed);
			}
		}
	}

	bool showGUI = false;

	Charachter pChar;
	
	void Start()
	{
		// The object is looked up by name, so a scene must contain an object called "GUIManager".
		_GUI = GameObject.Find("GUIManager").GetComponent<GUIManager>();

		pChar = player.GetComponent<Charachter>();
		
		activeComponents = new List<GameObject>();
		
		// Without a root the method returns before the pool exists, so later placement calls have
		// no pool to draw from.
		if(!componentsRoot)
		{
			Debug.LogError("Set Components Root");
			return;
		}
		
		
		FillComponents();

		gameRunning = false;

		// If no continue flag is set, the opening pieces are laid out now; otherwise the game
		// resumes from a stored continue.
		if(!PlayerPrefs.HasKey("continue") || PlayerPrefs.GetInt("continue") == 0)
		{

			player.GetComponent<Charachter>().playerSpeed = 0;

			position = startPoint.position;
			
			// Test mode places ten instances of the first pool piece. They are not added to
			// activeComponents, so Update does not move them.
			if(testMode)
			{
				for(int i = 0;i<10;i++)
				{
					position.y = components[0].transform.position.y;
					
					component = (GameObject)Instantiate(components[0],position, Quaternion.identity);
					
					component.transform.parent = componentsRoot.transform;
					
					component.SetActive(true);
					
					position.x = component.transform.FindChild("EndPoint").transform.position.x+1.9f;
				}
			}
			else
			{
				// The first three pool pieces are placed in order, each starting 1.9 past the
				// previous EndPoint. For example, with startPoint at x 0 and the first EndPoint at
				// 10, the second piece goes to 11.9.
				component = components[0];
				component.transform.position = position;
				component.SetActive(true);
				
				position.x = component.transform.FindChild("EndPoint").transform.position.x+1.9f;
				
				components.RemoveAt(0);
				activeComponents.Add(component);
				
				if(components.Count == 0)
				{
					FillComponents();
				}
				
				component = components[0];
				component.transform.position = position;
				component.SetActive(true);
				
				position.x = component.transform.FindChild("EndPoint").transform.position.x+1.9f;
				
				components.RemoveAt(0);
				activeComponents.Add(component);
				
				if(components.Count == 0)
				{
					FillComponents();
				}
				
				component = components[0];
				component.transform.position = position;
				component.SetActive(true);
				
				position.x = component.transform.FindChild("EndPoint").transform.position.x+1.9f;
				
				components.RemoveAt(0);
				activeComponents.Add(component);
				
				if(components.Count == 0)
				{
					FillComponents();
				}
				
				lastComponentInQueue = component;
				
				// This loop runs exactly once, adding one random piece, so four pieces are active
				// at the start.
				for(int i = 0; i< 1;i++)
				{
					GenerateNextComponent();
				}
			}
		}
		else
		{
			// Resumes after every Start has run, so the GUI's first screen is already pushed.
			Invoke("ContinueGameWorker", 0f);
		}
	}
	
	[HideInInspector]
	public void GenerateNextComponent(GameObject previous = null)
	{
		// When the pool holds exactly 43 entries, the active pieces and previous are taken out
		// first so they cannot be picked again.
		if(components.Count == 43)
		{
			for(i = 0;i<activeComponents.Count;i++)
			{
				components.Remove(activeComponents[i]);
			}
			
			if(previous != null)
				components.Remove(previous);
		}
		
		// The integer overload of Random.Range excludes its maximum, so index always falls within
		// the list.
		int index = Random.Range(0, components.Count);
		
		component = components[index];
		
		position.y = component.transform.position.y;
		position.x = lastComponentInQueue.transform.FindChild("EndPoint").transform.position.x+1.9f;
		
		component.transform.position = position;
		
		component.SetActive(true);
		
		activeComponents.Add(component);
		
		components.RemoveAt(index);
		
		lastComponentInQueue = component;

		if(components.Count == 0)
		{
			FillComponents();
		}
	}
	
	public void RemoveFromActiveComponents(GameObject component)
	{
		activeComponents.Remove(component);
	}

	public void btnContinuePressed()
	{
		// The flag is set before the ad is checked, so it is set even when no video is available.
		Player.Instance.CONTINUEBUTTON = 1;

		string myZoneId = "rewardedVideoZone";
		if (Advertisement.isReady(myZoneId))
		{
			var options = new ShowOptions { pause = true };
			options.resultCallback = result =>
			{
				switch (result)
				{
				    // On a finished video the flag and the score are saved and the scene reloads;
				    // Start then sees continue=1.
				    case ShowResult.Finished:
					 	PlayerPrefs.SetInt("continue", 1);
					 	PlayerPrefs.SetInt("continueScore", (int)score);
						Application.LoadLevel(Application.loadedLevel);
						break;
				    case ShowResult.Skipped:
						PlayerPrefs.SetInt("continue", 0);
						break;
				    case ShowResult.Failed:
						PlayerPrefs.SetInt("continue", 0);
						break;
				}
			};
			Advertisement.Show(myZoneId, options);
		}
		else
		{
			AndroidMessage.Create("Info", "Video Ad is not available right now");
		}
	}

	public void ContinueGameWorker()
	{
		// The flag is cleared first, so a later reload starts a fresh game.
		PlayerPrefs.SetInt("continue", 0);
		score = PlayerPrefs.GetInt("continueScore");

		_GUI.openScreenExplicitly(ScreenNameEnum.GamePlay);
		// The label is looked up again after the gameplay screen opens, and replaces the inspector
		// reference.
		lblScore = GameObject.Find("lblScoreGameplay").GetComponent<Text>();
		lblScore.text = score.ToString();

		continueGame.SetActive(true);

		lblCountdown.text = "3";
		StartCoroutine(CountDownTimer());


	}

	/// <summary>
	/// Shows 3, 2, 1 at 0.75 s intervals, then starts play about 2.25 s after it began.
	/// </summary>
	IEnumerator CountDownTimer()  {
	
		lblCountdown.text = "3";
		
		yield return new WaitForSeconds(0.75f);
		
		lblCountdown.text = "2";
		
		yield return new WaitForSeconds(0.75f);
		
		lblCountdown.text = "1";
		
		yield return new WaitForSeconds(0.75f);

		StartGameNow();
	}
	
	/// <summary>
	/// Lays out the same four-piece opening as Start's fresh-game path, then sets gameRunning.
	/// </summary>
	void StartGameNow()
	{
		continueGame.SetActive (false);
		player.GetComponent<CamelAnimation>().playing = true;
		
		pChar.playerSpeed = 0f;
		gameRunning = true;
		
		position = startPoint.position;

		component = components[0];
		component.transform.position = position;
		component.SetActive(true);
		
		position.x = component.transform.FindChild("EndPoint").transform.position.x+1.9f;
		
		components.RemoveAt(0);
		activeComponents.Add(component);
		
		if(components.Count == 0)
		{
			FillComponents();
		}
		
		component = components[0];
		component.transform.position = position;
		component.SetActive(true);
		
		position.x = component.transform.FindChild("EndPoint").transform.position.x+1.9f;
		
		components.RemoveAt(0);
		activeComponents.Add(component);
		
		if(components.Count == 0)
		{
			FillComponents();
		}
		
		component = components[0];
		component.transform.position = position;
		component.SetActive(true);
		
		position.x = component.transform.FindChild("EndPoint").transform.position.x+1.9f;
		
		components.RemoveAt(0);
		activeComponents.Add(component);
		
		if(components.Count == 0)
		{
			FillComponents();
		}
		
		lastComponentInQueue = component;

		for(int i = 0; i< 1;i++)
		{
			GenerateNextComponent();
		}
	}
	
	/// <summary>
	/// Used for a fresh game, where Start has already laid out the pieces, so only the player, the
	/// GUI and gameRunning are set here.
	/// </summary>
	public void StartGame()
	{
		player.GetComponent<CamelAnimation>().playing = true;
		pChar.playerSpeed = 0f;
		
		_GUI.openScreenExplicitly(ScreenNameEnum.GamePlay);
		gameRunning = true;
	}

	void Awake()
	{
	}

	public void AddScore()
	{
	}


	/// <summary>
	/// Stops scrolling, turns the player's colliders into triggers, clears its speed and velocity,
	/// plays the death animation and pushes the body up and back.
	/// </summary>
	public void GameOver(string reason)
	{
		gameRunning = false;
	
		player.GetComponent<BoxCollider2D>().isTrigger = true;
		player.GetComponent<CircleCollider2D>().isTrigger = true;
		player.GetComponent<EdgeCollider2D>().isTrigger = true;
		
		player.GetComponent<Charachter>().playerSpeed = 0;
		player.GetComponent<Charachter>().rigidbody2D.velocity = Vector2.zero;

		player.GetComponent<CamelAnimation>().PlayDead();

		player.GetComponent<Rigidbody2D>().AddForce(new Vector2(-50,500));

		StartCoroutine(ShowGameOverScreen());

		// ADCONTROL is checked before it is incremented, so values 0, 4 and 8 schedule an
		// interstitial, which is the 1st, 5th and 9th game over.
		if(Player.Instance.ADCONTROL%4 == 0)
		{
			StartCoroutine(ShowInterstitialWithSmallDelay());
		}

		Player.Instance.ADCONTROL++;

	}

	IEnumerator ShowGameOverScreen()
	{
		yield return new WaitForSeconds (0.4f);
		_GUI.openScreenExplicitly (ScreenNameEnum.EndGame);

		// The score is truncated to an integer for the end screen.
		_GUI.CURRENTPANEL.GetComponent<EndGameScript>().SetScreenStuff((int)score);

		showGUI = true;
	}

	IEnumerator ShowInterstitialWithSmallDelay()
	{
		yield return new WaitForSeconds (0.3f);

		GameObject.Find("MRUtilities").GetComponent<MRUtilitiesAndroid>().ShowInterstitialAd();

	}

	/// <summary>
	/// Runs only while TUTORIAL1SHOWN is 0. It pauses play and disables the trigger, and
	/// ContinueFromTutorial ignores input for the first 0.5 s.
	/// </summary>
	public void Tutorial1Triggered()
	{
		if(Player.Instance.TUTORIAL1SHOWN == 0)
		{
			gameRunning = false;

			_GUI.openScreenExplicitly(ScreenNameEnum.InGameTutorial1);

			tutorial1Trigger.SetActive(false);
			tutorialShown = false;
			Invoke("TutorialShownYes",0.5f);

			Player.Instance.TUTORIAL1SHOWN = 1;
		}

	}

	public void Tutorial2Triggered()
	{
		if(Player.Instance.TUTORIAL2SHOWN == 0)
		{
			gameRunning = false;

			_GUI.openScreenExplicitly(ScreenNameEnum.InGameTutorial2);
			tutorial2Trigger.SetActive(false);
			tutorialShown = false;
			Invoke("TutorialShownYes",0.5f);
			Player.Instance.TUTORIAL2SHOWN = 1;
		}
	}

	bool tutorialShown = false;

	void TutorialShownYes()
	{
		tutorialShown = true;
	}

	/// <summary>
	/// After the 0.5 s delay, this closes the tutorial screen through btnBack and resumes
	/// scrolling.
	/// </summary>
	public void ContinueFromTutorial()
	{
		if(tutorialShown)
		{
			_GUI.btnBack();
			gameRunning = true;
		}
	}
}
