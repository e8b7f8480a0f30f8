/*
 * Tests drive the main, group and quiz menus by clicking named buttons, then check three things: a
 * text rendering of the screen, a shared log of sound and phone lines, and saved integer
 * preferences. Stars are seeded through the per-puzzle preference keys before a menu loads, so
 * unlocking and counting are read straight from the saved values.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its state in statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MenuTests
{
    /// <summary>
    /// xUnit builds a new instance per test, so each test starts with empty preferences and log;
    /// clearing before Start keeps the start-up music line for the sound test.
    /// </summary>
    public MenuTests()
    {
        PlayerPrefs.DeleteAll();
        Debug.log.Clear();
        Player.Start();
    }

    /// <summary>
    /// Sets puzzles 0 to 8 of one group, so stars 2 gives that group 18 stars.
    /// </summary>
    private static void SetStars(int group, int stars)
    {
        for (var quiz = 0; quiz < 9; quiz++)
        {
            PlayerPrefs.SetInt("Group" + group + "Quiz" + quiz + "Stars", stars);
        }
    }

    [Fact]
    public void MainMenuTurnsSoundOnFlipsAndSavesItAndSharesText()
    {
        // The -1 default tells a missing key apart from a saved 0.
        Assert.Equal(1, PlayerPrefs.GetInt("SoundsOn", -1));
        Assert.Contains("[sound] MenuMusic", Debug.log);
        Assert.True(Player.Click("Sound"));
        Assert.Contains("[Sound] SoundOff", Player.Screen());
        Assert.Equal(0, PlayerPrefs.GetInt("SoundsOn", -1));
        // Clearing here means the checks after the reload only see what the reload and the clicks
        // log.
        Debug.log.Clear();
        Player.Load("MainMenu");
        Assert.Contains("[Sound] SoundOff", Player.Screen());
        Player.Click("Share");
        Assert.DoesNotContain("[sound] Click", Debug.log);
        // Single also fails if sharing starts more than one activity.
        var intent = Debug.log.Single(l => l.StartsWith("[phone] startActivity"));
        Assert.Contains("createChooser", intent);
        Assert.Contains("setAction=android.content.Intent.ACTION_SEND, setType=text/plain", intent);
        Player.Click("Sound");
        Assert.Contains("[Sound] SoundOn", Player.Screen());
        Assert.Contains("[sound] Click", Debug.log);
        Player.Click("Play");
        Assert.StartsWith("== GroupMenu ==", Player.Screen());
    }

    [Fact]
    public void GroupsUnlockWithTheirPopupsOnceAndShowMedals()
    {
        // Each group gets 9×2 = 18 stars with a star on its last puzzle, enough to unlock the
        // next.
        for (var group = 0; group < 12; group++)
        {
            SetStars(group, 2);
        }
        Player.Load("GroupMenu");
        var screen = Player.Screen();
        Assert.Contains("[Group1] Grupo 1 medals 2", screen);
        Assert.Contains("[Group12] Grupo 12 medals 2", screen);
        Assert.Contains("popup InfoMessage", screen);
        Assert.Contains("popup ReviewMessage", screen);
        Assert.Contains("popup CompleteMessage", screen);
        Assert.Contains("[sound] Info", Debug.log);
        // Accepting the review adds 10 help points, 4 to 14, and opens the store page.
        PlayerPrefs.SetInt("Help Points", 4);
        Player.Click("ReviewYes");
        Assert.Equal(14, PlayerPrefs.GetInt("Help Points", 0));
        Assert.Contains("[phone] opens market://details?id=com.Teltavia.crucigramas", Debug.log);
        // The popups were shown once, so a reload shows none.
        Player.Load("GroupMenu");
        Assert.DoesNotContain("popup", Player.Screen());
        Player.Click("Group12");
        Assert.Contains("Duodécimo Grupo", Player.Screen());
    }

    [Fact]
    public void GroupUnlockNeedsEighteenStarsAndAStarOnTheLastPuzzle()
    {
        // Group 0 has 24 stars but none on puzzle 8; group 1 has 8×2+1 = 17, so the buttons after
        // each stay locked.
        SetStars(0, 3);
        PlayerPrefs.SetInt("Group0Quiz8Stars", 0);
        SetStars(1, 2);
        PlayerPrefs.SetInt("Group1Quiz0Stars", 1);
        Player.Load("GroupMenu");
        var screen = Player.Screen();
        Assert.Contains("[Group2] Grupo 2 (locked)", screen);
        Assert.Contains("[Group3] Grupo 3 (locked)", screen);
        Player.Click("Group2");
        Assert.Contains("popup LockedMessage", Player.Screen());
        Player.Click("LockedOK");
        Player.Back();
        Assert.StartsWith("== MainMenu ==", Player.Screen());
    }

    [Fact]
    public void QuizMenuShowsStarsNumbersAndUnlocksAtTwoStars()
    {
        // Puzzle numbers follow group×9+index+1, so group 1 puzzle 0 shows 10, and the total is
        // 2+1 = 3.
        PlayerPrefs.SetInt("CurrentGroup", 1);
        PlayerPrefs.SetInt("Group1Quiz0Stars", 2);
        PlayerPrefs.SetInt("Group1Quiz1Stars", 1);
        Player.Load("QuizMenu");
        var screen = Player.Screen();
        Assert.Contains("Segundo Grupo", screen);
        Assert.Contains("[Quiz1] 10 stars 2", screen);
        Assert.Contains("[Quiz2] 11 stars 1", screen);
        Assert.Contains("[Quiz3] Locked (locked)", screen);
        Assert.Contains("Estrellas:\n3", screen);
        // Quiz3 stays locked because the puzzle before it has only one star.
        Player.Click("Quiz3");
        Assert.Contains("popup LockedMessage", Player.Screen());
        // CurrentQuiz saves the zero-based index, so Quiz2 stores 1.
        Player.Click("Quiz2");
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentQuiz", 0));
        Assert.Equal("GameScene", PlayerLoop.scene);
        Player.Load("QuizMenu");
        Player.Back();
        Assert.StartsWith("== GroupMenu ==", Player.Screen());
    }
}
