using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : GameTest
{
    /// <summary>
    /// Setting text does not raise onEndEdit, so it is invoked so that the form's checks run as if
    /// editing had finished.
    /// </summary>
    private static void Type(string field, string text)
    {
        var input = GameObject.Find(field).GetComponent<InputField>();
        input.text = text;
        input.onEndEdit.Invoke(text);
    }

    [Fact]
    public void SummaryEarnsMoneyPlaysAgainAndGoesBackToTheMenu()
    {
        StartRound();
        WinRound();
        Click("EarnMoney");
        // The award needs game time to land before cash and the bank text are read.
        Engine.Step(1.5f);
        Assert.Equal(1450, Global.Cash);
        Assert.Equal("$50", GameSummaryUI.Instance.bonusText.GetComponent<Text>().text);
        Assert.Equal("$1,450", GameSummaryUI.Instance.bankText.GetComponent<Text>().text);
        Click("Share");
        Click("Close");
        Click("Yes");
        StepUntil(() => BidUI.Instance != null);
        // Playing again counts another game played.
        Assert.Equal(2, PlayerPrefs.GetInt("GamesPlayed"));

        Click("Confirm");
        StepUntil(LocalTurn);
        WinRound();
        Click("Close");
        Click("No");
        Engine.Step(0.5f);
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void StatsShowAndResetAfterTheConfirm()
    {
        PlayerPrefs.SetInt("Cash", 2500);
        PlayerPrefs.SetInt("GamesPlayed", 8);
        PlayerPrefs.SetInt("GamesWon", 3);
        PlayerPrefs.SetInt("BiggestWin", 12000);
        Load("menu");
        Click("Stats");
        Assert.Equal("$2,500", TextOf("cashText"));
        Assert.Equal("8", TextOf("gamesPlayedText"));
        // 3 of 8 games won is 37.5 percent; only the start is checked because the digits after it
        // are not fixed here.
        Assert.StartsWith("37.5", TextOf("winPercentageText"));
        Assert.Equal("$12,000", TextOf("biggestWinText"));
        Click("Reset");
        // Declining the confirm keeps every stat.
        Click("No");
        Assert.Equal("8", TextOf("gamesPlayedText"));
        Click("Reset");
        Click("Yes");
        Assert.Equal("$1,000", TextOf("cashText"));
        Assert.Equal("0", TextOf("gamesPlayedText"));
        // With no games played there is no ratio to show.
        Assert.Equal("N.A", TextOf("winPercentageText"));
        Assert.Equal(0, PlayerPrefs.GetInt("BiggestWin"));
    }

    [Fact]
    public void FormSignUpRefusesBadFieldsThenReachesTheLeaderboard()
    {
        Load("menu");
        Click("Leaderboard");
        // The name and the e-mail ("joe@" has no domain) must be refused and marked red, so
        // Register must not log in.
        Type("nameCustom", "Crap Joe");
        Type("emailCustom", "joe@");
        Type("locationCustom", "Austin");
        Assert.Equal(Color.red, RegistrationUI.Instance.nameCustom.textComponent.color);
        Assert.Equal(Color.red, RegistrationUI.Instance.emailCustom.textComponent.color);
        Click("Register");
        Assert.Equal(Color.red, RegistrationUI.Instance.nameCustom.placeholder.color);
        Assert.False(ServerHandler.Instance.isLoggedIn);

        Type("nameCustom", "Joe");
        Type("emailCustom", "joe@example.com");
        Click("Register");
        Assert.True(ServerHandler.Instance.isLoggedIn);
        Assert.True(LeaderboardUI.Instance != null);

        Load("menu");
        Click("Leaderboard");
        Assert.Equal("Joe", LeaderboardUI.Instance.leaderName.text);
        Assert.Equal("Current Rank: 1", LeaderboardUI.Instance.myRank.text);
    }

    [Fact]
    public void FacebookSignUpAsksForTheEmailThenReachesTheLeaderboard()
    {
        // The Facebook first name becomes the leaderboard name, but an e-mail is still required.
        Facebook.Unity.FB.LocalFirstName = "Fay";
        Load("menu");
        Click("Leaderboard");
        Type("locationFB", "Austin");
        Click("Fb");
        Assert.Equal(Color.red, RegistrationUI.Instance.emailFB.placeholder.color);
        Assert.False(ServerHandler.Instance.isLoggedIn);
        Type("emailFB", "fay@example.com");
        Click("Fb");
        Assert.True(ServerHandler.Instance.isLoggedIn);

        Load("menu");
        Click("Leaderboard");
        Assert.Equal("Fay", LeaderboardUI.Instance.leaderName.text);
    }

    [Fact]
    public void WeeklyPrizeIsClaimedWithEnoughCoinsAndOpensTheShopWithout()
    {
        SignUp("Ann", "ann@example.com", "test-device");
        SignUp("Bob", "bob@example.com", "other-device");
        Post("SaveUserWins", "UserId", "1", "WinCount", "1");
        Post("EndWeek");
        Post("UpdateBonusCollectStatus", "UserId", "1", "CoinsCollected", "1", "Title", "Weekly Prize");
        Post("SaveUserWins", "UserId", "2", "WinCount", "2");
        PlayerPrefs.SetInt("Coins", 99);
        Load("menu");
        Click("Leaderboard");
        // This device belongs to Ann, so Bob leads with two wins this week and Ann's own rank
        // shows as 2.
        Assert.Equal("Bob", LeaderboardUI.Instance.leaderName.text);
        Assert.Equal("<color=#00FF00FF>2.</color>", GameObject.Find("rank").GetComponent<Text>().text);
        Click("Next");
        // The prize costs 100 coins. With 99 coins, claiming opens the shop instead.
        Assert.Equal("100", TextOf("status"));
        Assert.Equal("CLAIM PRIZE", TextOf("buttonText"));
        Click("ClaimGift");
        Assert.True(InAppPurchaseUI.Instance != null);
        Click("Close");

        Global.Coins = 150;
        Click("ClaimGift");
        // 150 - 100 = 50, and a reload must not undo the spend.
        Assert.Equal(50, Global.Coins);
        Assert.Equal("CLAIMED!", TextOf("status"));
        Assert.Contains("\"bonus_collected\":\"1\"", new WWW(ApiList.FetchLeaderboardUrl).text);
        Load("menu");
        Assert.Equal(50, Global.Coins);
        Assert.Contains("\"coins\":50", new WWW(ApiList.GetProfileDataUrl + "?UserId=1").text);
    }

    [Fact]
    public void ShopLeavesCashUnpaidAndAddsAPaidReward()
    {
        Load("menu");
        Click("Shop");
        Assert.Equal(MineTo.Purchaser.kPrices[5], InAppPurchaseUI.Instance.pricesText[5].text);
        // An unpaid purchase leaves cash at the starting 1000.
        Click("Buy1");
        Assert.Equal(1000, Global.Cash);
        MineTo.Purchaser.instance.answersPaid = true;
        Click("Buy1");
        // A paid Buy1 adds 7500 to 1000 and saves it to prefs.
        Assert.Equal(8500, Global.Cash);
        Assert.Equal(8500, PlayerPrefs.GetInt("Cash"));
    }

    [Fact]
    public void ServerSyncTakesHigherCountsAndPaysTheWeeklyWinnerOnce()
    {
        SignUp("Ann", "ann@example.com", "test-device");
        Post("UpdateUserProfile", "UserId", "1", "points", "5000", "coins", "7");
        Post("SaveUserWins", "UserId", "1", "WinCount", "2");
        Post("EndWeek");
        Load("menu");
        // The server's higher points and coins replace the local values when the menu loads.
        Assert.Equal(5000, Global.Cash);
        Assert.Equal(7, Global.Coins);
        Engine.Step(5);
        Assert.Equal("You've topped the weekly leaderboard. Here is your 200 coin win bonus.", GameObject.FindObjectOfType<PopupUI>().message.text);
        Engine.Step(3.5f);
        // The weekly winner bonus is paid after the popup: 7 + 200 = 207, and that total is sent
        // to the server.
        Assert.Equal(207, Global.Coins);
        Assert.Contains("\"coins\":207", new WWW(ApiList.GetProfileDataUrl + "?UserId=1").text);

        Load("menu");
        Engine.Step(6);
        // A second load must not show the popup or pay the bonus again.
        Assert.Null(GameObject.FindObjectOfType<PopupUI>());
        Assert.Equal(207, Global.Coins);
    }

    [Fact]
    public void ConfigFillsTheTickerTheAdBannerAndThePhrases()
    {
        Load("menu");
        Assert.Equal("Welcome to the table!", TextOf("text"));
        Assert.Equal(3, XmlHandler.Instance.tickerMessages.Count);
        var ad = GameObject.FindObjectOfType<TopAD>();
        Assert.Equal(728, ad.adimage.sprite.texture.width);
        var output = new StringWriter();
        var console = Console.Out;
        // Clicking the ad writes its link to the console, so the output is captured for the click
        // only.
        Console.SetOut(output);
        Click("TopAD");
        Console.SetOut(console);
        Assert.Contains("http://www.promo-site.example/ad", output.ToString());
        Assert.Contains("$1,500", XmlHandler.Instance.GetPhrase(true, 1500));
        Assert.DoesNotContain("took", XmlHandler.Instance.GetPhrase(false, 1500));
    }

    [Fact]
    public void MenuOptionsShowOnSettingsAndDecideTheNextRound()
    {
        Load("menu");
        // Each click moves an option off its default: 4 players, and wild, betting, timer and skip
        // turn off.
        foreach (var option in new[] { "Players", "Wild", "Betting", "Timer", "SkipTurn" })
        {
            Click(option);
        }
        Click("Settings");
        Assert.Equal("4", GameSettingsUI.Instance.players.text);
        Assert.Equal("OFF", GameSettingsUI.Instance.wild.text);
        Assert.Equal("OFF", GameSettingsUI.Instance.skipTurn.text);
        Click("Close");
        Click("Play");
        StepUntil(LocalTurn);
        Assert.Equal(4, Game.players.Count);
        Assert.False(GameController.IsWildCardEnabled);
        Assert.Equal("OFF", HudUI.Instance.betAmountText.text);
        Assert.False(HudUI.Instance.IsTimerActive());
        // With betting off, no bid screen is shown before the round.
        Assert.True(BidUI.Instance == null);
    }

    [Fact]
    public void PauseStopsTheRoundsClockAndResumeGoesOn()
    {
        StartRound();
        Click("Pause");
        string shown = HudUI.Instance.timerText.text;
        // While paused, the round clock must not move even over 20 seconds of game time.
        Engine.Step(20);
        Assert.Equal(shown, HudUI.Instance.timerText.text);
        Click("Close");
        Engine.Step(2);
        Assert.NotEqual(shown, HudUI.Instance.timerText.text);
        Click("Pause");
        Click("Menu");
        Engine.Step(0.1f);
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
        // Leaving through the pause menu must leave time running at normal speed.
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void SoundSwitchAndVolumesAreKeptAcrossANewStart()
    {
        Load("menu");
        SoundController.MusicVolume = 0.5f;
        // Switching sound off zeroes the sound volume but keeps the music volume.
        Click("Sound");
        Assert.False(SoundController.IsVolume);
        Assert.Equal(0, SoundController.SoundVolume);

        // Resetting the engine and registering the scenes again acts as a fresh start, with saved
        // prefs kept.
        Engine.Reset();
        Scenes.Register();
        Load("menu");
        Assert.False(SoundController.IsVolume);
        Click("Sound");
        // Switching sound back on restores the music volume that was set before the restart.
        Assert.Equal(0.5f, SoundController.MusicVolume);
        Assert.Equal("ON", GameObject.FindObjectOfType<MenuUI>().sound.text);
    }
}
