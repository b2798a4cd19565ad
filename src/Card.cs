/*
 * Card data record plus helpers that derive a card's color from its suit and a short face label.
 */
using UnityEngine;

[System.Serializable]
public class Card
{
    public string name;
    public int face;
    public Suit suit;
    public CardColor color;
    public Sprite image;

    public static CardColor SuitToColor(Suit suit)
    {
        // Integer division pairs consecutive suit values: 0 and 1 give color 0, 2 and 3 give color
        // 1.
        return (CardColor)((int)suit / 2);
    }

    public static string GetFaceName(Card card)
    {
        string faceName = "A";
        switch (card.face)
        {
            case 1: faceName = "A"; break;
            case 11: faceName = "J"; break;
            case 12: faceName = "Q"; break;
            case 13: faceName = "K"; break;
            // Other faces print as their number, e.g. 7 gives "7".
            default: faceName = string.Empty + card.face; break;
        }
        return faceName;
    }
}
