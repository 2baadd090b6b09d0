/// <summary>
/// The GUI's panels; MainMenu is panels[0], the start screen.
/// </summary>
public enum ScreenNameEnum
{
	MainMenu,
	Store,
	GamePlay,
	EndGame,
	CostumeUnlocked,
	Rate,
	Loader,
	InGameTutorial1,
	InGameTutorial2
}
