/*
 * Shared enums naming the popup variants, the two card colors and the four card suits.
 */
using UnityEngine;

public enum PopupType
{
    Popup,
    PopupTimeout,
    PopupWinLose,
    PopupPlayAgain,
    PopupMiniGame,
    PopupError,
    PopupBonus,
    PopupVideoNotAvailable
}

public enum CardColor
{
    Red,
    Black
}

public enum Suit
{
    Heart,
    Diamond,
    Spade,
    Club
}
