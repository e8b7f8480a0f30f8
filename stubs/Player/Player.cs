// Stand-in for the Unity player on a phone: starts at MainMenu, reads commands (click NAME,
// swipe C1 R1 C2 R2, back) one a line from standard input and prints what the phone shows after
// each. The tests drive the game through the same functions.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Player
{
    public static void Start()
    {
        if (PlayerLoop.buildScene == null)
        {
            PlayerLoop.buildScene = Scenes.Build;
            Scenes.RegisterResources();
        }
        Load("MainMenu");
    }

    public static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Run();
    }

    /// <summary>About a second of frames: enough for a star to show after an answer.</summary>
    public static void Run(int frames = 75)
    {
        for (var i = 0; i < frames; i++)
        {
            PlayerLoop.Frame();
        }
    }

    /// <summary>Clicks the first active, interactable button of that name.</summary>
    public static bool Click(string name)
    {
        // Invokes onClick straight away, choosing the button by name; on a phone a tap reaches the
        // button under the finger through Unity's EventSystem, so position and overlapping objects
        // play no part here.
        var button = PlayerLoop.Objects(true).Where(g => g.name == name).Select(g => g.GetComponent<Button>())
            .FirstOrDefault(b => b != null && b.enabled && b.interactable);
        button?.onClick.Invoke();
        Run();
        return button != null;
    }

    /// <summary>
    /// Presses on the board cell at column1, row1, drags to column2, row2, holds and releases.
    /// </summary>
    public static void Swipe(int column1, int row1, int column2, int row2)
    {
        // Unity's Input.mousePosition is read-only and in screen pixels; here it is set to the
        // tile's world position, since QuizBuilder places each tile at (column, -row).
        Input.mousePosition = new Vector3(column1, -row1);
        Input.mouseHeld = true;
        Run(2);
        Input.mousePosition = new Vector3(column2, -row2);
        Run(90);
        Input.mouseHeld = false;
        Run();
    }

    /// <summary>The phone's Back button: Escape.</summary>
    public static void Back()
    {
        Input.pressed.Add(KeyCode.Escape);
        Run();
    }

    /// <summary>What the phone shows: scene, texts, buttons, stars and medals, popups.</summary>
    public static string Screen()
    {
        var lines = new List<string> { "== " + PlayerLoop.scene + " ==" };
        foreach (var root in PlayerLoop.roots.Where(r => r.activeSelf))
        {
            Describe(root, lines, "");
        }
        return string.Join("\n", lines);
    }

    private static void Describe(GameObject gameObject, List<string> lines, string indent)
    {
        var button = gameObject.GetComponent<Button>();
        var text = gameObject.GetComponent<Text>();
        var stars = gameObject.GetComponent<SetStars>();
        if (gameObject.GetComponent<PopUpMessage>() != null || gameObject.GetComponent<PopUpInfo>() != null)
        {
            lines.Add(indent + "popup " + gameObject.name);
            indent += "  ";
        }
        if (gameObject.GetComponent<TouchInput>() != null)
        {
            Board(gameObject, lines);
            return;
        }
        if (button != null)
        {
            var label = gameObject.GetComponentsInChildren<Text>().FirstOrDefault(t => t.enabled);
            var item = gameObject.GetComponent<ListItem>();
            var quizItem = gameObject.GetComponent<QuizItem>();
            var line = indent + "[" + gameObject.name + "] " + (label != null ? label.text : button.image.sprite?.name);
            if (item != null)
            {
                line += item.locked ? " (locked)" : " medals " + item.medalImage.Count(m => m.enabled);
            }
            if (quizItem != null)
            {
                line += quizItem.locked ? " (locked)" : " stars " + quizItem.starImage.Count(s => s.enabled);
            }
            if (!button.interactable)
            {
                line += " (off)";
            }
            if (gameObject.GetComponent<Animation>()?.playing != null)
            {
                line += " ~" + gameObject.GetComponent<Animation>().playing;
            }
            lines.Add(line);
            return;
        }
        if (text != null && text.enabled && text.text.Length > 0)
        {
            lines.Add(indent + text.text);
        }
        if (stars != null)
        {
            lines.Add(indent + "stars " + stars.stars.Count(s => s.enabled));
        }
        foreach (var child in gameObject.transform.children.Where(c => c.gameObject.activeSelf))
        {
            Describe(child.gameObject, lines, indent);
        }
    }

    /// <summary>
    /// The board as a grid: letters shown, # for hidden tiles; then the tutorial's objects.
    /// </summary>
    private static void Board(GameObject quiz, List<string> lines)
    {
        var cells = new Dictionary<(int, int), string>();
        foreach (var tile in quiz.GetComponentsInChildren<WordTile>())
        {
            var cell = ((int)Math.Round(tile.transform.position.x), (int)Math.Round(-tile.transform.position.y));
            if (!cells.ContainsKey(cell) || tile.isEnabled)
            {
                cells[cell] = tile.isEnabled ? tile.letter : "#";
            }
        }
        int columns = cells.Keys.Max(c => c.Item1) + 1, rows = cells.Keys.Max(c => c.Item2) + 1;
        lines.Add("   " + string.Concat(Enumerable.Range(0, columns).Select(c => c % 10 + " ")));
        for (var row = 0; row < rows; row++)
        {
            lines.Add(row.ToString().PadLeft(2) + " " + string.Concat(Enumerable.Range(0, columns).Select(c => (cells.TryGetValue((c, row), out var s) ? s : ".") + " ")));
        }
        foreach (var child in quiz.transform.children.Select(c => c.gameObject).Where(g => g.activeSelf && g.GetComponent<Word>() == null && g.GetComponent<Rigidbody2D>() == null))
        {
            lines.Add(child.name + " " + child.GetComponent<TextMesh>()?.text + " " + child.GetComponent<Animation>()?.playing);
        }
    }

    public static void Main()
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        Start();
        Console.WriteLine(Screen());
        string command;
        while ((command = Console.ReadLine()) != null)
        {
            var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 2 && words[0] == "click")
            {
                if (!Click(words[1]))
                {
                    Console.WriteLine("no button " + words[1] + " to click");
                }
            }
            else if (words.Length == 5 && words[0] == "swipe" && words.Skip(1).All(w => int.TryParse(w, out _)))
            {
                var cell = words.Skip(1).Select(int.Parse).ToArray();
                Swipe(cell[0], cell[1], cell[2], cell[3]);
            }
            else if (words.Length == 1 && words[0] == "back")
            {
                Back();
            }
            else
            {
                Console.WriteLine("commands: click NAME | swipe C1 R1 C2 R2 | back");
                continue;
            }
            Console.WriteLine(Screen());
        }
    }
}
