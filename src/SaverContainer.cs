/*
 * Maps each SavingType to one ISaver. Either pass both savers in or let the parameterless
 * constructor create a NormalSaver and a SessionSaver.
 */
using System.Collections.Generic;

internal class SaverContainer
{
    private Dictionary<SavingType, ISaver> mSaversByTypes;

    public SaverContainer(ISaver normalSaver, ISaver sessionSaver)
    {
        mSaversByTypes = new Dictionary<SavingType, ISaver>
        {
            {SavingType.Normal, normalSaver},
            {SavingType.Session, sessionSaver}
        };
    }

    public SaverContainer()
    {
        mSaversByTypes = new Dictionary<SavingType, ISaver>
        {
            {SavingType.Normal, new NormalSaver()},
            {SavingType.Session, new SessionSaver()}
        };
    }

    public ISaver GetSaver(SavingType saveType)
    {
        // Throws KeyNotFoundException for a SavingType not registered in the constructors.
        return mSaversByTypes[saveType];
    }

    public void DeleteAll()
    {
        // Calls DeleteAll on every registered saver, working from a copied list of them.
        List<ISaver> savers = new List<ISaver>(mSaversByTypes.Values);
        for (int i = 0, count = savers.Count; i < count; i++)
            savers[i].DeleteAll();
    }
}
