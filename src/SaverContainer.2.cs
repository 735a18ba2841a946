/*
 * Maps each SavingType to a saver: Session goes to the in-memory FakeSaver and Normal to the
 * file-backed PersistentDataSaver.
 */
using System.Collections.Generic;

public class SaverContainer
{
    private Dictionary<SavingType, ISaver> savers = new Dictionary<SavingType, ISaver>();

    public SaverContainer()
    {
        savers.Add(SavingType.Session, new FakeSaver());
        savers.Add(SavingType.Normal, new PersistentDataSaver());
    }

    /// <summary>
    /// Returns null for any SavingType that was not registered in the constructor.
    /// </summary>
    public ISaver GetSaver(SavingType savingType = SavingType.Normal)
    {
        if (!savers.ContainsKey(savingType))
            return null;

        return savers[savingType];
    }

    public void DeleteAll()
    {
        foreach (var saver in savers.Values)
            saver.DeleteAll();
    }
}
