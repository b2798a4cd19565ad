/*
 * Presents the end-of-game summary. SetData fills the bet, win, bonus and bank figures and the
 * lifetime stats read from PlayerPrefs. The EarnMoney button offers a rewarded video that adds $50
 * through OnReward. Close leads to a play-again prompt that either reloads the current scene or
 * returns to the menu. SetData must follow ShowUI, because the counters get their start values
 * there.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameSummaryUI : MonoBehaviour
{
    public Text betText;
    public Text wonText;

    public CountAnimation bonusText;
    public CountAnimation bankText;

    public Text winPercentageText;
    public Text biggestWinText;
    public Text largestBetText;

    /// <summary>
    /// Running bonus total, kept so each reward adds to the amount SetData showed.
    /// </summary>
    private int bonus;

    public static GameSummaryUI Instance { get; private set; }

   
    private void Start()
    {
        GameController.Instance.MovePanelsBack(false);
    }

    public static GameSummaryUI ShowUI()
    {
        if (Instance == null)
        {
            GameObject go = Instantiate(Resources.Load("UI/GameSummary") as GameObject);
            GameObject target = GameObject.Find("CanvasUIRoot");
            go.transform.SetParent(target.transform, false);
            Instance = go.GetComponent<GameSummaryUI>();
        }

        return (Instance);
    }
    public void OnButtonDown()
    {
        SoundController.ButtonClick();
    }
    public void OnButtonPressed(GameObject sender)
    {
        switch (sender.name)
        {
            case "Close":
                Destroy(gameObject);
                PopupUI.ShowUI(PopupType.PopupPlayAgain).
                    SetData(string.Empty, string.Empty, () =>
                    {
                        AnalyticsController.LogEvent("PlayAgain_Yes");
                        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
                    }, () =>
                    {
                        AnalyticsController.LogEvent("PlayAgain_No");
                        SceneManager.LoadScene("menu");
                        // The fetch is started on ServerHandler rather than on this panel, because
                        // a coroutine on a destroyed MonoBehaviour would stop.
                        ServerHandler.Instance.StartCoroutine(ServerHandler.Instance.FetchLeaderboard());
                    });
                break;
            case "EarnMoney":
                AnalyticsController.LogEvent("EarnMoneyButton_GameSummery");
                // ShowRewardBasedVideo returns false when no video can be shown; a notice popup
                // then appears instead of the reward.
                if (!GoogleMobileAdsDemoScript.Instance.ShowRewardBasedVideo(OnReward))
                    PopupUI.ShowUI(PopupType.PopupVideoNotAvailable).SetData(string.Empty, string.Empty, null, null);
                break;
            case "Share":
                AnalyticsController.LogEvent("ShareButton_GameSummery");
                MineTo.IntentShare.Share(string.Empty);
                break;
        }
    }

    public void SetData(int bet, int won, int bonus)
    {
        betText.text = "$" + StringFormatMethods.CommaFormatted(bet);
        wonText.text = "$" + StringFormatMethods.CommaFormatted(won);
        this.bonus = bonus;
        bonusText.SetNumberFormatter(StringFormatMethods.CommaFormatted);
        bonusText.SetStart(bonus, "$", string.Empty);
        bankText.SetNumberFormatter(
            StringFormatMethods.CommaFormatted);
        bankText.SetStart(Global.Cash, "$", string.Empty);
        int played = PlayerPrefs.GetInt("GamesPlayed", 0);
        int wins = PlayerPrefs.GetInt("GamesWon", 0);
        // Guards the division when no game has been played. For example, 3 wins in 8 games gives
        // 0.375, which P1 formats as 37.5 percent.
        if (played > 0)
            winPercentageText.text = ((float) wins/played).ToString("P1");
        else
            winPercentageText.text = "N.A";

        biggestWinText.text = "$" + StringFormatMethods.CommaFormatted(PlayerPrefs.GetInt("BiggestWin", 0));
        largestBetText.text = "$" + StringFormatMethods.CommaFormatted(PlayerPrefs.GetInt("LargestBet", 0));
    }

    public void OnReward(bool isReward)
    {
        // A declined or unfinished video passes false and changes nothing. Otherwise the $50 is
        // saved before both counters move to their new totals.
        if (!isReward) return;
        bonus += 50;
        Global.Cash += 50;
        Global.SavePrefs();
        bonusText.SetFinal(bonus);
        bankText.SetFinal(Global.Cash);
    }
}
