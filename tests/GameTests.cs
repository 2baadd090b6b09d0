/*
 * End-to-end tests that start the game through Play and drive it with text commands such as
 * clicks, waits, presses, releases and dialog answers. They then check the screen stack, labels,
 * sprites, physics values and the logged text. Each test builds a fresh Play. A lambda given to
 * the constructor is called with a level number, 0 or 1, so a setting can be changed before that
 * level's code uses it. The string returned by Do is checked for what those commands caused, while
 * All is checked for everything logged since start.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests
{
	/// <summary>
	/// Opening a screen stacks it on the current one, and back pops it. Opening GamePlay explicitly
	/// clears the stack, so two GamePlay opens and then a Loader leave only GamePlay, Loader. Back
	/// on the last remaining screen does nothing.
	/// </summary>
	[Fact]
	public void Screens_push_clear_when_full_screen_and_go_back()
	{
		Play p = new Play();
		Assert.Equal("Screens: MainMenu", p.Screens());
		p.Do("click GUIManager openScreen Store");
		Assert.Equal("Screens: MainMenu, Store", p.Screens());
		p.Do("click GUIManager btnBack");
		Assert.Equal("Screens: MainMenu", p.Screens());
		p.Do("click GUIManager openScreenExplicitly GamePlay", "click GUIManager openScreenExplicitly GamePlay", "click GUIManager openScreenExplicitly Loader");
		Assert.Equal("Screens: GamePlay, Loader", p.Screens());
		p.Do("click GUIManager btnBack");
		Assert.Equal("Screens: GamePlay", p.Screens());
		p.Do("click GUIManager btnBack");
		Assert.Equal("Screens: GamePlay", p.Screens());
	}

	/// <summary>
	/// With sound off, the button shows SoundOff, the listener is paused and SOUNDENABLED is saved
	/// as 0. A pause and resume keeps it muted. Turning sound back on while paused stays muted
	/// until resume.
	/// </summary>
	[Fact]
	public void Sound_toggle_is_saved_and_pause_mutes_until_resume()
	{
		Play p = new Play();
		p.Do("click GUIManager ToggleSound");
		Assert.Equal("SoundOff", Play.Get<Image>("btnSound").sprite.name);
		Assert.True(AudioListener.pause);
		Assert.Equal(0, PlayerPrefs.GetInt("SOUNDENABLED"));
		p.Do("pause", "resume");
		Assert.True(AudioListener.pause);
		p.Do("click GUIManager ToggleSound", "pause");
		Assert.True(AudioListener.pause);
		p.Do("resume");
		Assert.False(AudioListener.pause);
		Assert.Equal("SoundOn", Play.Get<Image>("btnSound").sprite.name);
	}

	/// <summary>
	/// A fresh scene already holds four active track pieces, the first three named Piece0 to Piece2
	/// and laid end to end. The score label reads 0 at 0.9 s and 1 at 1.1 s, so one point lands
	/// each whole second.
	/// </summary>
	[Fact]
	public void Run_lays_its_track_opens_gameplay_and_scores_a_point_a_second()
	{
		Play p = new Play();
		Play.NoTutorials();
		var pieces = Play.ActivePieces();
		Assert.Equal(4, pieces.Count);
		Assert.Equal(new[] { "Piece0", "Piece1", "Piece2" }, pieces.GetRange(0, 3).ConvertAll(t => t.gameObject.name));
		Play.AssertLaidInARow(pieces);
		p.Do("click GameManager StartGame");
		Assert.Equal("Screens: GamePlay", p.Screens());
		p.Do("wait 0.9");
		Assert.Equal("0", Play.Text("lblScoreGameplay"));
		p.Do("wait 0.2");
		Assert.Equal("1", Play.Text("lblScoreGameplay"));
	}

	/// <summary>
	/// After 0.5 s, Piece1 sits between x -2.3 and -2.2. At componentSpeed 40, six seconds carry
	/// the track far beyond the length of four pieces. Even so, the run goes on with exactly four
	/// active pieces still in a row, and the first one's EndPoint lies between x -4 and 0.
	/// </summary>
	[Fact]
	public void Track_moves_at_componentSpeed_recycles_and_refills_its_pool()
	{
		Play p = new Play(Play.Hazardless);
		Play.NoTutorials();
		p.Do("click GameManager StartGame", "wait 0.5");
		Assert.InRange(Play.Find("Piece1").transform.position.x, -2.3f, -2.2f);
		Play.Get<GameManager>("GameManager").componentSpeed = 40;
		p.Do("wait 6");
		var pieces = Play.ActivePieces();
		Assert.True(Play.Get<GameManager>("GameManager").gameRunning);
		Assert.Equal(4, pieces.Count);
		Play.AssertLaidInARow(pieces);
		Assert.InRange(pieces[0].FindChild("EndPoint").position.x, -4, 0);

		// With testMode set before level 1, ten more pieces named Piece0 besides the original are
		// active, and they too are laid in a row.
		new Play(level => { if(level == 1) Play.Get<GameManager>("GameManager").testMode = true; });
		var copies = Play.ActivePieces().FindAll(t => t.gameObject.name == "Piece0" && t != Play.Find("Piece0").transform);
		Assert.Equal(10, copies.Count);
		Play.AssertLaidInARow(copies);
	}

	/// <summary>
	/// Pressing plays the jump sound, and after holding for 0.2 s the upward speed is 7. By 0.4 s
	/// it has dropped. Releasing and pressing again in the air gives no new jump. After the last
	/// release the camel lands at y -1.05 and is grounded again.
	/// </summary>
	[Fact]
	public void Jump_only_from_the_ground_held_up_to_jumpTime_and_ends_on_landing()
	{
		Play p = new Play(Play.Hazardless);
		Play.NoTutorials();
		Rigidbody2D body = Play.Get<Rigidbody2D>("Camel");
		p.Do("click GameManager StartGame");
		Assert.Contains("[Sound] PlayerJumpSound", p.Do("press"));
		p.Do("wait 0.2");
		Assert.Equal(7, body.velocity.y, 2);
		p.Do("wait 0.2");
		Assert.True(body.velocity.y < 7);
		p.Do("release", "press", "wait 0.1");
		Assert.True(body.velocity.y < 7);
		p.Do("release", "wait 1.2");
		Assert.Equal(-1.05f, body.transform.position.y, 2);
		Assert.True(Play.Get<Charachter>("Camel").grounded);
	}

	/// <summary>
	/// A trigger box tagged hurdle, placed at (0, -1) at 0.2 s, kills the camel by 0.5 s with one
	/// die sound and stops the run. The end screen is not yet up at 0.5 s but is at 0.65 s, and the
	/// sprite ends on the die2 frame.
	/// </summary>
	[Fact]
	public void Death_by_hurdle_or_fall_happens_once_and_the_end_screen_follows_after_0_4_s()
	{
		Play p = new Play(Play.Hazardless);
		Play.NoTutorials();
		p.Do("click GameManager StartGame", "wait 0.2");
		GameObject hurdle = new GameObject("Hurdle") { tag = "hurdle" };
		hurdle.AddComponent<BoxCollider2D>().isTrigger = true;
		hurdle.transform.position = new Vector3(0, -1, 0);
		string died = p.Do("wait 0.3");
		Assert.Single(Regex.Matches(died, "PlayerDieSound"));
		Assert.False(Play.Get<GameManager>("GameManager").gameRunning);
		Assert.Equal("Screens: GamePlay", p.Screens());
		p.Do("wait 0.15");
		Assert.Equal("Screens: EndGame", p.Screens());
		Assert.Equal("rennovia_die2", Play.Get<SpriteRenderer>("Camel").sprite.name);

		p = new Play(Play.Hazardless);
		Play.NoTutorials();
		p.Do("click GameManager StartGame", "wait 0.2");
		// Dropping the camel to y -3.3 makes it fall, and it still dies only once within a second.
		Play.Find("Camel").transform.position = new Vector3(0, -3.3f, 0);
		Assert.Single(Regex.Matches(p.Do("wait 1"), "PlayerDieSound"));
		Assert.Equal("Screens: EndGame", p.Screens());
	}

	/// <summary>
	/// A 1.1 s run ends with score 1, best 1 and one attempt, and no score is submitted yet. After
	/// a skipped-video continue and a leaderboard click, the next game over submits the best score,
	/// 1, even though that game scored 0. The continue button is hidden on the end screen right
	/// after a continue and shows again on the one after.
	/// </summary>
	[Fact]
	public void End_screen_shows_score_best_attempts_mugshot_and_hides_continue_once_after_a_continue()
	{
		Play p = new Play(Play.Hazardless);
		Play.NoTutorials();
		p.Do("click GameManager StartGame", "wait 1.1", "click GameManager GameOver test", "wait 0.5");
		Assert.Equal("1", Play.Text("lblScore"));
		Assert.Equal("Best : 1", Play.Text("lblHighScore"));
		Assert.Equal("1 Attempts", Play.Text("lblTotalAttempts"));
		Assert.Equal("rennovia_mugshot", Play.Get<Image>("Mugshot").sprite.name);
		Assert.DoesNotContain("submitted", p.All);

		p.Do("dialog Skipped", "click GameManager btnContinuePressed", "click GUIManager ShowLeaderBoardUI board");
		string second = p.Do("click GUIManager RestartGame", "click GameManager StartGame", "click GameManager GameOver test", "wait 0.5");
		Assert.Equal("0", Play.Text("lblScore"));
		Assert.Equal("Best : 1", Play.Text("lblHighScore"));
		Assert.Equal("2 Attempts", Play.Text("lblTotalAttempts"));
		Assert.Contains("[Google Play] score 1 submitted to LEADERBOARD_ID_HIGHSCORE", second);
		Assert.False(Play.Find("btnContinue").activeSelf);
		p.Do("click GUIManager RestartGame", "click GameManager StartGame", "click GameManager GameOver test", "wait 0.5");
		Assert.True(Play.Find("btnContinue").activeSelf);
	}

	/// <summary>
	/// A score of 120 unlocks BLINK, HERO and ASTRONAUT but not DISCO. The last one, astronaut, is
	/// recorded, and CostumeUnlocked opens over the end screen. The same score again unlocks
	/// nothing and opens no screen, while 500 unlocks the rest up to boss.
	/// </summary>
	[Fact]
	public void Unlocks_by_score_each_once_with_achievement_and_costume_screen()
	{
		Play p = new Play();
		string first = p.Do("click GUIManager openScreenExplicitly EndGame", "click EndGame SetScreenStuff 120");
		foreach(string costume in new[] { "BLINK", "HERO", "ASTRONAUT" }) Assert.Contains("achievement unlocked: ACHIEVEMENT_ID_" + costume, first);
		Assert.DoesNotContain("ACHIEVEMENT_ID_DISCO", first);
		Assert.Equal("astronaut", Player.Instance.costumeUnlocked);
		Assert.Equal("Screens: EndGame, CostumeUnlocked", p.Screens());
		string again = p.Do("click GUIManager btnBack", "click EndGame SetScreenStuff 120");
		Assert.DoesNotContain("achievement", again);
		Assert.Equal("Screens: EndGame", p.Screens());
		string all = p.Do("click EndGame SetScreenStuff 500");
		foreach(string costume in new[] { "DISCO", "SHIRTLESS", "SOLDIER", "BOSS" }) Assert.Contains("achievement unlocked: ACHIEVEMENT_ID_" + costume, all);
		Assert.True(Player.Instance.IsOwned("boss"));
	}

	/// <summary>
	/// With showNewRatePopUp YES, the Rate screen opens on the third game, not the first two. With
	/// NO, a Rate Us dialog comes every third game instead. REMIND leaves RATECLICKED at 0, so the
	/// dialog returns three games later. RATED opens the store page, sets RATECLICKED to 1 and ends
	/// the prompts.
	/// </summary>
	[Fact]
	public void Rate_prompt_comes_every_rateControl_th_game_until_rated()
	{
		Play p = new Play();
		p.Do("click GUIManager openScreenExplicitly EndGame");
		Player.Instance.showNewRatePopUp = "YES";
		p.Do("click EndGame SetScreenStuff 0", "click EndGame SetScreenStuff 0");
		Assert.Equal("Screens: EndGame", p.Screens());
		p.Do("click EndGame SetScreenStuff 0");
		Assert.Equal("Screens: EndGame, Rate", p.Screens());
		Player.Instance.showNewRatePopUp = "NO";
		Assert.Contains("[Dialog] Rate Us", p.Do("click GUIManager btnBack", "click EndGame SetScreenStuff 0", "click EndGame SetScreenStuff 0", "click EndGame SetScreenStuff 0"));
		p.Do("dialog REMIND");
		Assert.Equal(0, Player.Instance.RATECLICKED);
		Assert.Contains("[Dialog] Rate Us", p.Do("click EndGame SetScreenStuff 0", "click EndGame SetScreenStuff 0", "click EndGame SetScreenStuff 0"));
		Assert.Contains("[Phone] opens market://details?id=com.example.runner", p.Do("dialog RATED"));
		Assert.Equal(1, Player.Instance.RATECLICKED);
		Assert.DoesNotContain("Rate Us", p.Do("click EndGame SetScreenStuff 0", "click EndGame SetScreenStuff 0", "click EndGame SetScreenStuff 0"));
	}

	/// <summary>
	/// On a player's first run, tutorial 1 opens within 0.3 s and stops the run. Continuing is
	/// ignored until it has been up 0.5 s. Tutorial 2 follows about a second later. After a restart
	/// neither shows within 2 s.
	/// </summary>
	[Fact]
	public void Tutorials_pause_the_run_once_per_player_and_close_only_after_half_a_second()
	{
		Play p = new Play(Play.Hazardless);
		p.Do("click GameManager StartGame", "wait 0.3");
		Assert.Equal("Screens: GamePlay, InGameTutorial1", p.Screens());
		Assert.False(Play.Get<GameManager>("GameManager").gameRunning);
		p.Do("click GameManager ContinueFromTutorial");
		Assert.Equal("Screens: GamePlay, InGameTutorial1", p.Screens());
		p.Do("wait 0.5", "click GameManager ContinueFromTutorial");
		Assert.Equal("Screens: GamePlay", p.Screens());
		p.Do("wait 1");
		Assert.Equal("Screens: GamePlay, InGameTutorial2", p.Screens());
		p.Do("click GUIManager RestartGame", "click GameManager StartGame", "wait 2");
		Assert.Equal("Screens: GamePlay", p.Screens());
	}

	/// <summary>
	/// A 2.1 s run ends with score 2. A finished video brings back GamePlay with that score and a
	/// countdown from 3, which reads 2 at 0.85 s after the click. The run is still stopped then but
	/// is going by 2.35 s, with the countdown panel hidden. A second later the score is 3 and four
	/// pieces are active. A skipped video leaves the end screen up, and clearing unityAdsId before
	/// level 0 gives the not-available info dialog.
	/// </summary>
	[Fact]
	public void Continue_after_a_finished_video_resumes_with_the_score_after_3_2_1()
	{
		Play p = new Play(Play.Hazardless);
		Play.NoTutorials();
		p.Do("click GameManager StartGame", "wait 2.1", "click GameManager GameOver test", "wait 0.5");
		Assert.Contains("[Unity Ads] plays a video in rewardedVideoZone: Finished", p.Do("click GameManager btnContinuePressed", "wait 0.1"));
		Assert.Equal("Screens: GamePlay", p.Screens());
		Assert.Equal("2", Play.Text("lblScoreGameplay"));
		Assert.Equal("3", Play.Text("lblCountdown"));
		p.Do("wait 0.75");
		Assert.Equal("2", Play.Text("lblCountdown"));
		Assert.False(Play.Get<GameManager>("GameManager").gameRunning);
		p.Do("wait 1.5");
		Assert.True(Play.Get<GameManager>("GameManager").gameRunning);
		Assert.False(Play.Find("ContinueGame").activeSelf);
		p.Do("wait 1");
		Assert.Equal("3", Play.Text("lblScoreGameplay"));
		Assert.Equal(4, Play.ActivePieces().Count);

		p = new Play();
		p.Do("click GameManager GameOver test", "wait 0.5", "dialog Skipped", "click GameManager btnContinuePressed", "wait 0.1");
		Assert.Equal("Screens: EndGame", p.Screens());

		p = new Play(level => { if(level == 0) Play.Get<MRUtilitiesAndroid>("MRUtilities").unityAdsId = ""; });
		Assert.Contains("[Dialog] Info: Video Ad is not available right now", p.Do("click GameManager btnContinuePressed"));
	}

	/// <summary>
	/// The worn cowboy costume gives each state its own sprite: idle before the start, a run frame
	/// while running, jumpUp while rising and jumpDown after release. It shows die0 0.15 s after
	/// death and die2 two seconds later.
	/// </summary>
	[Fact]
	public void Skins_show_the_worn_costume_idle_running_jumping_and_dying()
	{
		Play p = new Play(Play.Hazardless);
		Play.NoTutorials();
		Player.Instance.OwnCharacter("cowboy");
		p.Do("click Store SelectCostume cowboy", "click GUIManager RestartGame", "wait 0.1");
		SpriteRenderer sprite = Play.Get<SpriteRenderer>("Camel");
		Assert.Equal("cowboy_idle", sprite.sprite.name);
		p.Do("click GameManager StartGame", "wait 0.15");
		Assert.StartsWith("cowboy_run", sprite.sprite.name);
		p.Do("press", "wait 0.1");
		Assert.Equal("cowboy_jumpUp", sprite.sprite.name);
		p.Do("release", "wait 0.5");
		Assert.Equal("cowboy_jumpDown", sprite.sprite.name);
		p.Do("click GameManager GameOver test", "wait 0.15");
		Assert.Equal("cowboy_die0", sprite.sprite.name);
		p.Do("wait 2");
		Assert.Equal("cowboy_die2", sprite.sprite.name);
	}

	/// <summary>
	/// Before StartGame the camera stays at x 2 even though the camel was moved to x 3. Half a
	/// second into the run it is at x 5.
	/// </summary>
	[Fact]
	public void Camera_follows_the_camel_x_with_its_offset_while_running()
	{
		Play p = new Play(Play.Hazardless);
		Play.NoTutorials();
		Transform camera = Play.Find("Main Camera").transform;
		Play.Find("Camel").transform.position = new Vector3(3, -1.05f, 0);
		p.Do("wait 0.5");
		Assert.Equal(2, camera.position.x, 2);
		p.Do("click GameManager StartGame", "wait 0.5");
		Assert.Equal(5, camera.position.x, 2);
	}

	/// <summary>
	/// Space raises the upward speed by 500/60 - 9.81/60 = 8.33 - 0.16 = 8.17. That matches
	/// AddForce of 500 at the default mass 1 over a 1/60 s step, less that step's gravity. Holding
	/// logs three pulses in order and keeps the boy above y -1.66. After release it settles at
	/// -1.66, Dead is logged and x is past 3.
	/// </summary>
	[Fact]
	public void Boy_pushes_on_space_pulses_three_times_while_held_sinks_on_release_and_dies_at_the_hurdle()
	{
		Play p = new Play(boy: true);
		Rigidbody2D body = Play.Get<Rigidbody2D>("Boy");
		float before = body.velocity.y;
		p.Do("key space");
		Assert.Equal(before + 500 / 60f - 9.81f / 60, body.velocity.y, 2);
		string held = p.Do("wait 0.5", "press", "wait 0.2");
		Assert.Matches("applied one(.|\n)*applied two(.|\n)*applied three", held);
		Assert.True(body.transform.position.y > -1.66f);
		p.Do("release", "wait 0.6");
		Assert.Equal(-1.66f, body.transform.position.y, 2);
		Assert.Contains("Dead", p.All);
		Assert.True(body.transform.position.x > 3);
	}

	/// <summary>
	/// Each link button logs its page opening. Starting and then restarting reloads the scene with
	/// a new GameManager and the main menu, and quit makes host.Do return false.
	/// </summary>
	[Fact]
	public void Links_open_quit_ends_the_app_and_restart_reloads()
	{
		Play p = new Play();
		Assert.Contains("[Phone] opens http://www.moregames.example", p.Do("click GUIManager moreGamesButton"));
		Assert.Contains("[Phone] opens fb://page/", p.Do("click GUIManager OpenFacebookPage"));
		Assert.Contains("[Phone] opens twitter://user?screen_name=", p.Do("click GUIManager OpenRennoviaPapitoTwitter"));
		GameManager before = Play.Get<GameManager>("GameManager");
		p.Do("click GameManager StartGame", "click GUIManager RestartGame", "wait 0.1");
		Assert.NotSame(before, Play.Get<GameManager>("GameManager"));
		Assert.Equal("Screens: MainMenu", p.Screens());
		Assert.False(p.host.Do("click GUIManager btnQuit"));
	}

	/// <summary>
	/// Prefs are kept in a temp file between Plays, so sound turned off and saved at quit is still
	/// off at the next launch. Setting deletePreferences before level 1, or deletePrefs before
	/// level 0, wipes them and sound comes back on. The temp file is removed at the end.
	/// </summary>
	[Fact]
	public void Saved_progress_survives_a_restart_and_the_delete_switches_wipe_it()
	{
		string file = Path.GetTempFileName();
		new Play(prefsFile: file).Do("click GUIManager ToggleSound", "quit");
		new Play(prefsFile: file);
		Assert.Equal("SoundOff", Play.Get<Image>("btnSound").sprite.name);
		new Play(level => { if(level == 1) Play.Get<GUIManager>("GUIManager").deletePreferences = true; }, prefsFile: file);
		Assert.Equal("SoundOn", Play.Get<Image>("btnSound").sprite.name);
		new Play(prefsFile: file).Do("click GUIManager ToggleSound", "quit");
		Assert.Contains("Preferences Deleted", new Play(level => { if(level == 0) Play.Get<MRUtilitiesAndroid>("MRUtilities").deletePrefs = true; }, prefsFile: file).All);
		Assert.Equal("SoundOn", Play.Get<Image>("btnSound").sprite.name);
		File.Delete(file);
	}
}
