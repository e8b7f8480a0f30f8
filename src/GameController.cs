/*
 * Runs one crossword scene. Start loads the quiz prefab named by the saved group and quiz indices
 * (group 0, quiz 2 loads "Quizzes/QuizG1Q3") and sets up rewarded-video, interstitial and banner
 * ads. The first LateUpdate restores stars and per-word progress from PlayerPrefs. Selecting a
 * word switches to the answer canvas through SetStateToAnswer, and AnswerScreenController calls
 * SetStateToNormal to come back, which scores the puzzle by how many words remain and saves it.
 * The first quiz of the first group runs a tutorial driven by a stored TutorialState counter, and
 * rewarded-video callbacks raise hideWindow so that LateUpdate closes the prompt and refreshes the
 * help count.
 */
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour {

    #region Variables

    public GameObject quiz;

    public GameObject normalCanvas;
    public GameObject answerCanvas;
    public SetStars stars;

    private Word selectedWord;

    public GameObject goodJobMessage;

    public GameObject watchAdMessage;
    public GameObject popUpInfo;
    public GameObject noVideoMessage;

    private int currentGroup;
    private int currentQuiz;

    public AudioSource source;
    public AudioClip complete;
    public AudioClip info;

    // For Tutorial

    public bool tutorial;
    /// <summary>
    /// Set after the tutorial cursor, overlay and text have been created, so they are instantiated
    /// only once.
    /// </summary>
    public bool initilized;
    private GameObject blackBackground;
    private GameObject tutorialText;
    private Word[] words;
    private GameObject cursor;

    private bool rewardVideoLoaded;
    private bool rewardBasedEventHandlersSet;
    /// <summary>
    /// Raised by the reward and close callbacks, and cleared in LateUpdate after the prompt is
    /// hidden and the help count refreshed.
    /// </summary>
    private bool hideWindow;

    private InterstitialAd interstitial;
    private RewardBasedVideoAd rewardBasedVideo;
    private BannerView bannerView;

    /// <summary>
    /// Completed-word count from the previous CheckGameState. It makes the midway interstitial fire
    /// when the count reaches half, not on every check that stays there.
    /// </summary>
    private int previousWordCompleted;
    /// <summary>
    /// False while the answer canvas is open, so Escape is handled only by the answer screen.
    /// </summary>
    private bool normalState = true;
    /// <summary>
    /// Makes LoadData run once, in the first LateUpdate after Start has instantiated the quiz.
    /// </summary>
    private bool loadData = true;

    #endregion Variables

    #region Initialization

    // Use this for initialization
    private void Start()
    {
        // Clears the stars until LoadData sets the saved count.
        stars.SetStarsTo(0);

        currentGroup = PlayerPrefs.GetInt("CurrentGroup", 0);
        currentQuiz = PlayerPrefs.GetInt("CurrentQuiz", 0);

        var quizToLoad = "QuizG" + (currentGroup + 1) + "Q" + (currentQuiz + 1);

        quiz = Instantiate(Resources.Load("Quizzes/" + quizToLoad) as GameObject);

		// The handlers are attached to the shared RewardBasedVideoAd instance before the first
		// request.
		rewardBasedVideo = GoogleMobileAds.Api.RewardBasedVideoAd.Instance;
		rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
		rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
		rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
		rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
		RequestRewardBasedVideo();
		RequestInterstitial();
		RequestBanner();
	}

    #endregion Initialization

    #region Update Functions

    // Update is called once per frame
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && normalState) // Back Button in Mobiles or ESC in PC
        {
            OnBackPressed();
        }
    }

    private void LateUpdate()
    {
        if (loadData)
        {
            loadData = false;
            LoadData();
        }

        if (hideWindow)
        {
            hideWindow = false;
            watchAdMessage.SetActive(false);
            answerCanvas.GetComponent<AnswerScreenController>().RefreshHelpPoints();
        }

        if (tutorial)
        {
            CheckForTutorial();
        }
    }

    #endregion Update Functions

    /// <summary>
    /// Called every LateUpdate while tutorial is true. In state 0 only the first word can be
    /// selected and is brought forward to z = -3 with a horizontal cursor. In state 1 only the
    /// second word can be selected and the first goes back to z = 0. Any later state brings both
    /// words forward, hides the tutorial objects, resets every word's tiles and ends the tutorial.
    /// </summary>
    public void CheckForTutorial()
    {
        if(!initilized)
        {
            words = quiz.GetComponentsInChildren<Word>();

            cursor = Instantiate(Resources.Load("ForTutorial/Cursor") as GameObject, quiz.transform);

            blackBackground = Instantiate(Resources.Load("ForTutorial/ForegroundForTutorial") as GameObject, quiz.transform);
            tutorialText = Instantiate(Resources.Load("ForTutorial/TutorialText") as GameObject, quiz.transform);

            initilized = true;
        }

        if (PlayerPrefs.GetInt("TutorialState", 0) == 0)
        {
            foreach (Word w in words)
            {
                // Relies on the first two Word children, in hierarchy order, being the tutorial
                // words.
                if (w != words[0]) w.SetUnselectable(true);
            }

            tutorialText.GetComponent<TextMesh>().text = "Deslice el dedo horizontalmente \nsobre los cuadrados";
            words[0].transform.position = new Vector3(words[0].transform.position.x, words[0].transform.position.y, -3);

            blackBackground.SetActive(true);
            cursor.SetActive(true);

            Animation cursorAnim = cursor.GetComponentInChildren<Animation>();

            cursorAnim.Play("CursorMoveRight");
        }
        else if (PlayerPrefs.GetInt("TutorialState", 0) == 1)
        {
            foreach (Word w in words)
            {
                if (w != words[1]) w.SetUnselectable(true);
            }
            
            tutorialText.GetComponent<TextMesh>().text = "Deslice el dedo verticalmente \nsobre los cuadrados";

            words[0].transform.position = new Vector3(words[0].transform.position.x, words[0].transform.position.y, 0);
            words[1].transform.position = new Vector3(words[1].transform.position.x, words[1].transform.position.y, -3);

            blackBackground.SetActive(true);
            cursor.SetActive(true);

            Animation cursorAnim = cursor.GetComponentInChildren<Animation>();

            cursorAnim.Play("CursorMoveDown");
        }
        else
        {
            words[0].transform.position = new Vector3(words[0].transform.position.x, words[0].transform.position.y, -3);
            words[1].transform.position = new Vector3(words[1].transform.position.x, words[1].transform.position.y, -3);
            
            cursor.SetActive(false);
            blackBackground.SetActive(false);
            tutorialText.SetActive(false);
            foreach (Word w in words)
            {
                w.ResetTiles();
            }

            tutorial = false;
        }

    }
    public void WordSelected(Word selectedWord)
    {
        this.selectedWord = selectedWord;

        SetStateToAnswer();
    }

    public void SetStateToAnswer()
    {
        if (tutorial)
        {
            // Each selection during the tutorial moves the counter on (0 to 1, then 1 to 2), and
            // the next CheckForTutorial reacts to the new value.
            PlayerPrefs.SetInt("TutorialState", PlayerPrefs.GetInt("TutorialState",0)+1);
        }

        normalState = false;
        quiz.SetActive(false);
        normalCanvas.SetActive(false);

        answerCanvas.GetComponent<AnswerScreenController>().SetData(selectedWord);
        answerCanvas.SetActive(true);
    }

    public void SetStateToNormal()
    {
        normalState = true;
        quiz.SetActive(true);
        normalCanvas.SetActive(true);
        answerCanvas.SetActive(false);

        // Scoring runs before SaveData, so the star count that gets saved is the updated one.
        CheckGameState();

        SaveData();

        if (tutorial)
        {
            // Re-enables the two tutorial words, which CheckForTutorial marks as unselectable.
            words[0].SetUnselectable(false);
            words[1].SetUnselectable(false);
        }
    }

    #region Buttons Functions

    /// <summary>
    /// Shows any loaded interstitial, destroys the ads through OnBackPressed, then loads the quiz
    /// menu, in that order.
    /// </summary>
    public void OnGoodJobMessageClick()
    {
        goodJobMessage.SetActive(false);

        ShowInterstitial();

        OnBackPressed();

        SceneManager.LoadScene("QuizMenu");
    }

    public void OnWatchAdMessageNoClick()
    {
        watchAdMessage.SetActive(false);
    }

    /// <summary>
    /// If no video is ready, another one is requested and the no-video message replaces the prompt.
    /// </summary>
    public void OnWatchAdMessageYesClick()
    {
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
        else
        {
            RequestRewardBasedVideo();
            watchAdMessage.SetActive(false);
            noVideoMessage.SetActive(true);
        }
    }

    public void OnNoVideoMessageClick()
    {
        noVideoMessage.SetActive(false);
    }

    public void ShowVideoAdsPopUpMessage()
    {
        if (rewardBasedVideo.IsLoaded())
        {
            watchAdMessage.SetActive(true);
        }
        else
        {
            noVideoMessage.SetActive(true);
        }
    }

    #endregion Buttons Functions

    #region Game State

    /// <summary>
    /// Scores by the number of words not yet completed: 0 gives the top star level and a one-time
    /// completion message, 1 gives the next level and a one-time info popup, 2 gives the lowest,
    /// and more than 2 only hides the popup. Each of the first three cases calls SetStarsTo(n) and
    /// then AddStar(n + 1).
    /// </summary>
    public void CheckGameState()
    {
        var words = quiz.GetComponentsInChildren<Word>();

        var wordCompleted = 0;

        foreach (var w in words)
        {
            if (w.completed)
                wordCompleted++;
        }

        var wordNotCompleted = words.Length - wordCompleted;

        popUpInfo.SetActive(false);

        switch (wordNotCompleted)
        {
            case 0:
                stars.SetStarsTo(2);
                stars.AddStar(3);

                // Keys such as "Group0Quiz3Complete" make the message and sound appear only the
                // first time the quiz is finished.
                if (PlayerPrefs.GetInt("Group" + currentGroup + "Quiz" + currentQuiz + "Complete", 0) == 0)
                {
                    PlayerPrefs.SetInt("Group" + currentGroup + "Quiz" + currentQuiz + "Complete", 1);

                    goodJobMessage.SetActive(true);

                    if (PlayerPrefs.GetInt("SoundsOn", 1) == 1)
                    {
                        source.Stop();

                        source.PlayOneShot(complete);
                    }
                }

                break;

            case 1:
                stars.SetStarsTo(1);

                stars.AddStar(2);

                if (PlayerPrefs.GetInt("Group" + currentGroup + "Quiz" + currentQuiz + "Unlocked", 0) == 0)
                {
                    popUpInfo.SetActive(true);
                    PlayerPrefs.SetInt("Group" + currentGroup + "Quiz" + currentQuiz + "Unlocked", 1);

                    if (PlayerPrefs.GetInt("SoundsOn", 1) == 1)
                    {
                        source.Stop();

                        source.PlayOneShot(info);
                    }
                }

                break;

            case 2:
                stars.SetStarsTo(0);
                stars.AddStar(1);

                break;

            default:
                popUpInfo.SetActive(false);
                break;
        }

        // Shows one interstitial midway through puzzles of 10 or more words. It fires when the
        // completed count equals half the words (integer division, so 11 words gives 5) and the
        // previous check was not already at half. The shown interstitial is destroyed and a new one
        // is requested afterwards.
        if (words.Length >= 10 && wordCompleted == words.Length / 2 && previousWordCompleted != words.Length / 2)
        {
            ShowInterstitial();
            interstitial.Destroy();
            RequestInterstitial();
        }

        // Stored after the midway check, so the next call compares against this count.
        previousWordCompleted = wordCompleted;
    }

    #endregion Game State

    #region Ad Functions

    /// <summary>
    /// Called at Start, after every reward, close or load failure, and when the player accepts the
    /// prompt with no video ready.
    /// </summary>
    private void RequestRewardBasedVideo()
    {
		string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/XXXXXXXXXX";

        // Create empty ad request.
        AdRequest request = new AdRequest.Builder().Build();
        // Load the rewarded video ad with the request.
        rewardBasedVideo.LoadAd(request, adUnitId);
    }

	/// <summary>
	/// The banner is created at the bottom of the screen and shown as soon as the scene starts.
	/// </summary>
	private void RequestBanner()
	{
		string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/YYYYYYYYYY";

		bannerView = new BannerView(adUnitId, AdSize.Banner, AdPosition.Bottom);
		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();
		// Load the banner with the request.
		bannerView.LoadAd(request);
		bannerView.Show();
	}

	/// <summary>
	/// Replaces the interstitial field with a new ad. CheckGameState destroys the old one before
	/// calling this.
	/// </summary>
	private void RequestInterstitial()
	{
		string adUnitId = "ca-app-pub-XXXXXXXXXXXXXXXX/ZZZZZZZZZZ";

		// Initialize an InterstitialAd.
		interstitial = new InterstitialAd(adUnitId);
		// Create an empty ad request.
		AdRequest request = new AdRequest.Builder().Build();
		// Load the interstitial with the request.
		interstitial.LoadAd(request);
	}

	/// <summary>
	/// Does nothing if the interstitial has not loaded yet.
	/// </summary>
	private void ShowInterstitial()
	{
		if (interstitial.IsLoaded())
		{
			interstitial.Show();
		}
	}

	#endregion Ad Functions

	#region Ad Callback

	/// <summary>
	/// Sets help points to 3 whatever amount the reward carries. The prompt is then closed in
	/// LateUpdate through hideWindow.
	/// </summary>
	private void HandleRewardBasedVideoRewarded(object sender, GoogleMobileAds.Api.Reward args)
	{
		string type = args.Type;
		int amount = (int)args.Amount;
		print("User rewarded with: " + amount.ToString() + " " + type);

		PlayerPrefs.SetInt("Help Points", 3);

        hideWindow = true;

		rewardVideoLoaded = false;

		// Load another video.
		RequestRewardBasedVideo();
	}

	private void HandleRewardBasedVideoFailedToLoad(object sender, System.EventArgs args)
	{
		rewardVideoLoaded = false;

        // Load another video.
        RequestRewardBasedVideo();
	}

    private void HandleRewardBasedVideoClosed(object sender, System.EventArgs args)
    {
        rewardVideoLoaded = false;
        hideWindow = true;

        // Load another video.
        RequestRewardBasedVideo();
    }

    private void HandleRewardBasedVideoLoaded(object sender, System.EventArgs args)
    {
        rewardVideoLoaded = true;
	}

    #endregion Ad Callback

    #region Private Functions

    /// <summary>
    /// The saved words string joins every word's string in child order, and each piece is cut by
    /// that word's answer length: with answers of 4 and 5 letters, the first 4 characters go to the
    /// first word and the next 5 to the second. Substring throws if the saved string is shorter
    /// than all the lengths added together.
    /// </summary>
    private void LoadData()
    {
        stars.SetStarsTo(PlayerPrefs.GetInt("Group" + currentGroup + "Quiz" + currentQuiz + "Stars",0));

        var wordsState = PlayerPrefs.GetString("Group" + currentGroup + "Quiz" + currentQuiz + "Words", "");

        if (wordsState.Length > 0)
        {
            var pivot = 0;
            var words = quiz.GetComponentsInChildren<Word>();

            foreach (var w in words)
            {
                var savedWord = wordsState.Substring(pivot, w.answer.Length);
                pivot += w.answer.Length;

                w.LoadWordState(savedWord);
            }
        }

        //Tutorial Group 01 Quiz 01
        if(currentGroup == 0 && currentQuiz == 0 && PlayerPrefs.GetInt("TutorialState",0) < 2)
        {
            tutorial = true;
        }
    }

    /// <summary>
    /// Calls PrepareWordString before reading each word's string, and joins the strings in the same
    /// child order that LoadData splits them in.
    /// </summary>
    private void SaveData()
    {
        PlayerPrefs.SetInt("Group" + currentGroup + "Quiz" + currentQuiz + "Stars", stars.currentEnabled);

        var wordsState = "";

        var words = quiz.GetComponentsInChildren<Word>();

        foreach (var w in words)
        {
            w.PrepareWordString();

            wordsState += w.word;
        }

        PlayerPrefs.SetString("Group" + currentGroup + "Quiz" + currentQuiz + "Words", wordsState);
    }

    #endregion Private Functions

    #region Public Functions

    /// <summary>
    /// Hides and destroys the banner and destroys the interstitial. It is called on Escape and
    /// before leaving for the quiz menu.
    /// </summary>
    public void OnBackPressed()
	{
		bannerView.Hide();
		// Clean up interstitial ad.

		interstitial.Destroy();
		// Clean up banner ad.
		bannerView.Destroy();
    }
    #endregion Public Functions
}
