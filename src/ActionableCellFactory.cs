using Assets.Scripts.Gameplay.Cells;

/// <summary>
/// Builds a cell's layer stack from its letters in the level text, bottom first: C / CC ice,
/// R..RRRR rock, B black and W / WW white chocolate, S spreader, I the item, H..HHHH honey (over the
/// item when "I" comes first), X a cage over it.
/// </summary>
public static class ActionableCellFactory
{
    public static IActionableCell CreateActionableCell(string cellType)
    {
        var cell = new ActionableCell();
        cell.Add(new BottomStackableCell());
        var level = 0;
        for (var i = 0; i < cellType.Length; i++)
        {
            // Repeated letters are the levels of one layer: the n-th letter of a run is level n.
            level = i > 0 && cellType[i] == cellType[i - 1] ? level + 1 : 1;
            switch (cellType[i])
            {
                case 'C': cell.Add(level == 1 ? new Ice1StackableCell() : new Ice2StackableCell()); break;
                case 'R': cell.Add(CreateRock(level)); break;
                case 'B': cell.Add(new BlackChocolateStackableCell()); break;
                case 'W': cell.Add(level == 1 ? new WhiteChocolate1StackableCell() : new WhiteChocolate2StackableCell()); break;
                case 'S': cell.Add(new SpreaderStackableCell()); break;
                case 'X': cell.Add(new CageStackableCell()); break;
                case 'I': cell.Add(new ItemStackableCell()); break;
                case 'H':
                    // Honey without "I" holds no item (a honey bear sits there); the item layer comes once it is eaten.
                    cell.Add(new HoneyStackableCell(level));
                    break;
            }
        }
        return cell;
    }

    private static IStackableCell CreateRock(int level)
    {
        switch (level)
        {
            case 1: return new Rock1StackableCell();
            case 2: return new Rock2StackableCell();
            case 3: return new Rock3StackableCell();
            default: return new Rock4StackableCell();
        }
    }
}
