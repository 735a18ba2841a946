/*
 * Scrolls the map camera along x, either by touch drags or by scripted moves to levels, quest
 * givers, blockers, portals and raw positions. InputController touch events drag the camera with
 * rubber-band damping past the soft bounds, and on release an auto-move coroutine either coasts
 * with inertia or springs back. Scripted moves go through MoveToPos and the MoveToRelatively
 * tween, which raises Start_Event/End_Event and keeps its completion callback in
 * CurrentMoveCallback, so a touch that cuts the tween short still runs it. The soft bounds come
 * from the WorldsBounds Min offsets and the first locked blocker, and LateUpdate hard-clamps the
 * camera to the Max offsets every frame.
 */
using System.Collections;
using UnityEngine;
using System;

public class CameraMover : SingleScript<CameraMover>
{
	/// <summary>
	/// Result of CalculateOutOfBounds. Left and Right mean past a soft world bound, and Blocked
	/// means past the stop in front of the first locked blocker.
	/// </summary>
	enum BoundType
	{
		None,
		Left,
		Right,
		Blocked
	}

	// Объевление событий

	public Action<int> MoveEvent;    // Связано с управлением
	public Action StopEvent;         // Связано с управлением
	/// <summary>
	/// Both events start with an empty handler, so StartedEvent and EndedEvent can raise them
	/// without a null check.
	/// </summary>
	public static event Action<object> Start_Event = a => { };    // Связано с обращениями к камере
	public static event Action<object> End_Event = (a) => {};      // Связано с обращениями к камере

	// Объевление приватных полей

	float _mHalfWidth;                                  // Половина ширины игрового пространства
	/// <summary>
	/// Lets TouchEndHandler ignore an end whose begin this component never handled.
	/// </summary>
	bool _mWasTouchBegan = false;                      // Если начало нажатия произошло

	// Объевление публичных свойств

	public int CurrentWorld { get; set; } // Current world number
	public bool Interrupted { get; private set; } // Event end caused by touch?

	// Объевление системных полей

	Camera _cam;

	// Объевление полей для работы движения

	WorldsBounds worldsBounds;
	private const float FIRST_APP_RUN_POSITION_OFFSET = -18;

	/// <summary>
	/// The running scripted tween. MoveToPos stops it before it starts another, and
	/// MoveToRelatively sets it back to null when it finishes.
	/// </summary>
	System.Collections.IEnumerator _curMoveCoroutine;
	private const float MOVE_TO_WORLD_SPEED = 1.0f;
	private const CustomTweensHelper.Easing MOVE_TO_WORLD_EASING = CustomTweensHelper.Easing.InOutExpo;
	/// <summary>
	/// The running inertia or spring-back coroutine. Keeping it here lets a new release or a
	/// scripted move stop it first.
	/// </summary>
	System.Collections.IEnumerator _autoMoveCoroutine;

	private const float DEAPTH_OFFSET = 250f;

	// Объевление геттеров и сеттеров

	public Camera Camera {
		get { if (_cam == null) _cam = GetComponent<Camera> (); return _cam; }
	}

	float ScreenFactor {
		// Turns pixels into world units. For example, with a height of 1500 the factor is 0.2, so
		// a 50-pixel drag moves the camera 10 units.
		get { return 300f / SSingleton<ScreenController>.I.Height; }
	}

	private float LeftBound {
		get {
			// This is the lowest camera centre x at which the left edge of the view sits
			// LeftMinBorderOffset inside the left world bound.
			return worldsBounds.LeftWorldBound + _mHalfWidth + worldsBounds.LeftMinBorderOffset;
		}
	}

