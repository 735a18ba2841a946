/// <summary>
/// Pairs an integer booster type code with an integer value, both defaulting to zero.
/// </summary>
public class BoosterInfo {
	public int Type;
	public int Value;
}
