/// <summary>
/// Model carrying a log string for the error window, set once at construction.
/// </summary>
public class LDErrorWindowModel : LDBaseWindowModel
{
	public LDErrorWindowModel(string log)
	{
		Log = log;
	}

	public string Log { get; private set; }
}