	private float RightBound {
		get {
			return worldsBounds.RightWorldBound - _mHalfWidth - worldsBounds.RightMinBorderOffset;
		}
	}
	private float BlockedWorldBound {
		get {
			// With no provider or no locked blocker this returns RightBound. Then Blocked can
			// never be chosen, because Right is tested first.
			BlockerItem blocker = SingleScript<BlockerItemsProvider>.Exists ? SingleScript<BlockerItemsProvider>.I.GetFirstLockedBlocker() : null;
			if (blocker == null) {
				return RightBound;
			}

			int worldIndex = AdventureSceneConfig.Instance.GetWorldIndexOfLevel(blocker.LockedLevel);
			AdventureSceneWorld world = SingleScript<MapManager>.Instance.WorldsInstances.Find(w => w.ShowedAsWorld == worldIndex);
			// The camera centre at which the right edge of the view lies INDENT units past the
			// left bound of the blocker's world.
			return world.Bounds.x + INDENT - _mHalfWidth;
		}
	}
	readonly float INDENT = 100f;

	private BoundType OutOfBounds { get { return CalculateOutOfBounds(transform.position.x); } }

	public Action CurrentMoveCallback { get; private set; }

	// Методы системы

	 void Awake () {
		InitInstance (false);
        // Makes sure a WorldsBounds exists before any bound getter reads it.
        worldsBounds = worldsBounds ?? gameObject.AddComponent<WorldsBounds>();
		// Must be recomputed whenever the resolution changes (see ResChangedHandler), because
		// every bound depends on it.
		_mHalfWidth = Calc.CalcPerspectiveWidth(Camera.fieldOfView, DEAPTH_OFFSET - transform.position.z);

		SingleScript<InputController>.Instance.TouchBegan_Event += TouchBeginHandler;
		SingleScript<InputController>.Instance.TouchMoved_Event +=  TouchMoveHandler;
		SingleScript<InputController>.Instance.TouchStationary_Event += TouchStationaryHandler;
		SingleScript<InputController>.Instance.TouchEnded_Event += TouchEndHandler;

		ScreenController.ResolutionChanged_Event += ResChangedHandler;
	}

	protected override void OnDestroy () {
		base.OnDestroy ();

		// The input singleton may already be destroyed during teardown, so the code unsubscribes
		// only while it still exists.
		if (SingleScript<InputController>.Instance != null)
		{
			SingleScript<InputController>.Instance.TouchBegan_Event -= TouchBeginHandler;
			SingleScript<InputController>.Instance.TouchMoved_Event -=  TouchMoveHandler;
			SingleScript<InputController>.Instance.TouchStationary_Event -= TouchStationaryHandler;
			SingleScript<InputController>.Instance.TouchEnded_Event -= TouchEndHandler;
		}

		ScreenController.ResolutionChanged_Event -= ResChangedHandler;
	}

	// Методы работы с местоположением и движением

	public void InitPos(LevelItem curLevel)
	{
		// Runs as a coroutine because the position can only be computed once the screen size is
		// usable.
		StartCoroutine (PosIniter(curLevel));
	}

	float GetPosForLevel(LevelItem levelItem) {
		// Level 0 gets a fixed offset. The target is then pulled inside the soft bounds, so the
		// camera never starts out of bounds.
		float offset = (levelItem.LevelNum == 0 ? FIRST_APP_RUN_POSITION_OFFSET : 0);
		float targetPosition = levelItem.transform.position.x + offset;

		switch (CalculateOutOfBounds(targetPosition))
		{
			case BoundType.Left:
				targetPosition = LeftBound;
				break;
			case BoundType.Right:
				targetPosition = RightBound;
				break;
			case BoundType.Blocked:
				targetPosition = BlockedWorldBound;
				break;
		}

		return targetPosition;
	}

	const float DEFAULT_SPEED = .7f;

