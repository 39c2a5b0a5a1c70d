// The rules, branches and error paths the jobs rest on, related cases grouped.
using OnePF;
using UnityEngine;
using Xunit;

public class Mechanics
{
	/// <summary>
	/// Won fakes a finished round by setting the player's points and raising the win flag, then
	/// lets 2.6 seconds pass so the game can respond. The default of 6 is the count at which the
	/// match-end test expects the winner screen, while passing 3 leaves the match running.
	/// </summary>
	static Game Won(Game game, int myPoints = 6)
	{
		Score.myPoints = myPoints;
		Score.isWon = true;
		return game.Run("wait 2.6");
	}

	[Fact]
	public void AnUntouchedBallScoresForTheOtherSideABallBouncesOffASlimeAndASlimeJumpsAgain()
	{
		// Tapping Start and waiting 5.2 seconds puts the ball in play; the online test sees the
		// ball still hidden 4.9 seconds after Start and shown at 5.1.
		var game = new Game().Level(1).Run("tap Start", "wait 5.2");
		var ball = game.Get<Rigidbody2D>("Ball");
		// The ball is thrown steeply upward from the centre while drifting left at 1.5. It comes
		// down on the player's side with nobody touching it, so the point goes to the other side.
		ball.transform.position = new Vector3(0, 2);
		ball.velocity = new Vector2(-1.5f, 20);
		game.Run("wait 0.5");
		var eye = GameObject.Find("Slime").transform.Find("Eye");
		// Half a second in, the pupil should sit 0.05 units from the eye centre, pointing toward
		// the ball. Only the x offset is compared, to 3 decimal places.
		Assert.Equal(((Vector2)(game.At("Ball") - eye.position)).normalized.x * 0.05f, eye.Find("Pupil").position.x - eye.position.x, 3);
		game.Run("wait 1.5");
		// After two seconds in all, the ball rests at ground height, -2.8.
		Assert.Equal(-2.8f, game.At("Ball").y, 2);
		Assert.Equal(0, Score.myPoints);
		Assert.Equal(1, Score.theirPoints);

		game = new Game().Level(1).Run("tap Start", "wait 5.2");
		ball = game.Get<Rigidbody2D>("Ball");
		// The ball is dropped from rest 2.5 units above the computer's slime, so after 0.45
		// seconds it must already be moving up again off the slime.
		ball.transform.position = game.At("SlimeAI") + new Vector3(0, 2.5f);
		ball.velocity = Vector2.zero;
		game.Run("wait 0.45");
		Assert.True(ball.velocity.y > 0);
		// Space is pressed twice, one second apart, so the second press checks that the slime can
		// jump again after landing; a y above -2 means it is airborne.
		game.Run("key Space", "wait 1", "key Space", "wait 0.2");
		Assert.True(game.At("Slime").y > -2);
	}

	[Fact]
	public void TheComputerIsFasterOnHigherLevelsAndTheBackgroundFollowsTheLevel()
	{
		// Fastest builds a fresh game at one level and checks that level's speed settings and
		// background. It then samples the computer's horizontal speed every 0.02 seconds for 60
		// steps (1.2 seconds of play) and returns the largest absolute value.
		float Fastest(int level, float maxSpeed, float moveSpeed)
		{
			var game = new Game();
			PlayerPrefs.SetInt("MaxLevel", 16);
			game.Level(level);
			var ai = game.Get<SlimeAI>("SlimeAI");
			Assert.Equal(maxSpeed, ai.maxSpeed);
			Assert.Equal(moveSpeed, ai.moveSpeed);
			Assert.True(game.Active("Background" + level));
			game.Run("tap Start", "wait 5");
			var fastest = 0f;
			for (var i = 0; i < 60; i++) fastest = System.Math.Max(fastest, Mathf.Abs(game.Run("wait 0.02").Get<Rigidbody2D>("SlimeAI").velocity.x));
			return fastest;
		}
		// Level 16 expects maxSpeed 12 and moveSpeed 4, level 1 expects 7 and 1.45, and the top
		// speed sampled on 16 must also be the higher one.
		Assert.True(Fastest(16, 12, 4) > Fastest(1, 7, 1.45f));
	}

