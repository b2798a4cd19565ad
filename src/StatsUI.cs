/*
 * Statistics panel showing cash and coins from Global plus four counters read from PlayerPrefs,
 * where a missing key reads as zero. FillData refreshes every text on Start and again after a
 * reset. The Reset button asks for confirmation through a popup, and only the Yes callback clears
 * the values.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsUI : MonoBehaviour
{
    #region Singleton
    public static StatsUI Instance { get; private set; }

    public Text cashText;
    public Text coinsText;
    public Text gamesPlayedText;
    public Text gamesWonText;
    public Text winPercentageText;
    public Text biggestWinText;
    public Text largestBetText;

    void Awake()
    {
        // Recording the component here lets ShowUI reuse a panel that is already in the scene.
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        FillData();
    }

    #endregion

    #region Methods

    public static StatsUI ShowUI()
    {
        if (Instance == null)
        {
            string path = "UI/Stats";
            GameObject prefab = Resources.Load(path) as GameObject;
            GameObject go = UnityEngine.Object.Instantiate(prefab);
            GameObject panel = GameObject.Find("CanvasUIRoot");
            go.transform.SetParent(panel.transform, false);
            Instance = go.GetComponent<StatsUI>();
        }
        return Instance;
    }

    public void FillData()
    {
        cashText.text = "$" + Global.Cash.CommaFormatted();
        coinsText.text = Global.Coins.CommaFormatted();
        int gplayed = PlayerPrefs.GetInt("GamesPlayed", 0);
        gamesPlayedText.text = gplayed.CommaFormatted();
        int gwon = PlayerPrefs.GetInt("GamesWon", 0);
        gamesWonText.text = gwon.CommaFormatted();
        // Guards against dividing by zero; e.g. 3 wins out of 8 games gives 0.375, which "P1"
        // shows as a percent with one decimal (37.5).
        if (gplayed > 0)
        {
            winPercentageText.text = ((float)gwon / gplayed).ToString("P1");
        }
        else
        {
            winPercentageText.text = "N.A";
        }
        biggestWinText.text = "$" + PlayerPrefs.GetInt("BiggestWin", 0).CommaFormatted();
        largestBetText.text = "$" + PlayerPrefs.GetInt("LargestBet", 0).CommaFormatted();
    }

    public void ResetData()
    {
        // Restores the starting balance of 1000 cash and 0 coins and saves it through Global; then
        // the PlayerPrefs counters are zeroed and the texts refreshed.
        Global.Cash = 1000;
        Global.Coins = 0;
        Global.SavePrefs();

        PlayerPrefs.SetInt("GamesPlayed", 0);
        PlayerPrefs.SetInt("GamesWon", 0);
        PlayerPrefs.SetInt("BiggestWin", 0);
        PlayerPrefs.SetInt("LargestBet", 0);

        FillData();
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
                break;

            case "Reset":
                // Nothing is reset until the player confirms, and both answers are logged.
                PopupUI.ShowUI(PopupType.Popup).
                    SetData("Reset Stats?",
                    "Are you sure you want to reset your stats?",
                    () =>
                    {
                        ResetData();
                        AnalyticsController.LogEvent("ResetStats_Yes");
                    },
                    () =>
                    {
                        AnalyticsController.LogEvent("ResetStats_No");
                    });
                break;
        }
    }

    #endregion
}