	public void MoveToWorld(int world, bool instantly = false, Action onQGTalked = null, Action onMoveDone = null)
	{
		QuestGiver qg = SingleScript<QuestGiversProvider>.I.GetQuestGiver (world);
		if(qg == null) {
			Debug.Log ("MoveToWorld " + world + " but qg is null. Return");
			return;
		}

		float pos = qg.GetPosition ();
		// The matching EndedEvent runs only from callBack, after the quest giver's bubble is
		// hidden, so listeners see the whole move and talk as one event.
		StartedEvent();

		Action callBack = () => {
			if(onQGTalked != null) {
				onQGTalked();
			}

			EndedEvent();
		};

		// In the instant path onMoveDone runs before the camera jumps. In the animated path it
		// runs after the tween ends.
		if (instantly) {
			if (onMoveDone != null) {
				onMoveDone();
			}
			MoveToPosInstantly(pos);
			qg.MoveYourBody (true, true, bubbleHiddenCallback:callBack);
		}
		else {
			MoveToPos (
				pos, 
				() => {
					if (onMoveDone != null) {
						onMoveDone();
					}
					qg.MoveYourBody (true, true, bubbleHiddenCallback:callBack);
				},
				CustomTweensHelper.Easing.Normal,
				MOVE_TO_WORLD_SPEED
			);
		}
	}

	public void MoveToBlocker(BlockerItem blocker, Action callBack, CustomTweensHelper.Easing easing = CustomTweensHelper.Easing.Normal) {

		float posX = blocker.transform.position.x - this.transform.position.x;
		float posXAbs = Mathf.Abs(posX);
		// If the blocker is far away the camera jumps straight there with y and z set to zero and
		// the callback runs at once. Otherwise it tweens for 1/1 = 1 second.
		if(posXAbs > 30 * 27.67f) {
			this.transform.position = new Vector3(blocker.transform.position.x, 0, 0);
			callBack();
		}
		else {
			// Input stays off for the whole tween and comes back on just before the callback. This
			// tween does not go through MoveToPos, so _curMoveCoroutine does not track it.
			EventSystemController.SetInputEnabled (false);
				StartCoroutine (
					MoveToRelatively(
						blocker.transform.position.x,
						1f,
						() => {
							EventSystemController.SetInputEnabled (true);
							callBack();
						},
						easing
					)
				);
		}
	}

	public void MoveToQuestGiver(QuestGiver questGiver, Action callback, bool checkMaxX = false, float speed = DEFAULT_SPEED, float callbackDelaySeconds = 0)
	{
		float pos = questGiver.GetPosition();

		if(checkMaxX) {
			// With checkMaxX set, the camera only ever moves right to reach the quest giver.
			pos = Mathf.Max(pos, transform.position.x);
		}

		MoveToPos(pos, callback, CustomTweensHelper.Easing.InOutExpo, speed, callbackDelaySeconds);
	}

	public void MoveToLevel(LevelItem levelItem, Action callback = null, float callbackDelaySeconds = 0)
	{
		// Input stays off until the tween completes. The same endRun also becomes
		// CurrentMoveCallback, so an interrupting touch turns input back on.
		EventSystemController.SetInputEnabled(false);
		Action endRun = () =>
		{
			EventSystemController.SetInputEnabled(true);
			if (callback != null) callback();
		};

		MoveToPos(GetPosForLevel(levelItem), endRun, CustomTweensHelper.Easing.InOutExpo, DEFAULT_SPEED, callbackDelaySeconds);
	}

	public void MoveToPortal(PortalWidget portal, Action callback = null)
	{
		if(portal == null) {
			return;
		}

		EventSystemController.SetInputEnabled(false);
		Action endRun = () =>
		{
			EventSystemController.SetInputEnabled(true);
			if (callback != null) callback();
		};
		MoveToPos(portal.transform.position.x, endRun, CustomTweensHelper.Easing.InOutExpo, DEFAULT_SPEED);
	}

	public void MoveToPos(float pos, Action callBack, CustomTweensHelper.Easing easing = CustomTweensHelper.Easing.Normal, float speed = DEFAULT_SPEED, float callbackDelaySeconds = 0) {
		// An interrupted tween still gets an End_Event, so Start_Event and End_Event stay paired
		// before the new tween raises its own start.
		if (_curMoveCoroutine != null)
		{
			StopCoroutine(_curMoveCoroutine);
			EndedEvent();
		}
		_curMoveCoroutine = MoveToRelatively(pos, speed, callBack, easing, callbackDelaySeconds);
		StartCoroutine(_curMoveCoroutine);
	}

