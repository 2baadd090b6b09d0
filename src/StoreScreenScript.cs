using UnityEngine;

/// <summary>
/// Each costume item under the Store panel is named after its costume and has a "Locked" child,
/// shown while the player does not own that costume.
/// </summary>
public class StoreScreenScript : MonoBehaviour
{
	void OnEnable()
	{
		SetStoreScreen();
	}
	
	public void SetStoreScreen()
	{
		foreach(Transform item in transform)
		{
			item.FindChild("Locked").gameObject.SetActive(!Player.Instance.IsOwned(item.gameObject.name));
		}
	}
	
	/// <summary>
	/// Wears an owned costume from the next run on.
	/// </summary>
	public void SelectCostume(string costume)
	{
		if(Player.Instance.IsOwned(costume))
		{
			Player.Instance.CURRENTCHARACTER = costume;
		}
	}
}
