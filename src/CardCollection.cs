/*
 * Tracks how many copies of each numbered element a card collection holds, and lets the collection
 * be gathered once every element reaches a threshold. Elements are merged in by number or
 * decremented one at a time. A gather subtracts the current threshold from every element and
 * increments GatheredTimes, which raises the next threshold. The slot count, base threshold and
 * per-gather increase all come from the CardCollectionsConfig singleton.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

[Serializable]
[SuppressMessage("ReSharper", "InconsistentNaming")]
public class CardCollection
{
    public List<CardCollectionElement> Elements;
    public int GatheredTimes;
    public CardCollectionType Type;

    public bool CanBeGathered()
    {
        // Fewer entries than slots means some number is missing and so counts as zero, which
        // refuses the gather before any per-element check.
        if (Elements.Count < SOSingleton<CardCollectionsConfig>.I.CardCollectionElementsCountPerCardCollection)
        {
            return false;
        }
        var targetGatheredCount = ElementsCountToGather();
        return Elements.All(x => x.Count >= targetGatheredCount);
    }

    public void AddCardCollectionElement(CardCollectionElement cardCollectionElement)
    {
        // Merges by Number, so adding a number that is already present raises its count instead of
        // adding a second entry.
        var element = Elements.FirstOrDefault(x => x.Number == cardCollectionElement.Number);
        if (element == null)
        {
            element = new CardCollectionElement { Number = cardCollectionElement.Number, Count = 0 };
            Elements.Add(element);
        }
        element.Count += cardCollectionElement.Count;
    }

    public int GetElementsSum()
    {
        return Elements.Sum(x => x.Count);
    }

    public int? GetRandomNotGatheredElementNumber()
    {
        var availableCardCollectionElementNumbers = new List<int>();
        var targetGatheredCount = ElementsCountToGather();
        // Candidates are numbers 0 up to slot count minus one; a number with no entry reads as
        // zero, so it is a candidate whenever the threshold is positive.
        for (var i = 0; i < SOSingleton<CardCollectionsConfig>.I.CardCollectionElementsCountPerCardCollection; i++)
        {
            if (GetCardCollectionElementCountByNumber(i) < targetGatheredCount)
            {
                availableCardCollectionElementNumbers.Add(i);
            }
        }
        if (availableCardCollectionElementNumbers.Count == 0)
        {
            return null;
        }
        return availableCardCollectionElementNumbers.RandomElement();
    }

    public bool TryGather()
    {
        if (!CanBeGathered())
        {
            return false;
        }
        // The threshold is read before GatheredTimes is incremented, so the current threshold is
        // subtracted, not the next one.
        var elementsToGather = ElementsCountToGather();
        GatheredTimes++;
        Elements.ForEach(x => x.Count -= elementsToGather);
        return true;
    }

    public bool DecreaseCardCollectionElementCount(int number)
    {
        var cardCollectionElement = Elements.FirstOrDefault(x => x.Number == number);
        if (cardCollectionElement == null)
        {
            return false;
        }
        // There is no floor here, so a count of 0 becomes -1.
        cardCollectionElement.Count--;
        return true;
    }

    public int GetCardCollectionElementCountByNumber(int number)
    {
        var element = Elements.FirstOrDefault(x => x.Number == number);
        if (element == null)
        {
            return 0;
        }
        return element.Count;
    }

    public int ElementsCountToGather()
    {
        // Example: base 3, adjust 2 and GatheredTimes 1 give 3 + 1*2 = 5; after the next gather
        // the threshold becomes 7.
        return SOSingleton<CardCollectionsConfig>.I.CardCollectionElementsCountToGather +
               GatheredTimes * SOSingleton<CardCollectionsConfig>.I.CardCollectionElementsCountToGatherAdjust;
    }

    public List<CardCollectionElement> GetElementsWithZeroCounts()
    {
        var elements = new List<CardCollectionElement>();
        for (var elementNumber = 0; elementNumber < SOSingleton<CardCollectionsConfig>.I.CardCollectionElementsCountPerCardCollection; elementNumber++)
        {
            var element = Elements.FirstOrDefault(x => x.Number == elementNumber);
            if (element == null)
            {
                // The zero-count placeholder is not added to Elements, so the collection itself is
                // left unchanged.
                element = new CardCollectionElement { Count = 0, Number = elementNumber };
            }
            elements.Add(element);
        }
        return elements;
    }
}
