// The match scene (TestScenario1) and the prefabs Photon instantiates by name, as the editor would
// hold them: the court (floor on layer 12, walls, net and its triggers), the ball (layer 9), the
// player's and the computer's slimes (layer 11), and the match UI wired to Score and Rules.
using UnityEngine;
using UnityEngine.UI;
using static Parts;

static class Court
{
	/// <summary>
	/// Each prefab is a lambda, so every call of it builds a new object tree.
	/// </summary>
	public static void Register()
	{
		Engine.scenes["TestScenario1"] = Build;
		// Both network slimes get view ID 0 and start active. The sign of x picks their half:
		// slime_left gets the left limits (-7.1..0.1 for touch, -8.1..-0.9 for the AI) and
		// slime_right gets the right ones.
		Engine.Prefab("slime_left", () => PlayerSlime("slime_left", null, -4.5f, 0));
		Engine.Prefab("slime_right", () => PlayerSlime("slime_right", null, 4.5f, 0));
		Engine.Prefab("NetworkMultiplayerScripts", () => Obj("NetworkMultiplayerScripts", null, 0, 0, true, typeof(PhotonView), typeof(NetworkScores)));
		Engine.Prefab("HostAdvisor", () => Obj("HostAdvisor", null, 0, 0, true, typeof(PhotonView), typeof(NetworkHostAdvisor)));
	}

	/// <summary>A countdown of three numbers; with a ball it starts the match, else it loads the match.</summary>
	public static GameObject Countdown(GameObject parent, GameObject ball)
	{
		var panel = Obj("Counter", parent, 0, 0, false, typeof(AudioSource));
		var counter = Add<Counter>(panel);
		// numbers[0] is "3", so stepping through the array counts down 3, 2, 1; the panel and all
		// three labels start inactive.
		counter.numbers = new[] { Label("Three", panel, "3", false).gameObject, Label("Two", panel, "2", false).gameObject, Label("One", panel, "1", false).gameObject };
		// isGameCounter is true only when a ball is given: Build passes the match ball, and the
		// online lobby passes null.
		counter.isGameCounter = ball != null;
		counter.ball = ball;
		return panel;
	}

	/// <summary>Coins to catch, spinning, under one spawner (off until the game turns it on).</summary>
	static GameObject Coins(string name, params float[] places)
	{
		// The spawner is inactive while each coin under it is active, so turning the spawner on
		// shows all its coins at once.
		var spawner = Obj(name, null, 0, 0, false);
		// places holds x,y pairs read two at a time, e.g. (-6,-1.2,-3,-1) makes coins at (-6,-1.2)
		// and (-3,-1); an odd count reads past the end at places[i + 1] and throws.
		for (var i = 0; i < places.Length; i += 2) {
			var coin = Obj("Coin", spawner, places[i], places[i + 1], true, typeof(Coin), typeof(Rotator));
			var trigger = Add<CircleCollider2D>(coin);
			trigger.radius = 0.3f;
			trigger.isTrigger = true;
		}
		return spawner;
	}

