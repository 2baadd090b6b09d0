using UnityEngine;

/// <summary>
/// Names a panel for GUIManager; a full screen panel clears the others when it opens.
/// </summary>
public class ScreenName : MonoBehaviour
{
	public ScreenNameEnum screenName;
	public bool fullScreen;
}
