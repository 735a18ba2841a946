/*
 * Shows a high-score board of friends for the current level, with the player's own row placed by
 * score, plus invite and login prompts when the player is not logged in. Two board instances,
 * horizontal and vertical, are built once into static fields by PreloadContent, and CreateWidget
 * then moves one under a caller's root and sets its Parent. Init fetches cached scores and fills
 * rows through a coroutine run on Parent. Rows come from a pool that is hidden and reused rather
 * than destroyed, and Purge clears Initted so the next Init rebuilds the rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoardWidget : BaseWindow
{
	/// <summary>
	/// Shared by every caller of CreateWidget, so each call moves the same instance to a new
	/// parent.
	/// </summary>
	private static RectTransform HorizontalRect;

	private static RectTransform VerticalRect;

	[HideInInspector]
	public BaseWindow Parent;

	[HideInInspector]
	public bool Initted;

	[SerializeField]
	private Localize _highScoreLocalize;

	[SerializeField]
	private FriendHighscoreItem defaulItem;

	[SerializeField]
	private RectTransform contentBoard;

	[SerializeField]
	private ScrollRect _scrollRect;

	[SerializeField]
	private bool _isHorizontal = true;

	[SerializeField]
	private DependentLoginButton _dependentLoginButton = new DependentLoginButton();

	private readonly List<FriendHighscoreItem> friendsHighscoreItems = new List<FriendHighscoreItem>();

	private Action _inviteButtonCallback;

	[SerializeField]
	private Inviter[] _inviters;

	[SerializeField]
	private Localize _inviterLocalize;

	/// <summary>
	/// Enough pooled rows for MAX_FRIENDS_IN_HIGH_SCORES friend rows plus one player row.
	/// </summary>
	private const int FRIEND_HIGHSCORE_ITEMS_DEFAULT_COUNT = 21;

	private const int MAX_FRIENDS_IN_HIGH_SCORES = 20;

	/// <summary>
	/// Set to the profile's current level on each full Init.
	/// </summary>
	public static int CurrentLevel = -1;

	private void Awake()
	{
		InitFriendsHighsoreItems(FRIEND_HIGHSCORE_ITEMS_DEFAULT_COUNT);
	}

	/// <summary>
	/// Instantiates each static board under the window canvas, hidden, on first call, and calls
	/// finished at once. On later calls it warms up the existing board instead. started is invoked
	/// before each of the two boards. It must have run before CreateWidget, which reads these
	/// fields without a null check.
	/// </summary>
	public static void PreloadContent(Action started, Action finished)
	{
		if (started != null)
		{
			started();
		}
		if (HorizontalRect == null)
		{
			HorizontalRect = UnityEngine.Object.Instantiate(SingleScript<WindowsContainer>.I.leaderBoardHorizontal).GetComponent<RectTransform>();
			HorizontalRect.SetParent(SSingleton<WindowController>.Instance.CanvasTransform);
			HorizontalRect.gameObject.SetActive(false);
			if (finished != null)
			{
				finished();
			}
		}
		else
		{
			if (finished != null)
			{
				finished();
			}
			SSingleton<WindowController>.I.WarmUpWindowAsync(HorizontalRect.gameObject, null, false);
		}
		if (started != null)
		{
			started();
		}
		if (VerticalRect == null)
		{
			VerticalRect = UnityEngine.Object.Instantiate(SingleScript<WindowsContainer>.I.leaderBoardVertical).GetComponent<RectTransform>();
			VerticalRect.SetParent(SSingleton<WindowController>.Instance.CanvasTransform);
			VerticalRect.gameObject.SetActive(false);
			if (finished != null)
			{
				finished();
			}
		}
		else
		{
			if (finished != null)
			{
				finished();
			}
			SSingleton<WindowController>.I.WarmUpWindowAsync(VerticalRect.gameObject, null, false);
		}
	}

	public static RectTransform CreateWidget(BaseWindow parent, RectTransform root, bool isHorizontal)
	{
		// Picks the vertical board when isHorizontal is false, otherwise the horizontal one.
		RectTransform rectTransform = ((!isHorizontal) ? VerticalRect : HorizontalRect);
		rectTransform.SetParent(root);
		rectTransform.anchoredPosition = Vector2.zero;
		rectTransform.localScale = Vector3.one;
		rectTransform.gameObject.gameObject.SetActive(true);
		rectTransform.GetComponent<LeaderBoardWidget>().Parent = parent;
		return rectTransform;
	}

	public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
	{
	}

	public void Init(Action inviteButtonCallback = null)
	{
		// True when the player is neither logged in nor saved. It drives inviter visibility, the
		// login text and the scroll lock below.
		bool flag = !AuthProvider.IsLoggedInOrSaved;
		// A second Init before Purge only re-pins the scroll position and leaves the rows and
		// callback as they are.
		if (Initted)
		{
			ResetPosition();
			return;
		}
		Initted = true;
		CurrentLevel = PlayerProfile.CurrentLevel();
		// Hides every pooled row, so CreateNewItem hands them out again from the first one.
		ClearFriendsHighscoreItems();
		defaulItem.gameObject.SetActive(false);
		_inviteButtonCallback = inviteButtonCallback;
		// ShowedAs 0 selects the start-screen texts; any other value selects the level-end texts.
		_highScoreLocalize.ResetLocalizationText(Parent.ShowedAs == 0 ? "start_screen.text_highscore" : "level_end_screen.text_highscore");
		_dependentLoginButton.SetState(Parent.ShowedAs == 0 ? "start_screen.button_invite" : "level_end_screen.button_invite", Parent.ShowedAs == 0 ? "start_screen.button_login" : "level_end_screen.button_login");
		if (AuthProvider.IsLoggedIn)
		{
			NSSingleton<HighScoresCacher>.Instance.GetForLevel(PlayerProfile.CurrentLevel(), delegate(List<FriendHighScore> highScores)
			{
				Parent.StartCoroutine(FillHighscores(highScores));
			}, delegate(string error)
			{
				// On a fetch error only the player's own row is shown, ranked 1.
				AddMe(1);
			});
		}
		else
		{
			AddMe(1);
		}
		Inviter[] inviters = _inviters;
		foreach (Inviter inviter in inviters)
		{
			inviter.Go.gameObject.SetActive(flag);
		}
		if (flag)
		{
			_inviterLocalize.ResetLocalizationText(Parent.ShowedAs == 0 ? "start_screen.text_login" : "level_end_screen.text_login");
			inviters = _inviters;
			foreach (Inviter inviter2 in inviters)
			{
				inviter2.Go.gameObject.SetActive(flag);
				// Inviters sit at the low position once the current level is Done and at the high
				// position otherwise.
				if (PlayerProfile.GetLevelState(PlayerProfile.CurrentLevel()) == LevelState.Done)
				{
					inviter2.Go.gameObject.transform.SetParent(inviter2.InviterLowPosition);
				}
				else
				{
					inviter2.Go.gameObject.transform.SetParent(inviter2.InviterHightPosition);
				}
				inviter2.Go.localPosition = Vector3.zero;
				inviter2.Go.localScale = Vector3.one;
			}
		}
		if (_scrollRect != null)
		{
			// Scrolling is locked while the login prompt is shown.
			_scrollRect.enabled = !flag;
		}
		if (!flag)
		{
			ResetPosition();
		}
	}

	public override void Purge()
	{
		StopAllCoroutines();
		Initted = false;
	}

	public override void OnPhysicsEscapeButtonClicked()
	{
	}

	/// <summary>
	/// Walks the scores in list order and inserts the player row before the first friend whose
	/// score is not above the player's. Friend ranks after that point shift by one. For example,
	/// with a player score of 50 and friends at 100, 80 and 40, the rows are 1 and 2 for the first
	/// two friends, AddMe(3), then 4 for the last friend. On reaching the 21st friend it stops
	/// adding friends. If the player is not placed yet, it skips past the higher scores to find the
	/// player's rank before stopping.
	/// </summary>
	private IEnumerator FillHighscores(List<FriendHighScore> highScores)
	{
		if (highScores == null)
		{
			yield break;
		}
		bool meAdded = false;
		int playerScore = PlayerProfile.GetLevelScore(PlayerProfile.CurrentLevel());
		int i = 0;
		while (i < highScores.Count)
		{
			if (i + 1 > MAX_FRIENDS_IN_HIGH_SCORES)
			{
				if (!meAdded)
				{
					while (i < highScores.Count && playerScore < highScores[i].highscore)
					{
						i++;
					}
					AddMe(i + 1);
					meAdded = true;
				}
				break;
			}
			if (!meAdded && playerScore >= highScores[i].highscore)
			{
				AddMe(i + 1);
				meAdded = true;
			}
			FriendHighscoreItem newItem = CreateNewItem();
			newItem.SetFriend(i + 1 + (meAdded ? 1 : 0), highScores[i].friendID, highScores[i].highscore, _isHorizontal);
			i++;
		}
		// The player is placed after every friend when no friend scored lower. AddMe adds nothing
		// unless the level is Done.
		if (!meAdded)
		{
			AddMe(i + 1);
			meAdded = true;
		}
		ResetPosition();
	}

	private void ResetPosition()
	{
		Parent.StartCoroutine(StopScrollMovement());
	}

	/// <summary>
	/// For half a second it re-pins the scroll each frame and zeroes its velocity. Horizontal
	/// boards go to the top and vertical boards to the left.
	/// </summary>
	private IEnumerator StopScrollMovement()
	{
		ScrollRect s = contentBoard.GetComponentInParent<ScrollRect>();
		if (s == null)
		{
			yield break;
		}
		float time = 0.5f;
		while (time > 0f)
		{
			time -= Time.deltaTime;
			if (_isHorizontal)
			{
				s.verticalNormalizedPosition = 1f;
			}
			else
			{
				s.horizontalNormalizedPosition = 0f;
			}
			s.velocity = Vector2.zero;
			yield return null;
		}
	}

	private void AddMeZero(string mes)
	{
		AddMe(1);
	}

	/// <summary>
	/// Returns false and adds no row unless the current level's state is Done.
	/// </summary>
	private bool AddMe(int num)
	{
		if (PlayerProfile.GetLevelState(PlayerProfile.CurrentLevel()) != LevelState.Done)
		{
			return false;
		}
		FriendHighscoreItem friendHighscoreItem = CreateNewItem();
		friendHighscoreItem.SetMe(num, PlayerProfile.GetLevelScore(PlayerProfile.CurrentLevel()), _isHorizontal);
		friendsHighscoreItems.Add(friendHighscoreItem);
		return true;
	}

	private void ClearFriendsHighscoreItems()
	{
		foreach (FriendHighscoreItem friendsHighscoreItem in friendsHighscoreItems)
		{
			friendsHighscoreItem.gameObject.SetActive(false);
		}
	}

	private void InitFriendsHighsoreItems(int amount)
	{
		for (int i = 0; i < amount; i++)
		{
			CreateNewItem();
		}
	}

	/// <summary>
	/// Reuses the first hidden row in the pool and shows it. Only when none is hidden does it clone
	/// defaulItem under contentBoard and add the clone to the pool.
	/// </summary>
	private FriendHighscoreItem CreateNewItem()
	{
		FriendHighscoreItem friendHighscoreItem = friendsHighscoreItems.FirstOrDefault((FriendHighscoreItem x) => !x.gameObject.activeSelf);
		if (friendHighscoreItem != null)
		{
			friendHighscoreItem.gameObject.SetActive(true);
			return friendHighscoreItem;
		}
		FriendHighscoreItem friendHighscoreItem2 = UnityEngine.Object.Instantiate(defaulItem);
		friendHighscoreItem2.transform.SetParent(contentBoard);
		friendHighscoreItem2.gameObject.SetActive(true);
		friendHighscoreItem2.transform.localScale = Vector3.one;
		friendsHighscoreItems.Add(friendHighscoreItem2);
		return friendHighscoreItem2;
	}

	public void InviteFriends()
	{
		SoundController.PlaySound(AudioClipName.btn_click_2);
		if (!AuthProvider.IsLoggedInOrSaved)
		{
			// A player who is not logged in or saved gets the social connection popup instead of
			// the invite action.
			SSingleton<WindowController>.Instance.OpenWindowInSequence(PopupType.SocialNetworkConnectionWindow, WindowController.CurrentWindowType, true, BUTTON_ACTION_DELAY);
		}
		else
		{
			// Input stays off until the deferred invite action runs after BUTTON_ACTION_DELAY.
			SetInputActive(false);
			DeferredRun.Run(BUTTON_ACTION_DELAY, delegate
			{
				SetInputActive(true);
				PlatformSpecificFactory.InviteButtonAction();
			});
		}
		// The callback runs on both paths, right away, before the deferred invite action.
		if (_inviteButtonCallback != null)
		{
			_inviteButtonCallback();
		}
	}

	[Serializable]
	public class Inviter
	{
		public Transform Go;

		public Transform InviterHightPosition;

		public Transform InviterLowPosition;
	}
}
