/*
 * One seat at the table: its CardHand, whether it is the local player, and its turn indicator.
 * EnableTurn gives a local player the pick and pull buttons (and the timer), while any other
 * player runs AITurn. After a draw, GameController calls IsWinner and then AskForDiscard. There
 * the local player taps a card once to zoom it and again to discard it, while a timed-out or
 * non-local player uses AIDiscard. IsWinner marks paired cards IsForceShow, and the other methods
 * treat those cards as locked. currentCard carries the selected card between OnCardSelect calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
    public CardHand hand;
    public bool isLocal;
    public GameObject turnIndicator;
    [SerializeField] private Transform hiddenIndicator;
    public GameObject chatBubble;

    // this will be used only for minimize prompt card when swiped for allowing user to drag and place on top
    private CardVisibility currentCard;
    private bool isTimeout;
    private Vector3 turnVisiblePosition;

    // Use this for initialization
    void Start()
    {
        // The indicator's scene position becomes its visible spot. This must be recorded before
        // the first ShowHideTurnIndicator call.
        turnVisiblePosition = turnIndicator.transform.position;
    }

    public void AddCard(Card card)
    {
        hand.AddCard(card);
    }

    /// <summary>
    /// The card joins the hand first, and then the hand animates it in from startPos, such as the
    /// deck or the live slot.
    /// </summary>
    public void AddCard(Card card, Vector3 startPos)
    {
        AddCard(card);
        hand.ShowMoveAnimation(card, startPos);
    }

    public void ShowCards()
    {
        hand.ShowCards();
    }

    public void EnableTurn()
    {
        isTimeout = false;
        ShowHideTurnIndicator(true);
        if (isLocal)
        {
            GameController.Instance.PickSkipStatus(true);
            if (GameController.IsTimerEnabled)
            {
                HudUI.Instance.ShowTimer();
            }
        }
        else
        {
            StartCoroutine(AITurn());
        }
    }

    public void TimeOut(bool needsCard)
    {
        isTimeout = true;
        // isTimeout makes the next AskForDiscard use AIDiscard. A player who still needs a card
        // draws at once; otherwise a card is discarded at once.
        StartCoroutine(needsCard ? AITurn(0) : AIDiscard(0));
    }

    IEnumerator AITurn(float delay = 1)
    {
        yield return new WaitForSeconds(delay);

        var cards = hand.hand;
        // With no live card only a deck pull is possible.
        if (GameController.Instance.live.GetCard() == null)
        {
            GameController.Instance.OnPickOrPull(false);
            yield break;
        }

        for (int i = 0; i < cards.Count; i++)
        {
            // The live card is picked when it is a wild 2 or matches the face of any unlocked card
            // in hand.
            if ((GameController.IsWildCardEnabled && GameController.Instance.live.GetCard().face == 2)
                || (cards[i].GetCard() != null && !cards[i].IsForceShow &&
                    cards[i].GetCard().face == GameController.Instance.live.GetCard().face))
            {
                GameController.Instance.OnPickOrPull(true);
                yield break;
            }
        }

        // With no match the player pulls after half the delay more, so with the default 1 second
        // that is another 0.5 seconds.
        yield return new WaitForSeconds(delay / 2);
        GameController.Instance.OnPickOrPull(false);
    }

    public void DisableTurn()
    {
        ShowHideTurnIndicator(false);

        if (isLocal)
        {
            GameController.Instance.PickSkipStatus(false);
        }
    }

    private void ShowHideTurnIndicator(bool isShow)
    {
        // The indicator jumps to its start point and then tweens for 0.5 seconds: from the hidden
        // spot to the visible one on show, and the reverse on hide.
        turnIndicator.transform.position = isShow ? hiddenIndicator.position : turnVisiblePosition;
        if (isShow)
        {
            turnIndicator.SetActive(true);
        }

        iTween.MoveTo(turnIndicator, new Hashtable
        {
            { "position", isShow ? turnVisiblePosition : hiddenIndicator.position },
            { "time", 0.5f },
            { "delay", 0f }
        });
    }

    public void AskForDiscard()
    {
        // Only unlocked cards can be discarded, and while wild cards are on, a 2 is never offered.
        if (isLocal && !isTimeout)
        {
            var cards = hand.hand;
            for (int i = 0; i < cards.Count; i++)
            {
                if (!cards[i].IsForceShow)
                {
                    if ((GameController.IsWildCardEnabled && cards[i].GetCard().face != 2) ||
                        !GameController.IsWildCardEnabled)
                    {
                        cards[i].Highlight(true);
                        cards[i].SetInteractable(true);
                        cards[i].SetAction((card) =>
                        {
                            Debug.Log("Swiped:" + card.GetCard().face);
                            // Switching cards resets the old card's zoom, so only one card stays
                            // enlarged.
                            if (currentCard != card && currentCard != null)
                            {
                                currentCard.transform.localScale = Vector3.one;
                                currentCard = card;
                            }
                            currentCard = card;
                            OnCardSelect(card);
                        });
                    }
                }
            }
        }
        else
        {
            StartCoroutine(AIDiscard());
        }
    }

    IEnumerator AIDiscard(float delay = 0.5f)
    {
        yield return new WaitForSeconds(delay);

        var cards = hand.hand;
        var unmatched = new List<CardVisibility>();
        for (int i = 0; i < cards.Count; i++)
        {
            if (!cards[i].IsForceShow)
            {
                if ((GameController.IsWildCardEnabled && cards[i].GetCard().face != 2) ||
                    !GameController.IsWildCardEnabled)
                {
                    unmatched.Add(cards[i]);
                }
            }
        }

        // A card the local player already selected, for example before pressing Play, is the one
        // discarded; otherwise a random unlocked, non-wild card is chosen.
        if (currentCard == null)
        {
            currentCard = unmatched[PseudoRandom.Range(0, unmatched.Count)];
        }

        // currentCard is set here, so OnCardSelect takes its third branch and discards straight
        // away.
        OnCardSelect(currentCard);
    }

    /// <summary>
    /// The first tap zooms a card to 1.2 times, and tapping another card moves the zoom there.
    /// Tapping the selected card again discards it, clears all highlights and reshapes the hand.
    /// </summary>
    public void OnCardSelect(CardVisibility card)
    {
        if (currentCard == null)
        {
            currentCard = card;
            currentCard.transform.localScale = Vector3.one * 1.2f;
            hand.ZoomSpecificCard(1, currentCard);
            if (isLocal)
            {
                SoundController.ButtonClick();
            }
        }
        else if (currentCard != card)
        {
            currentCard.transform.localScale = Vector3.one;
            currentCard = card;
            currentCard.transform.localScale = Vector3.one * 1.2f;
            hand.ZoomSpecificCard(1, currentCard);
            if (isLocal)
            {
                SoundController.ButtonClick();
            }
        }
        else
        {
            currentCard.transform.localScale = Vector3.one;
            currentCard = null;
            hand.ZoomSpecificCard(1, currentCard);
            GameController.Instance.OnCardSelect(card);
            card.Reset();
            var cards = hand.hand;
            for (int i = 0; i < cards.Count; i++)
            {
                cards[i].Highlight(false);
                cards[i].SetInteractable(false);
            }

            hand.AdjustFinalHandUI();
            if (isLocal)
            {
                hand.ShowCards();
                HudUI.Instance.HideTimer();
            }
        }
    }

    public void OnPlayButton()
    {
        if (isLocal)
        {
            StartCoroutine(AIDiscard(0f));
        }
    }

    public bool IsWinner()
    {
        // 1. lock forceshow cards
        // 2. highlight previous card and unlock it for reset property
        bool isWinner = true;
        // wildCount counts 2s in the hand, and nonWildPairsCount counts pairs of any other face.
        int wildCount = 0;
        int nonWildPairsCount = 0;

        // highlight request is to check with opon reaching timeout, self choose card + available card to cover game over situation
        // this doe not check if it should be available or not, if reach timeout after choosing card, then both cards available and one not chosen will be taken in account to check winner
        var cards = hand.hand;
        CardVisibility prev = null;
        // prev holds a card still waiting for a partner. An equal face closes a pair and locks
        // both cards, while a different face leaves the old prev unpaired. For example, faces
        // 3,3,5,5,7 pair 3s and 5s and leave 7, so the hand is not a winner.
        for (int i = 0; i < cards.Count; i++)
        {
            // Locks are cleared as the scan reaches each card, so pairs are rebuilt from the
            // current hand.
            cards[i].IsForceShow = false;

            if (cards[i].GetCard() != null && cards[i].GetCard().face == 2)
            {
                wildCount++;
            }

            if (prev == null || prev.IsForceShow)
            {
                prev = cards[i];
            }
            else if (!cards[i].IsForceShow && cards[i].GetCard() != null && cards[i].GetCard().face == prev.GetCard().face)
            {
                if (prev.GetCard().face != 2)
                {
                    nonWildPairsCount++;
                }
                    
                cards[i].IsForceShow = prev.IsForceShow = true;
                cards[i].ShowCard();
                prev.ShowCard();
                prev = null;
            }
            else
            {
                prev = cards[i];
                isWinner = false;
            }
        }

        // A last card that no pair closed on is unpaired too.
        if (prev != null)
        {
            isWinner = false;
        }

        if (GameController.IsWildCardEnabled && !isWinner)
        {
            // With wild cards on, a hand that isn't fully paired still wins with three 2s, or when
            // 2s plus non-wild pairs reach 3. For example, one 2 and two pairs make 3.
            if (wildCount >= 3 || (wildCount + nonWildPairsCount) >= 3)
            {
                isWinner = true;
            }
        }

        hand.SortCards();
        if (isLocal || isWinner)
        {
            hand.ShowCards();
        }

        return isWinner;
    }

    /// <summary>
    /// Counts cards per face and returns the first face held exactly four times in the dictionary's
    /// order, or 0 when there is none.
    /// </summary>
    public int GetRankOfFourSameRankCards()
    {
        var cards = hand.hand;
        var ranks = new Dictionary<int, int>();
        foreach (var card in cards)
        {
            if (card.GetCard() != null)
            {
                int r = card.GetCard().face;
                if (ranks.ContainsKey(r))
                {
                    ranks[r]++;
                }
                else
                {
                    ranks.Add(r, 1);
                }
            }
        }

        foreach (var pair in ranks)
        {
            if (pair.Value == 4)
            {
                return pair.Key;
            }
        }

        return 0;
    }

    public bool CanUseCard(Card card)
    {
        // A 2 can be used whenever wild cards are on. Any other card needs an unlocked card of the
        // same face in hand.
        if (GameController.IsWildCardEnabled && card.face == 2)
        {
            return true;
        }

        var cards = hand.hand;
        for (int i = 0; i < cards.Count; i++)
        {
            if (!cards[i].IsForceShow && cards[i].GetCard() != null && cards[i].GetCard().face == card.face)
            {
                return true;
            }
        }

        return false;
    }
}