	public void MoveToPosInstantly(float pos, bool usingBorders = false)
	{
		transform.position = new Vector3(pos, transform.position.y, transform.position.z);
		// Clamps to the soft bounds only when asked to. LateUpdate still applies the Max-offset
		// clamp either way.
		if (usingBorders) HardClampByMinBorders();
	}

	public void SetBounds(float leftBound, float rightBound)
	{
		worldsBounds.SetAllBounds(leftBound, rightBound, AdventureSceneConfig.Instance.LeftMinBorderOffset, AdventureSceneConfig.Instance.LeftMaxBorderOffset, AdventureSceneConfig.Instance.RightMinBorderOffset, AdventureSceneConfig.Instance.RightMaxBorderOffset);
	}

	public void SetBounds(WorldsBounds bounds)
	{
		worldsBounds = bounds;
	}

	void StartedEvent()
	{
		Start_Event (this);
		Interrupted = false;
	}

	void EndedEvent(bool byTouch = false)
	{
		if(byTouch) {
			// On a touch interruption Interrupted is set before End_Event is raised. Then
			// End_Event is raised again by the unconditional call below.
			Interrupted = true;
			End_Event (this);
		}

		End_Event (this);
	}

	/// <summary>
	/// Waits frame by frame until Calc reports an adequate screen size, then places the camera on
	/// the level with y and z set to zero.
	/// </summary>
	IEnumerator PosIniter(LevelItem curLevel)
	{
		// Дожидаемся момента, когда камера настроит разрешение экрана.
		while (!Calc.IsAdequateScreenSize) { yield return null; }

		Vector3 initPos = new Vector3(GetPosForLevel(curLevel), 0, 0);
		transform.position = initPos;
		yield return null;
	}

	// Методы обработки событий приложения

	void TouchBeginHandler(ScreenTouch t) {
		// Stopping every coroutine also ends any scripted tween, inertia or spring-back. The
		// pending move callback is run first so its caller is not left waiting.
		_mWasTouchBegan = true;

		if (CurrentMoveCallback != null)
		{
			CurrentMoveCallback();
			CurrentMoveCallback = null;
		}

		EndedEvent(true);
		StopAllCoroutines();
	}

	void TouchMoveHandler(ScreenTouch t) {
		// The sign is the reverse of the finger, so dragging left (x falling) moves the camera
		// right.
		float d = t.prevPosition.x - t.position.x;
		float dScaled = d * ScreenFactor;

		const float rubberBandingFactor = 0.3f;
		float damperFactor = 0;
		const float maxDampDistance = 5;

		switch (OutOfBounds)
		{
			case BoundType.Left:
				damperFactor = LeftBound - transform.position.x;
				break;
			case BoundType.Right:
				damperFactor = transform.position.x - RightBound;
				break;
			case BoundType.Blocked:
				damperFactor = transform.position.x - BlockedWorldBound;
				break;
		}

		if (OutOfBounds != BoundType.None)
		{
			// Damping starts only 5 or more units past a bound. For example, 10 units past, the
			// step is divided by 10 × 0.3 = 3, and the damping grows stronger the further out the
			// camera is.
			if (Mathf.Abs(damperFactor) >= maxDampDistance)
			{
				dScaled /= damperFactor * rubberBandingFactor;
			}
		}

		transform.position = new Vector3(transform.position.x + dScaled, 0, 0);

		if (MoveEvent != null) {
			// A zero step reports -1.
			int dir = (dScaled > 0 ? 1 : -1);
			MoveEvent(dir);
		}
	}

	void TouchStationaryHandler(ScreenTouch t) {
		if (StopEvent != null) {
			StopEvent();
		}
	}

	void TouchEndHandler(ScreenTouch t) {
		// The flag is cleared here, so one begin is matched by at most one end.
		if (!_mWasTouchBegan)
		{
			return;
		}
		_mWasTouchBegan = false;

		if (StopEvent != null)
		{
			StopEvent();
		}

		if (OutOfBounds != BoundType.None)
		{
			// Если вышли за пределы, возвращаем
			StartAutoMoveCoroutine(BackMove(CustomTweensHelper.Easing.InOutExpo));
		}
		else
		{
			// Инерция
			float d = t.prevPosition.x - t.position.x;
			float dScaled = d * ScreenFactor;
			// Release speed is the last frame's step divided by that frame's time. For example, 2
			// units in 0.016 s gives 125 units per second.
			float speed = dScaled / Time.deltaTime;
			StartAutoMoveCoroutine(Inertia(speed));
		}
	}

