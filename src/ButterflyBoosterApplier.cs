/*
 * Applies a start booster by turning on the board's butterfly boost and running the
 * double-butterflies effect with a callback that reports true to finished, if one was given.
 */
using System;

public class ButterflyBoosterApplier : StartBoosterApplier
{
    public ButterflyBoosterApplier(Action<bool> finished)
        : base(finished)
    {
        Board.I.ButterfliesBoostEnabled = true;
        Action setSpecialButterfly = delegate
         {
             if (null != finished)
             {
                 finished(true);
             }
         };
        Board.I.DoubleButterfliesStartBoosterEffect(setSpecialButterfly);
    }
}
