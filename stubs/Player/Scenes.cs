// Stand-in for the game's Unity scene files: builds, in code, the objects of each scene with the
// project's own scripts and the references they read, popups inactive, each button wired to what
// the scene would call and given its ClickSound. Art and sounds are named blank placeholders.
using System.IO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scenes
{
    public static void Build(string scene)
    {
        // A name not listed here adds no objects and raises nothing; Unity's
        // SceneManager.LoadScene instead reports an error for a scene missing from the build
        // settings.
        switch (scene)
        {
            case "MainMenu":
                MainMenu();
                break;
            case "GroupMenu":
                GroupMenu();
                break;
            case "QuizMenu":
                QuizMenu();
                break;
            case "GameScene":
                GameScene();
                break;
        }
    }

    /// <summary>
    /// The puzzles, built from their files, and blank placeholders for the tutorial's objects.
    /// </summary>
    public static void RegisterResources()
    {
        // Unity's Resources.Load reads assets packed into the build from Resources folders; here
        // each puzzle prefab is built at startup by QuizBuilder from a text file in
        // Resources/Quizzes beside the program, registered under the file name without its
        // extension.
        foreach (var file in Directory.GetFiles(Path.Combine(System.AppContext.BaseDirectory, "Resources", "Quizzes")))
        {
            Resources.Register("Quizzes/" + Path.GetFileNameWithoutExtension(file), QuizBuilder.Build(File.ReadAllText(file)));
        }
        var cursor = new GameObject("Cursor");
        cursor.AddComponent<Animation>();
        Resources.Register("ForTutorial/Cursor", cursor);
        Resources.Register("ForTutorial/ForegroundForTutorial", new GameObject("ForegroundForTutorial"));
        var tutorialText = new GameObject("TutorialText");
        tutorialText.AddComponent<TextMesh>();
        Resources.Register("ForTutorial/TutorialText", tutorialText);
    }

    private static void MainMenu()
    {
        var canvas = Make("MainMenu", null);
        var menu = canvas.AddComponent<MenuScript>();
        menu.sound = Clip("MenuMusic");
        menu.soundOn = Art("SoundOn");
        menu.soundOff = Art("SoundOff");
        Label("Title", canvas.transform, "Crucigramas");
        MakeButton("Play", canvas.transform, "Jugar", menu.OnPlayClick);
        menu.soundBtn = MakeButton("Sound", canvas.transform, null, menu.OnSoundClick);
        menu.soundBtn.image.sprite = menu.soundOn;
        MakeButton("Share", canvas.transform, "Compartir", menu.OnShareClick);
    }

    private static void GroupMenu()
    {
        var canvas = Make("GroupMenu", null);
        var menu = canvas.AddComponent<GroupMenuScript>();
        Label("Title", canvas.transform, "Grupos");
        for (var i = 0; i < 12; i++)
        {
            var button = MakeButton("Group" + (i + 1), canvas.transform, "Grupo " + (i + 1), null);
            var item = button.gameObject.AddComponent<ListItem>();
            item.groupNumber = i;
            item.locked = i > 0;
            item.canvasScript = menu;
            item.playSp = Art("Play");
            item.lockedSp = Art("Locked");
            item.medalImage = Images("Medal", button.transform, 3);
            item.lockedOrPlay = Make("LockedOrPlay", button.transform).AddComponent<Image>();
            button.onClick.AddListener(item.OnClick);
        }
        MakeButton("Back", canvas.transform, "Volver", menu.OnBackClick);
        menu.popUpMessage = PopUp("LockedMessage", canvas.transform, false, "Este grupo está bloqueado", ("LockedOK", menu.PopUpButtonClick));
        menu.popUpInfo = PopUp("InfoMessage", canvas.transform, true, "¡Has desbloqueado un nuevo grupo!", ("InfoOK", menu.PopUpInfoClick));
        menu.popUpInfo.AddComponent<PlaySound>().sound = Clip("Info");
        menu.popUpReview = PopUp("ReviewMessage", canvas.transform, false, "¿Nos dejas tu opinión? Ganarás 10 ayudas",
            ("ReviewYes", menu.PopUpButtonReviewClickYes), ("ReviewNo", menu.PopUpButtonReviewClickNo));
        menu.completeAllGroups = PopUp("CompleteMessage", canvas.transform, false, "¡Has completado el juego!", ("CompleteOK", menu.CompleteButtonClick));
        menu.completeAllGroups.AddComponent<PlaySound>().sound = Clip("Complete");
    }

    private static void QuizMenu()
    {
        var canvas = Make("QuizMenu", null);
        var menu = canvas.AddComponent<QuizMenuScript>();
        menu.title = Label("Title", canvas.transform, "");
        for (var i = 0; i < 9; i++)
        {
            var button = MakeButton("Quiz" + (i + 1), canvas.transform, "", null);
            var item = button.gameObject.AddComponent<QuizItem>();
            item.quizNumber = i;
            item.locked = i > 0;
            item.menuScript = menu;
            item.lockedSp = Art("Locked");
            item.numberText = button.GetComponentInChildren<Text>();
            item.starImage = Images("Star", button.transform, 3);
            item.lockedOrNumber = button.image;
            item.lockedOrNumber.sprite = Art("Number");
            button.onClick.AddListener(item.OnClick);
        }
        Label("StarsLabel", canvas.transform, "Estrellas:");
        menu.totalStars = Label("TotalStars", canvas.transform, "0");
        MakeButton("Back", canvas.transform, "Volver", menu.OnBackClick);
        menu.popUpMessage = PopUp("LockedMessage", canvas.transform, false, "Este crucigrama está bloqueado", ("LockedOK", menu.PopUpButtonClick));
    }

    private static void GameScene()
    {
        var controller = Make("GameController", null).AddComponent<GameController>();
        controller.source = controller.gameObject.AddComponent<AudioSource>();
        controller.complete = Clip("Complete");
        controller.info = Clip("Info");

        controller.normalCanvas = Make("NormalCanvas", null);
        var normal = controller.normalCanvas.AddComponent<NormalScreenController>();
        normal.title = Label("Title", normal.transform, "Crucigrama ");
        var back = MakeButton("Back", normal.transform, "Volver", controller.OnBackPressed);
        back.onClick.AddListener(normal.OnBackButtonClick);
        controller.stars = Make("Stars", normal.transform).AddComponent<SetStars>();
        controller.stars.stars = Images("Star", controller.stars.transform, 3);

        controller.answerCanvas = Make("AnswerCanvas", null, false);
        var answer = controller.answerCanvas.AddComponent<AnswerScreenController>();
        answer.source = answer.gameObject.AddComponent<AudioSource>();
        answer.correct = Clip("Correct");
        answer.error = Clip("Error");
        answer.stateColors = new[] { Color.white, new Color(1f, 1f, 0.6f), new Color(0.6f, 1f, 0.6f) };
        answer.title = Label("Title", answer.transform, "Crucigrama ");
        answer.questionText = Label("Question", answer.transform, "");
        answer.answerButtons = new GameObject[8];
        answer.sound = new AudioClip[8];
        for (var i = 0; i < 8; i++)
        {
            var slot = MakeButton("Slot" + (i + 1), answer.transform, "", null);
            slot.gameObject.AddComponent<Animation>();
            slot.onClick.AddListener(() => answer.OnAnswerButtonPress(slot.gameObject));
            answer.answerButtons[i] = slot.gameObject;
            answer.sound[i] = Clip("Key" + (i + 1));
        }
        answer.letterButtons = new GameObject[14];
        for (var i = 0; i < 14; i++)
        {
            var letter = MakeButton("Letter" + (i + 1), answer.transform, "", null);
            letter.onClick.AddListener(() => answer.OnLetterButtonPress(letter.gameObject));
            answer.letterButtons[i] = letter.gameObject;
        }
        var help = MakeButton("Help", answer.transform, "Ayuda", answer.OnHelpButtonClick);
        help.gameObject.AddComponent<Animation>();
        answer.helpButton = help.gameObject;
        answer.helpCount = Label("HelpCount", answer.transform, "");
        MakeButton("Share", answer.transform, "Compartir", answer.OnShareClick);
        MakeButton("Back", answer.transform, "Volver", answer.OnBackButtonClick);

        var popUps = Make("PopUps", null).transform;
        controller.goodJobMessage = PopUp("GoodJobMessage", popUps, false, "¡Buen trabajo!", ("GoodJobOK", controller.OnGoodJobMessageClick));
        controller.watchAdMessage = PopUp("WatchAdMessage", popUps, false, "¿Ver un vídeo para ganar ayudas?",
            ("AdYes", controller.OnWatchAdMessageYesClick), ("AdNo", controller.OnWatchAdMessageNoClick));
        controller.noVideoMessage = PopUp("NoVideoMessage", popUps, false, "No hay vídeos disponibles", ("NoVideoOK", controller.OnNoVideoMessageClick));
        controller.popUpInfo = PopUp("InfoMessage", popUps, true, "¡Has desbloqueado el siguiente crucigrama!",
            ("InfoOK", () => controller.popUpInfo.SetActive(false)));
    }

    private static GameObject Make(string name, Transform parent, bool active = true)
    {
        var gameObject = new GameObject(name);
        if (parent != null)
        {
            gameObject.transform.SetParent(parent);
        }
        gameObject.SetActive(active);
        return gameObject;
    }

    private static Text Label(string name, Transform parent, string text)
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    private static Button MakeButton(string name, Transform parent, string label, UnityAction action)
    {
        var gameObject = Make(name, parent);
        gameObject.AddComponent<Image>();
        var button = gameObject.AddComponent<Button>();
        if (action != null)
        {
            button.onClick.AddListener(action);
        }
        gameObject.AddComponent<ClickSound>().sound = Clip("Click");
        if (label != null)
        {
            Label("Label", gameObject.transform, label);
        }
        return button;
    }

    /// <summary>Images that each carry an Animation, as stars and medals do.</summary>
    private static Image[] Images(string name, Transform parent, int count)
    {
        var images = new Image[count];
        for (var i = 0; i < count; i++)
        {
            var gameObject = Make(name + (i + 1), parent);
            gameObject.AddComponent<Animation>();
            images[i] = gameObject.AddComponent<Image>();
            images[i].sprite = Art(name);
        }
        return images;
    }

    /// <summary>An inactive popup: the info kind plays its opening once, the others each time.</summary>
    private static GameObject PopUp(string name, Transform parent, bool info, string text, params (string name, UnityAction action)[] buttons)
    {
        var popUp = Make(name, parent, false);
        var anim = popUp.AddComponent<Animation>();
        if (info)
        {
            popUp.AddComponent<PopUpInfo>().anim = anim;
        }
        else
        {
            popUp.AddComponent<PopUpMessage>().anim = anim;
        }
        Label("Text", popUp.transform, text);
        foreach (var (buttonName, action) in buttons)
        {
            MakeButton(buttonName, popUp.transform, buttonName.EndsWith("Yes") ? "Sí" : buttonName.EndsWith("No") ? "No" : "OK", action);
        }
        return popUp;
    }

    private static Sprite Art(string name)
    {
        return new Sprite { name = name };
    }

    private static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }
}