	static void Build()
	{
		Menus.Camera();
		var court = Obj("Court", null);
		// The floor is 1 high at y -3.6, so its top is at -3.1, where a slime's feet rest (y -2.7,
		// offset -0.35, half height 0.05). Its layer 12 is what SlimeAI checks to let the bot jump
		// again.
		Box("Floor", court, 0, -3.6f, 20, 1, 12);
		// Walls 1 wide at x ±9.4 put their inner faces at ±8.9, the x the ball's trajectory limits
		// and the BottomTresspass strip use; at y 3 and 14 high they span -4 to 10.
		Box("WallLeft", court, -9.4f, 3, 1, 14);
		Box("WallRight", court, 9.4f, 3, 1, 14);
		// The net, 0.2 wide and 1.5 high at y -2.35, runs from the floor top at -3.1 up to -1.6,
		// where the two corner triggers sit on its edges at x ±0.1.
		Box("Net", court, 0, -2.35f, 0.2f, 1.5f);
		Add<CornerRepeller>(Box("NetCornerLeft", court, -0.1f, -1.6f, 0.1f, 0.1f, 0, true).gameObject);
		Add<CornerRepeller>(Box("NetCornerRight", court, 0.1f, -1.6f, 0.1f, 0.1f, 0, true).gameObject).toRight = true;
		// This trigger spans y -3.1 to -2.7 and x -8.9 to 8.9: the strip just above the floor
		// between the walls.
		var bottom = Add<BottomTresspass>(Box("BottomTresspass", court, 0, -2.9f, 17.8f, 0.4f, 0, true).gameObject);

		var ballObject = Obj("Ball", null, 0, 2, false, typeof(PhotonRigidbody2DView), typeof(SpriteRenderer), typeof(LineRenderer));
		ballObject.layer = 9;
		// View IDs here are fixed numbers: 1 for the online menu root, 2 for Rules, 3 for the ball
		// and 4 for the player's slime, so they must not repeat.
		ballObject.GetComponent<PhotonView>().viewID = 3;
		var body = ballObject.GetComponent<Rigidbody2D>();
		body.gravityScale = 3;
		body.bounciness = 0.8f;
		Add<CircleCollider2D>(ballObject).radius = 0.3f;
		ballObject.GetComponent<LineRenderer>().enabled = false;
		var trajectory = Add<BallLineRenderer>(ballObject);
		// limitsX stops at the walls' inner faces. limitsY lists the top (10) first, then -2.8,
		// the ball's center when it rests on the floor (floor top -3.1 plus radius 0.3).
		trajectory.limitsX = new[] { -8.9f, 8.9f };
		trajectory.limitsY = new[] { 10f, -2.8f };
		var ball = Add<Ball>(ballObject);
		ball.ballSounds = new GameObject[3];
		for (var i = 0; i < 3; i++) ball.ballSounds[i] = Obj("BallSound", court, 0, 0, false, typeof(AudioSource), typeof(DestroyAfterAWhile));
		// The fake ball starts at the real ball's point (0, 2) and points back to it, while Ball
		// holds both.
		ball.fakeBall = Obj("FakeBall", null, 0, 2, false, typeof(SpriteRenderer), typeof(FakeBall));
		ball.fakeBall.GetComponent<FakeBall>().realBall = ballObject;
		ball.realBall = ballObject;

		// The player's slime is built inactive with view ID 4 at x -4.5, so it takes the left-half
		// limits.
		var slime = PlayerSlime("Slime", null, -4.5f, 4, false);
		// The bot is a plain Slime with inactive skins BotSkin0 to BotSkin9 and no Character.
		// SlimeAI therefore jumps it by force and needs the floor's layer 12 to rearm.
		var computer = Slime("SlimeAI", null, 4.5f, "BotSkin", 10, false);
		var ai = Add<SlimeAI>(computer);
		ai.ball = ballObject;
		// These limits sum above zero, so SlimeAI aims hitOffset to the right of the landing
		// point: a landing at x 3 gives a target of 3.25, clamped to 0.9..8.1.
		ai.limits = new[] { 0.9f, 8.1f };
		bottom.skins = new GameObject[11];
		// Find relies on Slime having named the player's skins Skin0 to Skin9. Index 10 is an
		// extra active dome on the bot named plain "BotSkin", which the BotSkin0..9 lookup below
		// does not pick up.
		for (var i = 0; i < 10; i++) bottom.skins[i] = slime.transform.Find("Skin" + i).gameObject;
		bottom.skins[10] = Skin("BotSkin", computer, true);

		var rulesObject = Obj("Rules", null, 0, 0, true, typeof(PhotonView));
		rulesObject.GetComponent<PhotonView>().viewID = 2;
		var rules = Add<Rules>(rulesObject);
		rules.aIScript = ai;
		rules.slime = slime;
		rules.slimeAI = computer;
		// The opponent's spawn point matches the bot's start, (4.5, -2.7), since Slime places
		// bodies at y -2.7.
		rules.slimeOponent = Obj("SlimeRightSpawn", null, 4.5f, -2.7f);
		rules.coinSpawner = Coins("Coins", -6f, -1.2f, -3f, -1f, -1.8f, -1.4f);
		rules.botOriginalSkin = bottom.skins[10];
		rules.botSkins = new GameObject[10];
		for (var i = 0; i < 10; i++) rules.botSkins[i] = computer.transform.Find("BotSkin" + i).gameObject;
		rules.backgrounds = new GameObject[16];
		for (var i = 0; i < 16; i++) rules.backgrounds[i] = Obj("Background" + (i + 1), null, 0, 0, false, typeof(SpriteRenderer));

		var canvas = Obj("Canvas", null);
		var score = Add<Score>(Obj("Score", canvas));
		rules.buttonSlider = Label("Slider", canvas, "Slide here to move", false).gameObject;
		var jump = ButtonWith<ButtonJump>("Jump", canvas, "jump");
		jump.leftPlayerLocal = slime.GetComponent<Character>();
		Add<JumpCharacterButtonListener>(jump.gameObject);
		// Button wires its click sound first, so each click plays the sound before the score
		// method runs.
		Button("Pause", canvas, On(score, "showPause"));
		score.levelValue = Label("Level", canvas);
		Add<LevelNumberInit>(score.levelValue.gameObject);
		score.coinValue = Label("CoinCount", canvas);
		score.myPointsLabel = Label("MyPointsLabel", canvas, "You", false);
		score.theirPointsLabel = Label("TheirPointsLabel", canvas, "Bot", false);
		score.myValue = Label("MyPoints", canvas, "0", false);
		score.theirValue = Label("TheirPoints", canvas, "0", false);
		score.winnerText = Label("WinnerText", canvas, "", false, typeof(AudioSource));
		score.loserText = Label("LoserText", canvas, "", false, typeof(AudioSource));
		score.victoryText = Label("VictoryText", canvas, "", false, typeof(AudioSource));
		score.failureText = Label("FailureText", canvas, "", false, typeof(AudioSource));
		score.pointsContainer = Panel("Points", canvas);
		score.scoreLeft = new GameObject[6];
		score.scoreRight = new GameObject[6];
		for (var i = 0; i < 6; i++) score.scoreLeft[i] = Label("LeftPoint" + (i + 1), score.pointsContainer, "o", false).gameObject;
		for (var i = 0; i < 6; i++) score.scoreRight[i] = Label("RightPoint" + (i + 1), score.pointsContainer, "o", false).gameObject;
		score.counter = Countdown(canvas, ballObject);
		score.startButton = Button("Start", canvas, On(score, "startGame")).gameObject;
		score.waitingWindow = Label("Waiting", canvas, "Waiting for the other player...", false).gameObject;
		// NetworkWaitOther and StartGameButton share the one countdown. StartGameButton also
		// shares the start button and waiting window with Score.
		Add<NetworkWaitOther>(score.waitingWindow).counter = score.counter;
		var starter = Add<StartGameButton>(Obj("StartGameButton", canvas));
		starter.counter = score.counter;
		starter.button = score.startButton;
		starter.waitingWindow = score.waitingWindow;

		score.moveTutorialContainer = Panel("MoveTutorial", canvas, false);
		var thumb = Add<LeftThumbAnimation>(Obj("LeftThumb", score.moveTutorialContainer, 0, 0, true, typeof(RectTransform)));
		thumb.limits = new[] { -100, 100 };
		thumb.speed = 100;
		score.jumpTutorialContainer = Panel("JumpTutorial", canvas, false);
		Add<RightThumbAnimation>(Obj("RightThumb", score.jumpTutorialContainer));
		score.tutorialText = Label("TutorialText", canvas, "", false);
		score.applause = Obj("Applause", canvas, 0, 0, false, typeof(AudioSource));
		score.tutorialCoinSpawner = Coins("TutorialCoin", -2.5f, -1.4f);

		// pause is also Score.PauseContainer, which Window uses as the parent of every
		// end-of-match panel, so it must be set before those windows are built.
		var pause = score.PauseContainer = Panel("PauseContainer", canvas, false);
		score.PauseGame = Panel("PauseGame", pause, false);
		Button("Resume", score.PauseGame, On(score, "showPauseResume"));
		Button("Restart", score.PauseGame, On(score, "restartGame"));
		Button("PauseMenu", score.PauseGame, On(score, "endGame"));
		var controls = ButtonWith<ToggleControls>("Controls", score.PauseGame, "toggleControls");
		controls.sliderButton = rules.buttonSlider;
		controls.text = Label("ControlsState", score.PauseGame);

		// Winner and Loser pass a share suffix, so they get a level label (offsets -1 and 0) and
		// share buttons. The multiplayer windows pass null and get the coins label and the Again
		// button instead, with their offset unused.
		score.PauseWinner = Window(score, "Winner", "Victory", -1);
		Button("NextLevel", score.PauseWinner, On(score, "nextLevel"));
		Button("Replay", score.PauseWinner, On(score, "restartGameAfterWinning"));
		score.PauseLoser = Window(score, "Loser", "Loss", 0);
		Button("Retry", score.PauseLoser, On(score, "restartGame"));
		score.PauseWinnerMultiplayer = Window(score, "WinnerMultiplayer", null, 0);
		score.PauseLoserMultiplayer = Window(score, "LoserMultiplayer", null, 0);
	}

	/// <summary>An end-of-match window: the score, the level (or the coins won or lost online), the share buttons and the menu.</summary>
	static GameObject Window(Score score, string name, string share, int levelOffset)
	{
		var window = Panel("Pause" + name, score.PauseContainer, false);
		Add<ShowScore>(Label(name + "Score", window).gameObject);
		Button(name + "Menu", window, On(score, "endGame"));
		if (share == null) {
			Add<ShowCoins>(Label(name + "Coins", window).gameObject);
			Button(name + "Again", window, On(score, "showMultiplayer"));
		} else {
			var level = Label(name + "Level", window);
			Add<ShowLevel>(level.gameObject).offset = levelOffset;
			Add<LevelNumberInit>(level.gameObject);
			// The share method's name is built from the suffix: "Loss" gives ShareToFacebookLoss
			// and ShareToTwitterLoss.
			ButtonWith<FacebookShare>(name + "Facebook", window, "ShareToFacebook" + share);
			ButtonWith<TwitterShare>(name + "Twitter", window, "ShareToTwitter" + share).textToDisplay = "I'm playing slime volleyball!";
		}
		return window;
	}
}
