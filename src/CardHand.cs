/*
 * Lays out a hand on a fixed set of CardVisibility slots, where a slot with no card counts as
 * empty. Adding, sorting or restoring cards rewrites the slots so filled ones come first, then
 * AdjustFinalHandUI sizes the container and, when rotationAngle is positive, fans the cards. Show,
 * hide and interactable calls pass through to each filled slot, and a hand can be saved as
 * per-slot card names and rebuilt by drawing those names back out of CardDeck.Instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardHand : MonoBehaviour
{
    public List<CardVisibility> hand;
    /// <summary>
    /// Hand-level gate: slots become interactable only when this and the requested value are both
    /// true.
    /// </summary>
    public bool interactable;
    public float spacing = 60;
    public float rotationAngle;

    public void Reset()
    {
        for (int i = 0; i < hand.Count; i++)
        {
            hand[i].Reset();
        }
    }

    public void AddCard(Card card, bool showEffect = false)
    {
        for (int i = 0; i < hand.Count; i++)
        {
            // Fills the first empty slot; when every slot holds a card the new card is not placed,
            // but layout still runs.
            if (hand[i].GetCard() == null)
            {
                hand[i].SetCard(card, showEffect);
                break;
            }
        }

        AdjustFinalHandUI();
    }

    public void ShowMoveAnimation(Card card, Vector3 start)
    {
        for (int i = 0; i < hand.Count; i++)
        {
            if (hand[i].GetCard() == card)
            {
                StartCoroutine(hand[i].MoveCard(start));
                break;
            }
        }
    }

    /// <summary>
    /// Slot state is copied out before any slot is rewritten because SetCard and Reset change the
    /// same slots being read; SetCard also hides each face again unless the slot is force-shown.
    /// </summary>
    public void AdjustFinalHandUI()
    {
        //Extract cards as previous state
        List<Card> cards = new List<Card>();
        List<bool> showEffects = new List<bool>();
        List<bool> isForceShows = new List<bool>();
        for (int i = 0; i < hand.Count; i++)
        {
            if (hand[i].GetCard() != null)
            {
                cards.Add(hand[i].GetCard());
                showEffects.Add(hand[i].ShowEffect);
                isForceShows.Add(hand[i].IsForceShow);
            }
        }

        //Rearrange cards as new state without gaps
        for (int i = 0; i < hand.Count; i++)
        {
            if (i < cards.Count)
            {
                hand[i].IsForceShow = isForceShows[i];
                hand[i].SetCard(cards[i], showEffects[i]);
            }
            else
            {
                hand[i].Reset();
            }
        }

        if (cards.Count == 0)
        {
            return;
        }

        //Adjust the whole container size
        Vector2 size = GetComponent<RectTransform>().sizeDelta;
        // Width is one card plus one spacing step per extra card, e.g. a 100-wide card, spacing 60
        // and 4 cards give 100 + 3 * 60 = 280.
        size.x = hand[0].transform.GetComponent<RectTransform>().sizeDelta.x + (cards.Count - 1) * spacing;
        GetComponent<RectTransform>().sizeDelta = size;

        if (rotationAngle > 0)
        {
            // E.g. 3 cards, rotationAngle 10, spacing 60: middleAngle is 10; cards sit at x -60,
            // 0, 60, drop by 20, 0, 20 (distance from the middle squared over 5) and turn by +10,
            // 0, -10 degrees, so outer cards lean outward and sit lower.
            float middleAngle = (cards.Count - 1) * rotationAngle / 2;
            for (int i = 0; i < cards.Count; i++)
            {
                // Clears the previous turn first so right and up are unrotated axes and rotations
                // do not build up across calls.
                hand[i].transform.localRotation = Quaternion.identity;
                float halfSpreadAngle = Mathf.Abs(i * rotationAngle - middleAngle);
                hand[i].transform.localPosition = hand[i].transform.right * (i * spacing - (cards.Count - 1) * spacing / 2) - hand[i].transform.up * halfSpreadAngle * halfSpreadAngle / 5;
                hand[i].transform.RotateAround(hand[i].transform.position, Vector3.forward, middleAngle - i * rotationAngle);
            }
        }
    }

    /// <summary>
    /// Spreads only the first count slots with wider gaps, resizes the container to match and
    /// scales the whole hand; count must not exceed the number of slots.
    /// </summary>
    public void ZoomHandUI(float scale, int extraSpacing, int count)
    {
        for (int i = 0; i < count; i++)
        {
            Vector2 pos = hand[i].transform.GetComponent<RectTransform>().anchoredPosition;
            pos.x = i * (spacing + extraSpacing);
            hand[i].transform.GetComponent<RectTransform>().anchoredPosition = pos;
        }

        Vector2 size = GetComponent<RectTransform>().sizeDelta;
        size.x = hand[0].transform.GetComponent<RectTransform>().sizeDelta.x + (count - 1) * (spacing + extraSpacing);
        GetComponent<RectTransform>().sizeDelta = size;

        transform.localScale = new Vector3(scale, scale, scale);
    }

    public void ZoomSpecificCard(float scale, CardVisibility card)
    {
        if (card != null)
        {
            // A given card is enlarged to 1.2 times while the others keep their scale; passing
            // null returns every slot to normal size.
            card.transform.localScale = Vector3.one * 1.2f;
            return;
        }

        for (int i = 0; i < hand.Count; i++)
        {
            hand[i].transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Orders filled slots with force-shown cards first, then by ascending face, ties broken by
    /// ascending suit value.
    /// </summary>
    public void SortCards()
    {
        //Extract cards as previous state
        List<Card> cards = new List<Card>();
        List<bool> isForceShows = new List<bool>();
        for (int i = 0; i < hand.Count; i++)
        {
            if (hand[i].GetCard() != null)
            {
                cards.Add(hand[i].GetCard());
                isForceShows.Add(hand[i].IsForceShow);
            }
        }

        //Sort these cards
        for (int i = 0; i < cards.Count - 1; i++)
        {
            for (int j = i + 1; j < cards.Count; j++)
            {
                // Swaps when j belongs before i, keeping the force-show list parallel, e.g. face 3
                // suit 1 at i and face 3 suit 0 at j swap.
                if ((isForceShows[j] && !isForceShows[i])
                    || isForceShows[i] == isForceShows[j] &&
                    (cards[j].face < cards[i].face || ((cards[j].face == cards[i].face) && (cards[i].suit > cards[j].suit))))
                {
                    Card tempCard = cards[i];
                    bool tempForceShow = isForceShows[i];
                    cards[i] = cards[j];
                    isForceShows[i] = isForceShows[j];
                    cards[j] = tempCard;
                    isForceShows[j] = tempForceShow;
                }
            }
        }

        //Rearrange cards as new state
        for (int i = 0; i < hand.Count; i++)
        {
            if (i < cards.Count)
            {
                hand[i].IsForceShow = isForceShows[i];
                // Sorted cards go back with their effect flag cleared.
                hand[i].SetCard(cards[i], false);
            }
            else
            {
                hand[i].Reset();
            }
        }
    }

    public void ShowCards()
    {
        for (int i = 0; i < hand.Count; i++)
        {
            if (hand[i].GetCard() != null)
            {
                hand[i].ShowCard();
            }
        }
    }

    public void HideCards()
    {
        for (int i = 0; i < hand.Count; i++)
        {
            if (hand[i].GetCard() != null)
            {
                hand[i].HideCard();
            }
        }
    }

    public void SetCardInteractable(bool interactable)
    {
        for (int i = 0; i < hand.Count; i++)
        {
            if (hand[i].GetCard() != null)
            {
                hand[i].SetInteractable(interactable && this.interactable);
            }
        }
    }

    public int AvailableCardCount()
    {
        return 0;
    }

    public bool HasAnyInteractableCard()
    {
        return false;
    }

    public List<CardVisibility> GetPlayableCards()
    {
        return new List<CardVisibility>();
    }

    /// <summary>
    /// Empties the slot without compacting the rest, so a gap stays until the next layout call.
    /// </summary>
    public Card PopCard(CardVisibility card)
    {
        Card c = card.GetCard();
        card.Reset();
        return c;
    }

    public CardVisibility GetCardObjectFromName(string name)
    {
        for (int i = 0; i < hand.Count; i++)
        {
            Card card = hand[i].GetCard();
            if (card != null && card.name == name)
            {
                return hand[i];
            }
        }

        return null;
    }

    /// <summary>
    /// One entry per slot in slot order, with "0" for an empty slot, so the list length equals the
    /// slot count.
    /// </summary>
    public List<object> GetCardsJsonList()
    {
        List<object> list = new List<object>();
        for (int i = 0; i < hand.Count; i++)
        {
            list.Add(hand[i].GetCard() == null ? "0" : hand[i].GetCard().name);
        }
        return list;
    }

    public void SetCardsFromJsonList(List<object> list)
    {
        // Clears every slot first; each non-"0" name is then taken out of the deck's working pile
        // and added, so restored cards end up packed in list order.
        Reset();
        for (int i = 0; i < list.Count; i++)
        {
            string s = list[i].ToString();
            if (s != "0")
            {
                AddCard(CardDeck.Instance.GetCard(s));
            }
        }
    }

    public string GetTopCardName()
    {
        // Scans from the last slot, returning the highest-indexed filled slot's name or an empty
        // string when the hand is empty.
        for (int i = hand.Count - 1; i >= 0; i--)
        {
            if (hand[i].GetCard() != null)
            {
                return hand[i].GetCard().name;
            }
        }

        return string.Empty;
    }

    public void ShowEffectCards()
    {
        for (int i = 0; i < hand.Count; i++)
        {
            if (hand[i].GetCard() != null && hand[i].ShowEffect)
            {
                hand[i].ShowCard();
            }
        }
    }

    public int TotalCardsCount()
    {
        int count = 0;

        for (int i = 0; i < hand.Count; i++)
        {
            if (hand[i].GetCard() != null)
            {
                count++;
            }
        }

        return count;
    }
}
