/*
 * Keeps a master card list and a shuffled working copy that other code draws from, takes named
 * cards out of and puts cards back into; Awake publishes the component as a static instance so
 * hands and slots can reach it without a reference.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardDeck : MonoBehaviour
{
    public static CardDeck Instance;

    public List<Card> deck;
    public List<Card> gameDeck;

    public Sprite cardBackFace;

    private void Awake()
    {
        Instance = this;
    }

    public void InitDeck()
    {
        // Empties the previous working list before a new one replaces it, so anything still
        // holding the old list sees it empty.
        gameDeck.Clear();

        gameDeck = new List<Card>(deck.Count);

        for (int i = 0; i < deck.Count; i++)
        {
            gameDeck.Add(deck[i]);
        }

        Sort(gameDeck);
    }

    public void Sort(List<Card> deck)
    {
        for (int i = deck.Count - 1; i > 0; i--)
        {
            // From the top down, each slot swaps with one of the slots not yet filled (0 to i), so
            // every order is equally likely.
            int r = PseudoRandom.Range(0, i + 1);
            Card temp = deck[i];
            deck[i] = deck[r];
            deck[r] = temp;
        }
    }

    public Card GetRandomCard()
    {
        if (gameDeck.Count == 0)
        {
            return null;
        }

        // The last element is the top of the shuffled pile, and taking it from the end avoids
        // shifting the list.
        Card card = gameDeck[gameDeck.Count - 1];

        gameDeck.RemoveAt(gameDeck.Count - 1);

        return card;
    }

    public void InsertCard(int index, Card card)
    {
        // A card already in the pile is not added a second time.
        if (!gameDeck.Contains(card))
        {
            gameDeck.Insert(index, card);
        }
    }

    public List<Card> GetDeck()
    {
        return gameDeck;
    }

    public Card GetCard(string name)
    {
        // Removes and returns the first card with a matching name, or null when no such card is
        // left in the pile.
        for (int i = 0; i < gameDeck.Count; i++)
        {
            if (gameDeck[i].name == name)
            {
                Card r = gameDeck[i];
                gameDeck.RemoveAt(i);
                return r;
            }
        }
        return null;
    }
}
