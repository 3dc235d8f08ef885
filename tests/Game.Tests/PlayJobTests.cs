/*
 * Drives whole games through Session, whose Do takes text commands (drag, click, key, wait, show)
 * and returns their printed output, mainly a path-per-line dump of the scene. The tests then check
 * that dump, PlayerPrefs and GameManager state. Each board is built from a header string plus one
 * word per row, and the asserts show row 0 spelling the first word. Each using block owns one
 * Session. The last test skips Session and drives Engine directly, placing colliders and feeding
 * raw touches one frame at a time.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Star, bomb, save and resume, pause, finish early, game over, touches.
public class PlayJobTests
{
    [Fact]
    public void AStarDroppedOnATileSwapsItsLetterForOnePickedFromTheAlphabet()
    {
        using (Session session = Session.Play(0, Session.Board("0=1=1=", "cat", "dog")))
        {
            // Dropping the star on the score, not on a tile, must not open the alphabet picker.
            session.Do("drag star_ score");
            Assert.Null(Session.Find("alphabetEN(Clone)"));
            // The drag passes over tile_1_0 but ends on plus_, so nothing opens and the tile keeps
            // its d.
            Assert.Contains("Board/tile_1_0/letter: d", session.Do("drag star_ tile_1_0 plus_", "show"));
            Assert.Null(Session.Find("alphabetEN(Clone)"));
            // A drop on a tile opens the picker with that tile's letter as tile_from and hides
            // every board tile while it is open.
            string screen = session.Do("drag star_ tile_0_0", "show");
            Assert.Contains("alphabetEN(Clone)/tile_from/letter: c", screen);
            Assert.DoesNotContain("Board/tile_", screen);
            // Cancelling restores the old letter and keeps the star, so the counter still reads 1.
            screen = session.Do("click btn_cancelAlphabet", "show");
            Assert.Contains("Board/tile_0_0/letter: c", screen);
            Assert.Contains("stars_tip_num: 1", screen);
            Assert.Null(Session.Find("alphabetEN(Clone)"));
            // Tiles 0_1 and 0_2 (a and t) are selected before the star swaps the a.
            session.Do("click tile_0_1", "click tile_0_2", "drag star_ tile_0_1");
            // Choosing i shows it as tile_to before confirming.
            Assert.Contains("alphabetEN(Clone)/tile_to/letter: i", session.Do("click alphabet_i", "show"));
            // Confirming writes i into the tile and spends the star, so the selection now reads
            // "it" for +4, and the tip names both letters.
            screen = session.Do("click btn_okayAlphabet", "show");
            Assert.Contains("Board/tile_0_1/letter: i", screen);
            Assert.Contains("wordOnScreen: it", screen);
            Assert.Contains("wordOnScreenPoints: +4", screen);
            Assert.Contains("tip_istead: i  instead of  a", screen);
            Assert.Contains("stars_tip_num: 0", screen);
            Assert.Null(Session.Find("alphabetEN(Clone)"));
            // With no stars left, a later drop opens nothing.
            session.Do("click tile_0_2", "wait 2", "drag star_ tile_1_0");
            Assert.Null(Session.Find("alphabetEN(Clone)"));
        }
        // A fresh board with one star checks that a letter picked through the alphabet can turn a
        // tile rare.
        using (Session session = Session.Play(0, Session.Board("0=1=1=", "cat")))
        {
            session.Do("drag star_ tile_0_2", "click alphabet_q", "click btn_okayAlphabet");
            Assert.True(Session.Tile(0, 2).rareLetter);
            // A rare tile's renderer takes colRareLett converted from HSB.
            Assert.Equal(Session.Tile(0, 2).colRareLett.ToColor(), Session.Tile(0, 2).renderer.material.color);
        }
    }

    [Fact]
    public void ABombMakesATileRareAndTheEmptyTokenTurnsRed()
    {
        using (Session session = Session.Play(0, Session.Board("0=1=1=", "cat", "dog")))
        {
            // Dropping the plus token on the o marks that tile rare, shows a tip and spends the
            // only plus.
            string screen = session.Do("drag plus_ tile_1_1", "show");
            Assert.True(Session.Tile(1, 1).rareLetter);
            Assert.Contains("tip_plusUsed: o is rare now", screen);
            Assert.Contains("pluses_tip_num: 0", screen);
            // Once spent, the token is tinted half-transparent red.
            Assert.Equal(new Color(1f, 0f, 0f, 0.5f), Session.Find("plus_").renderer.material.color);
            // A second drop with no pluses left must leave the target tile ordinary.
            session.Do("drag plus_ tile_1_0");
            Assert.False(Session.Tile(1, 0).rareLetter);
        }
    }

    [Fact]
    public void AGameIsSavedPerModeAndLanguageAndResumed()
    {
        // A save entry under a different key, written in Russian, which must survive untouched.
        string russian = Session.Str("savedBoard00", Session.Board("5=0=0=", "кот"));
        // Starts with language 1, intros off and a saved board whose rows are "catx" and "dgo", so
        // New Game resumes it.
        using (Session session = new Session(Session.Int("gameLanguage", 1), Session.Int("introsEnabled", 0), Session.Str("savedBoard01", Session.Board("0=1=1=", "catx", "dgo")),
                                              Session.Str("savedBoardWordsUsed01", ""), russian))
        {
            // Plays cat, then the g and o tiles, then a plus, and waits so the game state is
            // stored before Restart.
            session.Do("click btn_newGame", "click btn_simple", "wait 3", "drag tile_0_0 tile_0_1 tile_0_2", "wait 3", "drag tile_1_1 tile_1_2", "wait 3", "drag plus_ tile_1_0", "wait 1");
            session.Restart();
            // After the restart, the same mode resumes where play stopped: cat is gone, x now sits
            // at tile_0_0, and score, counters and the cat entry in wordUsed are restored.
            string screen = session.Do("click btn_newGame", "click btn_simple", "wait 3", "show");
            Assert.Contains("Board/tile_0_0/letter: x", screen);
            Assert.Contains("Board/tile_1_0/letter: d", screen);
            Assert.Contains("score: 23", screen);
            Assert.Contains("stars_tip_num: 1", screen);
            Assert.Contains("pluses_tip_num: 1", screen);
            Assert.Equal(14, GameManager.instance.board.wordUsed["cat"]);
            // The prefs file must still hold the other save entry, so saving one game leaves other
            // keys alone.
            Assert.Contains(russian, File.ReadAllText(session.Prefs));
            // Puzzle mode has no save here, so it opens a fresh 45-tile board.
            session.Do("key Escape", "click btn_quit", "wait 1", "click btn_newGame", "click btn_puzzle", "wait 3");
            Assert.Equal(45, GameManager.instance.board.tiles.Count);
        }
    }

    [Fact]
    public void PauseHidesTheLettersAndStopsTheClockUntilResumed()
    {
        // Mode 2 with an extra header field is used because this test needs the on-screen clock.
        using (Session session = Session.Play(2, Session.Board("0=1=1=100", "cat", "dog")))
        {
            // Escape opens the pause menu and hides the board.
            string screen = session.Do("key Escape", "show");
            Assert.Contains("menu_paused/btn_resume", screen);
            Assert.DoesNotContain("Board/tile_", screen);
            // Reads the clock text before waiting.
            string clock = GameObject.Find("timeOnScreen(Clone)").GetComponent<TextMesh>().text;
            // Unchanged text after three seconds shows the clock is stopped.
            Assert.Contains("timeOnScreen(Clone): " + clock, session.Do("wait 3", "show"));
            screen = session.Do("click btn_resume", "wait 1", "show");
            Assert.Contains("Board/tile_0_0/letter: c", screen);
            Assert.DoesNotContain("menu_paused", screen);
            // After resuming and one second, the clock text must differ.
            Assert.DoesNotContain("timeOnScreen(Clone): " + clock, screen);
            // The pause corner reopens the same menu, and quit returns to the main menu.
            Assert.Contains("menu_paused/btn_quit", session.Do("click hex_corner_2_pause", "show"));
            Assert.Contains("menu_main(Clone)/btn_newGame", session.Do("click btn_quit", "wait 1", "show"));
        }
    }

    [Fact]
    public void TheDoneCornerAsksBeforeFinishing()
    {
        using (Session session = Session.Play(0, Session.Board("0=1=1=", "cat", "dog")))
        {
            // The done corner opens a yes/no menu instead of ending the game at once.
            Assert.Contains("menu_yesno_finish/btn_finish_no_quit", session.Do("click hex_corner_1_done", "show"));
            // Answering no closes it and leaves the board as it was.
            string screen = session.Do("click btn_finish_no_quit", "show");
            Assert.DoesNotContain("menu_yesno_finish", screen);
            Assert.Contains("Board/tile_0_0/letter: c", screen);
            Assert.Contains("menu_gameOver/btn_playAgain", session.Do("click hex_corner_1_done", "click btn_finish_yes_quit", "wait 1", "show"));
        }
    }

    [Fact]
    public void GameOverShowsTheScoreBestWordsTweetAndPlaysAgain()
    {
        // Besides the live board, the prefs hold a saved game under another mode with its own
        // best-word record "sea-9;".
        using (Session session = Session.Play(0, Session.Board("10=1=1=", "cat", "dog", "sun"), "sea-9;", Session.Saved(1, Session.Board("9=1=1=", "ton"), "sea-9;")))
        {
            // Playing dog from row 1 and then finishing ends the game.
            string screen = session.Do("drag tile_1_0 tile_1_1 tile_1_2", "wait 2", "click hex_corner_1_done", "click btn_finish_yes_quit", "wait 1", "show");
            Assert.Contains("menu_gameOver/bestWord: dog, 19", screen);
            Assert.Contains("menu_gameOver/tip_score_num: 29", screen);
            // Finishing stores the final score as the record and replaces the live game's save
            // with "_".
            Assert.Equal(29, PlayerPrefs.GetInt("Record10"));
            Assert.Equal("_", PlayerPrefs.GetString("savedBoard01"));
            // The word list shows dog first, sea second, and "-" in the empty third slot.
            screen = session.Do("click btn_wordList", "wait 1", "show");
            Assert.Contains("menu_bestWords/btn_bestWord_0/button/face: dog", screen);
            Assert.Contains("menu_bestWords/btn_bestWord_0/button/points: 19", screen);
            Assert.Contains("menu_bestWords/btn_bestWord_1/button/face: sea", screen);
            Assert.Contains("menu_bestWords/btn_bestWord_2/button/face: -", screen);
            // Only the first button prints an opened link; clicking the "-" slot prints nothing.
            Assert.Equal("open URL http://en.wiktionary.org/wiki/dog\n", session.Do("click btn_bestWord_0", "click btn_bestWord_2"));
            Assert.Contains("menu_gameOver/btn_tweetBest", session.Do("click btn_backWords_quit", "show"));
            Assert.StartsWith("open URL http://twitter.com/intent/tweet?text=I+scored+19+points+with+word+%22DOG%22+in+", session.Do("click btn_tweetBest"));
            // The other mode resumes its saved game, and its game-over screen shows that game's
            // best word, sea with 9.
            screen = session.Do("click btn_quit", "wait 1", "click btn_newGame", "click btn_puzzle", "wait 3", "click hex_corner_1_done", "click btn_finish_yes_quit", "wait 1", "show");
            Assert.Contains("menu_gameOver/bestWord: sea, 9", screen);
            // Play again starts a fresh 45-tile board at score 0.
            session.Do("click btn_playAgain", "wait 3");
            Assert.Equal(45, GameManager.instance.board.tiles.Count);
            Assert.Contains("score: 0", session.Show());
            screen = session.Do("click hex_corner_1_done", "click btn_finish_yes_quit", "wait 1", "click btn_quit", "wait 1", "show");
            Assert.Contains("menu_main(Clone)/btn_newGame", screen);
            // The other mode's record is stored under its own key.
            Assert.Equal(9, PlayerPrefs.GetInt("Record11"));
        }
    }

    /// <summary>
    /// Each touch message it receives is recorded as a short string, in order, so a test can
    /// compare sequences.
    /// </summary>
    class Heard : MonoBehaviour
    {
        public List<string> messages = new List<string>();
        void TouchColisionBegan() { messages.Add("hit began"); }
        void TouchColisionMoved() { messages.Add("hit moved"); }
        void TouchCollisionEnded() { messages.Add("hit ended"); }
        void TouchBegan() { messages.Add("began"); }
        void TouchMoved() { messages.Add("moved"); }
        void TouchStayed() { messages.Add("stayed"); }
        void TouchEnded() { messages.Add("ended"); }
    }

    [Fact]
    public void TouchesOnLayerEightCollidersGoToThemAndOthersToTouchLogic()
    {
        // Starts a clean engine with a temp prefs file, then builds the scene by hand.
        Engine.Reset(Path.GetTempFileName());
        GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        // The camera sits far back on z so both boxes at z 0 are in view.
        camera.transform.position = new Vector3(0f, 0f, -1000f);
        GameObject logic = new GameObject("TouchLogic");
        logic.AddComponent<TouchLogic>();
        Heard missed = logic.AddComponent<Heard>();
        // Only gui is on layer 8; plain has a collider too, so the test tells layer routing apart
        // from plain collider hits.
        GameObject gui = new GameObject("gui") { layer = 8 }, plain = new GameObject("plain");
        foreach (GameObject target in new[] { gui, plain })
        {
            target.transform.localScale = new Vector3(100f, 100f, 1f);
            target.AddComponent<BoxCollider>();
        }
        plain.transform.position = new Vector3(300f, 0f, 0f);
        Heard hit = gui.AddComponent<Heard>();
        // One frame runs before any touch so the new components are set up.
        Engine.Frame();
        // The asserts rely on (360, 640) landing on gui and (660, 640) on plain.
        Vector2 onGui = new Vector2(360f, 640f), onPlain = new Vector2(660f, 640f);
        // Both fingers go through the same phase together, one frame per phase.
        foreach (TouchPhase phase in new[] { TouchPhase.Began, TouchPhase.Moved, TouchPhase.Stationary, TouchPhase.Ended })
        {
            Engine.Touches = new[] { new Touch { position = onGui, phase = phase }, new Touch { position = onPlain, phase = phase } };
            Engine.Frame();
        }
        // The layer-8 collider hears began, moved and ended but no stationary message.
        Assert.Equal(new[] { "hit began", "hit moved", "hit ended" }, hit.messages);
        // TouchLogic's own object gets the plain touch's four phases plus one extra stayed, five
        // messages in all.
        Assert.Equal(new[] { "began", "moved", "stayed", "stayed", "ended" }, missed.messages);
    }
}