	[Fact]
	public void TheComputerReturnsABallServedToItsSideAndKeepsToItsHalf()
	{
		var game = new Game().Level(1).Run("tap Start", "wait 5.2");
		var ball = game.Get<Rigidbody2D>("Ball");
		ball.transform.position = new Vector3(0, 2);
		// An x velocity of 4 sends the served ball to the computer's half.
		ball.velocity = new Vector2(4, 20);
		var returned = false;
		// The loop runs at most 150 steps of 0.02 seconds (3 seconds) and stops as soon as either
		// side has a point.
		for (var i = 0; i < 150 && Score.myPoints + Score.theirPoints == 0; i++) {
			game.Run("wait 0.02");
			// returned latches true once the ball is seen left of -0.5 and moving left, that is,
			// back on the player's side.
			returned |= game.At("Ball").x < -0.5f && ball.velocity.x < 0;
			// At every step the computer must stay between 0.89 and 8.11, its half of the court.
			Assert.InRange(game.At("SlimeAI").x, 0.89f, 8.11f);
		}
		Assert.True(returned);
	}

	[Fact]
	public void EndlessRaisesTheLevelOnAWonRoundAndDressesTheBotPastSixteen()
	{
		var game = new Game();
		PlayerPrefs.SetInt("DidTutorial", 1);
		game.Start().Run("wait 1.2", "tap Play", "tap Endless", "wait 0.1");
		// round adds won to the player's points, flags a restart and advances 0.1 seconds so the
		// restart is handled.
		System.Action<int> round = won => {
			Score.myPoints += won;
			Rules.restartGame = true;
			game.Run("wait 0.1");
		};
		// A lost round keeps difficulty 1, and a won round raises it to 2.
		round(0);
		Assert.Equal(1, Rules.difficulty);
		round(1);
		Assert.Equal(2, Rules.difficulty);
		// From 16 a won round lands on 18, and the first bot skin and level 16's background show.
		Rules.difficulty = 16;
		round(1);
		Assert.Equal(18, Rules.difficulty);
		Assert.True(game.Active("BotSkin1"));
		Assert.True(game.Active("Background16"));
	}

	[Fact]
	public void ASinglePlayerRoundRestartsAndTheMatchEndsAtSixPoints()
	{
		// At 3 points the round restarts: Start is back, the round number is 1, the third left
		// point marker shows and the pause screen stays hidden.
		var game = Won(new Game().Level(1), 3);
		Assert.True(game.Active("Start"));
		Assert.Equal(1, Rules.roundNumber);
		Assert.True(game.Active("LeftPoint3"));
		Assert.False(game.Active("PauseContainer"));

		// Reaching 6 shows the winner screen for level 1 and stores MaxLevel 1, and Replay keeps
		// difficulty 1.
		Won(game);
		Assert.True(game.Active("PauseWinner"));
		Assert.Equal("1", game.Text("WinnerLevel"));
		Assert.Equal(1, PlayerPrefs.GetInt("MaxLevel"));
		game.Run("tap Replay", "wait 0.1");
		Assert.Equal(1, Rules.difficulty);

		// Losing with 6 against shows the loser screen and leaves difficulty unchanged.
		Score.theirPoints = 6;
		Score.isLost = true;
		game.Run("wait 2.6");
		Assert.True(game.Active("PauseLoser"));
		Assert.Equal(1, Rules.difficulty);
	}

