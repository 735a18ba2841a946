/// <summary>
/// A message item child with decline and accept button callbacks for the UI.
/// </summary>
public class MsgItemChild_Card : MsgItemChild
{
    [UICallback]
    public void Btn_Decline()
    {
    }

    [UICallback]
    public void Btn_Accept()
    {
    }
}
