/*
 * Downloads an XML list of games, builds one clickable tile per game inside a scene panel, then
 * fills each tile with an image fetched separately. Start begins the list download. On a first
 * launch it also sends one request carrying the device identifier. Meanwhile Update waits for the
 * panel to appear and caches its parts. FetchAdNetwork parses the list, waits for that cached
 * panel, then calls SetGUI to clone the tile template and FetchImages to start one download per
 * game. Tiles are named by game name plus list index, and SetImageOnGUI and ItemClicked use that
 * name to get from a tile back to its game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
public class AdNetwork : MonoBehaviour
{
	private class Game
	{
		public string Name;
		public string Bundle;
		public string ImageURL;
		public Texture2D Image;
        public int index;
	}
	
	List<Game> Games;
    const string gameBundle = "com.evvirio.lcp";
	
	private GameObject AdNetworkGUI;
	private GameObject GameItemPrefab;
	
	private GameObject lblTitle;
    private GameObject outline;
    private GameObject lblGameName;
	
	private string urlBasic = "http://www.adserver.example/AdNetwork/telranex/";
	private string urlGame = "http://www.adserver.example/AdNetwork/telranex/AdNetwork.php?gameName=com.evvirio.lcp";
	
	bool foundGUI = false;
	
	void Start()
	{        
		// Keeps this object across scene loads, so the coroutines started here keep running when a
		// level is reloaded.
		DontDestroyOnLoad(gameObject);
        StartCoroutine(FetchAdNetwork());
        // The key is absent only until this block sets it, so CheckDownload runs once per set of
        // saved preferences. GUIManager's deletePreferences option clears it and makes it run
        // again.
        if(!PlayerPrefs.HasKey("firstTime"))
		{
			StartCoroutine(CheckDownload());    
			PlayerPrefs.SetInt("firstTime",1);
		}
	}
	
	IEnumerator CheckDownload()
	{
		string tempURL = urlBasic+"checkDownload.php?requestFrom=com.evvirio.lcp&deviceID="+SystemInfo.deviceUniqueIdentifier;
        WWW www = new WWW(tempURL);
		Debug.Log(www.url);
        yield return www;
	}
	
	void Update()
	{
		// GameObject.Find returns only active objects, so the panel and template are looked up
		// while still shown and hidden afterwards. foundGUI stops the per-frame search once they
		// are cached.
		if(!foundGUI && GameObject.Find("AdNetworkGUI") != null)
		{
			AdNetworkGUI = GameObject.Find("AdNetworkGUI");
			GameItemPrefab = GameObject.Find("GameItemPrefab");
			GameItemPrefab.SetActive(false);
			lblTitle = GameObject.Find("lblTitle");
            outline = GameObject.Find("Outline");
            lblGameName = GameObject.Find("lblGameName");
			foundGUI = true;
			AdNetworkGUI.SetActive(false);
		}
	}
	void OnItemCentered(GameObject centeredObject)
    {
		Games.Find(game=> game.Name+game.index == centeredObject.name);
    }
	
	IEnumerator FetchAdNetwork()
	{
		WWW www = new WWW(urlGame);
		yield return www;
		
		string xmlText = www.text;
 
        if(xmlText != string.Empty) 
        {
            // To fix this error:
            // System.Xml.XmlException: Data at the root level is invalid. Line 1, position 1.
            // according to : http://stackoverflow.com/questions/9076966/xml-reading-error
            string _byteOrderMarkUtf8 = Encoding.UTF8.GetString(Encoding.UTF8.GetPreamble());
           
            if (xmlText.StartsWith(_byteOrderMarkUtf8, System.StringComparison.Ordinal)) {
                xmlText = xmlText.Remove(0, _byteOrderMarkUtf8.Length);
            }
            
            Debug.Log("Text : "+xmlText);
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            xml.LoadXml(xmlText); // load the file.
			
			XmlNode node = xml.SelectSingleNode("/Games/Title");            
            if (node != null)
            {
            }
			
            XmlNodeList nodeList = xml.SelectNodes("/Games/Game");
            if (nodeList != null)
            {
				// With zero Game elements the list is empty and SetGUI still shows the panel, with
				// no tiles.
				Games = new List<Game>();
				int index=0;
                foreach (XmlNode itemNode in nodeList)
                {
                    Game newGame = new Game();
					// Every Game element needs Name, Bundle and Image children. A missing one
					// makes the indexer return null and reading InnerText throws, which ends this
					// coroutine before any tile is built.
					newGame.Name = itemNode["Name"].InnerText;
					newGame.Bundle = itemNode["Bundle"].InnerText;
					newGame.ImageURL = itemNode["Image"].InnerText;
                    // Indexes follow document order from 0, and the suffix keeps tile names apart
                    // when two games share a name, e.g. two entries called Run become Run0 and
                    // Run1.
                    newGame.index = index++;
					Games.Add(newGame);
                }
				// SetGUI must run before FetchImages, because each image is attached to an item
				// that SetGUI creates; both wait until Update has found the panel.
				while(!foundGUI)
				{
					yield return null;
				}
				SetGUI();
				FetchImages();
            }
            else {
				Debug.Log("We dont have nodes");
			}
        }
	}
	
	void FetchImages()
	{
		int i = 0;
		// Each download runs as its own coroutine, so images can arrive in any order; each is
		// placed by tile name when it lands.
		foreach(Game g in Games)
		{
			Param p = new Param(g, i++);
			StartCoroutine(FetchSingleImage(p));
		}
	}
	
	private class Param
	{
		public Game game;
		public int index;
		public Param(Game game, int index)
		{
			this.game = game;
			this.index = index;
		}
	}
	
	IEnumerator FetchSingleImage(Param p)
	{
		// ImageURL is read as a path relative to urlBasic, not as a full address.
		string imageUrl = urlBasic+p.game.ImageURL;
		WWW www = new WWW(imageUrl);
		yield return www;
		p.game.Image = www.texture;
		SetImageOnGUI(p.game);
	}
	
	void SetGUI()
	{
        // Tiles are laid out left to right 170 units apart starting at x 43, so the first three
        // land at 43, 213 and 383, keeping the template's y and z.
        float posX = 43;
        
		foreach(Game g in Games)
		{
			GameObject newGameItem = (GameObject)GameObject.Instantiate(GameItemPrefab,
                                                     new Vector3(0,0,0),
                                                     Quaternion.identity);
			// Clones sit under the template's parent and copy its local position and scale, so
			// they share its layout.
			newGameItem.transform.parent = GameItemPrefab.transform.parent;
			newGameItem.transform.localPosition = GameItemPrefab.transform.localPosition;
            Vector3 pos = newGameItem.transform.localPosition;
            pos.x = posX;
            posX += 170;
            newGameItem.transform.localPosition = pos;
            
			newGameItem.transform.localScale = GameItemPrefab.transform.localScale;
			// This name is the key SetImageOnGUI and ItemClicked use to find the tile or the game
			// again.
			newGameItem.name = g.Name+g.index;
			// The template was deactivated in Update, so each clone starts inactive and must be
			// switched on.
			newGameItem.SetActive(true);
		}
        AdNetworkGUI.SetActive(true);
	}
	
	void SetImageOnGUI(Game game)
	{
		// The item SetGUI made for this game, found among the template's siblings even while the
		// panel is hidden.
		Transform item = GameItemPrefab.transform.parent.FindChild(game.Name+game.index);
		item.GetComponent<UnityEngine.UI.RawImage>().texture = game.Image;
	}
	public void ItemClicked(string name)
	{
		// name is the clicked tile's name, Name plus index. The store page opened uses the game's
		// Bundle, and the click is then sent to the server with this device's identifier.
		Game toOpen = Games.Find(game=>game.Name+game.index == name);
		Application.OpenURL("market://details?id="+toOpen.Bundle);
        StartCoroutine(LogClick(toOpen));
	}
	
	IEnumerator LogClick(Game game)
	{
        string tempURL = urlBasic+"LogClick.php?requestFrom=com.evvirio.lcp&clickedName="+game.Bundle+"&deviceID="+SystemInfo.deviceUniqueIdentifier;
        WWW www = new WWW(tempURL);
        yield return www;
	}
}
