/*
 * Base row variant that MsgItem clones, initializes and links back through Item.
 */
using UnityEngine;

public class MsgItemChild : AvatarLoader
{
	[HideInInspector]
	public MsgItem Item;
	public Localize Text;
	public UnityEngine.UI.Custom.CustomToggle Toggle;

    public virtual void Init()
    {
    }

	public void OnMessageClick()
	{
		Item.OnClick();
	}
}
