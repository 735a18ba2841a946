/// <summary>
/// Abstract base for the data handed to a window's Open; subclasses add fields.
/// </summary>
public abstract class LDBaseWindowModel
{
	protected LDBaseWindowModel()
	{
	}
}
