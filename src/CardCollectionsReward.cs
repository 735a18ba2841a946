/*
 * Pairs a card collection type with a single element of count 1, whose number is either passed in
 * or drawn from the CardCollectionsConfig singleton's random element number.
 */
using System;

[Serializable]
public class CardCollectionElement
{
	public int Count;
	public int Number;
}

public class CardCollectionReward
{
	public CardCollectionReward(CardCollectionType type)
	{
		Type = type;
		Element = new CardCollectionElement()
		{
			Count = 1,
			Number = SOSingleton<CardCollectionsConfig>.I.GetRandomCardCollectionElementNumber()
		};
	}

	public CardCollectionReward(CardCollectionType type, int elementNumber)
	{
		Type = type;
		Element = new CardCollectionElement()
		{
			Count = 1,
			Number = elementNumber
		};
	}

	public CardCollectionElement Element { get; private set; }
	public CardCollectionType Type { get; private set; }
}
