/// <summary>
/// Shows or hides the icons of a bonus generator, placed over its cell on the board.
/// </summary>
public class BonusGeneratorVisualActivator : SingleScript<BonusGeneratorVisualActivator>
{
    public void SetGeneratorActive(GeneratorSpriteSetter generatorSpriteSetter, bool value)
    {
        var cell = SingleScript<Board>.I.GetCell(generatorSpriteSetter.Position);
        generatorSpriteSetter.SetGeneratorActive(cell.transform.position, value);
    }
}
