/// <summary>
/// Model telling the files browser which mode OK runs in: save or load.
/// </summary>
public class LDFilesBrowserWindowModel : LDBaseWindowModel
{
	public LDFilesBrowserWindowModel(LDFilesBrowserMode mode)
	{
		Mode = mode;
	}

	public LDFilesBrowserMode Mode { get; private set; }
}
