/*
 * Weekly bonus panel: Start fills the title, duration and prize text from XmlHandler, waits for
 * the gift image, and sets the claim status from ServerHandler's last-week winner, week number and
 * collected flag. The coin cost appears and the button switches to claiming only when this player
 * is the winner for the current prize week and has not collected. CollectPrize then spends the
 * coins, records the claim on the server and saves locally, or it opens the purchase screen when
 * coins fall short.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class WeeklyBonusUI : MonoBehaviour
{
    #region Singleton
    public static WeeklyBonusUI Instance;

    public Image giftImage;
    public Text status;
    public Text title;
    public Text duration;
    public Text info;
    public GameObject coinIcon;
    public Text buttonText;

    bool isPrizeOwner;

    void Start()
    {
        StartCoroutine(SetImage());

        //data
        title.text = XmlHandler.Instance.bonusTitle;
        duration.text = XmlHandler.Instance.weekDuration;
        info.text = XmlHandler.Instance.prizeInfo + "\n\nRequirements:\n" + XmlHandler.Instance.prizeReq;

        // Either no winner is known or the winner is someone else: the status then only reflects
        // whether a bonus was collected for the current prize week.
        if (ServerHandler.Instance.lastweekwinner == null || !ServerHandler.Instance.lastweekwinner.id.Equals(ServerHandler.Instance.profile.id))
        {
            if (ServerHandler.Instance.bonusCollected && ServerHandler.Instance.lastweek == XmlHandler.Instance.prizeWeek)
            {
                status.text = "CLAIMED!";
            }
            else
            {
                status.text = "NOT CLAIMED!";
            }
        }
        else
        {
            if (ServerHandler.Instance.lastweekwinner != null)
            {
                // The winner's entry is for a different week than the current prize week, so there
                // is nothing to claim now.
                if (ServerHandler.Instance.lastweek != XmlHandler.Instance.prizeWeek)
                {
                    status.text = "NOT CLAIMED!";
                }
                else
                {
                    if (ServerHandler.Instance.bonusCollected)
                    {
                        status.text = "CLAIMED!";
                    }
                    else
                    {
                        // Claimable: the status shows the cost in coins, and isPrizeOwner turns
                        // both buttons into claim buttons.
                        status.text = "" + XmlHandler.Instance.prizeCost;
                        coinIcon.SetActive(true);
                        buttonText.text = "CLAIM PRIZE";
                        isPrizeOwner = true;
                    }
                }
            }
        }
    }

    IEnumerator SetImage()
    {
        //wait for gift image to download
        while (XmlHandler.Instance.giftImage == null)
            yield return 0;

        giftImage.sprite = XmlHandler.Instance.giftImage;
    }

    #endregion

    #region Methods

    public static WeeklyBonusUI ShowUI()
    {
        if (Instance == null)
        {
            string path = "UI/WeeklyBonus";
            GameObject prefab = Resources.Load(path) as GameObject;
            GameObject go = UnityEngine.Object.Instantiate(prefab);
            GameObject panel = GameObject.Find("CanvasUIRoot");
            go.transform.SetParent(panel.transform, false);
            Instance = go.GetComponent<WeeklyBonusUI>();
        }
        return Instance;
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
                AnalyticsController.LogEvent("WeeklyBonusClose");

                Destroy(gameObject);
                break;

            case "Leaderboard":
                // While isPrizeOwner is set, this button claims the prize; otherwise it opens the
                // leaderboard and closes this panel.
                if (isPrizeOwner)
                    CollectPrize();
                else
                {
                    AnalyticsController.LogEvent("LeaderboardButtonPressedFromWeeklyBonusScreen");

                    LeaderboardUI.ShowUI();
                    Destroy(gameObject);
                }
                break;

            case "ClaimGift":
                if (isPrizeOwner)
                    CollectPrize();
                break;
        }
    }

    void CollectPrize()
    {
        // E.g. with a cost of 500 and 620 coins, 120 coins remain; with 400 coins the purchase
        // screen opens and nothing changes.
        if (Global.Coins >= XmlHandler.Instance.prizeCost)
        {
            Global.Coins -= XmlHandler.Instance.prizeCost;

            AnalyticsController.LogEvent("CLAIMPRIZEButtonPressedFromWeeklyBonusScreen");

            //update ui
            coinIcon.SetActive(false);
            isPrizeOwner = false;
            buttonText.text = "Weekly Leaders";
            status.text = "CLAIMED!";

            // Started on ServerHandler rather than on this panel, so the request keeps running if
            // the panel is destroyed.
            ServerHandler.Instance.StartCoroutine(ServerHandler.Instance.UpdateBonusStatus(ServerHandler.Instance.userID, "BonusCollected", 1));

            Global.SavePrefs();
            // Setting the flag locally makes Start show CLAIMED the next time the panel opens for
            // the same prize week.
            ServerHandler.Instance.bonusCollected = true;
        }
        else
        {
            InAppPurchaseUI.ShowUI();
        }
    }

    #endregion
}
