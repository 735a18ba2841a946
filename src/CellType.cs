/*
 * Board cell contents: items, ice, rock, honey and chocolate in numbered grades, then cage,
 * spreader and empty. None is 0, so an unset CellType reads as a clear cell rather than as Empty,
 * which is last at 20.
 */
using System;
using System.ComponentModel;

public enum CellType
{
    [Description("Clear Cell")]
    None,
    [Description("Random Item")]
    Item,
    [Description("Ice 1")]
    Ice,
    [Description("Ice 2")]
    Ice2,
    [Description("Rock")]
    Rock,
    [Description("Rock 1")]
    Rock1,
    [Description("Rock 2")]
    Rock2,
    [Description("Rock 3")]
    Rock3,
    [Description("Rock 4")]
    Rock4,
    [Description("Honey")]
    Honey,
    [Description("Honey 1")]
    Honey1,
    [Description("Honey 2")]
    Honey2,
    [Description("Honey 3")]
    Honey3,
    [Description("Honey 4")]
    Honey4,
    [Description("Black Chocolate")]
    BlackChocolate,
    [Description("White Chocolate")]
    WhiteChocolate,
    [Description("White Chocolate 1")]
    WhiteChocolate1,
    [Description("White Chocolate 2")]
    WhiteChocolate2,
    /// <summary>
    /// Cage, Spreader and Empty have no Description attribute, unlike the eighteen members above
    /// them.
    /// </summary>
    Cage,
    Spreader,
    Empty
}
