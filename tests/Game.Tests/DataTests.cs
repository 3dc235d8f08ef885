/*
 * Checks the data a game loads: for each language, that the letter tables come out right when the
 * culture writes decimals with a comma, and that every tile drawn uses a letter of that language.
 * A second test puts a blank line at the top of the English label file and checks that both label
 * tables still hold the same keys. Both tests restore what they change, the culture or the file,
 * in a finally block.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests
{
    [Theory]
    [InlineData(0, 'ъ', 'к', 'о', 33)]
    [InlineData(1, 'q', 'c', 'e', 26)]
    public void EachLanguageLoadsItsLettersAndAlwaysDrawsOne(int language, char rare, char semirare, char common, int letters)
    {
        // A phone whose numbers take a decimal comma.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
        try
        {
            using (Session session = new Session(Session.Int("gameLanguage", language), Session.Int("introsEnabled", 0)))
            {
                session.Do("click btn_newGame", "click btn_simple", "wait 3");
                Dict dict = Dict.instance;
                Assert.Contains(rare, dict.rareLetters);
                Assert.Contains(semirare, dict.semirareLetters);
                Assert.DoesNotContain(common, dict.rareLetters.Concat(dict.semirareLetters));
                Assert.Equal(letters, dict.letterOccur.Count);
                // At least one letter has an occurrence value of 1 or more, so the values were not
                // misread under the comma culture.
                Assert.True(dict.letterOccur.Values.Max() >= 1f);
                // All 108 tiles of a fresh simple board carry letters of the loaded language.
                Assert.Equal(108, GameManager.instance.board.tiles.Count(t => dict.letterOccur.ContainsKey(t.letter)));
            }
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void BothLabelTablesHoldTheSameKeys()
    {
        // A blank line in a label file is skipped.
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", "GUI", "GUItextEN.txt"), text = File.ReadAllText(file);
        // The finally block below writes the original text back, so later tests read the unchanged
        // file.
        File.WriteAllText(file, "\n" + text);
        try
        {
            using (Session session = new Session())
            {
                GameManager game = GameManager.instance;
                // The keys are sorted before comparing, so only the sets of keys must match, not
                // their order.
                Assert.Equal(game.gameGUILabelsEN.Keys.OrderBy(k => k), game.gameGUILabelsRU.Keys.OrderBy(k => k));
                // The Russian label keeps its trailing newline.
                Assert.Equal("вместо\n", game.gameGUILabelsRU["tip_istead"]);
            }
        }
        finally { File.WriteAllText(file, text); }
    }
}
