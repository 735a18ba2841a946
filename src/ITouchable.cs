/// <summary>
/// A map object that reacts to a finger: pressed, released, and clicked.
/// </summary>
public interface ITouchable
{
    void OnTouchBegan();

    void OnTouchEnded();

    void OnClick();
}