	private void StartAutoMoveCoroutine(IEnumerator coroutine)
	{
		// The previous auto-move is stopped first, so only one coasting or spring-back runs from
		// here at a time.
		StopAutoMoveCoroutine();
		_autoMoveCoroutine = coroutine;
		StartCoroutine(_autoMoveCoroutine);
	}

	private void StopAutoMoveCoroutine()
	{
		if (_autoMoveCoroutine != null)
		{
			StopCoroutine(_autoMoveCoroutine);
		}
	}

	void ResChangedHandler() {
		_mHalfWidth = Calc.CalcPerspectiveWidth(Camera.fieldOfView, DEAPTH_OFFSET - transform.position.z);
		// The new half width shifts every bound, so the camera is pulled back inside the soft
		// bounds right away.
		HardClampByMinBorders ();
	}

	BoundType CalculateOutOfBounds(float xPos)
	{
		// The checks run in order Left, Right, Blocked. Blocked needs the camera to pass the
		// blocker stop by more than 0.05 units.
		if (xPos < LeftBound)
		{
			return BoundType.Left;
		}
		else if (xPos > RightBound)
		{
			return BoundType.Right;
		}
		else if (xPos > BlockedWorldBound + OUT_OF_BOUNDS_MICRO_DISTANCE)
		{
			return BoundType.Blocked;
		}
		return BoundType.None;
	}

	private const float OUT_OF_BOUNDS_MICRO_DISTANCE = .05f;

	void LateUpdate() {
		// Runs after other updates every frame, so no drag, tween or coroutine can leave the
		// camera past the Max-offset limits.
		HardClampByMaxBorders ();
	}

	void HardClampByMaxBorders() {
		HardClamp(worldsBounds.LeftWorldBound + _mHalfWidth + worldsBounds.LeftMaxBorderOffset, 
		          worldsBounds.RightWorldBound - _mHalfWidth - worldsBounds.RightMaxBorderOffset);
	}

	void HardClampByMinBorders() {
		// Does nothing while the camera is in bounds. In the Blocked case the blocker stop
		// replaces the right limit.
		switch (OutOfBounds)
		{
			case BoundType.Left:
			case BoundType.Right:
				HardClamp(worldsBounds.LeftWorldBound + _mHalfWidth + worldsBounds.LeftMinBorderOffset, 
				          worldsBounds.RightWorldBound - _mHalfWidth - worldsBounds.RightMinBorderOffset);
				break;
			case BoundType.Blocked:
				HardClamp(worldsBounds.LeftWorldBound + _mHalfWidth + worldsBounds.LeftMinBorderOffset, 
				          BlockedWorldBound);
				break;
		}
	}

	void HardClamp(float left, float right) {
		float xPos = Mathf.Clamp(transform.position.x, left, right);
		transform.position = new Vector3(xPos, transform.position.y, transform.position.z);
	}

