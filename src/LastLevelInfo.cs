/// <summary>
/// Holds a level number, session duration and try count as the pipe-separated string
/// "level|duration|tries", such as "12|340|3", which the constructor parses back in the same order.
/// </summary>
public class LastLevelInfo
{
	public int SessionDuration;
	public int Level;
	public int Tries;

	public LastLevelInfo(string data)
	{
		var arr = data.Split('|');
		Level = int.Parse(arr[0]);
		SessionDuration = int.Parse(arr[1]);
		Tries = int.Parse(arr[2]);
	}

	public void Reset(int level)
	{
		Level = level;
		SessionDuration = 0;
		Tries = 0;
	}
	
	public override string ToString()
	{
		return Level + "|" + SessionDuration + "|" + Tries;
	}
}
