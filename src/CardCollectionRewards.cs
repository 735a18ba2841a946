/*
 * Collects card collection rewards in a list that merges duplicates by collection type and element
 * number, so each pair appears once when the list is enumerated.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CardCollectionRewards : IEnumerable<CardCollectionReward>
{
    private List<CardCollectionReward> rewards;

    public CardCollectionRewards()
    {
        rewards = new List<CardCollectionReward>();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return rewards.GetEnumerator();
    }

    public IEnumerator<CardCollectionReward> GetEnumerator()
    {
        return rewards.GetEnumerator();
    }

    /// <summary>
    /// The parameter hides the field, so this loop reads the argument and sends each item through
    /// the merging Add below.
    /// </summary>
    public void Add(IEnumerable<CardCollectionReward> rewards)
    {
        foreach (var reward in rewards)
        {
            Add(reward);
        }
    }

    public void Add(CardCollectionReward reward)
    {
        // A match on both type and element number raises the stored element's count in place, e.g.
        // two rewards for element 4 with counts 1 and 2 leave one entry with count 3.
        var existing = rewards.FirstOrDefault(x => x.Type == reward.Type && x.Element.Number == reward.Element.Number);
        if (existing != null)
        {
            existing.Element.Count += reward.Element.Count;
        }
        else
        {
            rewards.Add(reward);
        }
    }

    public bool Any()
    {
        return rewards.Count != 0;
    }
}