	IEnumerator MoveToRelatively(float xPos, float speed, Action endRun, CustomTweensHelper.Easing easing = CustomTweensHelper.Easing.Normal, float callbackDelaySeconds = 0) {

		StartedEvent ();
		StopAutoMoveCoroutine();
		float startPos = transform.position.x;
		float t = 0;
		CurrentMoveCallback = endRun;
		bool endRunCalled = false;

		// Progress t grows by speed per second, so the move takes 1/speed seconds. For example,
		// the default 0.7 takes about 1.43 s.
		float timeNeedAchievePosition = GetTimeNeedAchievePosition(speed);
		float goneTime = 0;
		// A negative delay fires the callback before arrival. For example, speed 1 with delay -0.4
		// fires it after 0.6 s. A positive delay cannot push it past arrival, because the loop
		// ends at t ≥ 1 and the late path then runs it.
		float timeToCallCallback = Mathf.Max(timeNeedAchievePosition + callbackDelaySeconds, 0);

		while (true)
		{
			t += speed * Time.deltaTime;
			goneTime += Time.deltaTime;
			float curPos = Mathf.Lerp(startPos, xPos, CustomTweensHelper.GetCoeff(t, easing));
			transform.position = new Vector3(curPos, 0, 0);

			// Each tween frame is pulled back inside the soft bounds, so a target beyond them ends
			// at the bound.
			HardClampByMinBorders();
			if (t >= 1)
			{
				break;
			}

			// The early path runs the callback while the camera is still moving and clears
			// CurrentMoveCallback, so a touch cannot run it a second time.
			if (!endRunCalled && timeToCallCallback < goneTime)
			{
				endRunCalled = true;
				CurrentMoveCallback = null;
				if (endRun != null)
				{
					endRun();
				}
			}
			yield return null;
		}

		// Cleared before the callbacks run, so a callback that calls MoveToPos is not treated as
		// stopping this tween.
		_curMoveCoroutine = null;

		if (!endRunCalled)
		{
			// Cleared here on the late path. The early path clears it when it runs the
			// callback, so a later touch cannot run it again.
			CurrentMoveCallback = null;
			if (endRun != null)
			{
				endRun();
			}
		}

		EndedEvent ();
	}

	private float GetTimeNeedAchievePosition(float speed)
	{
		return 1 / speed;
	}

	IEnumerator Inertia(float startSpeed) {
		float t = 0;
		float curSpeed = startSpeed;
		float tShift = 3;

		// In bounds, tShift stays 3 and the speed falls linearly to zero over about 1/3 s. Out of
		// bounds, tShift is multiplied each frame by the overshoot, which changes how fast t
		// reaches 1.
		while (t <= 1)
		{
			float x = transform.position.x + curSpeed * Time.deltaTime;
			transform.position = new Vector3(x, 0, 0);

			curSpeed = Mathf.Lerp(startSpeed, 0, t);
			t += tShift * Time.deltaTime;

			switch (OutOfBounds)
			{
				case BoundType.Left:
					tShift *= LeftBound - transform.position.x;
					break;
				case BoundType.Right:
					tShift *= transform.position.x - RightBound;
					break;
				case BoundType.Blocked:
					tShift *= transform.position.x - BlockedWorldBound;
					break;
			}

			yield return null;
		}
		
		// Coasting that ends out of bounds springs back to the crossed bound.
		if (OutOfBounds != BoundType.None)
		{
			StartCoroutine(BackMove(CustomTweensHelper.Easing.InOutExpo));
		}
	}

	IEnumerator BackMove(CustomTweensHelper.Easing easing = CustomTweensHelper.Easing.Normal) {
		// The return rate is half the overshoot per second. For example, 4 units out gives t a
		// rate of 2, so the return takes 0.5 s and a larger overshoot returns faster.
		float distFactor = .5f;
		float startPos = transform.position.x;
		float targPos = 0;

		switch (OutOfBounds)
		{
			case BoundType.Left:
				distFactor *= LeftBound - transform.position.x;
				targPos = LeftBound;
				break;
			case BoundType.Right:
				distFactor *= transform.position.x - RightBound;
				targPos = RightBound;
				break;
			case BoundType.Blocked:
				distFactor *= transform.position.x - BlockedWorldBound;
				targPos = BlockedWorldBound;
				break;
		}

		float t = 0;

		// An overshoot of exactly zero skips the loop, leaving the camera where it is.
		while (!distFactor.Equals(0))
		{
			transform.position = new Vector3(
				Mathf.Lerp(startPos, targPos, CustomTweensHelper.GetCoeff(t, easing)), 
				0, 
				0);

			// The position is set before this check, so the last frame lands exactly on the
			// target.
			if (t >= 1)
			{
				yield break;
			}

			t += distFactor * Time.deltaTime;
			yield return null;
		}
	}
}
