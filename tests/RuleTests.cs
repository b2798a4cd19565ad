using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RuleTests : GameTest
{
    /// <summary>
    /// The wild setting is stored before the scene loads so the round is built with it; the named
    /// cards go to seat 1.
    /// </summary>
    private Player Seat(bool wild, params string[] names)
    {
        PlayerPrefs.SetInt("IsWild", wild ? 1 : 0);
        Load("game2");
        // Dealing by name takes each card out of the deck, so the deck is filled first.
        CardDeck.Instance.InitDeck();
        Game.players[1].hand.SetCardsFromJsonList(names.ToList<object>());
        return Game.players[1];
    }

    private static string Names(CardHand hand)
    {
        return string.Join(",", hand.GetCardsJsonList());
    }

    /// <summary>
    /// Arguments are wild, expected win, then the hand. With wilds on, each 2 covers one unpaired
    /// card: "2H,2D,5S,5C,9H,KD" wins (5s pair, two 2s cover 9H and KD), but "2H,5S,5C,9H,KD,QD"
    /// has one 2 for three singles and loses.
    /// </summary>
    [Theory]
    [InlineData(true, true, "3H", "3D", "5S", "5C", "9H", "9D")]
    [InlineData(true, false, "3H", "3D", "5S", "5C", "9H", "KD")]
    [InlineData(true, true, "2H", "2D", "2S", "5C", "9H", "KD")]
    [InlineData(true, true, "2H", "2D", "5S", "5C", "9H", "KD")]
    [InlineData(true, false, "2H", "5S", "5C", "9H", "KD", "QD")]
    [InlineData(false, false, "2H", "2D", "2S", "5C", "9H", "KD")]
    [InlineData(false, true, "2H", "2D", "5S", "5C", "9H", "9D")]
    public void IsWinnerNeedsPairsOrEnoughWilds(bool wild, bool wins, params string[] cards)
    {
        Assert.Equal(wins, Seat(wild, cards).IsWinner());
    }

    [Fact]
    public void CanUseCardTakesWildsAndUnpairedFacesOnly()
    {
        var seat = Seat(true, "3H", "3D", "9H", "KD", "QS");
        // IsWinner marks the paired slots as force-shown, and the last assert expects only the
        // 3H/3D pair to be marked.
        seat.IsWinner();
        Assert.True(seat.CanUseCard(new Card { face = 9 }));
        // A face already paired in the hand is refused, while an unpaired face or a wild 2 is
        // taken.
        Assert.False(seat.CanUseCard(new Card { face = 3 }));
        Assert.True(seat.CanUseCard(new Card { face = 2 }));
        Assert.Equal(new[] { true, true, false, false, false }, seat.hand.hand.Take(5).Select(s => s.IsForceShow));
    }

    [Fact]
    public void SeatWantingTheLiveCardTakesTheTurnOutOfOrder()
    {
        StartRound("game4");
        Give(1, "KC", "4H", "4D", "6S", "6C", "KH");
        // Seat 2 can pair its 9H with the 9D that seat 0 discards, leaving only QC unpaired.
        Give(2, "QC", "3H", "3D", "5S", "5C", "9H");
        Give(0, "JD", "9D", "7H", "7D", "8S", "8C");
        PullAndDiscard("9D");
        StepUntil(() => Game.players[2].chatBubble.activeSelf, 2);
        StepUntil(() => GameSummaryUI.Instance != null);

        Assert.Equal(5, Game.players[1].hand.TotalCardsCount());
        Assert.Equal(2, Game.playerIndex);
        Assert.Equal("$0", GameSummaryUI.Instance.wonText.text);
    }

    [Fact]
    public void DeckDealsFromTheEndAndKeepsEachCardOnce()
    {
        Load("game2");
        var deck = CardDeck.Instance;
        deck.InitDeck();
        Assert.Equal(52, deck.GetDeck().Count);
        Assert.Equal(52, deck.GetDeck().Distinct().Count());
        Card last = deck.GetDeck()[51];
        // Cards are dealt from the end of the list, so the last card comes out first.
        Assert.Same(last, deck.GetRandomCard());
        Assert.Equal(51, deck.GetDeck().Count);
        // Inserting a card that is already in the deck leaves the count unchanged.
        deck.InsertCard(0, deck.GetDeck()[10]);
        Assert.Equal(51, deck.GetDeck().Count);
        deck.InsertCard(0, last);
        Assert.Same(last, deck.GetDeck()[0]);
        Card queen = deck.GetCard("QH");
        Assert.Equal(12, queen.face);
        Assert.Equal(Suit.Heart, queen.suit);
        // GetCard removes the card, so asking for it a second time returns null.
        Assert.Null(deck.GetCard("QH"));

        // Every card is as likely as any other to be dealt first: from clock-like seeds, each lands
        // on top about 1000 times in 52000 shuffles.
        var order = new List<Card>(deck.deck);
        var onTop = new Dictionary<Card, int>();
        // 52000 / 52 = 1000 expected per card; the standard deviation is about sqrt(52000 · 1/52 ·
        // 51/52) ≈ 31, so 850..1150 allows roughly ±4.8 of them.
        for (int i = 0; i < 52000; i++)
        {
            PseudoRandom.Seed = Random.Range(0, int.MaxValue);
            // Each shuffle starts from the same order, so only the seed varies.
            var shuffled = new List<Card>(order);
            deck.Sort(shuffled);
            // Index 51 is the end of the list, the card that would be dealt first.
            onTop[shuffled[51]] = onTop.GetValueOrDefault(shuffled[51]) + 1;
        }
        Assert.All(order, card => Assert.InRange(onTop.GetValueOrDefault(card), 850, 1150));
    }

    [Fact]
    public void SortPutsPairsFirstThenFaceThenSuitAndTheListRoundTrips()
    {
        var seat = Seat(true, "KD", "9C", "9H", "4S", "AS");
        seat.hand.hand[0].IsForceShow = true;
        seat.hand.hand[4].IsForceShow = true;
        seat.hand.SortCards();
        // The force-shown KD and AS sort ahead of the rest. A sixth, empty slot is listed as 0.
        Assert.Equal("AS,KD,4S,9H,9C,0", Names(seat.hand));

        var list = seat.hand.GetCardsJsonList();
        // The cards go back into the deck first, because dealing the list by name pulls each card
        // from the deck.
        foreach (var slot in seat.hand.hand.Where(s => s.GetCard() != null))
        {
            CardDeck.Instance.InsertCard(0, slot.GetCard());
        }
        Game.players[0].hand.SetCardsFromJsonList(list);
        Assert.Equal("AS,KD,4S,9H,9C,0", Names(Game.players[0].hand));
    }

    [Fact]
    public void NumbersAreCommaFormatted()
    {
        Assert.Equal("0", StringFormatMethods.CommaFormatted(0));
        Assert.Equal("999", 999.CommaFormatted());
        Assert.Equal("1,000,005", 1000005.CommaFormatted());
        // Values beyond the int range use the long overload.
        Assert.Equal("12,345,678,901", StringFormatMethods.CommaFormatted(12345678901L));
        // 75 seconds are shown as 01:15.
        Assert.Equal("01:15", StringFormatMethods.GetFormattedStringOfGivenSeconds(75));
    }
}
