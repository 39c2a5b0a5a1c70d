// The menu scenes as the editor would hold them: Splash, MainMenu, MultiplayerMenu and
// MultiplayerLobby, each script wired as its fields say and each button to its job's method.
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using static Parts;

static class Menus
{
	/// <summary>
	/// The four menus are registered here and the match scene and prefabs through Court.Register,
	/// so this one call registers every scene.
	/// </summary>
	public static void Register()
	{
		Engine.scenes["Splash"] = Splash;
		Engine.scenes["MainMenu"] = MainMenu;
		Engine.scenes["MultiplayerMenu"] = MultiplayerMenu;
		Engine.scenes["MultiplayerLobby"] = MultiplayerLobby;
		Court.Register();
	}

	/// <summary>
	/// This camera, with the fixed-width aspect script, is used by the main menu, both online menus
	/// and the match; Splash builds its own with a different aspect script.
	/// </summary>
	public static void Camera() { Obj("Main Camera", null, 0, 0, true, typeof(Camera), typeof(ControllingCameraAspectFixedWidth)); }

	static void Splash()
	{
		Obj("Main Camera", null, 0, 0, true, typeof(ControllingCameraAspectScript));
		Label("Logo", null, "Slime Volleyball");
		Obj("LoadALevel", null, 0, 0, true, typeof(LoadALevel));
	}

	static void MainMenu()
	{
		Camera();
		// Interintestinal and Notificator are children of MusicPlayer, so they go with it; each of
		// the three carries its own OnlyOneInstance variant.
		var music = Obj("MusicPlayer", null, 0, 0, true, typeof(AudioSource), typeof(MusicPlayer), typeof(OnlyOneInstance));
		Obj("Interintestinal", music, 0, 0, true, typeof(Interintestinal), typeof(OnlyOneInstance1));
		Obj("Notificator", music, 0, 0, true, typeof(Notificator), typeof(OnlyOneInstance2));
		Obj("SoomlaExample", null, 0, 0, true, typeof(Soomla.Example.Example));

		var canvas = Obj("Canvas", null);
		var menu = Add<MainMenuScript>(canvas);
		var fade = Add<AlphaFade>(canvas);
		fade.Spritea = Obj("SplashArt", canvas, 0, 0, true, typeof(SpriteRenderer));
		fade.Spriteb = Label("Title", canvas, "Slime Volleyball", false, typeof(CanvasGroup)).gameObject;
		// Only the main menu's background starts active; the five others are built off.
		menu.backgroundMainMenu = Obj("BackgroundMainMenu", canvas, 0, 0, true, typeof(SpriteRenderer));
		menu.backgroundNewGame = Obj("BackgroundNewGame", canvas, 0, 0, false, typeof(SpriteRenderer));
		menu.backgroundShop = Obj("BackgroundShop", canvas, 0, 0, false, typeof(SpriteRenderer));
		menu.backgroundSettings = Obj("BackgroundSettings", canvas, 0, 0, false, typeof(SpriteRenderer));
		menu.backgroundLevels = Obj("BackgroundLevels", canvas, 0, 0, false, typeof(SpriteRenderer));
		menu.backgroundCredits = Obj("BackgroundCredits", canvas, 0, 0, false, typeof(SpriteRenderer));

		// Every container built below is inactive except this one, so the menu opens on the main
		// panel.
		var main = menu.mainMenuContainer = Panel("MainMenu", canvas);
		Button("Play", main, On(menu, "showGameMenu"));
		Button("Shop", main, On(menu, "showShopMenu"));
		Button("Settings", main, On(menu, "showsettingsMenu"));
		Button("Credits", main, On(menu, "showCreditsMenu"));
		ButtonWith<FacebookShare>("ShareFacebook", main, "ShareToFacebook");
		ButtonWith<TwitterShare>("ShareTwitter", main, "ShareToTwitter");
		ButtonWith<Onads>("Ads", main, "StartThis");
		Button("DebugSpot", main, On(menu, "activateDebug"));

		var game = menu.gameMenuContainer = Panel("GameMenu", canvas, false);
		Button("Levels", game, On(menu, "showLevelsMenu"));
		Button("Endless", game, On(menu, "goToEndless"));
		Button("Multiplayer", game, On(menu, "goToMultiplayer"));
		Button("GameMenuBack", game, On(menu, "showMainMenu"));

		var levels = menu.levelsContainer = Panel("Levels", canvas, false);
		var activator = Add<LevelActivator>(levels);
		activator.buttons = new Button[16];
		// Each level button passes i + 1, so Level1 calls startLevel(1) and Level16 calls
		// startLevel(16), while buttons[i] holds level i + 1.
		for (var i = 0; i < 16; i++) activator.buttons[i] = Button("Level" + (i + 1), levels, On(menu, "startLevel", i + 1));
		Button("LevelsBack", levels, On(menu, "showGameMenu"));

		var shopPanel = menu.shopContainer = Panel("Shop", canvas, false);
		var shop = Add<Shop>(shopPanel);
		Add<OfferWall>(shopPanel);
		shop.myCoinsText = Label("ShopCoins", shopPanel);
		shop.mask = Label("Mask", shopPanel, "Please wait...", false).gameObject;
		shop.allSkins = new PriceTag[10];
		// Skin i costs i × 10 coins, so skin 0 is free and skin 9 costs 90.
		for (var i = 0; i < 10; i++) shop.allSkins[i] = PriceTag(shopPanel, i, i * 10, shop);
		// skinButton is the first price tag, the free skin 0.
		shop.skinButton = shop.allSkins[0];
		shop.removeAdsButton = Button("RemoveAds", shopPanel, On(shop, "removeAds")).gameObject;
		Add<RemoveAdsEnabler>(shop.removeAdsButton);
		Button("Restore", shopPanel, On(shop, "restorePurchase"));
		// Both restore buttons call the same method; only the second carries the iOS enabler.
		Add<iOSRestorePurchaseEnabler>(Button("RestoreIOS", shopPanel, On(shop, "restorePurchase")).gameObject);
		var offerWall = ButtonWith<OfferWallActivator>("FreeCoins", shopPanel, "showOfferWall");
		// The offer wall writes to the shop's coin label and uses the shop's "Please wait..."
		// mask.
		offerWall.coinText = shop.myCoinsText;
		offerWall.mask = shop.mask;
		Button("ShopBack", shopPanel, On(menu, "showMainMenu"));

		var settings = menu.settingsContainer = Panel("Settings", canvas, false);
		// One mixer is handed to both the music and the sound toggles.
		var mixer = new AudioMixer { name = "Mixer" };
		var toggleMusic = ButtonWith<ToggleMusic>("Music", settings, "toggle");
		toggleMusic.mixer = mixer;
		toggleMusic.text = Label("MusicState", settings);
		var toggleSound = ButtonWith<ToggleSoundFX>("SoundFX", settings, "toggle");
		toggleSound.mixer = mixer;
		toggleSound.text = Label("SoundFXState", settings);
		var toggleControls = ButtonWith<ToggleControls>("Controls", settings, "toggleControls");
		toggleControls.text = Label("ControlsState", settings);
		// The hint's toggleText is added after ButtonWith's listeners, so a click plays the sound,
		// runs toggleControls, then calls toggleText.
		var hint = Add<TextToggler>(toggleControls.gameObject);
		hint.text = Label("ControlsHint", settings, "Slide your left thumb to move");
		hint.next = "Drag your left thumb away from where it touched to move";
		toggleControls.GetComponent<Button>().onClick.AddListener(hint, "toggleText");
		Button("SettingsBack", settings, On(menu, "showMainMenu"));

		var credits = menu.creditsContainer = Panel("Credits", canvas, false);
		Label("CreditsText", credits, "Made with slime");
		Button("CreditsBack", credits, On(menu, "showMainMenu"));

		menu.loadingScreeen = Label("Loading", canvas, "Loading...", false).gameObject;
		menu.promptWindow = Prompt(canvas, menu);
		var rate = menu.ratePromptWindow = Panel("RatePrompt", canvas, false);
		Label("RateQuestion", rate, "Do you like the game? Rate it!");
		Button("RateLater", rate, On(menu, "rateLater"));
		Button("RateNever", rate, On(menu, "dontRate"));
		var rateApp = ButtonWith<RateAppStore>("RateYes", rate, "rateApp");
		// A tap on RateYes runs the click sound, then rateApp, then the menu's yesRate.
		rateApp.GetComponent<Button>().onClick.AddListener(menu, "yesRate");
	}

