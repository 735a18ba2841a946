/*
 * Parses and formats timer bomb settings written as StartTicksCount,CreateDelay pairs separated by
 * semicolons, such as 5,2;8,3. It also picks the setting to use for a given bomb index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class TimerBombInfo
{
    public int StartTicksCount;
    public int CreateDelay;
}

public class TimerBombsInfo
{
	public TimerBombsInfo(string timerBombsInfoStr)
	{
        // Null or empty input leaves Info null.
        if(string.IsNullOrEmpty(timerBombsInfoStr))
            return;

	    Info =
	        timerBombsInfoStr.Split(new[] {';'})
	            .Select(x =>
	            {
	                var infos = x.Split(new[] { ',' });
				    return new TimerBombInfo{StartTicksCount = infos[0].ToInt(),CreateDelay = infos[1].ToInt()};
	            }).ToList();
	}

    public List<TimerBombInfo> Info { get; private set; }

    public override string ToString()
    {
        return this.Info != null
            ? string.Join(";", (from t in this.Info select t.StartTicksCount + "," + t.CreateDelay).ToArray())
            : string.Empty;
    }

    /// <summary>
    /// An index inside the list returns that entry. Past the end, the index exceeds Count - 1, so
    /// the modulo test is zero only for a one-entry list, which returns that entry. Otherwise the
    /// index wraps over all entries but the last. Example: three entries and index 5 give Info[5 %
    /// 2] = Info[1].
    /// </summary>
    public TimerBombInfo GetInfoByIndex(int index)
    {
        if (Info.Count > index)
            return Info[index];
        if ((Info.Count - 1) % index != 0)
            return Info[index % (Info.Count - 1)];

        return Info[Info.Count - 1];
    }
}
