/// <summary>
/// Four praise levels and Shuffling, as int values 0 to 4.
/// </summary>
public enum GameNotificationType : int
{
	Cool,
	VeryCool,
	Delicious,
	Perfect,
	Shuffling
}
