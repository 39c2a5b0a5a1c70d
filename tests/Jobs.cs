// One test a job of ../shared/JOBS.md, started as its row says, through example/'s scenes.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

/// <summary>
/// Each test builds its own Game, which resets the engine and the scripts' statics and points
/// PlayerPrefs at a fresh data folder, so no test sees another's prefs or log.
/// </summary>
public class Jobs
{
	[Fact]
	public void LaunchGrantsTheFirstCoinsOnceReportsTheInstallOnceAndStartsTheMusic()
	{
		// Half a second in, the splash must still be loaded; one second more (1.5 s in all) must
		// have moved on to MainMenu.
		var game = new Game().Start().Run("wait 0.5");
		Assert.Equal("Splash", Engine.loadedScene);
		game.Run("wait 1");
		Assert.Equal("MainMenu", Engine.loadedScene);
		// A first launch writes the starting coins and owns and selects skin 0; the -1 default
		// makes an unset SelectedSkin fail instead of passing as 0.
		Assert.Equal(15, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(1, PlayerPrefs.GetInt("BoughtSkin_0"));
		Assert.Equal(0, PlayerPrefs.GetInt("SelectedSkin", -1));
		Assert.True(File.Exists(Path.Combine(game.data, "VolleyKing.file")) && File.Exists(Path.Combine(game.data, "VolleyKing.file2")));
		// Count counts the log lines that contain the text, so 1 proves the install was reported
		// exactly once.
		Assert.Equal(1, game.Count("Flurry.LogEvent(Install)"));
		Assert.Equal(1, game.Count("VoluumBinding.ReportInstall()"));
		Assert.Contains("Flurry.StartSession", game.Log);
		Assert.Contains("SetNotification(Come play with us!, 172800, We miss you...)", game.Log);
		// The music has not played at 1.5 s and has played once 3 s later; the title only shows
		// after 2 s more.
		var music = game.Get<AudioSource>("MusicPlayer");
		Assert.Equal(0, music.plays);
		game.Run("wait 3");
		Assert.Equal(1, music.plays);
		Assert.False(game.Active("Title"));
		game.Run("wait 2");
		Assert.True(game.Active("Title"));
		Assert.False(game.Active("SplashArt"));

		// A trip to the multiplayer scene and back must show the title again and leave a single
		// MusicPlayer.
		game.Run("tap Play", "tap Multiplayer", "wait 0.1", "tap MenuBack", "wait 0.1");
		Assert.True(game.Active("Title"));
		Assert.Single(Engine.Objects, o => o.name == "MusicPlayer");

		// Passing the same data folder to a new Game is a second start of that install: the file
		// written by SetInt must keep the 3 coins, and later's log, captured afresh, must hold no
		// install event.
		PlayerPrefs.SetInt("Coins", 3);
		var later = new Game(game.data).Start().Run("wait 1.5");
		Assert.Equal(3, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(0, later.Count("Install"));
	}

	[Fact]
	public void MainMenuSwitchesPanelsPromptsOnEscapeAndTurnsDebugOnAtTheThirdTap()
	{
		var game = new Game().Start("MainMenu").Run("wait 0.1", "tap Shop");
		Assert.True(game.Active("Shop") && game.Active("BackgroundShop"));
		Assert.False(game.Active("MainMenu") || game.Active("BackgroundMainMenu"));
		// Escape on the main menu opens the exit prompt, and No closes it without quitting.
		game.Run("tap ShopBack", "key Escape");
		Assert.True(game.Active("ExitPrompt"));
		game.Run("tap ExitNo");
		Assert.False(game.Active("ExitPrompt"));
		// Two taps on the debug spot are not enough; Show draws the screen again, and the debug
		// label appears only after the third tap.
		game.Run("tap DebugSpot", "tap DebugSpot");
		Assert.DoesNotContain("gui: Init status", game.Show());
		game.Run("tap DebugSpot");
		Assert.Contains("gui: Init status", game.Show());
		// Yes calls Application.Quit, which in this engine sets Engine.quit.
		game.Run("key Escape", "tap ExitYes");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void RatePromptAfterThreeGamesKeepsItsAnswers()
	{
		// The counter key carries the game version.
		var key = "NumberGamesRate" + Rules.gameVersion;
		var game = new Game();
		// Seeded at 2, leaving a level after one started point brings the counter to 3, which
		// opens the prompt.
		PlayerPrefs.SetInt(key, 2);
		game.Level(1).Run("tap Start", "wait 5.2", "tap Pause", "tap PauseMenu", "wait 0.1");
		Assert.Equal(3, PlayerPrefs.GetInt(key));
		Assert.True(game.Active("RatePrompt"));
		game.Run("tap RateLater");
		Assert.Equal(-2, PlayerPrefs.GetInt(key));
		Assert.False(game.Active("RatePrompt"));

		// Resetting the counter to 3 and going through the multiplayer scene back to the menu
		// reopens the prompt, which the RateYes tap needs.
		PlayerPrefs.SetInt(key, 3);
		game.Run("tap Play", "tap Multiplayer", "wait 0.1", "tap MenuBack", "wait 0.1", "tap RateYes");
		// Yes sets CantShowRate for this version, opens the store page and logs the rating; the
		// last round trip shows that the flag keeps the prompt away.
		Assert.Equal(1, PlayerPrefs.GetInt("CantShowRate" + Rules.gameVersion));
		Assert.Contains("Application.OpenURL market://details?id=com.rio.volleyball", game.Log);
		Assert.Contains("Flurry.LogEvent(Rated the App)", game.Log);
		game.Run("tap Play", "tap Multiplayer", "wait 0.1", "tap MenuBack", "wait 0.1");
		Assert.False(game.Active("RatePrompt"));
	}

	[Fact]
	public void LevelButtonsPastTheNextLevelAreLockedAndALevelStartsAtItsDifficulty()
	{
		var game = new Game();
		// With MaxLevel 2, level 3 is open and level 4 is locked; a locked button only prints that
		// it can't be tapped.
		PlayerPrefs.SetInt("MaxLevel", 2);
		var levels = game.Start().Run("wait 1.2", "tap Play", "tap Levels").Show();
		Assert.Contains("Level3 [button]", levels);
		Assert.Contains("Level4 [locked]", levels);
		game.Run("tap Level4");
		Assert.Contains("can't tap Level4", game.Screen);
		game.Run("tap Level3", "wait 0.1");
		// Level 3 loads TestScenario1 and shows 3 in its Level label.
		Assert.Equal("TestScenario1", Engine.loadedScene);
		Assert.Equal("3", game.Text("Level"));
	}

	[Fact]
	public void ALevelIsPlayedPointByPointToItsEndWindow()
	{
		var game = new Game().Level(1).Run("tap Start", "wait 5.2");
		Assert.True(game.Active("Ball"));
		// While paused, half a second of waiting leaves the ball where it was; after Resume it
		// must have moved.
		game.Run("tap Pause");
		var frozen = game.At("Ball");
		game.Run("wait 0.5");
		Assert.Equal(frozen, game.At("Ball"));
		game.Run("tap Resume", "wait 0.2");
		Assert.NotEqual(frozen, game.At("Ball"));

		game.PlayToTheEnd();
		// Exactly one side reaches 6, and which one is left to the play from the fixed seed, so
		// the rest of the test checks both outcomes.
		Assert.True(Score.myPoints == 6 ^ Score.theirPoints == 6);
		var won = Score.myPoints == 6;
		Assert.True(game.Active(won ? "PauseWinner" : "PauseLoser"));
		// A win raises difficulty to 2 and MaxLevel to 1; a loss leaves them at 1 and 0.
		Assert.Equal(won ? 2 : 1, Rules.difficulty);
		Assert.Equal(won ? 1 : 0, PlayerPrefs.GetInt("MaxLevel"));
		Assert.Contains("6", game.Text(won ? "WinnerScore" : "LoserScore"));
		// NextLevel or Retry must show Start again with both scores back at 0.
		game.Run(won ? "tap NextLevel" : "tap Retry", "wait 0.1");
		Assert.True(game.Active("Start"));
		Assert.Equal(0, Score.myPoints + Score.theirPoints);
	}

	[Fact]
	public void TheTutorialEndsWhenTheCoinIsCaught()
	{
		// With tutorial set, DidTutorial is not written, so level 1 opens on the tutorial and
		// without a Start button.
		var game = new Game().Level(1, tutorial: true);
		Assert.Equal("To move the slime, move your left thumb on the slider", game.Text("TutorialText"));
		Assert.False(game.Active("Start"));
		// After 6 s the move lesson gives way to the jump lesson, and 10.1 s later the coin
		// appears.
		game.Run("wait 6");
		Assert.True(game.Active("JumpTutorial") && !game.Active("MoveTutorial"));
		game.Run("wait 10.1");
		Assert.True(game.Active("TutorialCoin"));
		// Holding at x 470, dragging to 686, then pressing Space and letting go must reach the
		// coin: the 15 starting coins plus 1 give 16.
		game.Run("touch 470 215", "wait 0.1", "touch 686 215", "wait 0.5", "key Space", "wait 0.5", "release");
		Assert.Equal(16, PlayerPrefs.GetInt("Coins"));
		Assert.Equal("Congratulations! \nWe hope you enjoy the game!", game.Text("TutorialText"));
		// 4.1 s after the catch, DidTutorial is stored and Start shows.
		game.Run("wait 4.1");
		Assert.True(game.Active("Start"));
		Assert.Equal(1, PlayerPrefs.GetInt("DidTutorial"));
	}

	[Fact]
	public void EndlessStartsAtTheFirstLevelWithPointLabelsAndGoesOnRoundAfterRound()
	{
		var game = new Game();
		PlayerPrefs.SetInt("DidTutorial", 1);
		game.Start().Run("wait 1.2", "tap Play", "tap Endless", "wait 0.1");
		// Endless starts at difficulty 1 and shows a point label for each side instead of the
		// levels' Points and Level labels.
		Assert.Equal(1, Rules.difficulty);
		Assert.True(game.Active("MyPoints") && game.Active("TheirPoints"));
		Assert.False(game.Active("Points") || game.Active("Level"));
		// Plays up to 60 rounds, each a Start tap and one second of play, and stops as soon as the
		// round number reaches 3.
		for (var i = 0; i < 60 && Rules.roundNumber < 3; i++) game.Run("tap Start", "wait 1");
		game.Run("wait 0.1");
		Assert.Equal(3, Rules.roundNumber);
		Assert.False(game.Active("PauseContainer"));
		Assert.Equal(Score.theirPoints.ToString(), game.Text("TheirPoints"));
		// Difficulty is one more than the player's points; for example, 2 points give difficulty
		// 3.
		Assert.Equal(1 + Score.myPoints, Rules.difficulty);
	}

	[Fact]
	public void TheJoystickChosenInTheSettingsTheSliderTheJumpButtonAndSpaceMoveTheSlimeAndControlsSwitchMidMatch()
	{
		var game = new Game();
		PlayerPrefs.SetInt("DidTutorial", 1);
		// Controls tapped in Settings before level 1 loads selects the joystick, so the slime's
		// GUIjoystick is on and no Slider exists.
		game.Start().Run("wait 1.2", "tap Settings", "tap Controls", "tap SettingsBack", "tap Play", "tap Levels", "tap Level1", "wait 0.1");
		Assert.True(game.Get<GUIjoystick>("Slime").enabled);
		Assert.False(game.Active("Slider"));
		var x = game.At("Slime").x;
		// Pressing at x 470 and moving 108 px right for 0.2 s must carry the slime 1 to 3 units
		// right; after release it must stay put to two decimals.
		game.Run("touch 470 215", "wait 0.1", "touch 578 215", "wait 0.2");
		Assert.InRange(game.At("Slime").x - x, 1f, 3f);
		x = game.At("Slime").x;
		game.Run("release", "wait 0.2");
		Assert.Equal(x, game.At("Slime").x, 2);
		// The Jump button and Space, one second apart, must each lift the slime above y -2.
		game.Run("tap Jump", "wait 0.2");
		Assert.True(game.At("Slime").y > -2);
		game.Run("wait 1", "key Space", "wait 0.2");
		Assert.True(game.At("Slime").y > -2);

		// Controls tapped in the pause menu switches mid-match to the slider: CharacterTouch on,
		// Slider shown, joystick off.
		game.Run("wait 1", "tap Start", "wait 5.2", "tap Pause", "tap Controls", "tap Resume", "wait 0.1");
		Assert.True(game.Get<CharacterTouch>("Slime").enabled && game.Active("Slider"));
		Assert.False(game.Get<GUIjoystick>("Slime").enabled);
		x = game.At("Slime").x;
		// A 108 px drag left held for 0.5 s moves the slime about 1 unit left, checked to one
		// decimal.
		game.Run("touch 470 215", "wait 0.1", "touch 362 215", "wait 0.5", "release");
		Assert.Equal(x - 1, game.At("Slime").x, 1);
		// A second switch restores the joystick, and a drag from 578 back to 470 now moves the
		// slime 1 to 3 units left.
		game.Run("tap Pause", "tap Controls", "tap Resume", "wait 0.1");
		Assert.True(game.Get<GUIjoystick>("Slime").enabled);
		Assert.False(game.Get<CharacterTouch>("Slime").enabled || game.Active("Slider"));
		x = game.At("Slime").x;
		game.Run("touch 578 215", "wait 0.1", "touch 470 215", "wait 0.2", "release");
		Assert.InRange(game.At("Slime").x - x, -3f, -1f);
	}

	[Fact]
	public void SettingsToggleMusicSoundAndControlsAndSwapTheHint()
	{
		var game = new Game().Start("MainMenu").Run("wait 0.1", "tap Settings");
		var mixer = game.Get<ToggleMusic>("Music").mixer;
		float level;
		Assert.Equal("ON", game.Text("MusicState"));
		// Off sets the mixer channel to -80, shows OFF and stores 1; SoundFX back on gives 0 in
		// both the mixer and its preference.
		game.Run("tap Music", "tap SoundFX");
		Assert.True(mixer.GetFloat("Music", out level) && level == -80 && mixer.GetFloat("SoundFX", out level) && level == -80);
		Assert.Equal("OFF", game.Text("MusicState"));
		Assert.Equal(1, PlayerPrefs.GetInt("Music"));
		Assert.Equal(1, PlayerPrefs.GetInt("SoundFX"));
		game.Run("tap SoundFX");
		Assert.True(mixer.GetFloat("SoundFX", out level) && level == 0);
		Assert.Equal("ON", game.Text("SoundFXState"));
		Assert.Equal(0, PlayerPrefs.GetInt("SoundFX"));
		var hint = game.Text("ControlsHint");
		// Controls shows JOYSTICK, stores 1 and swaps the hint, and a second tap brings the first
		// hint back.
		game.Run("tap Controls");
		Assert.Equal("JOYSTICK", game.Text("ControlsState"));
		Assert.Equal(1, PlayerPrefs.GetInt("Control"));
		Assert.NotEqual(hint, game.Text("ControlsHint"));
		game.Run("tap Controls");
		Assert.Equal(hint, game.Text("ControlsHint"));

		// After leaving the menu scene and coming back, the music label must still read OFF.
		game.Run("tap SettingsBack", "tap Play", "tap Multiplayer", "wait 0.1", "tap MenuBack", "wait 0.1", "tap Settings");
		Assert.Equal("OFF", game.Text("MusicState"));
	}

	[Fact]
	public void TheShopSellsSkinsForCoinsAndTheStoreAnswersUnpaid()
	{
		var game = new Game().Start("MainMenu").Run("wait 0.1", "tap Shop", "wait 0.1");
		var shop = game.Show();
		// Skin 0 is selected, skin 1 can be bought, and skin 2 costs more than the coins held; the
		// iOS restore button is hidden.
		Assert.Contains("Selected0: Selected", shop);
		Assert.Contains("Buy1 [button]", shop);
		Assert.Contains("BuyNoCash2 [locked]", shop);
		Assert.False(game.Active("RestoreIOS"));
		// Only Buy1 takes effect, leaving 5 coins and selecting skin 1; Select0 then reselects
		// skin 0, and skin 1 offers Select instead of Buy.
		game.Run("tap Buy2", "tap Buy1");
		Assert.Equal(5, PlayerPrefs.GetInt("Coins"));
		Assert.Equal(1, PlayerPrefs.GetInt("SelectedSkin"));
		game.Run("tap Select0");
		shop = game.Show();
		Assert.Contains("ShopCoins: 5", shop);
		Assert.Contains("Select1 [button]", shop);
		Assert.Contains("Selected0: Selected", shop);

		// The money purchases, ad removal, restore and free coins each get a failed or empty
		// answer from the store, and no coins, skin or ad flag change.
		game.Run("tap BuyMoney3", "tap RemoveAds", "tap Restore", "tap FreeCoins", "wait 0.1");
		Assert.Contains("purchaseEvent: Buying skin 3", game.Log);
		Assert.Contains("purchaseFailedEvent: not paid: custom_skin03", game.Log);
		Assert.Contains("purchaseFailedEvent: not paid: remove_ads01", game.Log);
		Assert.Contains("restoreSucceededEvent: restore successful", game.Log);
		Assert.Contains("onOfferwallAdCreditedEvent(credits=0", game.Log);
		Assert.False(game.Active("Mask"));
		Assert.True(game.Active("RemoveAds"));
		Assert.Equal(0, PlayerPrefs.GetInt("BoughtSkin_3") + PlayerPrefs.GetInt("AdsRemoved"));
		Assert.Equal(5, PlayerPrefs.GetInt("Coins"));
	}

	[Fact]
	public void AdsShowAtTheStartOnRequestAndFromTheirButtonsButNotOnceRemoved()
	{
		var game = new Game().Start("MainMenu").Run("wait 0.1");
		Assert.Contains("AppsFlyer.init(YOUR_APPSFLYER_DEV_KEY)", game.Log);
		Assert.Contains("SoomlaProfile.Initialize()", game.Log);
		// Start-up must show an ad from any one of the three networks.
		Assert.True(game.Log.Contains("StartAppWrapper.showAd()") || game.Log.Contains("YOUR_DISPLAYIO_PLACEMENT_ID)") || game.Log.Contains("AdBuddizBinding.ShowAd()"));
		var shown = game.Count("AdBuddizBinding.ShowAd()");
		// showAdNow asks for exactly one more ad on the next frame.
		Interintestinal.showAdNow = true;
		game.Run("wait 0.1");
		Assert.Equal(shown + 1, game.Count("AdBuddizBinding.ShowAd()"));
		// Skipping the earlier lines limits the match to what the Twitter tap logged.
		var adLines = game.Log.Split('\n').Length;
		game.Run("tap ShareTwitter");
		Assert.Matches("(StartAppWrapper.showAd|PLACEMENT_ID_TWITTER|AdBuddizBinding.ShowAd)", string.Join("\n", game.Log.Split('\n').Skip(adLines - 1)));
		game.Run("tap ShareFacebook", "tap Ads");
		Assert.Contains("YOUR_DISPLAYIO_PLACEMENT_ID_FACEBOOK)", game.Log);
		Assert.Contains("display.io.unity3dplugin.UnityPlug.Call(", game.Log);

		shown = game.Count("AdBuddizBinding.ShowAd()");
		// Once AdsRemoved is stored, a request shows no ad.
		PlayerPrefs.SetInt("AdsRemoved", 1);
		Interintestinal.showAdNow = true;
		game.Run("wait 0.1");
		Assert.Equal(shown, game.Count("AdBuddizBinding.ShowAd()"));
		// A later start of the same install hides RemoveAds, reports a conversion, and logs
		// neither an exception nor an ad.
		var later = new Game(game.data).Start("MainMenu").Run("wait 0.1", "tap Shop", "wait 0.1");
		Assert.False(later.Active("RemoveAds"));
		Assert.Contains("VoluumBinding.ReportConversion(0.12)", later.Log);
		Assert.DoesNotContain("Exception", later.Log);
		Assert.Equal(0, later.Count("ShowAd"));
	}

	[Fact]
	public void TheEndWindowsShareTheirResult()
	{
		var game = new Game().Level(1);
		// With both sides at 5, the next point ends the level.
		Score.myPoints = Score.theirPoints = 5;
		game.PlayToTheEnd();
		var end = Score.myPoints == 6 ? "Winner" : "Loser";
		game.Run("tap " + end + "Facebook", "tap " + end + "Twitter");
		// The expected URLs have the apostrophe as %27 and spaces as +.
		Assert.Contains("OpenURL http://www.facebook.com/dialog/feed?app_id=YOUR_FACEBOOK_APP_ID&link=www.google.com&name=I%27m+playing", game.Log);
		Assert.Contains("OpenURL http://twitter.com/intent/tweet?text=I%27m+playing+slime+volleyball!&lang=en", game.Log);
	}

	[Fact]
	public void CamerasAreSizedFromTheScreen()
	{
		var game = new Game();
		// Set before Start so the first scene reads them: 1280/1024 = 1.25 against 1920/1080 ≈
		// 1.778 gives 5 ÷ 0.703 ≈ 7.11, and the camera is raised by its excess over 5, about 2.11.
		Screen.width = 1280;
		Screen.height = 1024;
		game.Start().Run("wait 0.1");
		Assert.Equal(5 / (1.25f / (1920f / 1080)), Camera.main.orthographicSize, 3);
		Assert.Equal(Camera.main.orthographicSize - 5, Camera.main.transform.position.y, 3);
		game.Run("wait 1.2");
		// In the next scene, 8.876 × 1024 / 1280 ≈ 7.10.
		Assert.Equal(8.876f / 1280 * 1024, Camera.main.orthographicSize, 3);
	}

	[Fact]
	public void TheSoomlaExampleOpensItsWindow()
	{
		Assert.Contains("ExampleWindow.OpenWindow()", new Game().Start("MainMenu").Run("wait 0.1").Log);
	}
}
