/*
 * Walks the menus through Session clicks and checks the screen text, the saved PlayerPrefs values
 * and the session log. It covers the start language, the five-game demo limit and the one-time
 * thanks of the full version, moving between menus, options that persist over a restart,
 * leaderboards, the purchase flow and the connection of services. Sessions made with true run
 * online, and the others offline, which leads to the no-connection menu where the network is
 * needed.
 */
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

// Start, new game, navigation, options, leaderboards, full version, services.
public class MenuJobTests
{
    [Fact]
    public void StartShowsTheMainMenuInTheSavedOrElseTheSystemLanguage()
    {
        CultureInfo ui = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo("ru-RU");
        try
        {
            // With no saved language the menu follows the system UI culture, here Russian. A saved
            // gameLanguage of 1 overrides it and gives English.
            using (Session session = new Session())
                Assert.Contains("menu_main(Clone)/btn_newGame: Новая игра", session.Show());
            using (Session session = new Session(Session.Int("gameLanguage", 1)))
            {
                string screen = session.Show();
                Assert.Contains("menu_main(Clone)/btn_newGame: New game", screen);
                Assert.Contains("menu_main(Clone)/btn_store: Store", screen);
                Assert.Contains("menu_main(Clone)/logo/tip_version_02: Demo version", screen);
            }
        }
        finally { CultureInfo.CurrentUICulture = ui; }
    }

    [Fact]
    public void NewGameLeadsToSinglePlayerUntilFiveGamesSinceTheLastQuit()
    {
        using (Session session = new Session(Session.Int("introsEnabled", 0)))
        {
            // Each of the five games is quit from the pause menu, and every quit raises
            // DemoLaunchCounter by one, from 1 to 5.
            for (int game = 1; game <= 5; game++)
            {
                Assert.Contains("menu_single/btn_simple", session.Do("click btn_newGame", "show"));
                session.Do("click btn_simple", "wait 3", "key Escape", "click btn_quit");
                Assert.Equal(game, PlayerPrefs.GetInt("DemoLaunchCounter"));
            }
            // A sixth new game leads to the full-version menu instead. After a restart, New game
            // leads to the single-player menu again.
            Assert.Contains("menu_getFull/btn_fullVersion", session.Do("click btn_newGame", "show"));
            session.Restart();
            Assert.Contains("menu_single/btn_simple", session.Do("click btn_newGame", "show"));
        }
    }

    [Fact]
    public void TheFullVersionIsThankedOnceThenPlays()
    {
        // With the full version, a counter of 9 does not matter: the demo label is gone, and the
        // thanks menu appears once before the single-player menu.
        using (Session session = new Session(Session.Int("fullversion", 1), Session.Int("DemoLaunchCounter", 9)))
        {
            Assert.DoesNotContain("tip_version_02", session.Show());
            Assert.Contains("menu_thanks/btn_singleplayer", session.Do("click btn_newGame", "show"));
            session.Do("click btn_menuBack", "wait 1");
            Assert.Contains("menu_single/btn_simple", session.Do("click btn_newGame", "show"));
            Assert.Equal(1, PlayerPrefs.GetInt("playerWasThanked"));
        }
    }

    [Fact]
    public void MenusLeadToEachOtherAndBack()
    {
        using (Session session = new Session(Session.Int("gameLanguage", 1)))
        {
            Assert.Contains("menu_options/btn_sounds", session.Do("click btn_options", "show"));
            Assert.Contains("menu_main/btn_about", session.Do("click btn_menuBack", "wait 1", "show"));
            Assert.Contains("menu_about/text_03: Join neighbouring letters into words", session.Do("click btn_about", "show"));
            Assert.Contains("menu_store/btn_fullVersion: Get the full version", session.Do("click btn_menuBack", "wait 1", "click btn_store", "show"));
            session.Do("click btn_menuBack", "wait 1", "click btn_newGame", "click btn_simple");
            Assert.Contains("menu_arcade/btn_playArcade: Play", session.Show());
            Assert.Contains("menu_single/btn_puzzle", session.Do("click btn_menuBackSingle", "show"));
            // More games opens a URL, which shows in the returned text, and stays on the main
            // menu.
            Assert.Contains("open URL http://games-studio.example/games/", session.Do("click btn_menuBack", "wait 1", "click btn_moreGames"));
            Assert.Contains("menu_main/btn_moreGames", session.Show());
        }
    }