	[Fact]
	public void AnOnlineMatchEndSettlesTheBet()
	{
		var game = new Game().Level(1);
		Rules.isMultiplayer = true;
		Rules.gameBet = 5;
		Score.theirPoints = 6;
		Score.isLost = true;
		game.Run("wait 2.6");
		Assert.True(game.Active("PauseLoserMultiplayer"));
		// The two results fit a balance of 15 moved by the bet of 5: 15 - 5 = 10 after the loss
		// and 15 + 5 = 20 after the win.
		Assert.Equal(10, PlayerPrefs.GetInt("Coins"));
		Assert.Equal("-5", game.Text("LoserMultiplayerCoins"));

		game = new Game().Level(1);
		Rules.isMultiplayer = true;
		Rules.gameBet = 5;
		Won(game);
		Assert.True(game.Active("PauseWinnerMultiplayer"));
		Assert.Equal(20, PlayerPrefs.GetInt("Coins"));
	}

	[Fact]
	public void InterstitialsFollowTheirCounters()
	{
		var game = new Game().Level(1);
		// Ads are counted as logged calls to ShowAd, taken before any round so later checks are
		// relative to this count.
		var ads = game.Count("AdBuddizBinding.ShowAd()");
		Won(game).Run("tap Replay", "wait 0.1");
		// The first won match followed by Replay shows no ad, the second shows one, and the lost
		// match that follows shows another.
		Assert.Equal(ads, game.Count("AdBuddizBinding.ShowAd()"));
		Won(game).Run("tap Replay", "wait 0.1");
		Assert.Equal(ads + 1, game.Count("AdBuddizBinding.ShowAd()"));
		Score.theirPoints = 6;
		Score.isLost = true;
		game.Run("wait 2.7");
		Assert.Equal(ads + 2, game.Count("AdBuddizBinding.ShowAd()"));

		Rules.isMultiplayer = true;
		// With multiplayerCounter preset to 1, the first online win shows no ad and the next one
		// does.
		Interintestinal.multiplayerCounter = 1;
		Won(game);
		Assert.Equal(ads + 2, game.Count("AdBuddizBinding.ShowAd()"));
		Won(game).Run("wait 0.1");
		Assert.Equal(ads + 3, game.Count("AdBuddizBinding.ShowAd()"));

		// With endlessCounter preset to 8, entering Endless shows no ad and the first restart
		// does.
		Interintestinal.endlessCounter = 8;
		game.Run("tap LoserMenu", "wait 0.1", "tap Play", "tap Endless", "wait 0.1");
		Assert.Equal(ads + 3, game.Count("AdBuddizBinding.ShowAd()"));
		Rules.restartGame = true;
		game.Run("wait 0.1");
		Assert.Equal(ads + 4, game.Count("AdBuddizBinding.ShowAd()"));
	}

	[Fact]
	public void AllLevelsOpenOnceTheLastIsReached()
	{
		var game = new Game();
		PlayerPrefs.SetInt("MaxLevel", 16);
		// Once MaxLevel is 16, Level16 is listed as a tappable button on the Levels screen.
		Assert.Contains("Level16 [button]", game.Start("MainMenu").Run("wait 0.1", "tap Play", "tap Levels").Show());
	}

	[Fact]
	public void TheShopBooksWhatTheStoreSoldOrRestored()
	{
		var game = new Game().Start("MainMenu").Run("wait 0.1", "tap Shop", "wait 0.1");
		var shop = game.Get<Shop>("Shop");
		// Each purchase is booked under its product id. custom_skin07 marks skin 7 as bought and
		// selected, and remove_ads01 sets AdsRemoved and hides the RemoveAds button.
		shop.OnPurchaseSucceededEvent(new Purchase("custom_skin07"));
		Assert.Equal(1, PlayerPrefs.GetInt("BoughtSkin_7"));
		Assert.Contains("Selected7: Selected", game.Show());
		shop.OnPurchaseSucceededEvent(new Purchase("remove_ads01"));
		Assert.Equal(1, PlayerPrefs.GetInt("AdsRemoved"));
		Assert.False(game.Active("RemoveAds"));

		// AdsRemoved is reset so the checks can show that restoring coin_pack leaves it at 0,
		// while restoring remove_ads01 sets it and restoring custom_skin05 selects skin 5.
		PlayerPrefs.SetInt("AdsRemoved", 0);
		shop.OnTransactionRestoredEvent("coin_pack");
		Assert.Equal(0, PlayerPrefs.GetInt("AdsRemoved"));
		shop.OnTransactionRestoredEvent("remove_ads01");
		shop.OnTransactionRestoredEvent("custom_skin05");
		Assert.Equal(1, PlayerPrefs.GetInt("AdsRemoved"));
		Assert.Equal(5, PlayerPrefs.GetInt("SelectedSkin"));
		Assert.Contains("Select7 [button]", game.Show());
	}

