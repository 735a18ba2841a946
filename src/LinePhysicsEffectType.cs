/// <summary>
/// Effect kinds for line physics, numbered 0 to 2 in declared order.
/// </summary>
public enum LinePhysicsEffectType
{
    Line,
    BombLine,
    LineAndLine
}
