/*
 * Drives the main menu scene: Start resets the shared Rules and Score values, picks whether the
 * tutorial runs and may open a rating prompt. The show methods swap which panel and background are
 * visible. startLevel and goToEndless write the chosen difficulty and mode into Rules and then
 * load the game scene asynchronously behind a loading screen. The remaining handlers answer the
 * quit and rating prompts and count taps toward enabling debug mode.
 */
using UnityEngine;
using System.Collections;

public class MainMenuScript : MonoBehaviour {

    public GameObject mainMenuContainer;
    public GameObject gameMenuContainer;
    public GameObject levelsContainer;
    public GameObject shopContainer;
    public GameObject settingsContainer;
    public GameObject creditsContainer;
    public GameObject backgroundMainMenu;
    public GameObject backgroundNewGame;
    public GameObject backgroundShop;
    public GameObject backgroundSettings;
    public GameObject backgroundLevels;
    public GameObject backgroundCredits;
    public GameObject loadingScreeen;
    public GameObject promptWindow;
    public GameObject ratePromptWindow;

    /// <summary>
    /// Counts calls to activateDebug and is never reset, so debug mode stays on once three taps are
    /// reached.
    /// </summary>
    private int debugCounter;

    // Use this for initialization
    void Start() {
        // Sets time back to normal speed so a scene entered with a changed time scale does not
        // leave menu timers scaled.
        Time.timeScale = 1;
        Rules.resetAll();
        Score.resetAll();
        // GetInt returns the default 0 when the key is missing, so a first run turns the tutorial
        // on.
        if(PlayerPrefs.GetInt("DidTutorial", 0)==0){
            Rules.doTutorial = true;
        }
        else Rules.doTutorial = false;

        // Shows the rating prompt when the per-version counter is 3 or more and the per-version
        // opt-out flag is still 0; for example, a count of 3 with no opt-out opens it.
        if (PlayerPrefs.GetInt("NumberGamesRate" + Rules.gameVersion.ToString()) >= 3 && PlayerPrefs.GetInt("CantShowRate" + Rules.gameVersion.ToString(), 0) == 0) {
            ratePromptWindow.SetActive(true);
        }
    }