	static PriceTag PriceTag(GameObject parent, int id, int price, Shop shop)
	{
		var panel = Panel("Skin" + id, parent);
		var tag = Add<PriceTag>(panel);
		tag.skinID = id;
		tag.shop = shop;
		tag.myCoinsText = shop.myCoinsText;
		tag.priceTag = Label("Price" + id, panel, price.ToString());
		// Every skin shows the same money price, "0.99", beside its coin price.
		tag.priceTagMoney = Label("PriceMoney" + id, panel, "0.99");
		tag.buyButton = Button("Buy" + id, panel, On(tag, "buyWithCoins")).gameObject;
		// The NoCash buttons get only the click sound and are locked, so Host's tap reports them
		// with "can't tap".
		tag.buyButtonNoCash = Button("BuyNoCash" + id, panel).gameObject;
		tag.buyButtonNoCash.GetComponent<Button>().interactable = false;
		tag.buyButtonMoney = Button("BuyMoney" + id, panel, On(tag, "buyWithMoney")).gameObject;
		tag.buyButtonMoneyNoCash = Button("BuyMoneyNoCash" + id, panel).gameObject;
		tag.buyButtonMoneyNoCash.GetComponent<Button>().interactable = false;
		tag.selectButton = Button("Select" + id, panel, On(tag, "selectSkin")).gameObject;
		tag.selectedButton = Label("Selected" + id, panel, "Selected").gameObject;
		return tag;
	}

	/// <summary>The exit prompt: yes quits, no closes it (the target's closeApplication and stayInApplication).</summary>
	static GameObject Prompt(GameObject parent, Object target)
	{
		var prompt = Panel("ExitPrompt", parent, false);
		Label("ExitQuestion", prompt, "Leave the game?");
		Button("ExitYes", prompt, On(target, "closeApplication"));
		Button("ExitNo", prompt, On(target, "stayInApplication"));
		return prompt;
	}

