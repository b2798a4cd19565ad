using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundTests : GameTest
{
    [Fact]
    public void LocalSeatWinsThePotAndTheWinIsSent()
    {
        SignUp("Ann", "ann@example.com", "test-device");
        StartRound();
        // 600 is left after the 400 bet. The HUD shows the pot, twice the bet.
        Assert.Equal(600, Global.Cash);
        Assert.Equal("$800", HudUI.Instance.betAmountText.text);
        Vector3 panelIn = Game.player1Panel.transform.position;
        WinRound();
        // A won round slides the local player's panel 2000 units down.
        Assert.Equal(panelIn - Vector3.up * 2000, Game.player1Panel.transform.position);

        // The 600 left after the bet plus the 800 pot gives 1400.
        Assert.Equal(1400, Global.Cash);
        Assert.Equal(1, Global.Coins);
        Assert.Equal(1, PlayerPrefs.GetInt("GamesWon"));
        Assert.Equal(800, PlayerPrefs.GetInt("BiggestWin"));
        Assert.Equal(400, PlayerPrefs.GetInt("LargestBet"));
        Assert.Equal("$400", GameSummaryUI.Instance.betText.text);
        Assert.Equal("$800", GameSummaryUI.Instance.wonText.text);
        Assert.Equal("$1,400", GameSummaryUI.Instance.bankText.GetComponent<Text>().text);
        Assert.Contains("\"win_count\":1", new WWW(ApiList.GetProfileDataUrl + "?UserId=1").text);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AnotherSeatWinsWithTheLiveCardAfterTwoTaps()
    {
        StartRound();
        Give(1, "9D", "3H", "3D", "5S", "5C", "9H");
        PullAndDiscard("9D");
        StepUntil(() => GameSummaryUI.Instance != null);

        Assert.Equal("$0", GameSummaryUI.Instance.wonText.text);
        Assert.Equal(600, Global.Cash);
        Assert.Equal(0, PlayerPrefs.GetInt("GamesWon"));
        Assert.Equal(6, Game.players[1].hand.TotalCardsCount());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PickedLiveCardLeavesTheWasteCardOnlyAsTheLiveCard()
    {
        StartRound();
        Give(1, "8S", "3H", "3D", "5S", "5C", "9H");
        Give(0, "KD", "4H", "4D", "6S", "6C", "7H");
        PullAndDiscard("KD");
        StepUntil(() => LocalTurn() && Game.waste.GetCard() != null);
        // Pick only once it is the local turn and the discarded KD lies on the waste pile.
        Click("pick");

        Assert.Equal("KD", Game.live.GetCard().name);
        Assert.Null(Game.waste.GetCard());
        Assert.DoesNotContain(Game.live.GetCard(), CardDeck.Instance.GetDeck());
        Assert.Empty(Engine.Errors);
    }

    [Theory]
    [InlineData("7", 500, 1)]
    [InlineData("2", 2500, 3)]
    [InlineData("Q", 1000, 2)]
    public void FourOfAKindPaysItsBonus(string face, int bonus, int coins)
    {
        StartRound();
        WinRound("9D", face + "H", face + "D", face + "S", face + "C", "9H");

        // The 1400 of a plain win plus the four-of-a-kind bonus. The coins are the bonus coins
        // plus the one every win gives.
        Assert.Equal(1400 + bonus, Global.Cash);
        Assert.Equal(coins + 1, Global.Coins);
        Assert.Equal("$" + bonus.CommaFormatted(), GameSummaryUI.Instance.bonusText.GetComponent<Text>().text);
    }

    [Fact]
    public void BetPickerStepsMinimumAndAllIn()
    {
        PlayerPrefs.SetInt("Cash", 1010);
        Load("game2");
        StepUntil(() => BidUI.Instance != null);
        Engine.Step(0.1f);
        var bid = BidUI.Instance;
        Assert.Equal("$25", bid.minBet.text);
        Assert.Equal("$400", bid.bet.text);
        bid.slider.value = 0;
        Assert.Equal("$25", bid.bet.text);
        // Below the top step, the bet is 25 times the slider value: 39 gives 975, and 0 gives the
        // 25 minimum. The top step, 40, bets the whole 1010 rather than 1000.
        bid.slider.value = 39;
        Assert.Equal("$975", bid.bet.text);
        bid.slider.value = 40;
        Assert.Equal("$1,010", bid.bet.text);
        Click("Confirm");
        Assert.Equal(0, Global.Cash);
        Assert.Equal(1010, PlayerPrefs.GetInt("LargestBet"));
        // All-in leaves no cash, and the pot is twice the 1010 bet.
        Assert.Equal("$2,020", HudUI.Instance.betAmountText.text);

        PlayerPrefs.SetInt("Cash", 60);
        Load("game2");
        StepUntil(() => BidUI.Instance != null);
        Engine.Step(0.1f);
        Assert.Equal("$5", BidUI.Instance.minBet.text);
        Assert.Equal("$24", BidUI.Instance.bet.text);
    }

    [Fact]
    public void TimerRunsOutAndTheSeatIsPlayedForThePlayer()
    {
        StartRound();
        // The turn timer starts at 15 seconds and turns red near its end. At 15.5 seconds a popup
        // shows and the seat is played automatically.
        Assert.Equal("15", HudUI.Instance.timerText.text);
        Engine.Step(14.5f);
        Assert.Equal(Color.red, HudUI.Instance.timerText.color);
        Engine.Step(1);
        Assert.NotNull(GameObject.FindObjectOfType<PopupUI>());
        Assert.False(HudUI.Instance.IsTimerActive());
        StepUntil(() => Game.playerIndex == 1, 5);

        // The automatic turn leaves five cards in the hand and puts a card on the live pile.
        Assert.Equal(5, Game.players[0].hand.TotalCardsCount());
        Assert.NotNull(Game.live.GetCard());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void VideoOfferWhenCashIsUnderFive()
    {
        PlayerPrefs.SetInt("Cash", 3);
        Load("game2");
        Click("Yes");
        var message = GameObject.FindObjectOfType<PopupUI>().message.text;
        // The reward is read back from the popup text, with commas removed, because the test
        // cannot know it in advance.
        int reward = int.Parse(message.Replace("You have received $", "").Replace(",", ""));
        Assert.Equal(3 + reward, Global.Cash);
        Engine.Step(3.1f);
        Engine.Click("No");
        StepUntil(() => BidUI.Instance != null);

        // With no video ready, accepting the offer and then closing it leads back to the menu.
        GoogleMobileAdsDemoScript.Instance.isVideoReady = false;
        PlayerPrefs.SetInt("Cash", 3);
        Load("game2");
        Click("Yes");
        Click("Close");
        Engine.Step(0.1f);
        Assert.Equal("menu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
