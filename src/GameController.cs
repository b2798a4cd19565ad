/*
 * Runs one round of a card-pairing game. It slides the player panels in, takes a bet (or offers
 * reward-video cash when Cash is under 5), deals five cards each from a rotating dealer seat, and
 * then cycles turns. Each turn picks the live card or pulls from the deck, checks for a winner,
 * then discards; the discard moves the old live card to the waste slot and back into the deck.
 * Settings come from PlayerPrefs in Awake, and Player objects call back through the static
 * Instance. The shared playerIndex must point at a seat before the pick, pull and play handlers
 * run.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so Player code reaches the controller of the loaded scene without holding
    /// a reference.
    /// </summary>
    public static GameController Instance = null;

    public List<Player> players;
    public Transform deckPos;
    public CardVisibility waste;
    public CardVisibility live;

    public GameObject pick;
    public GameObject pull;
    public GameObject play;

    /// <summary>
    /// Each option is read in Awake; a key that was never saved counts as enabled, because its
    /// default is 1.
    /// </summary>
    public static bool IsWildCardEnabled { get; private set; }
    public static bool IsTimerEnabled { get; private set; }
    public static bool IsBettingEnabled { get; private set; }
    public static bool IsSkipTurnEnabled { get; private set; }

    /// <summary>
    /// -1 means no turn has started yet, so the first NextPlayerTurn skips DisableTurn.
    /// </summary>
    public int playerIndex = -1;
    /// <summary>
    /// These counters are static, so the dealer seat keeps rotating across rounds. One counter
    /// serves four-player tables and the other serves every other table size.
    /// </summary>
    private static int dealerIndex2 = 0;
    private static int dealerIndex4 = 0;
    public GameObject[] dealerIndicators;

    public GameObject player1Panel;
    public GameObject player2Panel;
    public GameObject player3Panel;
    public GameObject player4Panel;
    public GameObject tablePanel;

    public int BetAmount { get; private set; }

    private void Awake()
    {
        Instance = this;
        IsWildCardEnabled = PlayerPrefs.GetInt("IsWild", 1) == 1;
        IsTimerEnabled = PlayerPrefs.GetInt("IsTimer", 1) == 1;
        IsBettingEnabled = PlayerPrefs.GetInt("IsBetting", 1) == 1;
        IsSkipTurnEnabled = PlayerPrefs.GetInt("IsSkipTurn", 1) == 1;
    }

    // Use this for initialization
    void Start()
    {
        // Each panel is pushed 2000 units off-screen. MovePanelsBack(true) shifts it the same 2000
        // units back from its current position, so the two offsets must stay equal.
        player1Panel.transform.position -= Vector3.up * 2000;
        if (player2Panel != null)
            player2Panel.transform.position -= Vector3.right * 2000;
        player3Panel.transform.position += Vector3.up * 2000;
        if (player4Panel)
            player4Panel.transform.position += Vector3.right * 2000;

        Global.IncreaseGamesPlayed();

        if (IsBettingEnabled)
        {
            // 5 is the minimum cash needed to bet. A poorer player is sent to the reward-video
            // offers instead.
            if (Global.Cash < 5)
            {
                MiniGame(0);
                return;
            }
            else
            {
                // The "PLACE BET!" popup closes after 2 seconds and then opens the bid screen.
                // Confirming a bid passes the amount into InitGame.
                PopupUI.ShowUI(PopupType.PopupTimeout)
                    .SetData("PLACE BET!", string.Empty).DestroyAfter(2)
                    .SetOnDestroyAction(() =>
                    {
                        BidUI.ShowUI().SetConfirmCallBack(InitGame);
                    });
            }
        }
        else
        {
            InitGame(0);
        }
    }

    void MiniGame(int count)
    {
        // count is the number of small rewards taken so far, and the offer is shown only while it
        // is 0, 1 or 2. -1 ends the offers. A 100 reward raises count by one, any bigger reward
        // jumps to -1, and a video watched without reward repeats the same count. So three 100
        // rewards in a row also end the offers.
        if (count > -1 && count < 3)
            PopupUI.ShowUI(PopupType.PopupMiniGame).SetData(count == 0 ? string.Empty : "TRY AGAIN?", string.Empty,
                () =>
                {
                    // vid start
                    AnalyticsController.LogEvent("EarnMoneyButton_MiniGame");

                    if (GoogleMobileAdsDemoScript.Instance.ShowRewardBasedVideo(delegate(bool isReward)
                    {
                        // Random.value above 0.95 pays 2500 (about 5%), above 0.65 pays 500 (about
                        // 30%), and otherwise pays 100.
                        var rand = Random.value;
                        int reward = 0;
                        if (rand > 0.95f)
                        {
                            reward = 2500;
                        }
                        else if (rand > 0.65f)
                        {
                            reward = 500;
                        }
                        else
                        {
                            reward = 100;
                        }

                        if (isReward)
                        {
                            Global.Cash += reward;
                            Global.SavePrefs();
                            PopupUI.ShowUI(PopupType.PopupError)
                                .SetData(string.Empty, "You have received $" + reward.CommaFormatted())
                                .DestroyAfter(3).SetOnDestroyAction(() => MiniGame(reward > 100 ? -1 : (count + 1)));
                        }
                        else
                        {
                            MiniGame(count);
                        }
                    }))
                    {
                    }
                    else
                    {
                        // A false return from ShowRewardBasedVideo means no video could be shown.
                        // Closing this popup ends the offers.
                        PopupUI.ShowUI(PopupType.PopupVideoNotAvailable)
                            .SetData(string.Empty, string.Empty, null,
                                () => MiniGame(-1));
                    }

                    // vid end
                }, () => { MiniGame(-1); });
        else
        {
            // Once the offers end, a player who now has 5 or more goes to betting; otherwise the
            // menu scene is loaded.
            if (Global.Cash < 5)
            {
                SceneManager.LoadScene("menu");
            }
            else
            {
                PopupUI.ShowUI(PopupType.PopupTimeout)
                    .SetData("PLACE BET!", string.Empty).DestroyAfter(2)
                    .SetOnDestroyAction(() => BidUI.ShowUI().SetConfirmCallBack(InitGame));
            }
        }
    }

    /// <summary>
    /// Each tween moves a panel 2000 units from where it stands now. true reverses the offset
    /// applied in Start, and false pushes the panels out again.
    /// </summary>
    public void MovePanelsBack(bool visible = true)
    {
        SoundController.PlaySoundWithSource(visible ? "SlideIn" : "SlideOut", "Popup");
        // tween animation
        iTween.MoveTo(player1Panel, new Hashtable
        {
            { "position", player1Panel.transform.position + Vector3.up * 2000 * (visible ? 1 : -1) },
            { "time", 0.3f },
            { "delay", 0f }
        });
        if (player2Panel != null)
            iTween.MoveTo(player2Panel, new Hashtable
            {
                { "position", player2Panel.transform.position + Vector3.right * 2000 * (visible ? 1 : -1) },
                { "time", 0.3f },
                { "delay", 0f }
            });
        iTween.MoveTo(player3Panel, new Hashtable
        {
            { "position", player3Panel.transform.position - Vector3.up * 2000 * (visible ? 1 : -1) },
            { "time", 0.3f },
            { "delay", 0f }
        });
        if (player4Panel != null)
            iTween.MoveTo(player4Panel, new Hashtable
            {
                { "position", player4Panel.transform.position - Vector3.right * 2000 * (visible ? 1 : -1) },
                { "time", 0.3f },
                { "delay", 0f }
            });

        // Hiding also empties every hand and turns off the table, live, waste and deck objects,
        // ready for the next round.
        if (!visible)
        {
            foreach (var player in players)
            {
                player.hand.Reset();
            }

            tablePanel.SetActive(false);
            live.gameObject.SetActive(false);
            waste.gameObject.SetActive(false);
            deckPos.gameObject.SetActive(false);
        }
    }

    private void InitGame(int bid)
    {
        MovePanelsBack(true);
        // The bet record is updated before the stake leaves Cash.
        Global.CalculateLargestBet(bid);
        Global.Cash -= bid;
        Global.SavePrefs();
        // The pot is the stake times the number of seats. For example, a bid of 50 at a
        // four-player table makes a pot of 200, which the local player receives on a win.
        BetAmount = bid * players.Count;
        HudUI.Instance.SetBetAmount(BetAmount);
        CardDeck.Instance.InitDeck();
        StartCoroutine(DistributeCards());
    }

    IEnumerator DistributeCards()
    {
        yield return new WaitForSeconds(0.3f);
        int dealerIndex = 0;
        // The indicator for the current counter value is shown first, then the counter advances,
        // and dealing starts at the new value. For example, with four players and counter 0,
        // indicator 0 lights, the counter becomes 1, and players[1] gets the first card.
        if (players.Count == 4)
        {
            dealerIndicators[dealerIndex4].SetActive(true);
            dealerIndex4++;
            dealerIndex4 = dealerIndex4 % players.Count;
            dealerIndex = dealerIndex4;
        }
        else
        {
            dealerIndicators[dealerIndex2 % players.Count].SetActive(true);
            dealerIndex2++;
            dealerIndex2 = dealerIndex2 % players.Count;
            dealerIndex = dealerIndex2;
        }

        // Five passes, one card per seat each pass, 0.2 seconds apart. A hand is revealed only
        // when its owner is local.
        for (int j = 0; j < 5; j++)
        {
            for (int i = 0; i < players.Count; i++)
            {
                var player = players[(i + dealerIndex) % players.Count];
                player.AddCard(CardDeck.Instance.GetRandomCard(), deckPos.position);

                // show card only if it's local player
                if (player.isLocal)
                {
                    player.ShowCards();
                }

                SoundController.PlaySound("Deal");
                yield return new WaitForSeconds(0.2f);
            }
        }

        yield return null;

        // Waiting one frame, then sorting and redrawing players[0]'s hand, orders the dealt cards
        // before play begins.
        players[0].hand.SortCards();
        players[0].ShowCards();

        yield return StartCoroutine(ShiftDeck());

        // This sets the seat just before the first one dealt to. NextPlayerTurn adds one before
        // enabling a turn, so that seat plays first: with start seat 0 and four players,
        // playerIndex becomes 3 and seat 0 moves.
        playerIndex = (dealerIndex - 1 + players.Count) % players.Count;
        StartCoroutine(NextPlayerTurn());
    }

    IEnumerator ShiftDeck()
    {
        bool _running = true;
        // The deck slides 135 units left over 0.3 seconds, following the ease-out curve.
        Vector3 target = deckPos.localPosition - Vector3.right * 135;
        Vector3 start = deckPos.localPosition;
        float duration = 0.3f;
        float startTime = Time.time;

        while (_running)
        {
            float ease = Easing.Exponential.easeOut((Time.time - startTime) / duration);
            deckPos.localPosition = Vector3.Lerp(start, target, ease);

            // The loop runs one frame past the duration. Because easeOut returns exactly 1 once
            // its input reaches 1, the deck ends exactly on target.
            if ((Time.time - startTime) > duration)
            {
                _running = false;
            }

            yield return null;
        }
    }

    public IEnumerator NextPlayerTurn()
    {
        // The check runs before the turn advances. A seat found here shows its chat bubble and
        // then takes the turn instead of the next seat.
        int wantedPlayer = PlayerWantingTopCard();
        if (wantedPlayer > -1)
        {
            yield return new WaitForSeconds(0.2f);
            players[wantedPlayer].chatBubble.SetActive(true);
        }

        yield return new WaitForSeconds(0.3f);
        if (playerIndex > -1)
        {
            players[playerIndex].DisableTurn();
        }

        playerIndex = (playerIndex + 1) % players.Count;
        // After the normal increment, a skip-turn claim overrides the seat, once the bubble has
        // shown for 1 second.
        if (wantedPlayer > -1)
        {
            yield return new WaitForSeconds(1f);
            players[wantedPlayer].chatBubble.SetActive(false);
            playerIndex = wantedPlayer;
        }

        players[playerIndex].EnableTurn();
    }

    int PlayerWantingTopCard()
    {
        // A claim needs the skip-turn option, a turn in progress, at least three players and a
        // live card to take.
        if (!IsSkipTurnEnabled || playerIndex < 0 || players.Count < 3 || live.GetCard() == null)
        {
            return -1;
        }

        // Seats are scanned from the next one round to the one before the current player. Only the
        // first seat that can use the card counts.
        int seat = (playerIndex + 1) % players.Count;
        while (seat != playerIndex)
        {
            bool isMatch = players[seat].CanUseCard(live.GetCard());
            if (isMatch)
            {
                // When the first match is the next seat, that seat gets the turn anyway, so -1 is
                // returned. For example, with four players and playerIndex 0, if seat 1 can't use
                // the card and seat 2 can, the result is 2 and seat 1 is skipped.
                return (seat == (playerIndex + 1) % players.Count)
                    ? -1
                    : seat;
            }

            seat = (seat + 1) % players.Count;
        }

        return -1;
    }

    public void OnCardSelect(CardVisibility card)
    {
        // Hides the play button first, so the player can't discard again during the animation.
        play.SetActive(false);

        SoundController.PlaySound("CardPlay");
        if (live.GetCard() != null)
        {
            // The previous live card becomes the waste card and goes back into the deck at index
            // 0. PickFromLive removes it from the deck again if it returns to the live slot.
            waste.SetCard(live.GetCard());
            waste.ShowCard();
            CardDeck.Instance.InsertCard(0, waste.GetCard());
        }

        live.SetCard(card.GetCard());
        live.ShowCard();

        StartCoroutine(live.MoveCard(card.transform.position));


        StartCoroutine(NextPlayerTurn());
    }

    /// <summary>
    /// Enabling the pick controls requires a live card, but disabling always goes through. The pull
    /// button always follows active.
    /// </summary>
    public void PickSkipStatus(bool active)
    {
        // cannot pick card is top card is empty
        if ((active && live.GetCard() != null) || !active)
        {
            pick.GetComponent<Button>().interactable = active;
            pick.transform.GetComponentInChildren<Gradient>().enabled = active;
            live.SetInteractable(active);
        }

        pull.GetComponent<Button>().interactable = active;
        pull.transform.GetComponentInChildren<Gradient>().enabled = active;
    }

    public void OnPickOrUseCard(bool isPick)
    {
        // Presses count only while the matching button is interactable, so input that skips the
        // button can't act out of turn.
        if ((isPick && pick.GetComponent<Button>().interactable) || (!isPick && pull.GetComponent<Button>().interactable))
        {
            OnPickOrPull(isPick);
        }
    }
    
    public void OnPickOrPull(bool isPick)
    {
        // Both buttons are disabled before the coroutine starts, so a second press can't draw
        // twice.
        PickSkipStatus(false);
        if (isPick)
        {
            StartCoroutine(PickFromLive());
        }
        else
        {
            StartCoroutine(PullFromDeck());
        }
    }

    public void OnPlayButton()
    {
        players[playerIndex].OnPlayButton();
    }

    private IEnumerator PickFromLive()
    {
        players[playerIndex].AddCard(live.GetCard(), live.transform.position);
        if (players[playerIndex].isLocal)
        {
            players[playerIndex].ShowCards();
        }

        // After picking, the waste card becomes the live card again, taken out of the deck and the
        // waste slot, or the live slot is cleared if there is none.
        if (waste.GetCard() != null)
        {
            live.SetCard(waste.GetCard());
            live.ShowCard();
            // Taking the card out of the deck list stops it from being dealt again while it sits
            // in the live slot.
            CardDeck.Instance.GetDeck().Remove(waste.GetCard());
            waste.Reset();
        }
        else
        {
            live.Reset();
        }

        yield return new WaitForSeconds(0.2f);

        CheckForWinnerAndAskForDiscard();
    }

    private IEnumerator PullFromDeck()
    {
        players[playerIndex].AddCard(CardDeck.Instance.GetRandomCard(), deckPos.position);
        if (players[playerIndex].isLocal)
        {
            players[playerIndex].ShowCards();
        }

        yield return new WaitForSeconds(0.2f);

        // check for winner, else ask for card discard
        CheckForWinnerAndAskForDiscard();
    }

    private void CheckForWinnerAndAskForDiscard()
    {
        // The hand is sorted first, because IsWinner pairs only equal cards that sit next to each
        // other.
        players[playerIndex].hand.SortCards();
        if (players[playerIndex].isLocal)
        {
            players[playerIndex].ShowCards();
        }

        if (players[playerIndex].IsWinner())
        {
            if (players[playerIndex].isLocal)
            {
                StartCoroutine(GameOver(true));
                // The full pot is credited. The bid was already taken in InitGame, so a bid of 50
                // with four players nets +150.
                Global.Cash += BetAmount;
                Global.SavePrefs();
            }
            else
            {
                StartCoroutine(GameOver(false));
            }
            
            HudUI.Instance.HideTimer();
        }
        else
        {
            if (players[playerIndex].isLocal)
            {
                // Without a win, the local player gets the play button as well as tap-to-discard;
                // other players discard on their own.
                play.SetActive(true);
            }
            players[playerIndex].AskForDiscard();
        }
    }

    private IEnumerator GameOver(bool isWin)
    {
        // if winner then show winning section or show losing section
        if (isWin)
        {
            Global.IncreaseGamesWon();
            Global.CalculateBiggestWin(BetAmount);
        }

        yield return new WaitForSeconds(1f);

        // A winning hand with four cards of one face earns a bonus plus coins, chosen by that
        // face.
        int bonus = 0;
        if (isWin && IsWildCardEnabled)
        {
            int rank4Cards = players[0].GetRankOfFourSameRankCards();
            if (rank4Cards > 0)
            {
                bonus = 1000;
                int coins = 2;
                // Face 2 pays 2500 and 3 coins, faces 3 to 10 pay 500 and 1 coin, and any other
                // face keeps 1000 and 2 coins.
                if (rank4Cards == 2)
                {
                    bonus = IsWildCardEnabled ? 2500 : 500;
                    coins = 3;
                }
                else if (rank4Cards > 2 && rank4Cards < 11)
                {
                    bonus = 500;
                    coins = 1;
                }

                Global.Coins += coins;
                Global.Cash += bonus;
                Global.SavePrefs();

                PopupUI.ShowUI(PopupType.PopupBonus)
                    .SetData(string.Empty, "$" + bonus.CommaFormatted() + " + " + coins).DestroyAfter(3)
                    .SetOnDestroyAction(() =>
                    {
                        ShowWinLosePopup(isWin, bonus);
                    });

                // The bonus popup's close action opens the win/lose popup, so this exit keeps it
                // from opening twice.
                yield break;
            } // end of if rank cards is found
        }

        ShowWinLosePopup(isWin, bonus);
    }
    
    private void ShowWinLosePopup(bool isWin, int bonus)
    {
        SoundController.PlaySound(isWin ? "Cheers" : "GameLose");
        var header = isWin ? "YOU WIN!" : "YOU LOSE!";
        string phrase = XmlHandler.Instance.GetPhrase(isWin, BetAmount);
        PopupUI.ShowUI(PopupType.PopupWinLose).SetData(header, phrase).DestroyAfter(3)
            .SetOnDestroyAction(() =>
            {
                if (isWin)
                {
                    Global.Coins += 1;
                    Global.SavePrefs();
                    GoogleMobileAdsDemoScript.Instance.ShowInterstitialHome();
                }
                else
                {
                    GoogleMobileAdsDemoScript.Instance.ShowInterstitialGameOver();
                }

                // The summary gets the stake (pot divided by seats), the payout (the pot on a win,
                // otherwise 0) and the bonus.
                GameSummaryUI.ShowUI().SetData(BetAmount/players.Count, isWin?BetAmount:0, bonus);
                if(isWin)
                ServerHandler.Instance.StartCoroutine(ServerHandler.Instance.IncreaseWinCount());
            });
    }

    public void TimeOut()
    {
        SoundController.PlaySound("TimeOut");
        PopupUI.ShowUI(PopupType.PopupTimeout).SetOnDestroyAction(() =>
        {
            // Timing out while pull is still enabled means the player hasn't drawn yet, so the
            // player's timeout logic draws and then discards; otherwise it only discards.
            players[playerIndex].TimeOut(pull.GetComponent<Button>().interactable);
            
        }).DestroyAfter(3);
    }
}
