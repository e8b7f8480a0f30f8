/*
 * Plays the crossword game inside this process through Player and the UnityEngine loop, checking
 * what a user would see. The constructor empties PlayerPrefs and Debug.log before Player.Start, so
 * each test begins from a fresh save and sees only its own log lines. Tests choose a puzzle
 * through preference keys and load GameScene. They then swipe between board cells, click named
 * buttons and type on the answer screen's letter buttons. Results are read from Player.Screen's
 * text, from Debug.log lines for sounds, ads and phone calls, from PlayerPrefs and from component
 * fields. One test also runs Player.dll as a separate process to check that saved progress
 * survives a restart.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

// Puzzle 1 (QuizG1Q1): CASA across row 3 from column 0, SOL down column 2 from row 3, MESA down
// column 1 from row 0; CASA's S and A are shared with SOL and MESA.
public class GameTests
{
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        Debug.log.Clear();
        Player.Start();
        // The tutorial test ends with TutorialState at 2 after both of its steps, so setting 2
        // here starts every other test past the tutorial.
        PlayerPrefs.SetInt("TutorialState", 2);
    }

    /// <summary>
    /// Looked up on each use, so after Player.Load it refers to the controller of the newly loaded
    /// scene, not a stale one.
    /// </summary>
    private static GameController Game { get { return Object.FindObjectOfType<GameController>(); } }

    private static AnswerScreenController Answer { get { return Game.answerCanvas.GetComponent<AnswerScreenController>(); } }

    /// <summary>
    /// GameScene picks its puzzle from these two zero-based keys. Open(0, 0) is QuizG1Q1 and
    /// Open(0, 8) is QuizG1Q9, whose progress is saved under Group0Quiz0Words and Group0Quiz8Words.
    /// </summary>
    private static void Open(int group, int quiz)
    {
        PlayerPrefs.SetInt("CurrentGroup", group);
        PlayerPrefs.SetInt("CurrentQuiz", quiz);
        Player.Load("GameScene");
    }

    private static void Type(string letters)
    {
        foreach (var letter in letters)
        {
            // A typed letter's button goes inactive (14 visible drop to 10 after four letters). A
            // repeated letter, like CASA's second A, therefore takes the next matching button, and
            // First throws if none is left visible.
            Player.Click(Answer.letterButtons.First(b => b.activeSelf && b.GetComponentInChildren<Text>().text == "" + letter).name);
        }
    }

    /// <summary>
    /// Letters already shown by crossing words are not typed: once CASA is solved, SOL needs only
    /// OL and MESA only MES.
    /// </summary>
    private static void Solve(int column1, int row1, int column2, int row2, string letters)
    {
        Player.Swipe(column1, row1, column2, row2);
        Type(letters);
    }

    private static string Row(int row)
    {
        // Row lines begin with the row number right-aligned in two characters and then a space, so
        // row 3 matches " 3 " and row 12 would match "12 ".
        return Player.Screen().Split('\n').First(l => l.StartsWith(row.ToString().PadLeft(2) + " "));
    }

    /// <summary>
    /// Swipe takes the column and then the row of the start and end cells. In row 3, # marks CASA's
    /// hidden tiles. A swipe from the middle tile (1, 3), or one going down from the end tile,
    /// leaves the answer screen shut; only 0,3 to 3,3 opens it.
    /// </summary>
    [Fact]
    public void BoardOpensAWordOnlyFromAnEndTileAlongItsDirection()
    {
        Open(0, 0);
        Assert.Contains("Crucigrama 1", Player.Screen());
        Assert.Equal(" 3 # # # # ", Row(3));
        Player.Swipe(1, 3, 3, 3);
        Player.Swipe(0, 3, 0, 5);
        Assert.False(Game.answerCanvas.activeSelf);
        Player.Swipe(0, 3, 3, 3);
        Assert.Contains("Lugar donde vive una familia", Player.Screen());
        // The first Back closes the answer screen. The second leaves for QuizMenu, which hides and
        // destroys the ad banner.
        Player.Back();
        Assert.False(Game.answerCanvas.activeSelf);
        Player.Back();
        Assert.Equal("QuizMenu", PlayerLoop.scene);
        Assert.Contains("[ads] banner hidden", Debug.log);
        Assert.Contains("[ads] banner destroyed", Debug.log);
    }

    [Fact]
    public void AnswerScreenChecksTheWordAndRevealsItOnTheBoard()
    {
        Open(0, 0);
        Player.Swipe(0, 3, 3, 3);
        // There is one answer slot per letter of CASA and one button per entry of its 14
        // letterOptions.
        Assert.Equal(4, Answer.answerButtons.Count(b => b.activeSelf));
        Assert.Equal(14, Answer.letterButtons.Count(b => b.activeSelf));
        // Four wrong letters fill every slot, so the word is checked: the error sound plays, the
        // last slot plays its wrong animation and the help button flashes.
        Type("AACS");
        Assert.Contains("[sound] Error", Debug.log);
        Assert.Equal("WrongAnswerAnimation", Answer.answerButtons[3].GetComponent<Animation>().playing);
        Assert.Equal("HelpButtonFlash", Answer.helpButton.GetComponent<Animation>().playing);
        // Clicking a filled slot gives its letter back, so 10 visible buttons become 11 and Slot1
        // shows empty.
        Player.Click("Slot1");
        Assert.Equal(11, Answer.letterButtons.Count(b => b.activeSelf));
        Assert.Contains("[Slot1]  (off)", Player.Screen());
        Player.Click("Slot2");
        Player.Click("Slot3");
        Player.Click("Slot4");
        Type("CASA");
        Assert.Contains("[sound] Correct", Debug.log);
        Assert.False(Game.answerCanvas.activeSelf);
        Assert.Equal(" 3 C A S A ", Row(3));
        // Reopening a solved word puts its letters in the slots and keeps their four buttons
        // hidden (14 minus 4 leaves 10).
        Player.Swipe(0, 3, 3, 3);
        Assert.Contains("[Slot1] C (off)", Player.Screen());
        Assert.Equal(10, Answer.letterButtons.Count(b => b.activeSelf));
    }

    [Fact]
    public void HelpRevealsLettersAndAVideoRefillsThePoints()
    {
        Open(0, 0);
        Player.Swipe(0, 3, 3, 3);
        // Help costs one point per letter. After S is typed, Help puts C in Slot1 (10 to 9). Once
        // AS follow, Help supplies the final A, completing CASA and leaving 8 under Help Points.
        Assert.Equal("10", Answer.helpCount.text);
        Type("S");
        Player.Click("Help");
        Assert.Contains("[Slot1] C (off)", Player.Screen());
        Assert.Equal("9", Answer.helpCount.text);
        Type("AS");
        Player.Click("Help");
        Assert.Equal(8, PlayerPrefs.GetInt("Help Points", 0));
        Assert.Equal(" 3 C A S A ", Row(3));
        Player.Swipe(2, 3, 2, 5);
        // Points are read from the Help Points preference, so zeroing it makes the next Help ask
        // for a video. AdNo just closes the popup; AdYes logs a rewarded video and leaves 3
        // points.
        PlayerPrefs.SetInt("Help Points", 0);
        Player.Click("Help");
        Assert.Contains("popup WatchAdMessage", Player.Screen());
        Player.Click("AdNo");
        Assert.DoesNotContain("popup", Player.Screen());
        Player.Click("Help");
        Player.Click("AdYes");
        Assert.Contains("[ads] rewarded video", Debug.log);
        Assert.Equal("3", Answer.helpCount.text);
        Assert.DoesNotContain("popup", Player.Screen());
    }

    [Fact]
    public void StarsFollowTheWordsLeftAndProgressComesBackAfterARestart()
    {
        Open(0, 0);
        // In this three-word puzzle the stars count solved words. InfoMessage appears at two; at
        // three come GoodJobMessage and the Complete sound, and dismissing it shows an
        // interstitial.
        Solve(0, 3, 3, 3, "CASA");
        Assert.Contains("stars 1", Player.Screen());
        Solve(2, 3, 2, 5, "OL");
        Assert.Contains("stars 2", Player.Screen());
        Assert.Contains("popup InfoMessage", Player.Screen());
        Player.Click("InfoOK");
        Solve(1, 0, 1, 3, "MES");
        Assert.Contains("stars 3", Player.Screen());
        Assert.Contains("popup GoodJobMessage", Player.Screen());
        Assert.Contains("[sound] Complete", Debug.log);
        Player.Click("GoodJobOK");
        Assert.Contains("[ads] interstitial", Debug.log);
        // Reloading keeps the solved board, and neither the load nor reopening and closing a
        // solved word brings a popup back.
        Player.Load("GameScene");
        Assert.Equal(" 4 . . O . ", Row(4));
        Assert.DoesNotContain("popup", Player.Screen());
        Player.Swipe(0, 3, 3, 3);
        Player.Back();
        Assert.DoesNotContain("popup", Player.Screen());

        // The second process reads commands from standard input until it is closed. Started from
        // the same folder, it uses the same persistent PlayerPrefs file, so its menus and board
        // show the saved progress. Only the text after the last == GameScene heading is searched
        // for stars 3, so menu lines cannot satisfy that check.
        var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Player.dll")) { RedirectStandardInput = true, RedirectStandardOutput = true };
        using (var player = Process.Start(start))
        {
            player.StandardInput.Write("click Play\nclick Group1\nclick Quiz1\n");
            player.StandardInput.Close();
            var output = player.StandardOutput.ReadToEnd();
            player.WaitForExit();
            Assert.Contains("[Quiz1] 1 stars 3", output);
            Assert.Contains("[Quiz2] 2 stars 0", output);
            Assert.Contains(" 3 C A S A ", output);
            Assert.Contains("stars 3", output.Substring(output.LastIndexOf("== GameScene")));
        }
    }

    [Fact]
    public void CrossingLettersRevealAndCompleteTheOtherWord()
    {
        // Saved progress holds one character per letter in word order, with / for a hidden one:
        // CASA ////, SOL /OL, MESA ////. Solving CASA fills the shared S, which completes SOL but
        // not MESA; MESA then opens with CASA's A in Slot4.
        PlayerPrefs.SetString("Group0Quiz0Words", "/////OL////");
        Open(0, 0);
        Assert.Equal(" 4 . . O . ", Row(4));
        Solve(0, 3, 3, 3, "CASA");
        var words = Game.quiz.GetComponentsInChildren<Word>();
        Assert.True(words[1].completed);
        Assert.False(words[2].completed);
        Assert.Contains("stars 2", Player.Screen());
        Player.Swipe(1, 0, 1, 3);
        Assert.Contains("[Slot4] A (off)", Player.Screen());
    }

    [Fact]
    public void TutorialLetsTheHorizontalThenTheVerticalWordBeOpened()
    {
        // With TutorialState 0 a cursor guides the player: first only the horizontal CASA opens,
        // then, after Back, only the vertical SOL. After that the hints are gone, MESA opens
        // freely and the state is 2.
        PlayerPrefs.SetInt("TutorialState", 0);
        Open(0, 0);
        Assert.Contains("Cursor(Clone)  CursorMoveRight", Player.Screen());
        Assert.Contains("horizontalmente", Player.Screen());
        Player.Swipe(2, 3, 2, 5);
        Assert.False(Game.answerCanvas.activeSelf);
        Player.Swipe(0, 3, 3, 3);
        Player.Back();
        Assert.Contains("Cursor(Clone)  CursorMoveDown", Player.Screen());
        Player.Swipe(0, 3, 3, 3);
        Assert.False(Game.answerCanvas.activeSelf);
        Player.Swipe(2, 3, 2, 5);
        Player.Back();
        Assert.DoesNotContain("Cursor", Player.Screen());
        Assert.DoesNotContain("Deslice", Player.Screen());
        Player.Swipe(1, 0, 1, 3);
        Assert.True(Game.answerCanvas.activeSelf);
        Assert.Equal(2, PlayerPrefs.GetInt("TutorialState", 0));
    }

    [Fact]
    public void BigPuzzleShowsAnInterstitialAtHalfWay()
    {
        // QuizG1Q9 has 10 words; the first four are saved as done, UVA (down column 4) is the fifth.
        PlayerPrefs.SetString("Group0Quiz8Words", "MANZANANARANJAPERALIMON" + new string('/', 31));
        // The 23 letters are MANZANA, NARANJA, PERA and LIMON (7+7+4+5); the 31 slashes hide the
        // other six words.
        Open(0, 8);
        Assert.Contains("[ads] banner shown at the bottom", Debug.log);
        // Typing only UV leaves UVA unfinished, so no interstitial appears. Reopening it and
        // adding A completes the fifth of ten words, and that shows one.
        Solve(4, 0, 4, 2, "UV");
        Assert.DoesNotContain("[ads] interstitial", Debug.log);
        Player.Swipe(4, 0, 4, 2);
        Type("A");
        Assert.Contains("[ads] interstitial", Debug.log);
    }

    [Fact]
    public void ShareSavesAPngAndSendsAnImageIntentOnce()
    {
        Open(0, 0);
        Player.Swipe(0, 3, 3, 3);
        // Old images are removed first so that Single below finds only the one made here.
        foreach (var old in Directory.GetFiles(Application.persistentDataPath, "*.png"))
        {
            File.Delete(old);
        }
        // Two clicks before any frame runs still give one PNG and one startActivity line. That
        // line is AndroidJavaObject's record of set* and putExtra calls; the stream extra is the
        // text CallStatic gives for Uri.parse on the file path.
        Answer.OnShareClick();
        Answer.OnShareClick();
        Player.Run();
        var png = Directory.GetFiles(Application.persistentDataPath, "*.png").Single();
        Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, File.ReadAllBytes(png).Take(8));
        var intent = Debug.log.Single(l => l.StartsWith("[phone] startActivity"));
        Assert.Contains("setAction=android.content.Intent.ACTION_SEND", intent);
        Assert.Contains("setType=image/jpeg", intent);
        Assert.Contains("android.content.Intent.EXTRA_STREAM=android.net.Uri.parse(file://" + png + ")", intent);
    }

    [Fact]
    public void PopUpsReplayTheirOpeningAndStarsAppearAfterAWait()
    {
        Open(0, 0);
        // The star shows only after the second run, so its delay is longer than the first run
        // covers.
        Game.stars.AddStar(1);
        Player.Run(20);
        Assert.False(Game.stars.stars[0].enabled);
        Player.Run(20);
        Assert.True(Game.stars.stars[0].enabled);
        Assert.Equal("StarAnimation", Game.stars.stars[0].GetComponent<Animation>().playing);

        var info = Game.popUpInfo.GetComponent<Animation>();
        var message = Game.watchAdMessage.GetComponent<Animation>();
        // Each popup is activated twice in a row. Afterwards, with both animations stopped,
        // deactivating and reactivating them replays PopUpMessage on the ad message but leaves the
        // info popup's animation stopped.
        foreach (var popUp in new[] { Game.popUpInfo, Game.watchAdMessage, Game.popUpInfo, Game.watchAdMessage })
        {
            popUp.SetActive(true);
        }
        Assert.Equal("PopUpInfo", info.playing);
        info.Stop();
        message.Stop();
        Game.popUpInfo.SetActive(false);
        Game.watchAdMessage.SetActive(false);
        Game.popUpInfo.SetActive(true);
        Game.watchAdMessage.SetActive(true);
        Assert.Null(info.playing);
        Assert.Equal("PopUpMessage", message.playing);
    }

    [Fact]
    public void PuzzleIsBuiltWithItsWordsLettersAndJoinedTiles()
    {
        // Loads the puzzle object itself rather than the scene, so no controller or saved progress
        // takes part.
        var quiz = (GameObject)Resources.Load("Quizzes/QuizG1Q1");
        var words = quiz.GetComponentsInChildren<Word>();
        Assert.Equal(new[] { "CASA", "SOL", "MESA" }, words.Select(w => w.answer));
        Assert.Equal(new[] { false, true, true }, words.Select(w => w.vertical));
        Assert.Equal("Lugar donde vive una familia", words[0].question);
        Assert.Equal(14, words[0].letterOptions.Length);
        // Each letter of CASA must be offered at least as often as it occurs in the word, so A at
        // least twice.
        Assert.All("CASA", c => Assert.True(words[0].letterOptions.Count(o => o == c) >= "CASA".Count(a => a == c)));
        var casa = words[0].GetComponentsInChildren<WordTile>();
        var sol = words[1].GetComponentsInChildren<WordTile>();
        Assert.Equal("CASA", string.Concat(casa.Select(t => t.letter)));
        // End tiles carry the FirstOrLast layer read from ProjectSettings/Layers.txt, middle tiles
        // Default (0). CASA's S (index 2) and SOL's first tile point to each other through
        // sharesInfoWith.
        var firstOrLast = LayerMask.NameToLayer("FirstOrLast");
        Assert.Equal(new[] { firstOrLast, 0, 0, firstOrLast }, casa.Select(t => t.gameObject.layer));
        Assert.Same(sol[0], casa[2].sharesInfoWith);
        Assert.Same(casa[2], sol[0].sharesInfoWith);
    }

    [Fact]
    public void EveryPuzzleTheMenusOfferIsBuiltWithOneLetterOnEachSharedCell()
    {
        // Checks all 108 puzzles, groups 1 to 12 with nine quizzes each. Tiles are grouped by
        // exact x and y position, so every cell shared by crossing words must hold a single
        // letter.
        for (var group = 1; group <= 12; group++)
        {
            for (var quiz = 1; quiz <= 9; quiz++)
            {
                var puzzle = (GameObject)Resources.Load("Quizzes/QuizG" + group + "Q" + quiz);
                Assert.All(puzzle.GetComponentsInChildren<Word>(), w => Assert.InRange(w.answer.Length, 2, 8));
                var cells = puzzle.GetComponentsInChildren<WordTile>().GroupBy(t => (t.transform.position.x, t.transform.position.y));
                Assert.All(cells, cell => Assert.Single(cell.Select(t => t.letter).Distinct()));
            }
        }
    }
}
