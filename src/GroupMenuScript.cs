/*
 * Shows the list of crossword groups and unlocks them from saved stars. On the first Update, for
 * each list item i it adds up the saved stars of quizzes 0 to 8 of group i, sets medals from the
 * average, and unlocks the next group when the total is at least 18 and the ninth quiz has stars.
 * The first unlock of each group shows an info popup, plus a review popup for group 1, and saves a
 * "Group{n}Unlocked" flag. When group 11 meets the same condition, a completion popup appears
 * once, guarded by "GameComplete".
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GroupMenuScript : MonoBehaviour
{
    private ListItem[] listItems;

    public GameObject popUpMessage;

    public GameObject popUpInfo;

    public GameObject popUpReview;

    public GameObject completeAllGroups;

    /// <summary>
    /// Makes LoadData run once, on the first Update after Start has collected the list items.
    /// </summary>
    private bool loadData = true;

    // Use this for initialization
    private void Start()
    {
        listItems = GetComponentsInChildren<ListItem>();
    }

    // Update is called once per frame
    private void Update()
    {
        if (loadData)
        {
            loadData = false;
            LoadData();
        }

        if (Input.GetKeyDown(KeyCode.Escape)) // Back Button in Mobiles or ESC in PC
        {
            OnBackClick();
        }
    }

    private void LoadData()
    {
        for (var i = 0; i < listItems.Length; i++)
        {
            var gameGroupStars = 0;
            var unlockNext = false;

            for (var j = 0; j < 9; j++)
            {
                gameGroupStars += PlayerPrefs.GetInt("Group" + i + "Quiz" + j + "Stars", 0);
            }

            // Integer division: a total of 20 stars gives 20 / 9 = 2 medals.
            listItems[i].setMedals(gameGroupStars / 9);

            if (gameGroupStars >= 18 && PlayerPrefs.GetInt("Group" + i + "Quiz" + 8 + "Stars", 0) > 0)
            {
                unlockNext = true;
            }

            // The i + 1 < 12 check keeps unlocking within twelve groups.
            if (unlockNext && i + 1 < 12)
            {
                listItems[i + 1].SetPlayOrLocked(false);

                if (PlayerPrefs.GetInt("Group" + (i + 1) + "Unlocked", 0) == 0)
                {
                    if (i + 1 == 1)
                    {
                        popUpReview.SetActive(true);
                    }

                    popUpInfo.SetActive(true);
                }
                // Written on every load, but the popups show only while the flag was still 0.
                PlayerPrefs.SetInt("Group" + (i + 1) + "Unlocked", 1);
            }
        }

        if (PlayerPrefs.GetInt("Group" + 11 + "Unlocked", 0) == 1)
        {
            var gameGroupStars = 0;
            for (var j = 0; j < 9; j++)
            {
                gameGroupStars += PlayerPrefs.GetInt("Group" + 11 + "Quiz" + j + "Stars", 0);
            }

            if (gameGroupStars >= 18 && PlayerPrefs.GetInt("Group" + 11 + "Quiz" + 8 + "Stars", 0) > 0 && PlayerPrefs.GetInt("GameComplete", 0) == 0)
            {
                completeAllGroups.SetActive(true);
                PlayerPrefs.SetInt("GameComplete", 1);
            }
        }
    }

    public void ShowLockedMessage()
    {
        popUpMessage.SetActive(true);
    }

    public void PopUpButtonClick()
    {
        popUpMessage.SetActive(false);
    }

    public void CompleteButtonClick()
    {
        completeAllGroups.SetActive(false);

    }

    public void PopUpButtonReviewClickYes()
    {
        popUpReview.SetActive(false);
        // Adds 10 help points, starting from 0 if the key has never been set, before opening the
        // store page.
        PlayerPrefs.SetInt("Help Points", PlayerPrefs.GetInt("Help Points", 0) + 10);
        RateUs();
    }

    public void PopUpButtonReviewClickNo()
    {
        popUpReview.SetActive(false);
    }

    public void PopUpInfoClick()
    {
        popUpInfo.SetActive(false);
    }

    public void OnBackClick()
    {
        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Opens the app's store listing through the market URI scheme.
    /// </summary>
    public void RateUs()
    {
        Application.OpenURL("market://details?id=com.Teltavia.crucigramas");
    }
}
