/*
 * Defines per-level progress records. Two enums give a level's state and the progress type.
 * LevelStats stores state, score and stars as XML attributes and compares by value. LevelsProgress
 * groups an array of stats with a current level index and its progress type.
 */
using System;
using System.Xml.Serialization;

/// <summary>
/// Numeric values matter because they are serialized; Closed is 0, the default for new stats.
/// </summary>
public enum LevelState
{
    Closed = 0,
    Opened,
    Done
}

public enum LevelsProgressType
{
	Adventure = 0,
	Holiday
}

[Serializable]
public class LevelStats 
{
	[XmlAttribute]
	public LevelState State;
    [XmlAttribute]
    public int Score;
    [XmlAttribute]
    public int Stars;
   
    /// <summary>
    /// XmlSerializer needs a parameterless constructor. A new entry is Closed with zero score and
    /// zero stars.
    /// </summary>
    public LevelStats()
    {
    }
    
    public void SetStats(LevelState state, int score, int stars) 
    {
        this.State = state;
        this.Score = score;
        this.Stars = stars;
    }  

    public override string ToString () 
    {
        return "State = " + this.State.ToString() + " Score = " + this.Score.ToString() + "Stars = " + this.Stars.ToString();
    }

    /// <summary>
    /// Value equality over Score, Stars and State. A null argument or any other type gives false.
    /// </summary>
    public override  bool  Equals ( System.Object obj )
    {
        var stargs = obj as LevelStats;

        if ( stargs == null ) {
            return false;
        }

        return ( Score == stargs.Score && Stars == stargs.Stars && State == stargs.State );
    }
}

[Serializable]
public class LevelsProgress
{
    public LevelStats[] LevelStats;

    public int CurLevel;

	public LevelsProgressType LevelsProgressType;
}