	/// <summary>The waiting room both online menus show: names, the search, then the countdown to the match.</summary>
	static (GameObject panel, Text playerName, GameObject loaders, GameObject enemy, GameObject counter) Lobby(GameObject parent)
	{
		var lobby = Panel("Lobby", parent, false);
		// The tuple's order matches how both menus deconstruct it. The enemy name starts hidden,
		// and the countdown gets no ball, so it is not a game counter.
		return (lobby, Label("PlayerName", lobby), Label("Searching", lobby, "Looking for an opponent...").gameObject,
			Label("EnemyName", lobby, "", false).gameObject, Court.Countdown(lobby, null));
	}

	/// <summary>The room list's button template: joins the room named on it.</summary>
	static GameObject ListButton(GameObject parent)
	{
		var button = Button("PlayerButton", parent);
		// A click runs the button's sound first, then joinGame on a NetworkPlayerInfo added to the
		// button itself.
		button.onClick.AddListener(Add<NetworkPlayerInfo>(button.gameObject), "joinGame");
		Label("Text", button.gameObject);
		// The template stays inactive under the canvas, outside the Grid panel.
		button.gameObject.SetActive(false);
		return button.gameObject;
	}

	static void MultiplayerMenu()
	{
		Camera();
		var root = Obj("MultiplayerMenu", null);
		// View ID 1 sits on the menu root, beside the menu script.
		Add<PhotonView>(root).viewID = 1;
		var menu = Add<MultiplayerMenuScript>(root);
		var canvas = Obj("Canvas", null);
		var name = menu.nameContainer = Panel("NamePanel", canvas);
		menu.playerNameInput = Input("Name", name);
		// playerNameName is the Text child ("NameText") inside the field, not the field itself.
		menu.playerNameName = menu.playerNameInput.textComponent;
		// The bet field defaults to "10", and only its Text child is kept.
		menu.playerBet = Input("Bet", name, "10").textComponent;
		Button("Connect", name, On(menu, "Connect"));
		Button("MenuBack", name, On(menu, "gotoMainMenu"));
		// This menu's host-or-client panel holds only a back button, whereas the lobby scene adds
		// Host and Find.
		menu.hostOrClientContainer = Panel("HostOrClient", canvas, false);
		Button("HostOrClientBack", menu.hostOrClientContainer, On(menu, "showNameContainer"));
		menu.listContainer = Panel("List", canvas, false);
		menu.gridLayouy = Panel("Grid", menu.listContainer);
		Button("ListBack", menu.listContainer, On(menu, "cancelFindContainer"));
		menu.listPlayerButton = ListButton(canvas);
		(menu.lobbyContainer, menu.playerLobbyName, menu.loaders, menu.enemyLeaders, menu.counterNumbers) = Lobby(canvas);
		// Cancelling the lobby here returns to the name panel; the lobby scene's cancel calls
		// cancelHostContainer instead.
		Button("LobbyCancel", menu.lobbyContainer, On(menu, "showNameContainer"));
		menu.promptWindow = Prompt(canvas, menu);
		var disconnected = menu.enemyDisconnectedWindow = Panel("EnemyDisconnected", canvas, false);
		Label("DisconnectedText", disconnected, "Your opponent left the game");
		// The disconnect panel carries its own EnemyPlayerDisconnected script, whose closeWindow
		// the close button calls.
		Button("DisconnectedClose", disconnected, On(Add<EnemyPlayerDisconnected>(disconnected), "closeWindow"));
	}

	static void MultiplayerLobby()
	{
		Camera();
		// Unlike the online menu's root, this one carries no PhotonView.
		var menu = Add<MultiplayerMenuScriptLobbying>(Obj("MultiplayerLobby", null));
		var canvas = Obj("Canvas", null);
		var name = menu.nameContainer = Panel("NamePanel", canvas);
		// Only the name field's Text child is kept, and the SetName button is what calls setName.
		menu.playerNameName = Input("Name", name).textComponent;
		Button("SetName", name, On(menu, "setName"));
		Button("MenuBack", name, On(menu, "gotoMainMenu"));
		var hostOrClient = menu.hostOrClientContainer = Panel("HostOrClient", canvas, false);
		Button("Host", hostOrClient, On(menu, "hostGame"));
		Button("Find", hostOrClient, On(menu, "findGame"));
		Button("HostOrClientBack", hostOrClient, On(menu, "showNameContainer"));
		menu.listContainer = Panel("List", canvas, false);
		menu.gridLayouy = Panel("Grid", menu.listContainer);
		Button("ListBack", menu.listContainer, On(menu, "cancelFindContainer"));
		menu.listPlayerButton = ListButton(canvas);
		(menu.lobbyContainer, menu.playerLobbyName, menu.loaders, menu.enemyLeaders, menu.counterNumbers) = Lobby(canvas);
		Button("LobbyCancel", menu.lobbyContainer, On(menu, "cancelHostContainer"));
	}
}
