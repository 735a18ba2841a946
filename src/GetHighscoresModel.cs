/// <summary>
/// Holds a level number and an adventure type for a highscores request.
/// </summary>
public class GetHighscoresModel
{
    public int Level;

    public AdventureType AdventureType;
}
