/*
 * Controls a single board piece as a Unity component. It stores the piece's color type and special
 * kind, moves the piece toward a target cell each frame while it falls, and keeps the board's cell
 * occupancy in step with its world position. StartMoving or ChangeDirection sets a target and
 * direction, and Update then advances the piece through MoveByDirection. Each moved step raises a
 * dirty flag, and the next FixedUpdate turns that flag into cell exit and enter callbacks plus
 * event_positionChanged. StopMoving snaps the piece into its cell and arms a short countdown,
 * after which the static ItemStabilized hook fires. SetType chooses the visible sprite, and for
 * timer bombs it hooks the board's end-of-turn event so the tick counter held in SpecialTypeParam
 * counts down.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;
using UnityEngine;

public class Item : Script
{
    /// <summary>
    /// Per-step growth factor used only by the accelerated branch of the MoveTo coroutine, where
    /// each unit of accelerationFactor multiplies the frame step by 81.
    /// </summary>
    public static float SPEED_ACCELERATION = 80f;
    /// <summary>
    /// Units per second assigned to CurrentSpeed by StartMoving, so every fall begins at this
    /// speed.
    /// </summary>
    public static float START_SPEED = 18f;
    public static float MAX_SPEED = 40f;
    /// <summary>
    /// Side length, in local units, of the square that Bounds tests, so the corners sit at plus and
    /// minus 1.05.
    /// </summary>
    public static float SIZE = 2.1f;

    /// <summary>
    /// A timer bomb whose counter is at or below this value gets the highlight effect: a counter of
    /// 3 shows none and a counter of 2 shows it.
    /// </summary>
    private const int TIMER_BOMBS_TICKS_TO_HIGHLIGHT = 2;
    /// <summary>
    /// The highlight effect instance, also kept in childEffects. UpdateTimerBombHighlight keeps it
    /// non-null exactly while the highlight is shown.
    /// </summary>
    private Transform timerBombEffect;

    /// <summary>
    /// Raised from OnPositionChanged, at most once per FixedUpdate, whether or not the occupied
    /// cell changed.
    /// </summary>
    public event Action<Item> event_positionChanged;

    public ItemType Type { get; private set; }

    public SpecialItemType SpecialType { get; private set; }

    /// <summary>
    /// For a TimerBomb this holds the remaining ticks as a boxed int. The highlight check and
    /// IncreaseTicksForTimerBomb cast it straight to int, so a timer bomb must be given an int
    /// here.
    /// </summary>
    public object SpecialTypeParam { get; private set; }

    [SerializeField] private ItemAnimator itemAnimator;
    public ItemAnimator Animator
    {
        get
        {
            return itemAnimator;
        }
    }

    [SerializeField] private ItemVisual _itemVisual;
    public ItemVisual ItemVisual
    {
        get
        {
            return _itemVisual;
        }
    }

    /// <summary>
    /// When false, ActivateItem skips the special-type behavior and only asks the board to destroy
    /// the item after 0.2 s.
    /// </summary>
    public bool SpecialTypeFunctionalityShouldBeUsedWhenActivated { get; set; }

    public bool IsMoving { get; set; }

    public bool CanMove { get; set; }

    public bool IsStopping { get; set; }

    public bool IsReadyForAction { get; set; }

    public bool IsSecondTime { get; set; }

    public bool IsBigBoom { get; set; }

    public bool IsBombing { get; set; }

    public bool IsDestroying { get; set; }

    public bool IsActivating { get; set; }

    public bool IsStoppingPhysicsEffects
    {
        get
        {
            return SpecialType == SpecialItemType.Rubber;
        }
    }

    public bool IsVisible
    {
        get
        {
            return gameObject.activeSelf;
        }
    }

    public bool wasMovedLastFrame;

    /// <summary>
    /// MoveTo sets this to false. Update keeps invoking CheckCellCenterCrossed every frame while
    /// moving until something sets it back to true.
    /// </summary>
    public bool CrossedCenterOfCell = true;

    /// <summary>
    /// Effects that follow this item. LateUpdate copies the item's position into them in UI
    /// coordinates, and they are deinitialized on destroy.
    /// </summary>
    private List<Transform> childEffects = new List<Transform>();

    private bool canBeTouched = true;
    public bool CanBeTouched
    {
        get
        {
            return canBeTouched;
        }
        set
        {
            canBeTouched = value;
        }
    }

    public bool MovingBlocked
    {
        get
        {
            return CurCell != null && CurCell.IsBlockingMoves;
        }
    }

    public bool IsReadyForMatching
    {
        get
        {
            return !IsMoving
                   && !IsDestroying;
        }
    }

    /// <summary>
    /// Starts as Down. StopMoving keeps the last direction so that the deformation animation and
    /// GetPrevPosition can still use it after the item has stopped.
    /// </summary>
    private ExtendedDirection? moveDirection = ExtendedDirection.Down;
    public ExtendedDirection? MoveDirection
    {
        get
        {
            return moveDirection;
        }
    }

    private float CurrentSpeed { get; set; }
    /// <summary>
    /// Distance covered this frame: at START_SPEED 18 and a deltaTime of 0.02 s it is 0.36 world
    /// units.
    /// </summary>
    public float Speed
    {
        get
        {
            return CurrentSpeed * Time.deltaTime;
        }
    }

    public bool GeneratedThisTurn { get; set; }

    public bool CanBeAffectedByEffect
    {
        get
        {
            return true;
        }
    }

    private Cell curCell;
    /// <summary>
    /// The setter writes the field directly and notifies neither cell, unlike OnPositionChanged,
    /// which calls OnItemExit and OnItemEnter.
    /// </summary>
    public Cell CurCell
    {
        get
        {
            return curCell;
        }

        set
        {
            curCell = value;
        }
    }

    public Cell TargetCell { get; private set; }

    public Cell InitialCell { get; private set; }

    /// <summary>
    /// Dirty flag that folds any number of moves within a frame into a single cell lookup on the
    /// next FixedUpdate.
    /// </summary>
    private bool onPositionChangedShouldBeCalled;

    private void Awake()
    {
        IsDestroying = false;
        SpecialTypeFunctionalityShouldBeUsedWhenActivated = true;
        CanMove = true;
        onPositionChangedShouldBeCalled = true;
    }

    /// <summary>
    /// Sets the flag again so that the first FixedUpdate registers the item with whatever cell lies
    /// under its spawn position.
    /// </summary>
    private void Start()
    {
        onPositionChangedShouldBeCalled = true;
    }

    private void FixedUpdate()
    {
        if (onPositionChangedShouldBeCalled)
        {
            onPositionChangedShouldBeCalled = false;
            OnPositionChanged();
        }
    }

    /// <summary>
    /// Converts the world position to a board position and then to a cell. When the cell differs,
    /// the old cell is told about the exit before the new cell hears about the entry, so no cell
    /// ever sees the item twice.
    /// </summary>
    private void OnPositionChanged()
    {
        Cell newCell = Board.Instance.GetCell(Board.Instance.GetPositionByWorldCoords(transform.position));
        if (newCell != CurCell)
        {
            if (CurCell != null)
            {
                CurCell.OnItemExit(this);
            }
            curCell = newCell;
            if (CurCell != null)
            {
                CurCell.OnItemEnter(this);
            }
        }
        if (event_positionChanged != null)
        {
            event_positionChanged(this);
        }
    }

    /// <summary>
    /// Drops the cell without calling OnItemExit. The next position update then treats whichever
    /// cell it finds as new and calls OnItemEnter on it.
    /// </summary>
    public void ResetCell()
    {
        curCell = null;
    }

    private static Action<Transform> bsr;

    /// <summary>
    /// When CanMove is false, both the movement step and the stabilization countdown are frozen for
    /// that frame.
    /// </summary>
    void Update()
    {
        if (!CanMove)
        {
            return;
        }

        if (IsMoving)
        {
            MoveByDirection(moveDirection);
            if (!CrossedCenterOfCell && CheckCellCenterCrossed != null)
            {
                CheckCellCenterCrossed(this);
            }
        }

        // StopMoving arms this countdown at 0.15 s and MoveTo clears it. ItemStabilized fires
        // once, on the frame the value crosses zero, which is roughly nine frames at 60 fps.
        if (checkCountdown > 0)
        {
            checkCountdown -= Time.deltaTime;
            if (checkCountdown <= 0 && ItemStabilized != null)
            {
                ItemStabilized(this);
            }
        }
    }

    /// <summary>
    /// Releases the cell and child effects. The timer bomb is unregistered only when Board.Exists
    /// is true, so teardown works without a board.
    /// </summary>
    void OnDestroy()
    {
        if (CurCell != null)
        {
            CurCell.OnItemExit(this);
        }

        DestroyChildEffects();

        //destroy timer bomb
        if (SpecialType == SpecialItemType.TimerBomb && Board.Exists)
        {
            Board.I.TimerBombsManager.TimerBombs.Remove(this);
            Board.I.GoingEndTurn -= GoingEndTurnHandler;
        }
    }

    /// <summary>
    /// Diagonal directions apply the full speed on both axes, so a diagonal step is about 1.41
    /// times longer than a straight step.
    /// </summary>
    private void MoveByDirection(ExtendedDirection? direction)
    {
        Board.Instance.someItemMovedInCurrentFrame = true;
        wasMovedLastFrame = true;
        Vector3 addition;
        var currentSpeed = CurrentSpeed * Time.deltaTime;
        switch (direction)
        {
            case ExtendedDirection.LeftUp:
                addition = new Vector3(-currentSpeed, currentSpeed, 0);
                break;
            case ExtendedDirection.RightUp:
                addition = new Vector3(currentSpeed, currentSpeed, 0);
                break;
            case ExtendedDirection.LeftDown:
                addition = new Vector3(-currentSpeed, -currentSpeed, 0);
                break;
            case ExtendedDirection.RightDown:
                addition = new Vector3(currentSpeed, -currentSpeed, 0);
                break;
            case ExtendedDirection.Down:
                addition = new Vector3(0, -currentSpeed, 0);
                break;
            case ExtendedDirection.Up:
                addition = new Vector3(0, currentSpeed, 0);
                break;
            case ExtendedDirection.Right:
                addition = new Vector3(currentSpeed, 0, 0);
                break;
            case ExtendedDirection.Left:
                addition = new Vector3(-currentSpeed, 0, 0);
                break;
            case null:
                addition = new Vector3();
                break;
            default:
                addition = new Vector3();
                Debug.LogError("Unexpected move direction:" + direction);
                break;
        }

        var prevPosition = transform.position;
        var curPosition = transform.position + addition;
        // Check if we are too close
        if (Vector3.Distance(curPosition, TargetCell.transform.position) >= Vector3.Distance(prevPosition, TargetCell.transform.position))
        {
            transform.position = TargetCell.transform.position;
        }
        else if (addition.sqrMagnitude > (TargetCell.transform.position - transform.position).sqrMagnitude)
        {
            transform.position = TargetCell.transform.position;
        }
        else
        {
            transform.position += addition;
        }

        // Once the item already rests on the target, a step changes nothing, so the item reports
        // that it did not move this frame.
        if (transform.position == prevPosition)
        {
            wasMovedLastFrame = false;
        }
        onPositionChangedShouldBeCalled = true;
    }

    /// <summary>
    /// Static hook shared by all items. Update calls it when an item's post-stop countdown runs
    /// out.
    /// </summary>
    public static Action<Item> ItemStabilized;

    /// <summary>
    /// Static hook shared by all items. Update calls it every moving frame until
    /// CrossedCenterOfCell becomes true.
    /// </summary>
    public static Action<Item> CheckCellCenterCrossed;

    /// <summary>
    /// Counts the direction changes since StartMoving. StopMoving passes it to AnimateDeformation,
    /// so more turns select a stronger squash clip.
    /// </summary>
    private int itemsPassed = 0;

    /// <summary>
    /// Runs after Update has moved the item, so the effects track the position from the current
    /// frame.
    /// </summary>
    void LateUpdate()
    {
        if (childEffects != null)
        {
            for (int i = 0; i < childEffects.Count; i++)
            {
                childEffects[i].position = Board.Instance.TranslateBoardToUICoordinates(transform.position);
            }
        }
    }

    public void AddChildEffect(Transform effect)
    {
        childEffects.Add(effect);
    }

    /// <summary>
    /// Deinitializes each effect, skipping null entries, and then empties the list.
    /// </summary>
    public void DestroyChildEffects()
    {
        for (int i = 0; i < childEffects.Count; i++)
        {
            DestroyChildEffect(childEffects[i]);
        }
        childEffects.Clear();
    }

    /// <summary>
    /// Only calls Deinit on a BaseEffect, if one is present. The GameObject itself is not destroyed
    /// here.
    /// </summary>
    private void DestroyChildEffect(Transform transform)
    {
        if (transform == null)
        {
            return;
        }
        var baseEffect = transform.GetComponent<BaseEffect>();
        if (baseEffect != null)
        {
            baseEffect.Deinit();
        }
    }

    /// <summary>
    /// Deactivates every sprite child. Show restores the view by running SetType again with the
    /// current types, which reactivates the matching sprite.
    /// </summary>
    public void Hide()
    {
        _itemVisual.spritesParent.GetAllChildrenList()
            .ForEach(e => e.gameObject.SetActive(false));
    }

    public void Show()
    {
        SetType(SpecialType, Type);
    }

    /// <summary>
    /// Invoked at the end of every MoveTo coroutine, after that call's own endEvent.
    /// </summary>
    public System.Action endAction;

    public void DestroyWithAlpha(System.Action finish)
    {
        StartCoroutine(IEDestroyWithAlpha(finish));
    }

    /// <summary>
    /// Each frame every renderer's alpha moves a fraction of fadeInSpeed times deltaTime toward 0,
    /// which decays the alpha exponentially, and only the first renderer is checked. At 60 fps the
    /// step is 0.05, so alpha falls from 1 to 0.05 after about 59 frames. The object is not
    /// destroyed here; that is left to finish.
    /// </summary>
    private IEnumerator IEDestroyWithAlpha(Action finish = null, float fadeInSpeed = 3f)
    {
        SpriteRenderer[] sRenderers = _itemVisual.transform.GetComponentsInChildren<SpriteRenderer>();
        float curAlpha = sRenderers.First().color.a;
        while (curAlpha > 0.05f)
        {
            foreach (var sRenderer in sRenderers)
            {
                sRenderer.color = Color.Lerp(sRenderer.color, new Color(sRenderer.color.r, sRenderer.color.g, sRenderer.color.b, 0), fadeInSpeed * Time.deltaTime);
            }
            yield return null;
            curAlpha = sRenderers.First().color.a;
        }

        if (finish != null)
        {
            finish();
        }
    }

    public void SetSpecialItemType(SpecialItemType specialItemType)
    {
        SetType(specialItemType, Type);
    }

    /// <summary>
    /// Hides every sprite first. It then compares the old and new timer-bomb state so that the
    /// end-of-turn subscription and the manager list entry are added or removed exactly once.
    /// Rubber and Flash are forced to ItemType.None, and the parameter is always replaced,
    /// defaulting to null.
    /// </summary>
    public void SetType(SpecialItemType specialItem, ItemType itemType, object specialTypeParam = null)
    {
        fResetType();

        bool oldIsSpecialThisTimerBomb = SpecialType == SpecialItemType.TimerBomb;

        Type = itemType;
        SpecialType = specialItem;

        bool newIsSpecialThisTimerBomb = SpecialType == SpecialItemType.TimerBomb;

        if (SpecialType == SpecialItemType.Rubber || SpecialType == SpecialItemType.Flash)
        {
            Type = ItemType.None;
        }

        SpecialTypeParam = specialTypeParam;

        if (oldIsSpecialThisTimerBomb && !newIsSpecialThisTimerBomb)
        {
            Board.I.GoingEndTurn -= GoingEndTurnHandler;
            Board.I.TimerBombsManager.TimerBombs.Remove(this);
        }
        else if (!oldIsSpecialThisTimerBomb && newIsSpecialThisTimerBomb)
        {
            Board.I.GoingEndTurn += GoingEndTurnHandler;
            Board.I.TimerBombsManager.TimerBombs.Add(this);
        }

        UpdateSprite();
    }

    /// <summary>
    /// A timer bomb created during this turn skips its first end-of-turn tick and only clears the
    /// flag.
    /// </summary>
    private void GoingEndTurnHandler()
    {
        if (GeneratedThisTurn)
        {
            GeneratedThisTurn = false;
            return;
        }
        SoundController.PlaySound(AudioClipName.timer_bomb_tick);
        IncreaseTicksForTimerBomb(-1);
    }

    /// <summary>
    /// Only local items change their counter. A value of -1 counts down one tick, no lower bound is
    /// applied here, and the sprite and highlight are refreshed afterward.
    /// </summary>
    public void IncreaseTicksForTimerBomb(int value)
    {
        if (!Board.I.ItemIsLocal(this))
        {
            return;
        }

        SpecialTypeParam = (int)SpecialTypeParam + value;

        UpdateSprite();
    }

    /// <summary>
    /// The effect is created once, when the counter reaches 2 or less. It is removed as soon as the
    /// item stops qualifying, for example after turning into another special type.
    /// </summary>
    private void UpdateTimerBombHighlight()
    {
        bool isOldTimerBombEffect = SpecialType == SpecialItemType.TimerBomb && (int)SpecialTypeParam <= TIMER_BOMBS_TICKS_TO_HIGHLIGHT;
        if (isOldTimerBombEffect && this.timerBombEffect == null) //add goingtotimebomb effect
        {
            timerBombEffect = Board.I.GoingToTimerBombEffect(this);
            AddChildEffect(timerBombEffect);
        }
        else if (!isOldTimerBombEffect && this.timerBombEffect != null)  //remove timebomb effect
        {
            DestroyChildEffect(timerBombEffect);
            childEffects.Remove(timerBombEffect);
            timerBombEffect = null;
        }
    }

    private void UpdateSprite()
    {
        // The name must match a child of spritesParent, which ItemVisual activates.
        var spriteName = GetSpriteName(SpecialType, Type);
        ActivateCorrespondingSprite(spriteName);
        UpdateTimerBombHighlight();
    }

    //all of the sprites are located in ItemVisual.SpritesParent
    private string GetSpriteName(SpecialItemType specialItemType, ItemType itemType)
    {
        // A plain item uses its type name alone. Color-bound specials append the special name, for
        // example the item type's name followed by Bomb. ColorBomb appends Colored instead. Flash,
        // Bubble and Rubber use only the special name. Any other special type is logged and yields
        // an empty string.
        if (specialItemType == SpecialItemType.None)
        {
            return itemType.ToString();
        }
        switch (specialItemType)
        {   //if special item has sprite with item color and special item type at the same time e.g VerticalLine
            case SpecialItemType.VerticalLine:
            case SpecialItemType.HorizontalLine:
            case SpecialItemType.Butterfly:
            case SpecialItemType.Bomb:
            case SpecialItemType.Bottle:
            case SpecialItemType.TimerBomb:
                return itemType + specialItemType.ToString();
            //flash is a single item type without link to color type
            case SpecialItemType.Flash:
                return specialItemType.ToString();
            //special item has a different item type sprite for different color
            case SpecialItemType.ColorBomb:
                return itemType + "Colored";
            //special bubble item
            case SpecialItemType.Bubble:
                return specialItemType.ToString();
            case SpecialItemType.Rubber:
                return specialItemType.ToString();  //"Rubber" name - uses same in the scene
            default:
                Debug.LogError(
                    "Unexpected special item type at item:SetType:" + specialItemType + " and item type:" + itemType);
                return string.Empty;
        }
    }

    /// <summary>
    /// A missing visual is logged and ignored, so calls on a destroyed item do nothing.
    /// </summary>
    private void ActivateCorrespondingSprite(string sprite)
    {
        if (_itemVisual == null)
        {
            Debug.LogError("Trying activate corresponding sprite " + sprite + " at destroied item");
            return;
        }

        _itemVisual.ActivateCorrespondingSprite(sprite, Type, SpecialType, SpecialTypeParam);
    }

    /// <summary>
    /// Starts a coroutine tween to the given local position. The tween lasts 0.149 s by default,
    /// and a non-zero accelerationFactor switches it to accelerating steps.
    /// </summary>
    public void MoveToPosition(Vector3 position, System.Action finished , float time = 0.149f, bool swap = false, bool onTopSwipe = true, int accelerationFactor = 0)
    {
        StartCoroutine(MoveTo (time, position, finished, swap, onTopSwipe, accelerationFactor));
    }

    public void TeleportToPosition(Vector3 position)
    {
        TeleportTo(position);
    }

    /// <summary>
    /// Resets the speed and the turn counter, whereas ChangeDirection keeps both the speed and the
    /// count and adds one turn.
    /// </summary>
    public void StartMoving(ExtendedDirection? direction, Cell targetCell, Cell initialCell = null)
    {
        MoveTo(direction, targetCell, initialCell);
        CurrentSpeed = START_SPEED;
        itemsPassed = 0;
    }

    public void ChangeDirection(ExtendedDirection? direction, Cell targetCell, Cell initialCell)
    {
        MoveTo(direction, targetCell, initialCell);
        itemsPassed++;
    }

    /// <summary>
    /// Registers the item as the initial cell's outgoing item, marks it as moving, and disarms any
    /// pending stabilization countdown.
    /// </summary>
    void MoveTo(ExtendedDirection? direction, Cell targetCell, Cell initialCell)
    {
        TargetCell = targetCell;
        InitialCell = initialCell;
        if (InitialCell != null)
        {
            InitialCell.OutgoingItem = this;
        }
        moveDirection = direction;
        IsStopping = false;
        IsMoving = true;
        CrossedCenterOfCell = false;
        checkCountdown = 0;
    }

    /// <summary>
    /// Snaps the item onto the cell, makes it the cell's current item, arms the 0.15 s
    /// stabilization countdown, and schedules a cell refresh. The deformation animation plays only
    /// for local items.
    /// </summary>
    public void StopMoving(Cell curCell)
    {
        if (curCell == null)
        {
            Debug.LogError("Trying to stop at null cell");
            return;
        }
        transform.position = curCell.transform.position;
        curCell.CurrentItem = this;
        IsMoving = false;
        IsStopping = false;
        checkCountdown = 0.15f;
        if (Board.Instance.ItemIsLocal(this))
        {
            Animator.AnimateDeformation(itemsPassed, MoveDirection);
        }
        onPositionChangedShouldBeCalled = true;
        //move direction should not be reset, because item may have been moving on the swipe trajectory

        TargetCell = null;
        InitialCell = null;
    }

    /// <summary>
    /// Raises only the active sprites by one sorting step. MoveTo pairs this with BringBackwards
    /// for on-top swipes so that the orders return to their original values.
    /// </summary>
    public void BringTowards()
    {
        SpriteRenderer[] spriteRenderers = _itemVisual.spritesParent.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer sr in spriteRenderers)
        {
            if (sr.gameObject.activeSelf)
            {
                sr.sortingOrder += 1;
            }
        }
    }

    public void BringBackwards()
    {
        SpriteRenderer[] spriteRenderers = _itemVisual.spritesParent.GetComponentsInChildren<SpriteRenderer>();
        foreach (SpriteRenderer sr in spriteRenderers)
        {
            if (sr.gameObject.activeSelf)
            {
                sr.sortingOrder -= 1;
            }
        }
    }

    /// <summary>
    /// Builds a screen rectangle from the item's two corners, at plus and minus SIZE/2 in local
    /// space, projected through the main camera. The coordinates are therefore screen pixels.
    /// </summary>
    public bool Bounds(Vector3 coordinates)
    {
        var pLocal = transform.TransformPoint(new Vector3(- SIZE * 0.5f, -SIZE * 0.5f));
        var pLocal2 = transform.TransformPoint(new Vector3(SIZE * 0.5f, SIZE * 0.5f));

        pLocal = Camera.main.WorldToScreenPoint(pLocal);
        pLocal2 = Camera.main.WorldToScreenPoint(pLocal2);

        var rect = new Rect(pLocal.x, pLocal.y, pLocal2.x - pLocal.x, pLocal2.y - pLocal.y);

        return rect.Contains(coordinates);
    }


    #region MainMethods

    /// <summary>
    /// Deactivates every direct child of spritesParent, and does nothing if there is no parent.
    /// </summary>
    private void fResetType()
    {
        if (_itemVisual.spritesParent == null)
        {
            return;
        }

        int childCount = _itemVisual.spritesParent.childCount;

        for (int i = 0; i < childCount; i++)
        {
            _itemVisual.spritesParent.GetChild(i).gameObject.SetActive(false);
        }
    }

    private float checkCountdown = 0;

    /// <summary>
    /// Two modes are used. The linear mode lerps over time with t clamped to 1 and breaks only
    /// after drawing t equal to 1, so the item lands exactly on the target. The accelerated mode
    /// grows the step every frame and stops when MoveTowards reaches the target.
    /// </summary>
    IEnumerator MoveTo(float time, Vector3 targetPos, System.Action endEvent, bool swipe = false, bool onTopSwipe = true, int accelerationFactor = 0)
    {
        Vector3 startPos = transform.localPosition;
        Vector3 startScale = transform.localScale;
        if (swipe && onTopSwipe)
        {
            BringTowards();
        }
        if (accelerationFactor == 0)
        {
            float curTime = 0;
            float t = 0;
            while (true)
            {
                transform.localPosition = Vector3.Lerp(startPos, targetPos, t);
                if (swipe)
                {
                    if (onTopSwipe)
                    {
                        Scale(startScale, 1.6f, t);
                    }
                    else
                    {
                        Scale(startScale, 0.7f, t);
                    }
                }
                if (t == 1)
                {
                    break;
                }
                curTime += Time.deltaTime;
                t = Mathf.Clamp01(curTime / time);
                yield return null;
                // Set after the yield, so the cell check sees the position that was drawn on the
                // previous frame.
                onPositionChangedShouldBeCalled = true;
            }
        }
        else
        {
            var distance = (targetPos - startPos).magnitude;

            // deltaTime is sampled once. For a distance of 2 over 0.149 s at 0.0166 s per frame,
            // the default step is about 0.223. A factor of 1 makes the first step about 18, which
            // MoveTowards clamps to the target, so the move finishes in one frame.
            float defaultDeltaPerFrame = distance / (time / Time.deltaTime);
            float startDeltaPerFrame = defaultDeltaPerFrame * (1 + SPEED_ACCELERATION * accelerationFactor);
            float endDeltaPerFrame = defaultDeltaPerFrame * (1 + SPEED_ACCELERATION * (accelerationFactor + 1));
            // startDeltaPerFrame * startDeltaPerFrame + 2 * deltaAccelerationPerFrame * distance = endDeltaPerFrame * endDeltaPerFrame;
            float deltaAccelerationPerFrame = (endDeltaPerFrame * endDeltaPerFrame - startDeltaPerFrame * startDeltaPerFrame) / (2 * distance);
            float currentDeltaPerFrame = startDeltaPerFrame;

            float distanceTraveled = 0;
            while (!transform.localPosition.Equals(targetPos))
            {
                if (swipe)
                {
                    if (onTopSwipe)
                    {
                        Scale(startScale, 1.6f, Mathf.Min(distanceTraveled / distance, 1f));
                    }
                    else
                    {
                        Scale(startScale, 0.7f, Mathf.Min(distanceTraveled / distance, 1f));
                    }
                }
                distanceTraveled += currentDeltaPerFrame;
                currentDeltaPerFrame += deltaAccelerationPerFrame;
                transform.localPosition = Vector3.MoveTowards(startPos, targetPos, distanceTraveled);
                onPositionChangedShouldBeCalled = true;
                yield return null;
            }
        }

        if (swipe && onTopSwipe)
        {
            BringBackwards();
        }
        if (endEvent != null)
        {
            endEvent();
        }
        if (endAction != null)
        {
            endAction();
        }
    }

    /// <summary>
    /// The first half lerps up by t and the second half lerps back from the peak, so both halves
    /// give 1.3 times the size at t = 0.5 with a factor of 1.6. The scale returns to the start size
    /// at t = 1.
    /// </summary>
    private void Scale(Vector3 startScale, float scale, float t)
    {
        if (t < 0.5f)
        {
            transform.localScale = Vector3.Lerp(startScale, startScale * scale, t);
        }
        else
        {
            transform.localScale = Vector3.Lerp(startScale * scale, startScale, t);
        }
    }

    /// <summary>
    /// A cell refresh is requested only when the item has no cell yet. An item that already has a
    /// cell keeps it after the jump until its next position change.
    /// </summary>
    void TeleportTo(Vector3 targetPos)
    {
        transform.localPosition = targetPos;
        if (CurCell == null)
        {
            onPositionChangedShouldBeCalled = true;
        }
    }

    #endregion

    #region ActivationCompletion


    /// <summary>
    /// Returns true only for Rubber items, and only for activation types other than
    /// NearBonusEffect.
    /// </summary>
    public bool Affected(ActivateCellType type)
    {
        if (type != ActivateCellType.NearBonusEffect && SpecialType == SpecialItemType.Rubber)
        {
            return true;
        }
        return false;
    }

    public void ActivateItem(bool useSecondExplosion = false)
    {
        // Without useSecondExplosion, an item that is already activating, bombing or on its second
        // time is ignored, which prevents activating it twice.
        if (!useSecondExplosion)
        {
            if (IsSecondTime
                || IsBombing
                || IsActivating)
            {
                //if item is activated 
                return;
            }
        }
        IsActivating = true;

        //try to reactivate the same item
        if (IsReadyForAction)
        {
            IsReadyForAction = false;
        }

        if (!SpecialTypeFunctionalityShouldBeUsedWhenActivated)
        {
            Board.Instance.DestroyItem(this, 0.2f);
            return;
        }
        
        switch (SpecialType)
        {
            case SpecialItemType.Rubber:
                Board.I.DestroyRubber(this);
                break;
            case SpecialItemType.None:
                Board.Instance.DestroySingleItem(this);
                break;
            case SpecialItemType.Bomb:
                // The second argument is 1 on the first activation and 0 on a second explosion.
                Board.Instance.AddBombsActivation(0, useSecondExplosion ? 0 : 1);
                BoardPhysicsEffects.I.Bomb(this);
                break;
            case SpecialItemType.HorizontalLine:
            case SpecialItemType.VerticalLine:
                Board.Instance.AddBombsActivation(1, 0);
                BoardPhysicsEffects.I.Line(this, SpecialType == SpecialItemType.HorizontalLine);
                break;
            case SpecialItemType.Butterfly:
                BoardPhysicsEffects.I.Butterfly(this, true, false, true);
                break;
            case SpecialItemType.Bottle:
                Board.Instance.RiseWaterLevel(1, true);
                Board.Instance.BottleEffect(this);
                break;
            case SpecialItemType.ColorBomb:
                BoardPhysicsEffects.I.ColorBomb(this);
                break;
            case SpecialItemType.Flash:
                BoardPhysicsEffects.I.UniversalBomb(this);
                break;
            // Bubble items only receive the activation flags set above.
            case SpecialItemType.Bubble:
                break;
            case SpecialItemType.TimerBomb:
                Board.I.DestroyTimerBomb(this);
                break;
            default:
                Board.Instance.DestroySingleItem(this);
                break;
        }
    }

    /// <summary>
    /// Keeps the special type and its parameter. Rubber and Flash still end up as ItemType.None
    /// because of SetType.
    /// </summary>
    public void SetColor(ItemType targetItemType)
    {
        SetType(SpecialType, targetItemType, SpecialTypeParam);
    }

    #endregion

    /// <summary>
    /// Возвращает предыдущую позицию текущего предмета в доске, противоположную направлению его движения.
    /// </summary>
    /// <returns>Предыдущая позиция предмета</returns>
    public Position GetPrevPosition()
    {
        // If the board does not list the item in a cell, the cell expecting it as an incoming item
        // is used instead. The result steps once from that position in the inverted move
        // direction, and the unchanged position is returned when there is no direction or no
        // inverse.
        var curPosition = Board.Instance.GetPositionByItem(this);
        if (curPosition == null)
        {
            var curCell = Board.Instance.GetCellByIncominglItem(this);
            if (curCell != null)
            {
                curPosition = curCell.Position;
            }
            else
            {
                return null;
            }
        }

        if (MoveDirection == null)
        {
            return curPosition;
        }

        var moveDir = MoveDirection.Invert();
        if (moveDir == null)
        {
            return curPosition;
        }
        return curPosition.IdentityMove(moveDir.Value);
    }
}
