/*
 * Runs the answer screen for one selected crossword word. SetData fills up to eight answer slots
 * from the word's string, where '/' marks an empty slot and any other character is a revealed
 * letter, and sets up fourteen letter-option buttons, hiding the ones that revealed letters use
 * up. Pressing a letter fills the first empty slot and hides that button, and pressing a filled
 * slot empties it and brings its button back. When no slot holds '/', CheckAnswer compares the
 * slots with the answer and either returns to the puzzle after half a second or flashes the help
 * button. Help points kept in PlayerPrefs reveal one wrong slot per use, and sharing saves a
 * screenshot and sends it through an Android intent.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class AnswerScreenController : MonoBehaviour
{
    #region Variables

    /// <summary>
    /// Found in Start, and used to leave the answer screen and to show the rewarded-video prompts.
    /// </summary>
    private GameController gameController;
    public Text questionText;
    public Text title;
    /// <summary>
    /// Set while ShareScreenshot runs, so OnShareClick does not start a second capture before the
    /// first one finishes.
    /// </summary>
    private bool isProcessing;
    public GameObject helpButton;
    public Text helpCount;
    /// <summary>
    /// Local copy of the "Help Points" preference. It is read again from PlayerPrefs in OnEnable
    /// and OnHelpButtonClick before it is used.
    /// </summary>
    private int helpPoints;

    public GameObject[] answerButtons;
    /// <summary>
    /// Per-slot state that also indexes stateColors: 0 is empty with hidden text, 1 is a letter
    /// placed by the player and can be tapped, 2 is a fixed letter and cannot be tapped.
    /// </summary>
    public int[] answerButtonState;
    public GameObject[] letterButtons;
    public Color[] stateColors;
    /// <summary>
    /// Slot characters, with '/' meaning empty. SetData replaces the array with the characters of
    /// the word's string, so its length is that string's length.
    /// </summary>
    public char[] currentAnswer = new char[8];
    /// <summary>
    /// For each slot, the letter button that filled it. OnAnswerButtonPress and the help button
    /// reactivate it when the slot is cleared or corrected.
    /// </summary>
    public GameObject[] buttonsReference;

    public Word currentWord;

    public AudioClip[] sound;
    public AudioSource source;
    public AudioClip correct;
    public AudioClip error;

    #endregion Variables

    #region Initialization

    private void Start()
    {
        gameController = FindObjectOfType<GameController>();

        var currentQuiz = PlayerPrefs.GetInt("CurrentQuiz", 0);
        var currentGroup = PlayerPrefs.GetInt("CurrentGroup", 0);

        // Quizzes come nine to a group, so group 1, quiz 2 appends 1*9+2+1 = 12 to the title text
        // already set on the label.
        title.text = title.text + (currentGroup * 9 + currentQuiz + 1);

        source.playOnAwake = false;
    }

    #endregion Initialization

    #region Update Functions

    // Update is called once per frame
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) // Back Button in Mobiles or ESC in PC
        {
            OnBackButtonClick();
        }
    }

    #endregion Update Functions

    #region Set Screen Functions

    public void OnBackButtonClick()
    {
        gameController.SetStateToNormal();
    }

    public void SetData(Word word)
    {
        currentWord = word;
        questionText.text = word.question;

        currentAnswer = new char[8];
        buttonsReference = new GameObject[8];
        answerButtonState = new int[8];

        // The word's string carries saved progress: '/' is an unsolved slot and any other
        // character is shown as a fixed letter.
        currentAnswer = word.word.ToCharArray();

        // Slots past the word's length are hidden. A five-letter word shows slots 0 to 4 and hides
        // 5 to 7.
        for (int i = 0; i < answerButtons.Length; i++)
        {
            if (i < currentAnswer.Length)
            {
                answerButtons[i].SetActive(true);

                if (!currentAnswer[i].Equals('/'))
                {
                    SetAnswerLetterState(2, i, "" + currentAnswer[i]);
                }
                else
                {
                    SetAnswerLetterState(0, i, "/");
                }
            }
            else
            {
                answerButtons[i].SetActive(false);
            }
        }

        // Exactly fourteen option buttons are filled, so letterOptions must hold at least fourteen
        // characters.
        for (int i = 0; i < 14; i++)
        {
            letterButtons[i].GetComponentInChildren<Text>().text = "" + currentWord.letterOptions[i];

            FixLetterPosition(letterButtons[i].GetComponentInChildren<Text>(), currentWord.letterOptions[i]);

            letterButtons[i].SetActive(true);
        }

        // Must run after the slot loop, because it reads the answerButtonState values that the
        // loop sets.
        SetUpLetterButtons();
    }

    private void SetUpLetterButtons()
    {
        for (int i = 0; i < currentWord.answer.Length; i++)
        {
            if (answerButtonState[i] == 2)
            {
                DisableLetterButton(currentAnswer[i]);
            }
        }
    }

    /// <summary>
    /// Hides only the first active option button with this character. If the answer has two fixed
    /// 'A's, two calls hide two separate 'A' buttons.
    /// </summary>
    private void DisableLetterButton(char withChar)
    {
        for (int i = 0; i < 14; i++)
        {
            if (letterButtons[i].activeSelf && currentWord.letterOptions[i] == withChar)
            {
                letterButtons[i].SetActive(false);

                break;
            }
        }
    }

    public void SetAnswerLetterState(int state, int letterNum, string letter)
    {
        // Stops any correct or wrong animation still playing on the slot, so it cannot override
        // the colour and text set below.
        answerButtons[letterNum].GetComponent<Animation>().Stop();

        answerButtonState[letterNum] = state;
        answerButtons[letterNum].GetComponent<Image>().color = stateColors[answerButtonState[letterNum]];

        switch (state)
        {
            case 0:
                answerButtons[letterNum].GetComponentInChildren<Text>().enabled = false;
                answerButtons[letterNum].GetComponent<Button>().interactable = false;
                break;

            case 1:
                answerButtons[letterNum].GetComponentInChildren<Text>().enabled = true;
                answerButtons[letterNum].GetComponentInChildren<Text>().text = letter;

                // States 1 and 2 read the first character of letter, so they need a non-empty
                // string. State 0 is called with "" and never reads it.
                FixLetterPosition(answerButtons[letterNum].GetComponentInChildren<Text>(), letter.ToCharArray()[0]);

                answerButtons[letterNum].GetComponent<Button>().interactable = true;
                break;

            case 2:
                answerButtons[letterNum].GetComponentInChildren<Text>().enabled = true;
                answerButtons[letterNum].GetComponentInChildren<Text>().text = letter;

                FixLetterPosition(answerButtons[letterNum].GetComponentInChildren<Text>(), letter.ToCharArray()[0]);

                answerButtons[letterNum].GetComponent<Button>().interactable = false;
                break;
        }
    }

    /// <summary>
    /// Characters with a code above 128, such as 'Á' (193), get their label raised by setting the
    /// bottom offset to 5.8. All other characters reset the offset to 0.
    /// </summary>
    public void FixLetterPosition(Text text, char letter)
    {
        if (letter > 128)
        {
            text.rectTransform.offsetMin = new Vector2(0, 5.8f);
        }
        else
        {
            text.rectTransform.offsetMin = new Vector2(0, 0);
        }
    }

    #endregion Set Screen Functions

    #region Button Functions

    /// <summary>
    /// Does nothing once the word is completed. Otherwise the button's label goes into the first
    /// '/' slot, and the slot index also chooses which clip in sound plays.
    /// </summary>
    public void OnLetterButtonPress(GameObject btn)
    {
        if (!currentWord.completed)
        {
            for (int i = 0; i < currentWord.answer.Length; i++)
            {
                if (currentAnswer[i] == '/')
                {
                    SetAnswerLetterState(1, i, btn.GetComponentInChildren<Text>().text);

                    currentAnswer[i] = btn.GetComponentInChildren<Text>().text.ToCharArray()[0];

                    buttonsReference[i] = btn;
                    // Hiding the pressed button means each option can fill only one slot until
                    // that slot is cleared.
                    buttonsReference[i].SetActive(false);

                    if (PlayerPrefs.GetInt("SoundsOn", 1) == 1)
                    {
                        source.PlayOneShot(sound[i]);
                    }

                    break;
                }
            }

            // Runs even when no empty slot was found, so pressing a letter on an already full
            // answer checks it again.
            if (IsAnswerComplete())
            {
                CheckAnswer();
            }
        }
    }

    /// <summary>
    /// Only state-1 slots are interactable, so in practice this clears player-placed letters and
    /// returns their option buttons.
    /// </summary>
    public void OnAnswerButtonPress(GameObject btn)
    {
        for (int i = 0; i < currentWord.answer.Length; i++)
        {
            if (answerButtons[i] == btn)
            {
                currentAnswer[i] = '/';

                buttonsReference[i].SetActive(true);

                SetAnswerLetterState(0, i, "");
            }
        }
    }

    /// <summary>
    /// Any single mismatched character makes the answer wrong. On success every one of the eight
    /// slots plays the correct animation. On failure only player-placed slots (state 1) play the
    /// wrong animation, and the help button flashes.
    /// </summary>
    public void CheckAnswer()
    {
        bool response = true;

        char[] wordAnswer = currentWord.answer.ToCharArray();

        for (int i = 0; i < wordAnswer.Length; i++)
        {
            if (wordAnswer[i] != currentAnswer[i])
            {
                response = false;
            }
        }

        if (response) // correct
        {
            Debug.Log("The answer is correct!");

            for (int i = 0; i < 8; i++)
            {
                answerButtons[i].GetComponent<Animation>().Play("CorrectAnswerAnimation");

                if (PlayerPrefs.GetInt("SoundsOn", 1) == 1)
                {
                    source.Stop();

                    source.PlayOneShot(correct);
                }
            }

            // The delay lets the animation and sound play before the screen switches back to the
            // puzzle.
            StartCoroutine(ReturnToNormalScreen(0.5f));
        }
        else // wrong
        {
            for (int i = 0; i < 8; i++)
            {
                if (answerButtonState[i] == 1)
                {
                    answerButtons[i].GetComponent<Animation>().Play("WrongAnswerAnimation");
                }

                if (PlayerPrefs.GetInt("SoundsOn", 1) == 1)
                {
                    source.Stop();

                    source.PlayOneShot(error);
                }
            }

            helpButton.GetComponent<Animation>().Play("HelpButtonFlash");
        }
    }

    /// <summary>
    /// True when none of the first answer.Length slots still holds '/'.
    /// </summary>
    private bool IsAnswerComplete()
    {
        for (int i = 0; i < currentWord.answer.Length; i++)
        {
            if (currentAnswer[i] == '/')
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Enables the word's tiles, then SetStateToNormal (which scores and saves the puzzle), then
    /// animates the word, in that order.
    /// </summary>
    private IEnumerator ReturnToNormalScreen(float seconds)
    {
        yield return new WaitForSeconds(seconds);

        currentWord.EnableAllTheTiles();

        gameController.SetStateToNormal();

        currentWord.Animate();
    }

    /// <summary>
    /// Reloads the counter each time the screen is shown. A player with no saved value starts with
    /// 10.
    /// </summary>
    private void OnEnable()
    {
        helpPoints = PlayerPrefs.GetInt("Help Points", 10);
        helpCount.text = "" + helpPoints;
    }

    /// <summary>
    /// Each use reveals the first slot that differs from the answer and spends one point, saving
    /// the new count at once. With zero points the rewarded-video prompt opens instead.
    /// </summary>
    public void OnHelpButtonClick()
    {
        helpPoints = PlayerPrefs.GetInt("Help Points", 10);

        var wordAnswer = currentWord.answer.ToCharArray();

        if (helpPoints > 0)
        {
            for (int i = 0; i < currentWord.answer.Length; i++)
            {
                if (currentAnswer[i] != wordAnswer[i])
                {
                    // An empty slot (state 0) has no placed button to return. A player-placed
                    // wrong letter gives its button back before the slot is corrected.
                    if (answerButtonState[i] != 0) // not invisible
                    {
                        buttonsReference[i].SetActive(true);
                    }

                    currentWord.EnableTile(i);

                    SetAnswerLetterState(2, i, "" + wordAnswer[i]);

                    currentAnswer[i] = wordAnswer[i];

                    // Hides one option button matching the revealed letter, the same way
                    // SetUpLetterButtons treats fixed letters.
                    DisableLetterButton(currentAnswer[i]);

                    helpPoints--;

                    helpCount.text = "" + helpPoints;
                    PlayerPrefs.SetInt("Help Points", helpPoints);

                    if (IsAnswerComplete())
                    {
                        CheckAnswer();
                    }

                    break;
                }
            }
        }
        else
        {
            gameController.ShowVideoAdsPopUpMessage();
        }
    }

    private void OnDisable()
    {
        helpButton.GetComponent<Image>().color = Color.white;
    }

    /// <summary>
    /// GameController calls this after a rewarded video. If the key is missing, the cached value is
    /// kept.
    /// </summary>
    public void RefreshHelpPoints()
    {
        helpPoints = PlayerPrefs.GetInt("Help Points", helpPoints);
        helpCount.text = "" + helpPoints;
    }

    public void OnShareClick()
    {
        if (!isProcessing)
            StartCoroutine(ShareScreenshot());
    }

    /// <summary>
    /// Waits for the end of the frame so ReadPixels captures a fully rendered frame. The image is
    /// saved as a timestamp-named PNG under persistentDataPath, and outside the editor it is passed
    /// as a file URI in an ACTION_SEND intent started from Unity's current activity.
    /// </summary>
    public IEnumerator ShareScreenshot()
    {
        isProcessing = true;
        // wait for graphics to render
        yield return new WaitForEndOfFrame();

        var screenTexture = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, true);
        screenTexture.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        screenTexture.Apply();

        byte[] dataToSave = screenTexture.EncodeToPNG();
        // The texture can be destroyed here because the PNG bytes have already been taken from it.
        Destroy(screenTexture);

        string destination = Path.Combine(Application.persistentDataPath, System.DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".png");
        File.WriteAllBytes(destination, dataToSave);

        if (!Application.isEditor)
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));

            AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
            AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + destination);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_STREAM"), uriObject);

            intentObject.Call<AndroidJavaObject>("setType", "text/plain");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), "Crucigrama");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), "Hola, necesito ayuda en este crucigrama. #crucigramas");
            // This second setType call replaces the earlier one, so the intent carries this type.
            intentObject.Call<AndroidJavaObject>("setType", "image/jpeg");

            AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");

            currentActivity.Call("startActivity", intentObject);
        }

        isProcessing = false;
    }
    #endregion Button Functions
}
