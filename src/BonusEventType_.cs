/*
 * Four kinds of bonus event, from a gold pack to the fortune wheel.
 */
using UnityEngine;


public enum BonusEventType_
{
    MTSGoldBonusPack,
    ValentinesBonusEvent,
    StarterPackEvent,    
    FortuneWheel,   
}
