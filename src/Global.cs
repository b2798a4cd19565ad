/*
 * Holds the player's Coins and Cash as statics loaded from PlayerPrefs in Awake (Cash starts at
 * 1000 when never saved) and records play statistics in PlayerPrefs. Callers change a balance and
 * then call SavePrefs, which stores both values locally and sends them to the server profile.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public class Global : MonoBehaviour
{
    public static Global Instance { get; private set; }

    public static int Coins { get; set; }

    public static int Cash { get; set; }

    private void Awake()
    {
        Instance = this;
        Coins = PlayerPrefs.GetInt("Coins", 0);
        Cash = PlayerPrefs.GetInt("Cash", 1000);
    }

    // Use this for initialization
    void Start()
    {
        MineTo.Purchaser.instance.onPurchaseComplete = (int index) =>
        {
            // The purchase index picks the reward tier: index 0 adds 1500 and index 5 adds 100000.
            var rewardCash = new[] { 1500, 7500, 10000, 30000, 60000, 100000 };
            Cash += rewardCash[index];
            SavePrefs();
        };
        FB.Init(FB.ActivateApp);
    }

    public static void SavePrefs()
    {
        PlayerPrefs.SetInt("Coins", Coins);
        PlayerPrefs.SetInt("Cash", Cash);
        // Both values are sent as strings under the keys "points" and "coins".
        ServerHandler.Instance.StartCoroutine(ServerHandler.Instance.UpdateProfile(new Dictionary<string, string> { { "points", "" + Cash }, { "coins", "" + Coins } }));
    }

    public static void IncreaseGamesPlayed()
    {
        int gamesplayed = PlayerPrefs.GetInt("GamesPlayed", 0);
        PlayerPrefs.SetInt("GamesPlayed", gamesplayed + 1);
    }

    public static void IncreaseGamesWon()
    {
        int gameswon = PlayerPrefs.GetInt("GamesWon", 0);
        PlayerPrefs.SetInt("GamesWon", gameswon + 1);
    }

    /// <summary>
    /// Only a larger value replaces the record. With a record of 200, a bet of 150 leaves it at
    /// 200.
    /// </summary>
    public static void CalculateLargestBet(int bet)
    {
        int record = PlayerPrefs.GetInt("LargestBet", 0);
        if (bet > record)
        {
            PlayerPrefs.SetInt("LargestBet", bet);
        }
    }

    public static void CalculateBiggestWin(int winamount)
    {
        int record = PlayerPrefs.GetInt("BiggestWin", 0);
        if (winamount > record)
        {
            PlayerPrefs.SetInt("BiggestWin", winamount);
        }
    }
}
