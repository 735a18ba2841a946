/// <summary>
/// What one purchase gives: the pack bought and the gold, boosters and unlimited lives in it.
/// Also used as an extra reward added on top of a pack.
/// </summary>
public class IPaymentModel
{
    public int PackageNum;

    public int Gold;

    public int Lollipop;

    public int LollipopX;

    public int UniversalBomb;

    public int ColorBomb;

    public int UnlimitedLivesSeconds;

    public int ButterfliesAmount;

    public bool IsSale5Min;

    public bool ByAdvice;
}
