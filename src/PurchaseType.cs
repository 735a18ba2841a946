/// <summary>
/// What gold was spent on; sent to the backend by name.
/// </summary>
public enum PurchaseType
{
    None,
    RefillLives,
    MovesPack,
    Booster1Pack,
    Booster2Pack,
    ColorBombsPack,
    UnivBombsPack,
    ButterfliesPack,
    Blocker
}