    // Update is called once per frame
    void Update() {
        // Escape only opens the quit prompt; closeApplication and stayInApplication answer it.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            promptWindow.SetActive(true);
        }
    }

    /// <summary>
    /// Each show method leaves one of the six containers and one of the six backgrounds active, so
    /// a new panel needs a line in every one of them.
    /// </summary>
    public void showMainMenu() {
        mainMenuContainer.SetActive(true);
        gameMenuContainer.SetActive(false);
        levelsContainer.SetActive(false);
        shopContainer.SetActive(false);
        settingsContainer.SetActive(false);
        creditsContainer.SetActive(false);

        backgroundMainMenu.SetActive(true);
        backgroundNewGame.SetActive(false);
        backgroundShop.SetActive(false);
        backgroundSettings.SetActive(false);
        backgroundLevels.SetActive(false);
        backgroundCredits.SetActive(false);
    }

    /// <summary>
    /// The game menu is paired with backgroundNewGame rather than a background of its own name.
    /// </summary>
    public void showGameMenu() {
        mainMenuContainer.SetActive(false);
        gameMenuContainer.SetActive(true);
        levelsContainer.SetActive(false);
        shopContainer.SetActive(false);
        settingsContainer.SetActive(false);
        creditsContainer.SetActive(false);

        backgroundMainMenu.SetActive(false);
        backgroundNewGame.SetActive(true);
        backgroundShop.SetActive(false);
        backgroundSettings.SetActive(false);
        backgroundLevels.SetActive(false);
        backgroundCredits.SetActive(false);
    }

    public void showLevelsMenu() {
        mainMenuContainer.SetActive(false);
        gameMenuContainer.SetActive(false);
        levelsContainer.SetActive(true);
        shopContainer.SetActive(false);
        settingsContainer.SetActive(false);
        creditsContainer.SetActive(false);

        backgroundMainMenu.SetActive(false);
        backgroundNewGame.SetActive(false);
        backgroundShop.SetActive(false);
        backgroundSettings.SetActive(false);
        backgroundLevels.SetActive(true);
        backgroundCredits.SetActive(false);
    }

    public void showShopMenu() {
        mainMenuContainer.SetActive(false);
        gameMenuContainer.SetActive(false);
        levelsContainer.SetActive(false);
        shopContainer.SetActive(true);
        settingsContainer.SetActive(false);
        creditsContainer.SetActive(false);

        backgroundMainMenu.SetActive(false);
        backgroundNewGame.SetActive(false);
        backgroundShop.SetActive(true);
        backgroundSettings.SetActive(false);
        backgroundLevels.SetActive(false);
        backgroundCredits.SetActive(false);
    }

    public void showsettingsMenu() {
        mainMenuContainer.SetActive(false);
        gameMenuContainer.SetActive(false);
        levelsContainer.SetActive(false);
        shopContainer.SetActive(false);
        settingsContainer.SetActive(true);
        creditsContainer.SetActive(false);

        backgroundMainMenu.SetActive(false);
        backgroundNewGame.SetActive(false);
        backgroundShop.SetActive(false);
        backgroundSettings.SetActive(true);
        backgroundLevels.SetActive(false);
        backgroundCredits.SetActive(false);
    }

    public void showCreditsMenu() {
        mainMenuContainer.SetActive(false);
        gameMenuContainer.SetActive(false);
        levelsContainer.SetActive(false);
        shopContainer.SetActive(false);
        settingsContainer.SetActive(false);
        creditsContainer.SetActive(true);

        backgroundMainMenu.SetActive(false);
        backgroundNewGame.SetActive(false);
        backgroundShop.SetActive(false);
        backgroundSettings.SetActive(false);
        backgroundLevels.SetActive(false);
        backgroundCredits.SetActive(true);
    }

    public void startLevel(int levelNumber) {
        // The loading screen is switched on before the coroutine starts so it is visible while the
        // scene loads.
        loadingScreeen.SetActive(true);
        Rules.difficulty = levelNumber;
        // Clears multiplayer so a single-player start never keeps the flag from an earlier match.
        Rules.isMultiplayer = false;
        StartCoroutine(loadLevelAsynchonously());
    }

    /// <summary>
    /// Loads the scene named TestScenario1 without blocking; the loading screen stays up until the
    /// new scene replaces this one.
    /// </summary>
    IEnumerator loadLevelAsynchonously() {
        AsyncOperation async = Application.LoadLevelAsync("TestScenario1");
        yield return async;
    }

    /// <summary>
    /// Endless mode uses difficulty 8, and the endlessMode flag also makes LevelNumberInit hide its
    /// object in the game scene.
    /// </summary>
    public void goToEndless() {
        Rules.endlessMode = true;
        startLevel(8);
    }

    public void goToMultiplayer() {
        Application.LoadLevel("MultiplayerMenu");
    }

    public void closeApplication() {
        Application.Quit();
        promptWindow.SetActive(false);
    }

    public void stayInApplication() {
        promptWindow.SetActive(false);
    }

    public void rateLater() {
        // Setting the counter to -2 keeps the prompt hidden until the stored count climbs back to
        // 3 or more.
        PlayerPrefs.SetInt("NumberGamesRate" + Rules.gameVersion.ToString(), -2);
        ratePromptWindow.SetActive(false);
    }

    public void dontRate() {
        // Both dontRate and yesRate set the opt-out flag, which stops Start from showing the
        // prompt again for this version.
        PlayerPrefs.SetInt("CantShowRate" + Rules.gameVersion.ToString(), 1);
        ratePromptWindow.SetActive(false);
    }

    public void yesRate() {
        PlayerPrefs.SetInt("CantShowRate" + Rules.gameVersion.ToString(), 1);
        ratePromptWindow.SetActive(false);
    }
    

    /// <summary>
    /// Debug mode turns on at the third call and stays on; OnGUI in the multiplayer menus draws
    /// connection status only while it is set.
    /// </summary>
    public void activateDebug() {
        debugCounter++;
        if(debugCounter >= 3) {
            Debug.Log("Debug mode activated");
            Rules.debugModeOn = true;
        }
    }
}
