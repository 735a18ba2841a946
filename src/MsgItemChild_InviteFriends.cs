/*
 * Invite-friends row variant; Init runs the base hook, then shows sprite_ico_fb as its icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class MsgItemChild_InviteFriends : MsgItemChild
{
    [SerializeField]
    private Image img_ico;
    [SerializeField]
    private Sprite sprite_ico_fb;
    [SerializeField]
    private Sprite sprite_ico_vk;


    public override void Init()
    {
        base.Init();
        img_ico.sprite=sprite_ico_fb;
    }
}
