using System;


/// <summary>
/// Zero default is Any.
/// </summary>
public enum FindingSuggestionOption
{
    Any,
    Highest,
    Random,
    Lowest,
    Leftest, //Closest to the left side
    Middlest, //Closest to the center of the game board
}
