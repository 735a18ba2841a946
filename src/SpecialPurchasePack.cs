/// <summary>
/// Special purchase pack kinds, numbered by declared order from StarterPack 0 to FakeOldStarterPack
/// 2.
/// </summary>
public enum SpecialPurchasePack
{
    StarterPack,
    SpecialOffer,
    FakeOldStarterPack
}
