/*
 * Drives one level button on the map. Init reads the saved state for LevelNum, sizes the button
 * and label by rope type, places the rope sprite and, for finished levels, starts the star
 * coroutine. That coroutine fills in the earned stars. When the map manager flags this level, it
 * pops the newly earned stars one by one with glow effects. Afterwards it fires any queued
 * completion callbacks and, for the current level, the static start and end events. Touch and
 * click handlers ignore input while the level is closed or its blocker is locked.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using System;

public class LevelItem : Script, ITouchable
{
	public const float STARS_SPEED = 0.3f;
	public const float BEFORE_STARS_ANIMATION_DELAY = 0.2f;
	public const float AFTER_STARS_ANIMATION_DELAY = 0.6f;
	private GameObject _starGlowInstance;
	private GameObject _starGlowInstance2;

	[SerializeField]
	private bool starsEnabled = true;
	[SerializeField]
	private Transform ScaledRoot;
	[SerializeField]
	private Transform AvatarPlace;
	[SerializeField]
	private TextMeshPro TxtMesh;
	[SerializeField]
	private Animator Animator;
	[SerializeField]
	private bool ropesPredefined;

	public static float ROPE_SCALE = 0.75f;
	/// <summary>
	/// mScales and mFonts are indexed by ropeType, so it must be 0 to 5; for example, ropeType 2
	/// gives scale 1.0 and font size 11.
	/// </summary>
	private static readonly float[] mScales = { 0.78f, 0.89f, 1.0f, 0.89f, 0.78f, 0.67f };
	private static readonly float[] mFonts = { 9.0f, 10.0f, 11.0f, 10.0f, 9.0f, 8.0f };
	private Action<LevelItem> clickedAction;

	/// <summary>
	/// Both events start with an empty handler, so Invoke works even when nobody has subscribed.
	/// </summary>
	public static event Action<object> Start_Stars_Event = a => { };
	public static event Action<object> End_Stars_Event = a => { };

	public CircleCollider2D ButtonCollider;

	private BlockerItem mBlocker;

	private Action _onAnimationCompleteCallback;
	private bool _showActiveStarsInProgress;
	private IEnumerator idleCoroutine;

	/// <summary>
	/// Unlike pCanTouchEnd, this also rejects input after the pointer has moved. A drag therefore
	/// never presses or clicks, but its release can still play the Released animation.
	/// </summary>
	bool pCanTouch { get { return PlayerProfile.GetLevelState(LevelNum) != LevelState.Closed && !SingleScript<InputController>.Instance.HasMoved && (mBlocker == null || !mBlocker.IsLocked); } }
	bool pCanTouchEnd { get { return PlayerProfile.GetLevelState(LevelNum) != LevelState.Closed && (mBlocker == null || !mBlocker.IsLocked); } }

	public int LevelNum { get; private set; }
	public LevelState State { get; private set; }
	public PathItem Jumper { get; private set; }
	public bool IsBlocked { get { return mBlocker != null && mBlocker.IsLocked; } }

	[SerializeField]
	private SpriteRenderer ropeVisual;
	[SerializeField]
	private Sprite[] yRopes_sprites;
	[SerializeField]
	private Sprite[] nRopes_sprites;
	[SerializeField]
	private Vector3[] yRopes_positions;
	[SerializeField]
	private Vector3[] nRopes_positions;
	[SerializeField]
	private Sprite yStar_sprite;
	[SerializeField]
	private Animator[] starsAnimators;
	[SerializeField]
	private SpriteRenderer[] stars;
	[SerializeField]
	private Transform starsRoot;
	[SerializeField]
	private SpriteRenderer button;
	[SerializeField]
	private Sprite button_sprite_closed;
	[SerializeField]
	private Sprite button_sprite_opened;
	[SerializeField]
	private Sprite button_sprite_done;

	public void Init(int levelNum, int ropeType, bool needRope)
	{
		LevelNum = levelNum;

		name = (LevelNum + 1).ToString();
		ScaledRoot.localScale = new Vector3(mScales[ropeType], mScales[ropeType], 1);
		// The label is scaled back to a world scale of about 1, and its font size takes in the
		// parent scale instead. For example, with lossy scale 0.5 the local scale becomes 2 and
		// the font size 11 becomes 5.5.
		float scl = TxtMesh.transform.lossyScale.x;
		TxtMesh.transform.localScale = new Vector3(1 / scl, 1 / scl, 1);
		TxtMesh.fontSize = mFonts[ropeType] * scl;
		TxtMesh.text = name;

		LevelStats st = PlayerProfile.GetLevelStats(LevelNum);
		State = st.State;
		if (!ropesPredefined)
			SetRopeVisual(needRope, ropeType);

		// draw our stars
		if (starsEnabled && State == LevelState.Done)
		{
			// The flag is raised before the coroutine starts, so a callback registered right after
			// Init waits for the animation instead of firing at once.
			_showActiveStarsInProgress = true;
			ShowActiveStars();
		}

		// Stars stay hidden for Closed and Opened levels; for any other state starsRoot is left as
		// it is.
		if (!starsEnabled
			|| State == LevelState.Closed
			|| State == LevelState.Opened)
		{
			starsRoot.gameObject.SetActive(false);
		}
	}

	private void SetRopeVisual(bool needRope, int ropeType)
	{
		ropeVisual.gameObject.SetActive(needRope);
		if (!needRope)
			return;
		// Any state other than the three listed leaves the rope sprite and position unchanged.
		switch (State)
		{
			case LevelState.Closed:
			case LevelState.Opened:
				ropeVisual.sprite = nRopes_sprites[ropeType];
				ropeVisual.transform.localPosition = nRopes_positions[ropeType];
				break;
			case LevelState.Done:
				ropeVisual.sprite = yRopes_sprites[ropeType];
				ropeVisual.transform.localPosition = yRopes_positions[ropeType];
				break;
			default:
				break;
		}
	}

	public void SetJumper(PathItem jumper)
	{
		Jumper = jumper;
	}

	public void SetBlocker(BlockerItem blocker)
	{
		mBlocker = blocker;
		// The link runs both ways, so blocker must not be null.
		blocker.BlockedLevelItem = this;
	}

	public void SetOnStarsAnimationCompleteCallback(Action callback)
	{
		// Callbacks accumulate here and all fire together once, either now or when the star
		// coroutine finishes.
		_onAnimationCompleteCallback += callback;

		// We already played stars animation earlier -> call callback now
		if (!_showActiveStarsInProgress)
			CallOnAnimationCompleteCallback();
	}

	private void CallOnAnimationCompleteCallback()
	{
		if (_onAnimationCompleteCallback != null)
		{
			// The field is cleared before the call, so a callback that registers another one keeps
			// it for the next completion rather than running it now.
			var callback = _onAnimationCompleteCallback;
			_onAnimationCompleteCallback = null;
			callback();
		}
	}

	public void HideBtn()
	{
		TxtMesh.gameObject.SetActive(false);
		button.gameObject.SetActive(false);
	}

	public void ShowAs(LevelState state)
	{
		TxtMesh.gameObject.SetActive(true);
		button.gameObject.SetActive(true);
		State = state;

		if (state == LevelState.Opened) {
			EnableIdle();
			button.sprite = button_sprite_opened;
		} else if (state == LevelState.Done) {
			button.sprite = button_sprite_done;
		} else if (state == LevelState.Closed) {
			button.sprite = button_sprite_closed;
		}

	}

	public void EnableIdle()
	{
		idleCoroutine = Idle();
		StartCoroutine(idleCoroutine);
	}

	public void DisableIdle()
	{
		if (idleCoroutine != null)
		{
			StopCoroutine(idleCoroutine);
		}
	}

	IEnumerator Idle()
	{
		// The idle loop waits 2 seconds before enabling the animator. After that, roughly every 4
		// seconds it picks idle 1 or 2 at random.
		yield return new WaitForSeconds(2);
		Animator.enabled = true;
		while (true)
		{
			yield return null;
			Animator.SetInteger("IdleIndex", UnityEngine.Random.value > 0.5f ? 1 : 2);
			Animator.SetTrigger("UseIdleIndex");
			yield return new WaitForSeconds(4);
		}
	}

	[ContextMenu("ShowActiveStars")]
	void ShowActiveStars()
	{
		StartCoroutine(ShowActiveStarsCoroutine());
	}

	IEnumerator ShowActiveStarsCoroutine()
	{
		_showActiveStarsInProgress = true;

		// Stars animate only for the level the map manager marks, and only once the start dialog
		// has been shown; every other level just shows its stars.
		bool animate = PlayerProfile.IsStartDialogShown &&
		MapManager.AnimateStarsAtLevel &&
		LevelNum == MapManager.AnimateStarsAtLevelIndex;

		bool isLastDoneLevel = LevelNum == PlayerProfile.CurrentLevel();
		int gainedStars = PlayerProfile.GetLevelStars(LevelNum);
		int animateFromStars = MapManager.AnimateStarsAtLevelFrom;

		if (isLastDoneLevel)
		{
			Start_Stars_Event.Invoke(this);
		}

		if (animate)
		{
			_starGlowInstance = SingleScript<AdvSceneEffects>.I.levelItemStarGlowInstance1;
			_starGlowInstance.transform.SetParent(starsRoot);
			_starGlowInstance.transform.localPosition = Vector3.zero;
			_starGlowInstance.transform.localScale = Vector3.one;
			_starGlowInstance.SetActive(false);

			_starGlowInstance2 = SingleScript<AdvSceneEffects>.I.levelItemStarGlowInstance2;
			_starGlowInstance2.transform.SetParent(starsRoot);
			_starGlowInstance2.transform.localPosition = Vector3.zero;
			_starGlowInstance2.transform.localScale = Vector3.one;
			_starGlowInstance2.SetActive(false);
		}

		// The first pass shrinks to zero only the stars that will animate. For example, with 3
		// gained stars and animateFromStars 1, star 0 appears at once while stars 1 and 2 stay
		// hidden until their turn.
		for (int i = 0; i < 3; i++)
		{
			var enableStar = i < gainedStars;
			var animateThisStar = animate && i >= animateFromStars;

			if (enableStar && animateThisStar)
			{
				stars[i].transform.localScale = Vector3.zero;
			}
		}

		bool isDelayUsed = false;

		for (int i = 0; i < 3; i++)
		{
			var enableStar = i < gainedStars;
			var animateThisStar = animate && i >= animateFromStars;
			// Star 1 uses the second glow and stars 0 and 2 share the first. Switching a glow off
			// and on again restarts its effect.
			var glowInstance = i == 1 ? _starGlowInstance2 : _starGlowInstance;

			if (enableStar)
			{
				stars[i].sprite = yStar_sprite;

				if (animateThisStar)
				{
					// Only delay only once: before first star animation
					if (!isDelayUsed)
					{
						// The first animated star waits until the scene loader reports a hide in
						// progress, then waits another 0.2 seconds.
						while (!SingleScript<SceneLoader>.I.hideIsInProgress)
							yield return null;

						yield return new WaitForSeconds(BEFORE_STARS_ANIMATION_DELAY);
						isDelayUsed = true;
					}

					starsAnimators[i].enabled = true;
					glowInstance.SetActive(false);
					glowInstance.SetActive(true);
					glowInstance.transform.position = stars[i].transform.position;

					// Animated stars start 0.3 seconds apart.
					yield return new WaitForSeconds(STARS_SPEED);
				}
			}
		}

		// isDelayUsed is true only if at least one star animated, so the glows are only touched
		// when they were set up.
		if (isDelayUsed)
		{
			yield return new WaitForSeconds(AFTER_STARS_ANIMATION_DELAY);
			_starGlowInstance.SetActive(false);
			_starGlowInstance2.SetActive(false);
		}

		_showActiveStarsInProgress = false;

		CallOnAnimationCompleteCallback();

		// The one-frame wait places End_Stars_Event a frame after the completion callbacks have
		// run.
		yield return null;

		if (isLastDoneLevel)
		{
			End_Stars_Event.Invoke(this);
		}
	}

	public Vector3 GetBtnsScale()
	{
		return ScaledRoot.localScale;
	}

	public float GetLevelLabelFontSize()
	{
		return TxtMesh.fontSize;
	}

	public Vector3 GetAvatarGlobalPos()
	{
		// The avatar anchor is offset 20 units up in world space.
		return AvatarPlace.position + new Vector3(0, 20, 0);
	}

	#region ITouchable implementation

	public void OnTouchBegan()
	{
		if (pCanTouch)
		{
			if (!Animator.enabled)
				Animator.enabled = true;

			Animator.SetTrigger("Pressed");
		}
	}

	/// <summary>
	/// Release checks the same rules as press except pointer movement.
	/// </summary>
	public void OnTouchEnded()
	{
		if (pCanTouchEnd)
			Animator.SetTrigger("Released");
	}
	#endregion

	public void SetClickedAction(Action<LevelItem> clickedAction)
	{
		this.clickedAction = clickedAction;
	}

	public void OnClick()
	{
		// A custom clicked action replaces the default LevelItemsProvider handling; the click
		// sound plays in either case.
		if (pCanTouch)
		{
			SoundController.PlaySound(AudioClipName.btn_click);
			if (clickedAction != null)
			{
				clickedAction(this);
			}
			else
			{
				SingleScript<LevelItemsProvider>.I.OnLevelItemClicked(this);
			}
		}
	}
}
