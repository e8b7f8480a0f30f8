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
        PlayerLoop.buildScene = Scenes.Build;
        Load("MainMenu");
    }

    public static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Run();
    }

    /// <summary>About a second of frames.</summary>
    public static void Run(int frames = 60)
    {
        for (var i = 0; i < frames; i++)
        {
            PlayerLoop.Frame();
        }
    }

    /// <summary>Clicks the first active, interactable button of that name.</summary>
    public static bool Click(string name)
    {
        var button = PlayerLoop.Objects(true).Where(g => g.name == name).Select(g => g.GetComponent<Button>())
            .FirstOrDefault(b => b != null && b.enabled && b.interactable);
        button?.onClick.Invoke();
        Run();
        return button != null;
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
            else if (words.Length == 1 && words[0] == "back")
            {
                Back();
            }
            else
            {
                Console.WriteLine("commands: click NAME | back");
                continue;
            }
            Console.WriteLine(Screen());
        }
    }
}