	[Fact]
	public void TheRatePromptWaitsForThreeGamesAndNeverStopsIt()
	{
		// The game counter is keyed by gameVersion, so a different version starts its own count.
		var key = "NumberGamesRate" + Rules.gameVersion;
		var game = new Game();
		PlayerPrefs.SetInt(key, 2);
		game.Start("MainMenu").Run("wait 0.1");
		Assert.False(game.Active("RatePrompt"));
		PlayerPrefs.SetInt(key, 3);
		// With the count at 3, RateNever is tapped after returning from the multiplayer menu, and
		// the next return must not bring the prompt back.
		game.Run("tap Play", "tap Multiplayer", "wait 0.1", "tap MenuBack", "wait 0.1", "tap RateNever");
		Assert.False(game.Active("RatePrompt"));
		game.Run("tap Play", "tap Multiplayer", "wait 0.1", "tap MenuBack", "wait 0.1");
		Assert.False(game.Active("RatePrompt"));
	}

	[Fact]
	public void TheOnlineMenuKeepsANameOnlyIfGivenAndItsCountdownLoadsTheMatchWhoseCountdownServes()
	{
		var game = new Game();
		PlayerPrefs.SetInt("DidTutorial", 1);
		PlayerPrefs.SetString("playerName", "Neo");
		// Name is typed with no text, so the stored "Neo" must survive. Escape then opens the exit
		// prompt.
		var menu = game.Start("MainMenu").Run("wait 0.1", "tap Play", "tap Multiplayer", "wait 0.1", "type Name", "key Return", "key Escape").Get<MultiplayerMenuScript>("MultiplayerMenu");
		Assert.Equal("Neo", PlayerPrefs.GetString("playerName"));
		Assert.True(game.Active("ExitPrompt"));
		game.Run("tap ExitNo");
		menu.showLobbyContainer();
		// The lobby and match start are called directly; 2.1 seconds in the countdown shows 3, and
		// 3 seconds later the match scene is loaded.
		menu.startGame();
		game.Run("wait 2.1");
		Assert.Equal("3", game.Text("Three"));
		game.Run("wait 3");
		Assert.Equal("TestScenario1", Engine.loadedScene);

		game.Run("tap Start", "wait 4.9");
		// The serve countdown keeps both ball and coins hidden until just past 5 seconds, after
		// which the game is started and the counter is gone.
		Assert.False(game.Active("Ball") || game.Active("Coins"));
		game.Run("wait 0.2");
		Assert.True(game.Active("Ball") && Rules.isGameStarted && game.Active("Coins"));
		Assert.False(game.Active("Counter"));
	}

	[Fact]
	public void OnlyThePlayersSlimeCatchesACoin()
	{
		var game = new Game().Level(1);
		var coins = game.Get<Rules>("Rules").coinSpawner;
		coins.SetActive(true);
		// The spawner starts with three coins. Moving one onto the computer's slime leaves all
		// three, while moving it onto the player's slime removes it and credits a coin, giving 16.
		var coin = coins.transform.GetChild(0);
		coin.position = game.At("SlimeAI");
		game.Run("wait 0.1");
		Assert.Equal(3, coins.transform.childCount);
		coin.position = game.At("Slime");
		game.Run("wait 0.1");
		Assert.Equal(2, coins.transform.childCount);
		Assert.Equal(16, PlayerPrefs.GetInt("Coins"));
		Assert.Equal("16", game.Text("CoinCount"));
	}
}
