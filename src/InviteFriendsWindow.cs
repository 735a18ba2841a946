/*
 * Lets the player pick friends to invite from a two-column list. InitializeView takes a Data
 * object and clones defaulItem under contentBoard once per friend. It lays the items out and shows
 * the select-all toggle only when the list is non-empty. Invite waits BUTTON_ACTION_DELAY,
 * collects the ids of toggled items, passes them to InviteAction and closes the window. The
 * select-all toggle and the per-item toggles keep each other in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class InviteFriendsWindow : BaseWindow
{	
	private readonly float HEIGH  = 96f;
    private readonly float X_POS  = 110f;

	[SerializeField] private FriendItem       defaulItem;
	[SerializeField] private RectTransform    contentBoard;
	[SerializeField] private UnityEngine.UI.Toggle           mainToggle;
	private List<FriendItem>     frndItems;
    private Action<List<string>> inviteAction;


    public override void InitializeView (WindowTransitionInfo transitionInfo, object param)
	{
        // The parameter must be a Data; any other type gives null here and throws at data.Friends.
        var data = param as Data;
        Populate(data.Friends.ToArray());
        inviteAction = data.InviteAction;
    }

    private void Populate (FBUser[] friendList)
	{
		frndItems = new List<FriendItem> (friendList.Length);
		foreach (var user in friendList)
        {
            FriendItem fItem = Instantiate (defaulItem);
            fItem.transform.SetParent (contentBoard);
            fItem.gameObject.SetActive (true);
            fItem.SetFriend (user, false, true);
            frndItems.Add (fItem);
        }
        
        fUpdBoardSize ();
        fSetToggleState ();
	}

	public override void Purge ()
	{
        
    }

    public override void OnPhysicsEscapeButtonClicked()
    {
        if(SSingleton<WindowController>.Instance != null) {
        SSingleton<WindowController>.Instance.CloseWindowInSequence(null, null, 0f);
        }
    }
	 
	private void fUpdBoardSize ()
	{
		int allIemsNum = frndItems.Count;
		// Adding 0.5 before truncating rounds half up, giving the row count for two columns; 9
		// friends give 5 rows.
		Int32 colItemsNum = (int)(allIemsNum*0.5f + 0.5f);

        // Height is rows times 96 above four rows, otherwise fixed at 380; 5 rows give 480.
        contentBoard.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, colItemsNum > 4 ? colItemsNum*HEIGH : 380f);
		// Items where Calc.IsEven holds sit at x = -110 and the others at +110, with row i/2
		// truncated. Index 3 lands at x 110, y = -96 - 48 = -144.
		for (int i = 0; i < frndItems.Count; i++) 
		{
            (frndItems[i].transform as RectTransform).anchoredPosition = new Vector3( Calc.IsEven(i) ? -X_POS : X_POS, -((int)(i*0.5f))*HEIGH - HEIGH*0.5f );
			frndItems[i].transform.localScale = Vector3.one;
		}
	}

	private void fSetToggleState ()
	{
        mainToggle.gameObject.SetActive((frndItems.Count > 0));
	}

	public void Invite () 
	{
        SoundController.PlaySound(AudioClipName.btn_click_2); 

		Action act = new Action
		(
			() =>
			{
				List<string> idArr = frndItems.Where((FriendItem i) => {return i.Toggle.isOn;}).Select((FriendItem i) => {return i.Id;}).ToList ();
                inviteAction(idArr);

                SSingleton<WindowController>.Instance.CloseWindow(null, BUTTON_ACTION_DELAY);
            }
		);

		RunDeferred (BUTTON_ACTION_DELAY, act);
	}

	public void SelectAll () 
	{
		SoundController.PlaySound(AudioClipName.btn_click);
        // Copies the select-all state onto every item's toggle.
        foreach(var i in frndItems) i.Toggle.isOn = mainToggle.isOn;
	}

	public void SelectOne (Toggle toggle) 
	{ 
		SoundController.PlaySound(AudioClipName.btn_click);
		// Unchecking any item clears select-all; checking one sets select-all only when every item
		// is now checked.
		if (!toggle.isOn) 
			mainToggle.isOn = false;
		else
			mainToggle.isOn = frndItems.All((FriendItem itm) => {return itm.Toggle.isOn;});
	}

	public void Exit()
	{
        SoundController.PlaySound(AudioClipName.btn_click);
        RunDeferred(BUTTON_ACTION_DELAY, () => {
            SSingleton<WindowController>.Instance.CloseWindow(null, BUTTON_ACTION_DELAY);
        });
    }

    public class Data
    {
        public List<FBUser>             Friends;
        public Action<List<string>>     InviteAction;
    }
}
