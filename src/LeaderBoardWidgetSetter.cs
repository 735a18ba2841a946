/*
 * Holds one window's horizontal and vertical leaderboard boards and controls which one is shown.
 * CreateLeaderBoardWidgets attaches the shared boards under this window's two roots, and
 * SwitchLeaderBoardWidget then shows one and hides the other.
 */
using UnityEngine;

public class LeaderBoardWidgetSetter
{
	private LeaderBoardWidget vertical;

	private LeaderBoardWidget horizontal;

	private RectTransform verticalRect;

	private RectTransform horizontalRect;

	private BaseWindow parent;

	/// <summary>
	/// Throws if read before CreateLeaderBoardWidgets has set both boards.
	/// </summary>
	public bool IsAnyWidgetActive
	{
		get
		{
			return vertical.gameObject.activeSelf || horizontal.gameObject.activeSelf;
		}
	}

	public LeaderBoardWidgetSetter(BaseWindow parent, RectTransform verticalRect, RectTransform horizontalRect)
	{
		this.parent = parent;
		this.verticalRect = verticalRect;
		this.horizontalRect = horizontalRect;
	}

	public void Purge()
	{
		if (horizontal != null)
		{
			horizontal.Purge();
		}
		if (vertical != null)
		{
			vertical.Purge();
		}
	}

	public void CreateLeaderBoardWidgets()
	{
		// The boards are shared statics, so another window may have moved one away. It is
		// reattached here whenever its parent is not this window's root.
		if (horizontal == null || horizontal.transform.parent != horizontalRect)
		{
			horizontal = LeaderBoardWidget.CreateWidget(parent, horizontalRect, true).GetComponent<LeaderBoardWidget>();
		}
		if (vertical == null || vertical.transform.parent != verticalRect)
		{
			vertical = LeaderBoardWidget.CreateWidget(parent, verticalRect, false).GetComponent<LeaderBoardWidget>();
		}
	}

	public void SwitchLeaderBoardWidget(bool isHorizontal)
	{
		// With the holiday scene current or just left, both boards are hidden, unless the current
		// scene is the adventure scene.
		if (SceneLoader.CurScene == Scenes.HolidayScene || SceneLoader.PrevScene == Scenes.HolidayScene)
		{
			if (SceneLoader.CurScene != Scenes.AdventureScene)
			{
				SetLeaderBoardWidgetActive(horizontal, false);
				SetLeaderBoardWidgetActive(vertical, false);
				return;
			}
		}
		SetLeaderBoardWidgetActive(horizontal, isHorizontal);
		SetLeaderBoardWidgetActive(vertical, !isHorizontal);
	}

	public LeaderBoardWidget GetWidget(bool isHorizontal)
	{
		return isHorizontal ? horizontal : vertical;
	}

	private void SetLeaderBoardWidgetActive(LeaderBoardWidget widget, bool value)
	{
		if (widget != null)
		{
			widget.gameObject.SetActive(value);
		}
	}
}
