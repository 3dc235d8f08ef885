/*
 * Drives whole games through Session and checks the text that "show" returns. Each test starts a
 * game either from the menus with intros off or with Session.Play on a board from Session.Board,
 * then sends clicks, drags, key presses and waits. Tiles are named tile_<column>_<row>, and the
 * screen gives each tile one "Board/tile_c_r/letter: x" line, which TilesOnScreen counts.
 * Assertions also read GameManager.instance.board and PlayerPrefs directly, so they see the
 * board's state and what was saved. Each Session is disposed at the end of its using block, before
 * the next one is made.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The three modes, building and sending words, settling.
public class BoardJobTests
{
    /// <summary>
    /// Multiline makes ^ and $ match at each line, so every tile line that shows exactly one letter
    /// counts once. A screen with no tiles gives 0.
    /// </summary>
    static int TilesOnScreen(string screen) { return Regex.Matches(screen, @"^Board/tile_\d+_\d+/letter: .$", RegexOptions.Multiline).Count; }

    [Fact]
    public void SimpleModeDropsAFullBoardWithAStarAndABombAndEndsWhenItIsEmpty()
    {
        using (Session session = new Session(Session.Int("introsEnabled", 0)))
        {
            // An Escape sent straight after the mode is chosen must not open the pause menu, while
            // the same key after the two-second wait does, as checked below.
            Assert.DoesNotContain("menu_paused", session.Do("click btn_newGame", "click btn_simple", "key Escape", "show"));
            string screen = session.Do("wait 2", "show");
            // 108 matches the survival test's full board of 9 columns of 12 letters, and tile_8_11
            // is its last column and top row.
            Assert.Equal(108, TilesOnScreen(screen));
            Assert.Contains("Board/tile_8_11/letter:", screen);
            Assert.Contains("stars_tip_num: 1", screen);
            Assert.Contains("pluses_tip_num: 1", screen);
            Assert.Contains("menu_paused/btn_resume", session.Do("key Escape", "show"));
        }
        using (Session session = Session.Play(0, Session.Board("0=0=0=", "cat")))
        {
            string screen = session.Do("drag tile_0_0 tile_0_1 tile_0_2", "wait 2", "show");
            // "cat" scores 14, the same as the +14 shown in the tapping test. Removing the board's
            // only word empties it and ends the game, and the saved board becomes "_".
            Assert.Contains("menu_gameOver/tip_score_num: 14", screen);
            Assert.Equal(0, TilesOnScreen(screen));
            Assert.Equal("_", PlayerPrefs.GetString("savedBoard01"));
        }
    }

    [Fact]
    public void PuzzleModeRaisesARowAfterWordsAndOnRequestUntilAColumnOverflows()
    {
        using (Session session = new Session(Session.Int("introsEnabled", 0)))
            Assert.Equal(45, TilesOnScreen(session.Do("click btn_newGame", "click btn_puzzle", "wait 3", "show")));
        // Columns of 11, 8 and 3 letters hold 22 tiles.
        using (Session session = Session.Play(1, Session.Board("0=0=0=", "abcdefghijk", "abcdefgh", "cat")))
        {
            session.Do("drag tile_2_0 tile_2_1 tile_2_2", "wait 2");
            // 22 less the 3 letters of "cat" leaves 19, and the raised row adds one tile to each
            // of the 9 columns: 19 + 9 = 28. That row pushes column 0's "k" from row 10 to row 11,
            // which fills the column and shows its warning, while column 1 has only 9 tiles.
            Assert.Equal(28, TilesOnScreen(session.Show()));
            Assert.Equal("k", Session.Tile(0, 11).letter);
            Assert.NotNull(Session.Find("warning_col_0(Clone)"));
            Assert.Null(Session.Find("warning_col_1(Clone)"));
            // Declining the extra row leaves the count at 28. Accepting it overflows column 0,
            // which ends the game and removes the warning.
            session.Do("click hex_corner_2_add", "click btn_addrow_no_quit", "wait 1");
            Assert.Equal(28, TilesOnScreen(session.Show()));
            string screen = session.Do("click hex_corner_2_add", "click btn_addrow_yes_quit", "wait 3", "show");
            Assert.Contains("menu_gameOver/btn_playAgain", screen);
            Assert.Null(Session.Find("warning_col_0(Clone)"));
        }
    }

    [Fact]
    public void SurvivalModeTopsUpAfterEachWordAndEndsWhenTheTimeIsUp()
    {
        using (Session session = new Session(Session.Int("introsEnabled", 0)))
        {
            string screen = session.Do("click btn_newGame", "click btn_survival", "wait 3", "show");
            Assert.Equal(108, TilesOnScreen(screen));
            // After 3 seconds the clock reads 4:5x.
            Assert.Matches(@"timeOnScreen\(Clone\): 4:5\d", screen);
        }
        string[] columns = Enumerable.Repeat("eeeeeeeeeeee", 9).ToArray();
        columns[0] = "catsunredhen";
        // Column 0 is filled with other letters so the test can see which tiles fall into the gap
        // left by "cat".
        using (Session session = Session.Play(2, Session.Board("0=1=1=70", columns)))
        {
            Assert.Matches(@"timeOnScreen\(Clone\): 1:0\d", session.Show());
            session.Do("drag tile_0_0 tile_0_1 tile_0_2", "wait 3");
            string screen = session.Show();
            Assert.Equal(108, TilesOnScreen(screen));
            // Column 0's tiles fall three places: "s" moves from row 3 to row 0, and the last "n"
            // from row 11 to row 8. The topping-up brings the board back to 108.
            Assert.Contains("Board/tile_0_0/letter: s", screen);
            Assert.Contains("Board/tile_0_8/letter: n", screen);
            Assert.Contains("timeOnScreen(Clone): 1:0", screen);
            // The clock showed 1:0x, so waiting 63 seconds runs it out. The game then ends with
            // the single word's 14 points and clears the saved board.
            screen = session.Do("wait 63", "show");
            Assert.Contains("menu_gameOver/tip_score_num: 14", screen);
            Assert.Equal("_", PlayerPrefs.GetString("savedBoard21"));
        }
    }

    /// <summary>
    /// Gives the point count of each LineRenderer tagged "line", joined with spaces, so "2 2" means
    /// two segments of two points each and "" means no lines.
    /// </summary>
    static string Lines() { return string.Join(" ", GameObject.FindGameObjectsWithTag("line").Select(l => l.GetComponent<LineRenderer>().positions.Length)); }

    [Fact]
    public void WordsAreBuiltByTappingOrDraggingNeighbours()
    {
        using (Session session = Session.Play(0, Session.Board("0=1=1=", "cat", "dog", "zoo", "sun")))
        {
            string screen = session.Do("click tile_0_0", "click tile_0_1", "show");
            Assert.Contains("wordOnScreen: ca", screen);
            // "ca" is not a word, so no points line is shown yet.
            Assert.DoesNotContain("wordOnScreenPoints", screen);
            Assert.Equal("2", Lines());
            screen = session.Do("click tile_0_2", "show");
            Assert.Contains("wordOnScreen: cat", screen);
            Assert.Contains("wordOnScreenPoints: +14", screen);
            Assert.Contains("tip_hint_tapmode: Tap the last letter again to send the word", screen);
            Assert.Equal("2 2", Lines());
            Color blink = Session.Tile(0, 2).renderer.material.color;
            session.Do("wait 0.3");
            // The last tile's colour changes within 0.3 seconds, so its green value at two moments
            // must differ.
            Assert.NotEqual(blink.g, Session.Tile(0, 2).renderer.material.color.g);
            // Tapping an earlier tile of the word cuts the word back to that tile.
            Assert.Contains("wordOnScreen: ca", session.Do("click tile_0_1", "show"));
            Assert.Equal(2, GameManager.instance.board.word.Count);
            // A tap on a tile that is not a neighbour of the last one throws the whole word away,
            // along with its lines.
            Assert.DoesNotContain("wordOnScreen", session.Do("click tile_0_2", "click tile_3_2", "show"));
            Assert.Empty(GameManager.instance.board.word);
            Assert.Equal("", Lines());
            screen = session.Do("click tile_2_0", "click tile_2_1", "click tile_2_2", "show");
            Assert.Contains("wordOnScreenPoints: +39", screen);
            // Along with "zoo", the letters of the neighbouring columns "dog" and "sun" are marked
            // for extra removal.
            Assert.Equal(new[] { "d", "g", "n", "o", "s", "u" }, GameManager.instance.board.neighbTilesExtraRemove.Select(t => t.letter).OrderBy(l => l));
            screen = session.Do("click tile_2_2", "wait 2", "show");
            Assert.Contains("score: 39", screen);
            // 12 tiles less "zoo" and the six marked neighbours leave the 3 of "cat". Its 14
            // points then take the score from 39 to 53, emptying the board and ending the game.
            Assert.Equal(3, TilesOnScreen(screen));
            Assert.Contains("menu_gameOver/tip_score_num: 53", session.Do("drag tile_0_0 tile_0_1 tile_0_2", "wait 1", "show"));
        }
    }

    [Fact]
    public void ANewWordScoresAndFliesOffAUsedWordOrNonWordStays()
    {
        // The list given after the board already holds "dog", so dragging it later is refused as
        // already used.
        using (Session session = Session.Play(0, Session.Board("490=1=1=", "garden", "cat", "dog"), "dog-19;"))
        {
            string screen = session.Do("drag tile_0_0 tile_0_1 tile_0_2 tile_0_3 tile_0_4 tile_0_5", "show");
            Assert.Contains("tip_positive(Clone): garden +92", screen);
            Assert.Contains("stars_tip_num: 2", screen);
            // garden's 92 points are added at once and take the score to 582.
            Assert.Equal(582, GameManager.instance.board.score);
            screen = session.Do("wait 4", "show");
            Assert.Contains("garden-92", PlayerPrefs.GetString("savedBoardWordsUsed01"));
            Assert.Contains("score: 582", screen);
            Assert.Contains("pluses_tip_num: 2", screen);
            screen = session.Do("drag tile_2_0 tile_2_1 tile_2_2", "show");
            Assert.Contains("tip_alreadyused: already used", screen);
            Assert.DoesNotContain("wordOnScreenPoints", screen);
            // Refused words stay on the board: "cat" and "dog" still make 6 tiles.
            Assert.Equal(6, TilesOnScreen(screen));
            // "og" is not a word, so releasing the drag clears it without removing tiles or
            // changing the score.
            screen = session.Do("drag tile_2_1 tile_2_2", "show");
            Assert.Equal(6, TilesOnScreen(screen));
            Assert.DoesNotContain("wordOnScreen", screen);
            Assert.Contains("score: 582", screen);
        }
    }

    [Fact]
    public void TilesFallIntoGapsAndAnEmptiedColumnClosesSideways()
    {
        using (Session session = Session.Play(0, Session.Board("0=1=1=", "catx", "go", "sun")))
        {
            // "x" falls from row 3 to row 0, and row 1 of column 0 is left empty.
            Assert.Contains("Board/tile_0_0/letter: x", session.Do("drag tile_0_0 tile_0_1 tile_0_2", "wait 2", "show"));
            Assert.Null(Session.Find("tile_0_1"));
            // "go" empties column 1, so the "sun" column moves left into column 1, and only its 3
            // tiles and "x" remain.
            string screen = session.Do("drag tile_1_0 tile_1_1", "wait 2", "show");
            Assert.Contains("Board/tile_1_0/letter: s", screen);
            Assert.Contains("Board/tile_1_2/letter: n", screen);
            Assert.Equal(4, TilesOnScreen(screen));
            // The moved tile sits where ShiftCoordinates puts column 1, row 0, compared as Vector2
            // within Vector2's tolerance. It has also gained the tile of column 0 as a neighbour.
            Assert.True(GameManager.instance.board.ShiftCoordinates(1, 0) == (Vector2)Session.Tile(1, 0).transform.position);
            Assert.Contains(Session.Tile(0, 0), Session.Tile(1, 0).neighbors);
            Assert.Contains("go-", PlayerPrefs.GetString("savedBoardWordsUsed01"));
        }
    }
}
