using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundTests : GameTest
{
    private void PlaceBet()
    {
        Load("game2");
        StepUntil(() => BidUI.Instance != null);
        Engine.Step(0.1f);
        Click("Confirm");
    }

    [Fact]
    public void LocalSeatWinsThePot()
    {
        PlaceBet();
        Assert.Equal(600, Global.Cash);
        Assert.Equal("$800", HudUI.Instance.betAmountText.text);
        StepUntil(LocalTurn);
        DealPairs(0);
        Click("pull");
        StepUntil(() => GameSummaryUI.Instance != null);
        Engine.Step(1.5f);

        Assert.Equal(1400, Global.Cash);
        Assert.Equal(1, Global.Coins);
        Assert.Equal(1, PlayerPrefs.GetInt("GamesWon"));
        Assert.Equal(800, PlayerPrefs.GetInt("BiggestWin"));
        Assert.Equal(400, PlayerPrefs.GetInt("LargestBet"));
        Assert.Equal("$400", GameSummaryUI.Instance.betText.text);
        Assert.Equal("$800", GameSummaryUI.Instance.wonText.text);
        Assert.Equal("$1,400", GameSummaryUI.Instance.bankText.GetComponent<Text>().text);
        Assert.Equal("100.0 %", GameSummaryUI.Instance.winPercentageText.text.Replace("\u00a0", " "));
        Assert.Empty(Engine.Errors);
    }
}
