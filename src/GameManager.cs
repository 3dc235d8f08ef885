/*
 * Keeps one manager object alive across scene loads to run the menus, language, sound, saved
 * records and the arcade countdown. Start reads the saved preferences, measures the screen in
 * world units, builds the label dictionaries and loads the menu prefabs, then calls
 * OnLevelWasLoaded itself; Unity also calls that method after each later scene load. Scene 0 gets
 * the main menu and service sign-in, while any other scene builds the board HUD for gameType and,
 * in arcade, starts a once-per-second Timer. Menus pause play by setting gamePaused, enabling
 * board.occluder, stopping the timer and hiding tile letters, and ResumeGame undoes those same
 * steps.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using System.Linq;
using System.Net;

#pragma warning disable 0618
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Singleton reference, set by the first instance's Awake; other scripts reach the manager
    /// through it.
    /// </summary>
    public static GameManager instance = null;
    public Vector2 screenDimensionInUnits;
    public Vector2 screenDimensionInPixels;
    public float PixelsPerUnit;
    private GameObject background;
    private GameObject scoreText;
    private GameObject star;
    private GameObject starTip_1;
    private GameObject starTip_2;
    private GameObject plus;
    private GameObject plusTip_1;
    private GameObject plusTip_2;
    private GameObject timeOnScreen;
    public Board board;
    public GameObject menu_main;
    public GameObject menu_options;
    public GameObject menu_play;
    public GameObject menu_single;
    public GameObject menu_store;
    public GameObject menu_gameOver;
    public GameObject menu_puzzle;
    public GameObject menu_arcade;
    public GameObject menu_survival;
    public GameObject menu_paused;
    public GameObject menu_wordsUsed;
    public GameObject menu_yesno_addRow;
    public GameObject menu_yesno_finish;
    public GameObject menu_getFull;
    public GameObject menu_noConnection;
    public GameObject menu_about;
    public GameObject menu_thanks;
    public AudioSource[] sounds;
    public bool soundsEnabled = true;
    public bool introsEnabled = true;
    public bool gameOver = false;
    public bool gamePaused = false;
    public bool tapMode;
    public int gameLanguage = 1;    //0 ru #1 eng
    /// <summary>
    /// Holds -1 in the menu scene; otherwise it indexes backColours, names the hud_ prefab and
    /// forms part of the save keys, and 2 turns on the countdown.
    /// </summary>
    public int gameType = -1;
    /// <summary>
    /// Seconds left in arcade; Timer lowers it by one per tick and ends the game when it reaches 0.
    /// </summary>
    public float levelTimeleft = 300f;
    public string AddressWikt = "";
    public string twitterMessage = "";
    private const string AddressWiktEN = "http://en.wiktionary.org/wiki/";
    private const string AddressWiktRU = "http://ru.wiktionary.org/wiki/";
    private const string AddressTwitter = "http://twitter.com/intent/tweet";
    /// <summary>
    /// Best word and its score, found when the game-over menu opens and used in the share message.
    /// </summary>
    private string maxScoreWord = "";
    private int maxScore;
    /// <summary>
    /// Tints indexed by gameType; index 3 is the one applied when a scene loads, before the game
    /// scene recolours by mode.
    /// </summary>
    public HSBColor[] backColours = new HSBColor[4];
    public GameObject backGround;
    /// <summary>
    /// gameGUILabels is pointed at one of the two per-language dictionaries by SetLang, which
    /// changes the reference and copies nothing.
    /// </summary>
    public Dictionary<string, string> gameGUILabels = new Dictionary<string, string>();
    public Dictionary<string, string> gameGUILabelsRU = new Dictionary<string, string>();
    public Dictionary<string, string> gameGUILabelsEN = new Dictionary<string, string>();
    public bool fullversion;
    public bool tryingToConnect = false;
    public bool playerWasThanked;
    public bool starting;

    void Awake()
    {
        // A second manager arriving with a reloaded scene destroys itself at once, so only the
        // first one, kept across loads, remains as instance.
        if (instance)
        {
            DestroyImmediate(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
    }

    void Start()
    {
        // Flags are stored as 0/1 ints; missing keys read as not thanked and not full version.
        playerWasThanked = (PlayerPrefs.GetInt("playerWasThanked", 0) == 1);
        fullversion = PlayerPrefs.GetInt("fullversion", 0) == 1;
        tryingToConnect = false;

        // The orthographic camera sees twice orthographicSize in height, so a 1920-pixel-tall
        // screen with size 960 gives 1 pixel per unit; the units vector is the visible world width
        // and height.
        PixelsPerUnit = Screen.height / (Camera.main.orthographicSize * 2);
        screenDimensionInPixels = new Vector2(Screen.width, Screen.height);
        screenDimensionInUnits = new Vector2((Camera.main.orthographicSize * 2 * Camera.main.aspect), (Camera.main.orthographicSize * 2));

        // -1 means no language was ever saved, so the device language chooses Russian or falls
        // back to English; saved values 0 and 1 are used as they are, and any other value keeps
        // the field defaults.
        switch (PlayerPrefs.GetInt("gameLanguage", -1))
        {
            case -1:
                switch (Application.systemLanguage)
                {
                    case SystemLanguage.Russian:
                        AddressWikt = AddressWiktRU;
                        gameLanguage = 0;
                        break;

                    case SystemLanguage.English:
                        AddressWikt = AddressWiktEN;
                        gameLanguage = 1;
                        break;

                    default:
                        AddressWikt = AddressWiktEN;
                        gameLanguage = 1;
                        break;
                }
                break;

            case 0:
                gameLanguage = 0;
                AddressWikt = AddressWiktRU;
                break;

            case 1:
                gameLanguage = 1;
                AddressWikt = AddressWiktEN;
                break;
        }

        // Runs before the menus load because it fills the label dictionaries and ends in SetLang,
        // which starts loading the word database.
        PreSetLang();

        // Only the prefab assets are loaded here; they are instantiated later, for example by
        // OnLevelWasLoaded and ShowIngameMenu.
        menu_main = Resources.Load("Prefabs/menus/menu_main", typeof(GameObject)) as GameObject;
        menu_options = Resources.Load("Prefabs/menus/menu_options", typeof(GameObject)) as GameObject;
        menu_play = Resources.Load("Prefabs/menus/menu_play", typeof(GameObject)) as GameObject;
        menu_single = Resources.Load("Prefabs/menus/menu_single", typeof(GameObject)) as GameObject;
        menu_store = Resources.Load("Prefabs/menus/menu_store", typeof(GameObject)) as GameObject;
        menu_gameOver = Resources.Load("Prefabs/menus/menu_gameOver", typeof(GameObject)) as GameObject;
        menu_puzzle = Resources.Load("Prefabs/menus/menu_puzzle", typeof(GameObject)) as GameObject;
        menu_arcade = Resources.Load("Prefabs/menus/menu_arcade", typeof(GameObject)) as GameObject;
        menu_survival = Resources.Load("Prefabs/menus/menu_survival", typeof(GameObject)) as GameObject;
        menu_paused = Resources.Load("Prefabs/menus/menu_paused", typeof(GameObject)) as GameObject;
        menu_wordsUsed = Resources.Load("Prefabs/menus/menu_bestWords", typeof(GameObject)) as GameObject;
        menu_yesno_finish = Resources.Load("Prefabs/menus/menu_yesno_finish", typeof(GameObject)) as GameObject;
        menu_yesno_addRow = Resources.Load("Prefabs/menus/menu_yesno_addRow", typeof(GameObject)) as GameObject;
        menu_getFull = Resources.Load("Prefabs/menus/menu_getFull", typeof(GameObject)) as GameObject;
        menu_noConnection = Resources.Load("Prefabs/menus/menu_noConnection", typeof(GameObject)) as GameObject;
        menu_about = Resources.Load("Prefabs/menus/menu_about", typeof(GameObject)) as GameObject;
        menu_thanks = Resources.Load("Prefabs/menus/menu_thanks", typeof(GameObject)) as GameObject;

        backColours[0] = new HSBColor(0.083f, 0.125f, 0.50f);  //orange
        backColours[1] = new HSBColor(0.333f, 0.125f, 0.50f); //green
        backColours[2] = new HSBColor(0.666f, 0.125f, 0.50f); //blue
        backColours[3] = new HSBColor(0.000f, 0.000f, 0.40f);  //gray

        // SetSound both applies the volume and writes the flag back; a missing key means sound on.
        SetSound(PlayerPrefs.GetInt("soundsEnabled", 1) == 1);
        introsEnabled = (PlayerPrefs.GetInt("introsEnabled", 1) == 1);

        // Runs the per-scene setup for the scene that is already open.
        OnLevelWasLoaded();
    }

    void OnLevelWasLoaded()
    {
        // Registers for the SetLang notification on every scene load; SetLang itself calls
        // RemoveRedundancies on the notification manager.
        NotificationManager.instance.AddListener(this, "SetLang");

        // The scene must contain an object named Sounds; its AudioSource components become the
        // sounds array.
        sounds = GameObject.Find("Sounds").GetComponents<AudioSource>();
        backGround = Instantiate(Resources.Load("Prefabs/background", typeof(GameObject))) as GameObject;
        backGround.name = "background";
        FadeBackground(3);

        if (Application.loadedLevel == 0)
        {
            // The reachability check is a blocking web request, so sign-in and billing start only
            // when it succeeds.
            if (InternetReachable()) { ConnectServices(); }

            gameType = -1;
            Instantiate(menu_main);
        }

        else
        {
            // Any scene other than 0 is a game scene; gameType must already be a valid mode here,
            // since it indexes backColours and names the HUD prefab.
            starting = true;

            Dict.instance.CreateLetterOccurrenceDict();

            // Counts game-scene loads; OnApplicationQuit resets it to 0.
            PlayerPrefs.SetInt("DemoLaunchCounter", PlayerPrefs.GetInt("DemoLaunchCounter", 0) + 1);
            Debug.Log("launches: " + PlayerPrefs.GetInt("DemoLaunchCounter", 0));

            //Настройка фонового цвета
            backGround.transform.GetChild(0).renderer.material.color = backColours[gameType].ToColor(); //верх
            backGround.transform.GetChild(2).renderer.material.color = backColours[gameType].ToColor();

            gamePaused = false;
            scoreText = GameObject.Find("score");
            GameObject frames = Instantiate(Resources.Load("Prefabs/background_frames", typeof(GameObject))) as GameObject;
            // Clones carry a (Clone) suffix; removing it keeps the object findable by its prefab
            // name.
            frames.name = frames.name.Replace("(Clone)", string.Empty);
            star = GameObject.Find("star_");
            starTip_1 = GameObject.Find("stars_tip_x");
            starTip_2 = GameObject.Find("stars_tip_num");
            plus = GameObject.Find("plus_");
            plusTip_1 = GameObject.Find("pluses_tip_x");
            plusTip_2 = GameObject.Find("pluses_tip_num");
            gameOver = false;

            // The scene must contain a Board object; the menu, timer and game-over methods all use
            // this reference.
            board = GameObject.Find("Board").GetComponent<Board>();

            // The HUD prefab is picked by mode, so gameType 2 loads Prefabs/hud_2.
            GameObject hud = Instantiate(Resources.Load("Prefabs/hud_" + gameType.ToString(), typeof(GameObject))) as GameObject;

            // Positions are world units measured from the screen edges: the score sits 87 units in
            // from the left, and the star and plus icons 90 units in from the right at fixed
            // heights.
            scoreText.transform.position = new Vector3(-screenDimensionInUnits.x / 2 + 87, 600, -100);
            star.transform.position = new Vector3(screenDimensionInUnits.x / 2 - 90, 590, -100);
            starTip_1.transform.position = new Vector3(screenDimensionInUnits.x / 2 - 40, 570, -100);
            starTip_2.transform.position = new Vector3(screenDimensionInUnits.x / 2 - 38, 570, -100);
            plus.transform.position = new Vector3(screenDimensionInUnits.x / 2 - 90, 520, -100);
            plusTip_1.transform.position = new Vector3(screenDimensionInUnits.x / 2 - 40, 500, -100);
            plusTip_2.transform.position = new Vector3(screenDimensionInUnits.x / 2 - 38, 500, -100);

            hud.transform.position = new Vector3(0, 0, 20);
            // Children 3, 2 and 1 go to the top-left, bottom-left and bottom-right corners, 12.5
            // units in (13.5 on the right), and child 0 to the bottom centre.
            hud.transform.GetChild(3).transform.position = new Vector3(-screenDimensionInUnits.x / 2 + 12.5f, screenDimensionInUnits.y / 2 - 12.5f, 20);
            hud.transform.GetChild(2).transform.position = new Vector3(-screenDimensionInUnits.x / 2 + 12.5f, -screenDimensionInUnits.y / 2 + 12.5f, 20);
            hud.transform.GetChild(1).transform.position = new Vector3(screenDimensionInUnits.x / 2 - 13.5f, -screenDimensionInUnits.y / 2 + 12.5f, 20);
            hud.transform.GetChild(0).transform.position = new Vector3(0, -screenDimensionInUnits.y / 2 + 12.5f, 20);


            maxScore = 0;
            maxScoreWord = string.Empty;
            // Save keys join gameType then gameLanguage, so mode 2 in English reads savedBoard21;
            // the value "_" marks that no board is saved, and only then are used words cleared and
            // the clock reset.
            if (PlayerPrefs.GetString("savedBoard" + gameType + string.Empty + gameLanguage, "_") == "_") //если старой доски нет
            {
                board.wordUsed.Clear();
                levelTimeleft = 302;
            }

            // Only arcade gets an on-screen clock; with 302 set above, StartTimer raises it to 304
            // and the first immediate tick shows 5:03.
            if (gameType == 2) //arcade
            {
                timeOnScreen = Instantiate(Resources.Load("Prefabs/timeOnScreen", typeof(GameObject))) as GameObject;
                StartTimer();
            }

            FlurryAgent.Instance.logEvent("GameLoaded: " + gameType);
        }
    }

    void Update()
    {
        // Escape pauses only in scene 1, while no menu is open and the occluder is off.
        if (Input.GetKeyUp(KeyCode.Escape) && Application.loadedLevel == 1 && !gamePaused && !board.occluder.enabled) //пауза
        {
            ShowIngameMenu(menu_paused);
        }

        if (Application.loadedLevel == 0)
        {
        }
    }

    void Timer()
    {
        // Called once per second through InvokeRepeating from StartTimer.
        levelTimeleft--;
        // Pads the seconds to two digits: 125 leaves 5 (one character) and shows 2:05 through the
        // else branch, while 130 shows 2:10.
        if ((levelTimeleft % 60).ToString().Length == 2)
        {
            timeOnScreen.GetComponent<TextMesh>().text = (Mathf.Floor(levelTimeleft / 60) + ":" + levelTimeleft % 60);
        }
        else
        {
            timeOnScreen.GetComponent<TextMesh>().text = (Mathf.Floor(levelTimeleft / 60) + ":0" + levelTimeleft % 60);
        }

        // At 0 the repeating call is cancelled before the game-over coroutine starts, so Timer
        // cannot fire again.
        if (levelTimeleft == 0)
        {
            StopTimer();
            StartCoroutine(ShowGameOverScreen());
        }
    }


    public void StartTimer()
    {
        // Only arcade uses the clock, so pause and resume can call this in every mode; each start
        // adds 2 seconds before the first tick, which runs at delay 0.
        if (gameType == 2)
        {
            levelTimeleft += 2;
            InvokeRepeating("Timer", 0, 1);
        }
    }

    public void StopTimer()
    {
        // Cancels every pending Timer invocation on this object.
        CancelInvoke("Timer");
    }

    public IEnumerator ShowGameOverScreen()
    {
        // Waits frame by frame until the occluder is off, so the game-over menu never opens while
        // another menu holds it.
        while (board.occluder.enabled)
        {
            yield return null;
        }

        Debug.Log("game over!");

        // Overwriting both saves with "_" makes the next game-scene load start a fresh board.
        PlayerPrefs.SetString("savedBoard" + gameType + string.Empty + gameLanguage, "_"); //чистим доску чтоб не сохранять

        PlayerPrefs.SetString("savedBoardWordsUsed" + gameType + string.Empty + gameLanguage, "_");//чистим доску чтоб не сохранять

        Destroy(board);
        // For menu_gameOver this also finds the best word, fills the score labels and raises the
        // saved record.
        ShowIngameMenu(menu_gameOver);

        board.visuallyKickedTilesCount = board.tiles.Count;
        // ToArray loops over a copy, so the loop still works if KickTile changes board.tiles.
        foreach (Tile tile in board.tiles.ToArray())
        {
            // With the collider off, the tile no longer receives mouse events while it is kicked
            // away.
            tile.GetComponent<SphereCollider>().enabled = false;
            StartCoroutine(tile.KickTile());
        }

        if (gameType == 2) //если аркада, обнуляем таймер
        {
            levelTimeleft = 0;
            timeOnScreen.GetComponent<TextMesh>().text = string.Empty;
        }
        
        if(gameType == 1) //если на цикл, удаляем все красные полоски
        {
            // In mode 1 every object tagged warn is destroyed.
            foreach(GameObject g in GameObject.FindGameObjectsWithTag("warn"))
            {
                Destroy(g);
            }
        }
        board.addingOneRow = false;

        // Builds the share text from maxScore and maxScoreWord, filled by ShowIngameMenu just
        // above.
        switch (gameLanguage)
        {
            case 0: //русский
                twitterMessage = "Я получил " + maxScore + " очков за слово \"" + maxScoreWord.ToUpper() + "\" в игре #spellthrower! - belterix.com/games";
                break;

            case 1: //англицский
                twitterMessage = "I scored " + maxScore + " points with word \"" + maxScoreWord.ToUpper() + "\" in #spellthrower! - belterix.com/games";
                break;

            default:
                twitterMessage = "I scored " + maxScore + " points with word \"" + maxScoreWord.ToUpper() + "\" in #spellthrower! - belterix.com//games";
                break;
        }
    }

    /// <summary>
    /// Runs the same pause steps as ShowIngameMenu for the paused menu, always adds the dimming
    /// background, and ends the analytics session.
    /// </summary>
    public void ShowGamePausedScreen()
    {
        gamePaused = true;
        StopTimer();
        // Menus spawn at x = 1000, away from the board, and lose their (Clone) suffix so
        // ResumeGame can find menu_paused by name.
        GameObject pause = Instantiate(menu_paused, new Vector3(1000.0f, 0.0f, -200.0f), Quaternion.identity) as GameObject;
        pause.name = pause.name.Replace("(Clone)", string.Empty);

        GameObject backIngame = Instantiate(Resources.Load("Prefabs/background_ingame_menus", typeof(GameObject)), new Vector3(0.0f, 0.0f, -120.0f), Quaternion.identity) as GameObject;
        backIngame.name = "background_ingame_menus";
        board.occluder.enabled = true;


        GameObject[] tiles = GameObject.FindGameObjectsWithTag("tile");
        foreach (GameObject tile in tiles)
        {
            tile.GetComponent<Tile>().HiddenLetter(true);
        }

        FlurryAgent.Instance.onEndSession();
    }

    /// <summary>
    /// Shared entry for every in-game menu: it pauses, shows the menu, hides the letters and, for
    /// the game-over menu, scores the game.
    /// </summary>
    public void ShowIngameMenu(GameObject menu)
    {
        gamePaused = true;
        board.occluder.enabled = true;
        StopTimer();
        GameObject menu_inGame = Instantiate(menu, new Vector3(1000.0f, 0.0f, -200.0f), Quaternion.identity) as GameObject;
        menu_inGame.name = menu_inGame.name.Replace("(Clone)", string.Empty);

        // The dimming background is added only while the game is not over.
        if (!gameOver)
        {
            GameObject backIngame = Instantiate(Resources.Load("Prefabs/background_ingame_menus", typeof(GameObject)), new Vector3(0.0f, 0.0f, -120.0f), Quaternion.identity) as GameObject;
            backIngame.name = "background_ingame_menus";
        }

        GameObject[] tiles = GameObject.FindGameObjectsWithTag("tile");
        foreach (GameObject tile in tiles)
        {
            tile.GetComponent<Tile>().HiddenLetter(true);
        }

        // The match is by asset name, so the game-over prefab must keep the name menu_gameOver.
        if (menu.name == "menu_gameOver")
        {
            gameOver = true;

            //ищем макс слово
            foreach (string word in board.wordUsed.Keys)
            {
                // Strict greater-than keeps the first enumerated word among equal scores; maxScore
                // starts at the 0 set on load.
                if (board.wordUsed[word] > maxScore)
                {
                    maxScore = board.wordUsed[word];
                    maxScoreWord = word;
                }
            }

            // The menu just created must contain objects named bestWord and tip_score_num.
            TextMesh _maxScoreWord = GameObject.Find("bestWord").GetComponent<TextMesh>();
            TextMesh _displayScore = GameObject.Find("tip_score_num").GetComponent<TextMesh>();

            _displayScore.text = board.score + string.Empty;
            _maxScoreWord.text = maxScoreWord +", " +maxScore;

            // Record keys join language then mode, so English mode 2 reads Record12; the value is
            // only ever raised.
            if (PlayerPrefs.GetInt("Record" + gameLanguage + gameType, 0) < board.score)
            {
                PlayerPrefs.SetInt("Record" + gameLanguage + gameType, board.score);
            }
        }
    }

    /// <summary>
    /// Reverses the pause: it restarts the arcade clock, turns off the occluder, destroys
    /// menu_paused and the dimming background by name, and shows the tile letters again.
    /// </summary>
    public void ResumeGame()
    {
        gamePaused = false;
        StartTimer();
        board.occluder.enabled = false;
        Destroy(GameObject.Find("menu_paused"));
        Destroy(GameObject.Find("background_ingame_menus"));
        foreach (Tile tile in board.tiles)
        {
            tile.HiddenLetter(false);
        }
    }

    public void BackToMenu()
    {
        // Leaves only a game scene, cancelling the countdown first; from the menu scene it just
        // retries the services.
        if (Application.loadedLevel != 0)
        {
            CancelInvoke("Timer");
            Application.LoadLevel(0);
        }

        if (InternetReachable()) { ConnectServices(); }
    }

    public void ShowWordsList()
    {
        // Copies the word-score pairs and sorts them highest score first, because the comparer
        // compares the second value with the first.
        List<KeyValuePair<string, int>> wordsUsedArr = new List<KeyValuePair<string, int>>(board.wordUsed);//отсортированный массив пар word-Score
        wordsUsedArr.Sort
        (
            delegate (KeyValuePair<string, int> firstPair, KeyValuePair<string, int> nextPair)
            {
                return nextPair.Value.CompareTo(firstPair.Value);
            }
        );

        for (int i = 0; i < wordsUsedArr.Count; i++)
        {
            // There are eight slots, btn_bestWord_0 to btn_bestWord_7; with fewer words the
            // remaining slots keep their old text.
            if (i > 7)
            {
                break;
            }
            GameObject wordObj = GameObject.Find("btn_bestWord_" + i).gameObject;
            wordObj.transform.GetChild(0).GetChild(0).GetComponent<TextMesh>().text = wordsUsedArr[i].Key;
            wordObj.transform.GetChild(0).GetChild(1).GetComponent<TextMesh>().text = wordsUsedArr[i].Value.ToString();
        }
    }

    public void LoadLeaderboards()
    {
        // Submits the three saved records of the current language, one leaderboard per mode 0 to
        // 2, then opens the leaderboard screen; other language values submit nothing.
        switch (gameLanguage)
        {
            case 0:
                Social.ReportScore(PlayerPrefs.GetInt("Record00", 0), "YOUR_LEADERBOARD_ID_00", OnSubmitScore);
                Social.ReportScore(PlayerPrefs.GetInt("Record01", 0), "YOUR_LEADERBOARD_ID_01", OnSubmitScore);
                Social.ReportScore(PlayerPrefs.GetInt("Record02", 0), "YOUR_LEADERBOARD_ID_02", OnSubmitScore);
                break;

            case 1:
                Social.ReportScore(PlayerPrefs.GetInt("Record10", 0), "YOUR_LEADERBOARD_ID_10", OnSubmitScore);
                Social.ReportScore(PlayerPrefs.GetInt("Record11", 0), "YOUR_LEADERBOARD_ID_11", OnSubmitScore);
                Social.ReportScore(PlayerPrefs.GetInt("Record12", 0), "YOUR_LEADERBOARD_ID_12", OnSubmitScore);
                break;
        }

        NerdGPG.Instance().showAllLeaderBoards();
    }

    public void Share(string text)
    {
        // Escaping keeps spaces, quotes and the # tag intact inside the query string.
        Application.OpenURL("http://twitter.com/intent/tweet?text=" + WWW.EscapeURL(text));
    }

    public void SetSound(bool soundsEn)
    {
        soundsEnabled = soundsEn;
        // Mutes everything through the global listener volume rather than source by source.
        AudioListener.volume = soundsEnabled ? 1f : 0f;
        PlayerPrefs.SetInt("soundsEnabled", soundsEnabled ? 1 : 0);
    }

    public void SetIntros(bool introsEn)
    {
        introsEnabled = introsEn;
        PlayerPrefs.SetInt("introsEnabled", introsEnabled ? 1 : 0);
    }
    /// <summary>
    /// Parses each label file into key=value pairs: characters build up until a newline, then the
    /// text before the first '=' becomes the key and the next part the value, newline included, so
    /// "title=Play\n" stores "Play\n". A last line without a newline is never added, and a repeated
    /// key throws in Dictionary.Add.
    /// </summary>
    public void PreSetLang()
    {
        string temp = string.Empty;
        TextAsset textRU;
        TextAsset textEN;

        gameGUILabelsRU = new Dictionary<string, string>();
        gameGUILabelsEN = new Dictionary<string, string>();
        gameGUILabels = new Dictionary<string, string>();

        textRU = Resources.Load("GUI/GUItextRU", typeof(TextAsset)) as TextAsset;
        textEN = Resources.Load("GUI/GUItextEN", typeof(TextAsset)) as TextAsset;

        for (int i = 0; i < textRU.text.Length; i++)
        {
            temp = temp + textRU.text[i];

            // temp equals "\n" only for an empty line, which is thrown away.
            if (textRU.text[i] == '\n' && temp != "\n")
            {
                gameGUILabelsRU.Add(temp.Split('=')[0], temp.Split('=')[1]);
                temp = string.Empty;
            }
            else if (temp == "\n")
            {
                temp = string.Empty;
            }
        }

        temp = string.Empty;
        for (int i = 0; i < textEN.text.Length; i++)
        {
            temp = temp + textEN.text[i];

            if (textEN.text[i] == '\n' && temp != "\n")
            {
                gameGUILabelsEN.Add(temp.Split('=')[0], temp.Split('=')[1]);
                temp = string.Empty;
            }
            else if (temp == "\n")
            {
                temp = string.Empty;
            }
        }

        // SetLang decides which of the two dictionaries becomes gameGUILabels.
        SetLang(this);
    }

    public void SetLang(Component Sender)
    {
        // Each language also starts loading its word database as a coroutine; unknown values fall
        // back to English.
        switch (gameLanguage)
        {
            case 0:
                AddressWikt = AddressWiktRU;
                gameGUILabels = gameGUILabelsRU;
                StartCoroutine(Dict.instance.LoadDatabase(0));
                break;

            case 1:
                AddressWikt = AddressWiktEN;
                gameGUILabels = gameGUILabelsEN;
                StartCoroutine(Dict.instance.LoadDatabase(1));
                break;

            default:
                AddressWikt = AddressWiktEN;
                gameGUILabels = gameGUILabelsEN;
                StartCoroutine(Dict.instance.LoadDatabase(1));
                break;
        }
        // Posts LangIsSet so listeners can refresh, then saves the choice so the next Start uses
        // it.
        NotificationManager.instance.RemoveRedundancies();
        NotificationManager.instance.PostNotification(this, "LangIsSet");

        PlayerPrefs.SetInt("gameLanguage", gameLanguage);
    }

    /// <summary>
    /// Ends the analytics session, resets the launch counter and stops billing.
    /// </summary>
    void OnApplicationQuit()
    {
        //подсчет времени
        FlurryAgent.Instance.onEndSession();

        PlayerPrefs.SetInt("DemoLaunchCounter", 0);
        AndroidPurchases.StopInAppBilling();
    }

    #region GPGUICallbacks

    void OnAuthCB(bool result)
    {
        Debug.Log("GPGUI: Got Login Response: " + result);
    }
    void OnSubmitScore(bool result)
    {
        Debug.Log("GPGUI: Got SubmitScore Response: " + result);
    }

    #endregion

    /// <summary>
    /// Treats the machine as online if a fixed web address can be opened; any exception counts as
    /// offline. The call is synchronous, so the frame waits until it connects or fails.
    /// </summary>
    public bool InternetReachable()
    {
        try
		{
			using (var client = new WebClient())
			{
				using (var stream = client.OpenRead("http://www.google.com"))
				{
					return true;
				}
			}
		}
		catch
		{
			return false;
		}
    }

    /// <summary>
    /// The parameter hides the gameType field and only selects the tint, so 3 gives the grey
    /// colour.
    /// </summary>
    public void FadeBackground(int gameType)
    {
        backGround.transform.GetChild(0).renderer.material.color = backColours[gameType].ToColor(); //верх
        backGround.transform.GetChild(2).renderer.material.color = backColours[gameType].ToColor(); //низ
    }

    /// <summary>
    /// Starts billing only when the full version is not owned, opens the analytics session and
    /// signs in to the social platform, then rewrites the saved fullversion flag from the purchase
    /// record and reloads the field from it.
    /// </summary>
    public void ConnectServices()
    {
        if (!fullversion)
            AndroidPurchases.StartInAppBilling();
        
        FlurryAgent.Instance.onStartSession("YOUR_FLURRY_API_KEY");
        FlurryAgent.Instance.onPageView();

        Social.Active = new GPGSocial();
        Social.localUser.Authenticate(OnAuthCB);


        // The purchase check overwrites the saved flag in both branches, so the billing record
        // alone decides the result.
        if (AndroidPurchases.HasPurchased("fullversion"))
        {
            PlayerPrefs.SetInt("fullversion", 1);
        }
        else
        {
            PlayerPrefs.SetInt("fullversion", 0);
        }

        fullversion = PlayerPrefs.GetInt("fullversion") == 1;
    }
}