    [Fact]
    public void OptionsSwitchAndStaySwitched()
    {
        using (Session session = new Session(Session.Int("gameLanguage", 1)))
        {
            // Sound and intros are switched off, and the volume drops to 0 at once. The restart
            // below shows that both settings were saved.
            session.Do("click btn_options", "click btn_sounds", "click btn_intros");
            Assert.Equal(0f, AudioListener.volume);
            session.Restart();
            string options = session.Do("click btn_options", "wait 1", "show");
            Assert.Contains("menu_options/btn_sounds: Sounds [btn_simple_off]", options);
            Assert.Contains("menu_options/btn_intros: Intros [btn_simple_off]", options);
            Assert.Contains("menu_options/btn_lang1: English [btn_simple_on]", options);
            Assert.Contains("menu_options/btn_sounds: Sounds [btn_simple_on]", session.Do("click btn_sounds", "show"));
            Assert.Equal(1f, AudioListener.volume);
            options = session.Do("click btn_lang0", "wait 1", "show");
            Assert.Contains("menu_options/btn_sounds: Звуки [btn_simple_on]", options);
            Assert.Contains("menu_options/btn_lang0: Русский [btn_simple_on]", options);
            Assert.Contains("menu_options/btn_lang1: English [btn_simple_off]", options);
            Assert.Same(Dict.instance.gameDictRU, Dict.instance.gameDict);
            // Choosing the language that is already selected keeps the Russian dictionary and the
            // saved language 0.
            session.Do("click btn_lang0", "wait 1");
            Assert.Same(Dict.instance.gameDictRU, Dict.instance.gameDict);
            Assert.Equal(0, PlayerPrefs.GetInt("gameLanguage"));
            Assert.Contains("menu_single/btn_simple: Простой", session.Do("click btn_menuBack", "wait 1", "click btn_newGame", "show"));
        }
    }

    [Fact]
    public void LeaderboardsNeedTheNetworkAndShowTheRecordsOfTheLanguage()
    {
        // Offline, the scores button leads only to the no-connection menu.
        using (Session session = new Session(Session.Int("gameLanguage", 1), Session.Int("Record10", 120)))
            Assert.Contains("menu_noConnection/btn_menuBack", session.Do("click btn_scores", "show"));
        using (Session session = new Session(true, Session.Int("gameLanguage", 1), Session.Int("Record10", 120), Session.Int("Record02", 77), Session.Int("Record12", 40)))
        {
            string screen = session.Do("click btn_scores");
            // Online, the three boards of the current language are sent: a missing Record11 as 0,
            // and Record02 of the other language not at all.
            Assert.Contains("leaderboard YOUR_LEADERBOARD_ID_10: 120", screen);
            Assert.Contains("leaderboard YOUR_LEADERBOARD_ID_11: 0", screen);
            Assert.Contains("leaderboard YOUR_LEADERBOARD_ID_12: 40", screen);
            Assert.DoesNotContain("YOUR_LEADERBOARD_ID_02", screen);
            Assert.Contains("menu_main(Clone)/btn_scores", session.Show());
        }
    }

    [Fact]
    public void TheFullVersionIsBoughtOnlineOnlyAndStaysUnpaid()
    {
        using (Session session = new Session())
            Assert.Contains("menu_noConnection/btn_menuBack", session.Do("click btn_store", "click btn_fullVersion", "wait 1", "show"));
        using (Session session = new Session(true))
        {
            // Online, the purchase only starts, and fullversion stays false, so New game still
            // leads to the single-player menu.
            Assert.Contains("menu_main/btn_newGame", session.Do("click btn_store", "click btn_fullVersion", "wait 1", "show"));
            Assert.Contains("AndroidPurchases: purchase of fullversion started", session.Log.ToString());
            Assert.False(GameManager.instance.fullversion);
            Assert.Contains("menu_single/btn_simple", session.Do("click btn_newGame", "show"));
        }
    }

    [Fact]
    public void OnlineTheServicesConnectAtStartAndOnBackAndEndAtQuit()
    {
        using (Session session = new Session(true))
        {
            string log = session.Log.ToString();
            Assert.Contains("AndroidPurchases: billing started", log);
            Assert.Contains("FlurryAgent: session started", log);
            Assert.Contains("GPGUI: Got Login Response: True", log);
            session.Do("click btn_about", "click btn_menuBack");
            // Coming back from a menu logs in again, so the login line appears twice.
            Assert.Equal(2, session.Log.ToString().Split("GPGUI: Got Login Response: True").Length - 1);
            session.Do("quit");
            log = session.Log.ToString();
            // At quit, the session end is logged before billing stops, and nothing is logged after
            // them.
            Assert.EndsWith("FlurryAgent: session ended\nAndroidPurchases: billing stopped\n", log);
        }
        // An offline session never starts billing.
        using (Session session = new Session())
            Assert.DoesNotContain("billing started", session.Log.ToString());
    }
}
