/*
 * Runs one board cell: it holds a stack of layers through IActionableCell, the item sitting on the
 * cell, and links to the upstream cells that items fall from. A hit flows from ActivateCell
 * through the match modificators into Evolve and ApplyCellExplode, which strip the top layer,
 * record quest stats, play effects and may briefly block further non-match hits. Item refill goes
 * through CanPullItem, PullItem and PushItem, while ShouldPullThroughHighPriority searches
 * upstream for any item that could arrive. Visual work for backs, faces, borders, the portal,
 * water and the generator runs as QueuedActionExecutor tasks. Many of those tasks requeue
 * themselves until _back or _face exist, which only happens after CreateFaceAndBack's tasks run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Gameplay;
using Assets.Scripts.Gameplay.Cells;
using UnityEngine;

public class Cell : MonoBehaviour
{

	/// <summary>
	/// Length in seconds of the lock EffectCellRemoved sets. It applies after a blocker layer is
	/// removed while another non-item layer is still left; DefferedRun lifts the lock afterwards.
	/// </summary>
	public const float TIME_TO_NEXT_BLOCKER_ACTIVATION = 0.32f;

	//Для boosters
	public IActionableCell ActionableCell { get; private set; }

	/// <summary>
	/// While this is false, Evolve ignores every activation except Match. So a match can still hit
	/// the next layer during the lock, but splash or booster hits cannot.
	/// </summary>
	private bool canActivateAfterPrevBlockerActivation = true;

	/// <summary>
	/// Seconds for one full water rise in SettingWaterLevel. The longer value is used only when the
	/// level being set equals Board.WaterLevel - 1.
	/// </summary>
	private const float TIME_TO_SET_LAST_LEVEL_WATER = 0.4f;
	private const float TIME_TO_SET_OTHER_LEVEL_WATER = 0.15f;

	/// <summary>
	/// The getter runs on every access. With no ActionableCell it returns a new empty list, so
	/// callers can iterate without a null check; a loop that reads it each pass calls
	/// GetOrderedCells each time.
	/// </summary>
	public List<IStackableCell> OrderedCells
	{
	    get { return ActionableCell == null ? new List<IStackableCell>() : ActionableCell.GetOrderedCells(); }
	}
	
	/// <summary>
	/// With no ActionableCell assigned, all three flags read false.
	/// </summary>
	public bool IsBlockingMoves { get { return ActionableCell != null && ActionableCell.IsBlockingMoves(); } }
	public bool IsMatchable { get { return ActionableCell != null && ActionableCell.IsMatchable(); } }

	public bool IsBlockingGoals { get { return ActionableCell != null && ActionableCell.IsBlockingGoals(); } }

	/// <summary>
	/// Set to true only when SettingWaterLevel finishes its animation; nothing in this class sets
	/// it back to false.
	/// </summary>
	public bool IsWaterSet
	{
		get;
		private set;
	}

    private PathwayPortal _currentPortal;

    //Присвоен уровнем
	public PathwayPortal CurrentPortal
	{
		get
		{
			return _currentPortal;
		}
		// Storing null only clears the field. Otherwise the portal's direction is read from the
		// board cell at the portal position: a Target portal uses that direction as is, and any
		// other type uses its inverse. SetPortal then places the visuals and masks.
		set
		{
			_currentPortal = value;
			if (_currentPortal == null)
				return;
			SetPortal(_currentPortal.Type == PathwayPortalType.Target ? SingleScript<Board>.Instance.GetCell(_currentPortal.Position).Direction : SingleScript<Board>.Instance.GetCell(_currentPortal.Position).Direction.Invert());
		}
	}

	public bool CanBeTouched
	{
		get { return canBeTouched; }
		set { canBeTouched = value; }
	}

    private Item currentItem;
	public Item CurrentItem
	{
	    get { return currentItem; }
		// When a different item replaces the current one, the old item gets ResetCell. This also
		// happens when null is assigned over an item. Assigning the same item again does nothing
		// extra.
		set
		{
			if (currentItem != null && currentItem != value)
			{
			    currentItem.ResetCell();
			}
			currentItem = value;
		}
	}

	/// <summary>
	/// PushItem sets this on the target cell. OnItemEnter commits only an item equal to it, and
	/// CanPullItem refuses any new pull while it is set.
	/// </summary>
	public Item IncomingItem { get; set; }

	public Item OutgoingItem { get; set; }

	public Position Position { get; set; }

	private Cell nextHighPriorityCell;
	/// <summary>
	/// The preferred upstream neighbour. GetPrevCells yields it before the low-priority ones, and
	/// PullItem accepts it as a valid source.
	/// </summary>
	public Cell NextHighPriorityCell
	{
		get { return nextHighPriorityCell; }
		set { nextHighPriorityCell = value; }
	}

	private Cell prevHighPriorityCell;
	public Cell PrevHighPriorityCell
	{
		get { return prevHighPriorityCell; }
		set { prevHighPriorityCell = value; }
	}

	private bool canBeTouched = true;

	/// <summary>
	/// Other upstream neighbours. PullItem rejects any source cell that is neither in this list nor
	/// the high-priority one.
	/// </summary>
	private List<Cell> prevLowPriorityCells = new List<Cell>();
	public List<Cell> PrevLowPriorityCells
	{
		get { return prevLowPriorityCells; }
	}

	private List<Cell> nextLowPriorityCells = new List<Cell>();
	public List<Cell> NextLowPriorityCells
	{
		get { return nextLowPriorityCells; }
	}

	/// <summary>
	/// Nullable. SetBonusGenerator_Queued reads Direction.Value, so a generator cell needs a
	/// direction before that task runs.
	/// </summary>
	public Direction? Direction { get; set; }

	#region Water sets here
	/// <summary>
	/// Replaces the whole layer stack. The cached itemStackable flag is not recomputed here.
	/// </summary>
	public void SetActions(IActionableCell cell)
	{
	    ActionableCell = cell;
	}

    [SerializeField]
	private SpriteRenderer _mainBack;

    [SerializeField]
    private Sprite sprite_odd;
    [SerializeField]
    private Sprite sprite_even;

    private Transform _back;

    private Transform _face;
    private Transform face_portalRoot;

    [SerializeField]
    private Transform _bordersParent;
    
    /// <summary>
    /// Holds one SpriteRenderer per sprite group. When CreateBackSprite gets a back from a group
    /// already present, it renames and reuses that renderer, so two backs of one group cannot be
    /// shown at the same time.
    /// </summary>
    private Dictionary<int, SpriteRenderer> _backSpritesByGroup = new Dictionary<int, SpriteRenderer>();

    [SerializeField]
    private Sprite[] bordersSprites;
    [SerializeField]
    private Sprite[] faceSprites;
    [SerializeField]
    private Sprite[] backSprites;

    [SerializeField]
    private GameObject prefab_generator;

    [SerializeField]
    private GameObject prefab_spreader;
    [SerializeField]
    private GameObject prefab_facePortalRoot;

    private UISpreader spreader;
    private GeneratorSpriteSetter _generatorSpriteSetter;

    private Transform _waterRoot;
    private Transform _waterSide;
    
    /// <summary>
    /// Modificators run first so their changes affect which layer Evolve hits. ActivateItem passes
    /// useSecondActivate on to the item. When Evolve returns None, a free, non-blocking cell still
    /// activates an item that reports Affected(type), always with false. CellExploded leaves the
    /// item alone. The board's frame flag is set in every case.
    /// </summary>
    public void ActivateCell(ActivateCellType type, IGoal goal, bool useSecondActivate = false, IEnumerable<IMatchModificator> matchModificators = null)
    {
        ApplyMatchModificators(matchModificators);
        var evolveResult = Evolve(type, goal);
        switch (evolveResult)
        {
            case EvolveCellResult.ActivateItem:
                if (CurrentItem != null)
                    CurrentItem.ActivateItem(useSecondActivate);
                break;
            default:
                if (evolveResult == EvolveCellResult.None && !IsBlockingMoves && CurrentItem != null && CurrentItem.Affected(type))
                    CurrentItem.ActivateItem(false);
                break;
        }
        SingleScript<Board>.I.wasCellActivatedInCurrentFrame = true;
    }

	/// <summary>
	/// A null sequence is ignored and null entries are skipped. Each modificator receives this
	/// cell.
	/// </summary>
	public void ApplyMatchModificators(IEnumerable<IMatchModificator> matchModificators)
	{
		if (matchModificators == null)
			return;
		foreach (var matchModificator in matchModificators)
		{
			if (matchModificator != null)
				matchModificator.Apply(this);
		}
	}

	/// <summary>
	/// Neither RemoveAction nor AddAction refreshes itemStackable; ApplyCellExplode calls
	/// SetItemStackable after using them.
	/// </summary>
	public void RemoveAction(IStackableCell stackCell)
	{
	    ActionableCell.Remove(stackCell, Position);
	}

	public void AddAction(IStackableCell stackCell)
	{
	    ActionableCell.Add(stackCell);
	}
	#endregion


	/// <summary>
	/// Treats the last ordered layer as the top and the one before it as the layer below. Example:
	/// with ordered layers [..., Ice1StackableCell, ItemStackableCell] and a plain item, the Ice1
	/// layer below gets the explosion effect and is removed only if its RemoveAfterItemExplosion
	/// says so, and the item is activated. A Rubber item skips that explosion, and a Bubble item
	/// skips this branch entirely. Otherwise the top layer itself is exploded and removed.
	/// </summary>
	private EvolveCellResult Evolve(ActivateCellType action, IGoal goal)
	{
		if (action != ActivateCellType.Match && !canActivateAfterPrevBlockerActivation)
			return EvolveCellResult.None;
		var orderedCells = ActionableCell.GetOrderedCells();
		var targetCell = orderedCells[orderedCells.Count - 1];
		if (!targetCell.Affected(action))
			return EvolveCellResult.None;
		
		var cellBelow = orderedCells[orderedCells.Count - 2];

		var targetIsItemStyable = targetCell.GetCellType() == CellType.Item;
		if (targetIsItemStyable && (CurrentItem == null || CurrentItem.SpecialType != SpecialItemType.Bubble))
		{
            if (CurrentItem == null || CurrentItem.SpecialType != SpecialItemType.Rubber)
			    ApplyCellExplode(cellBelow, goal, cellBelow.RemoveAfterItemExplosion());
			
			return EvolveCellResult.ActivateItem;
		}
		ApplyCellExplode(targetCell, goal, true, cellBelow);
		return EvolveCellResult.CellExploded;
	}

	//Вызывать после любого изменения в cell.ActionableCell
	public void SetItemStackable()
	{
		var isItemStayble = false;
		// Caches into itemStackable whether any layer is an ItemStackableCell; CanPullItem reads
		// the cache. CanPushItem scans OrderedCells directly instead.
		for (int i = 0; i < OrderedCells.Count; i++)
		{
			var orderedCell = OrderedCells[i];
			if (orderedCell is ItemStackableCell)
			{
				isItemStayble = true;
				itemStackable = true;
				break;
			}
		}

		if (isItemStayble == false)
		{
			itemStackable = false;
		}

	}
	
	private bool itemStackable;

	/// <summary>
	/// The effect runs before removal, so EffectCellRemoved still sees the full stack. When a layer
	/// below is given, a new ItemStackableCell is added only if its CanSitOn list contains that
	/// layer's runtime type, which lets items rest again once the blocker is gone. The cached flag
	/// is refreshed last.
	/// </summary>
	private void ApplyCellExplode(IStackableCell targetCell, IGoal goal, bool removeAction, IStackableCell cellToGetItemStackable = null)
	{
	    EffectCellRemoved(targetCell, goal);
	    
	    if (removeAction)
	    {
	        RemoveAction(targetCell);
	    }

		if (cellToGetItemStackable != null)
		{
			var itemStackableCell = new ItemStackableCell();
			if (itemStackableCell.CanSitOn().Contains(cellToGetItemStackable.GetType()))
				AddAction(itemStackableCell);
		}
		
		SetItemStackable();
	    
	}

    /// <summary>
    /// Each known blocker type records a quest stat, shows a board effect and, except for honey,
    /// plays a sound. Honey instead queues this position for a new match check. The chocolate types
    /// also report to the goal which chocolate was eaten. Any other layer type just sets
    /// wasSpecialCellRemoved to false.
    /// </summary>
    private void EffectCellRemoved(IStackableCell cell, IGoal goal)
    {
        var wasSpecialCellRemoved = true;
        if (cell is Ice1StackableCell || cell is Ice2StackableCell)
        {
            SSingleton<QuestsLevelStatsCounter>.I.AddItem(CellType.Ice, ref SSingleton<QuestsLevelStatsCounter>.I.removedSpecialCells);
            SingleScript<Board>.Instance.IceExplosionEffect(Position);
            SoundController.PlaySound(AudioClipName.ice_broken);
        }
        else if (cell is CageStackableCell)
        {
            SSingleton<QuestsLevelStatsCounter>.I.AddItem(CellType.Cage, ref SSingleton<QuestsLevelStatsCounter>.I.removedSpecialCells);
            SingleScript<Board>.Instance.Effect(EffectType.CageBroken, Position);
            SoundController.PlaySound(AudioClipName.cage_broken);
        }
        else if (cell is RockStackableCell)
        {
            SSingleton<QuestsLevelStatsCounter>.I.AddItem(CellType.Rock, ref SSingleton<QuestsLevelStatsCounter>.I.removedSpecialCells);
            SingleScript<Board>.Instance.Effect(EffectType.RockDestroied, Position);
            SoundController.PlaySound(AudioClipName.stone_broken);
        }
        else if (cell is HoneyStackableCell)
        {
            SSingleton<QuestsLevelStatsCounter>.I.AddItem(CellType.Honey, ref SSingleton<QuestsLevelStatsCounter>.I.removedSpecialCells);
            SingleScript<Board>.I.PositionToCheckExistingMatches.Add(Position);
            SingleScript<Board>.Instance.Effect(EffectType.HoneyDestroied, Position);
        }
        else if (cell is BlackChocolateStackableCell)
        {
            SSingleton<QuestsLevelStatsCounter>.I.AddItem(CellType.BlackChocolate, ref SSingleton<QuestsLevelStatsCounter>.I.removedSpecialCells);
            SingleScript<Board>.Instance.Effect(EffectType.BlackChocolateDestroied, Position);
            SoundController.PlaySound(AudioClipName.chocolate_broken);
            goal.ChangeGoalsCount(EatChocolateGoal.ChocolateType.Black);
        }
        else if (cell is WhiteChocolate1StackableCell || cell is WhiteChocolate2StackableCell)
        {
            SSingleton<QuestsLevelStatsCounter>.I.AddItem(CellType.WhiteChocolate, ref SSingleton<QuestsLevelStatsCounter>.I.removedSpecialCells);
            SingleScript<Board>.Instance.Effect(EffectType.WhiteChocolateDestroied, Position);
            SoundController.PlaySound(AudioClipName.chocolate_broken);
            var whiteChocoType = cell is WhiteChocolate1StackableCell
                ? EatChocolateGoal.ChocolateType.White1
                : EatChocolateGoal.ChocolateType.White2;
            goal.ChangeGoalsCount(whiteChocoType);
        }
        else
        {
            wasSpecialCellRemoved = false;
        }

        if (wasSpecialCellRemoved)
        {
            // Finds the topmost layer of a different class than the one being removed. Example:
            // removing the top Ice1 layer from [..., Rock, Ice1] finds Rock, so non-match hits
            // lock for 0.32 s. If the next layer is the item layer, no lock is set.
            var cellTypeOnTop = GetTopCellType(i => i.GetType() != cell.GetType());
            if (cellTypeOnTop != null && cellTypeOnTop != CellType.Item)
            {
                canActivateAfterPrevBlockerActivation = false;
                DefferedRun(TIME_TO_NEXT_BLOCKER_ACTIVATION, () =>
                {
                    canActivateAfterPrevBlockerActivation = true;
                });
            }
        }
    }

    //проверяется при заполнении пустых ячеек
    public bool ShouldPullThroughHighPriority()
	{
		// Generator start positions always count as fed.
		if (SingleScript<Board>.Instance.PositionIsStartPositionForGenerator(Position))
		    return true;

		if (PrevHighPriorityCell == null)
		    return false;
		
		//Есть заполнение даже если у приоритетной нельзя взять (предусматриваем переход из неприоритетного к приоритетному в один шаг)
		if (PrevHighPriorityCell.IsBlockingMoves)
		    return false;
		// A fresh path list starts the search from the high-priority neighbour.
		return PrevHighPriorityCell.SomeItemCanCome(new List<Cell>());
	}


	//используется только в ShouldPullThroughHighPriority, где path - путь от дна до первой приоритетной
	private bool SomeItemCanCome(List<Cell> path)
	{
		// Runs a depth-first search over upstream cells. The shared path list stops cycles, and it
		// also means a cell reached in one branch is not searched again from another branch. The
		// search succeeds at the first cell that holds an item or is a generator start. It only
		// steps into neighbours that do not block moves.
		if (path.Contains(this))
		    return false;
		path.Add(this);

		if (currentItem != null)
		    return true;
		
		
		if (SingleScript<Board>.Instance.PositionIsStartPositionForGenerator(Position))
		    return true;

		return GetPrevCells().Any(x => !x.IsBlockingMoves && x.SomeItemCanCome(path));
	}


    //В порядке приоритета (item стекаемость проходит сквозь нестекаемость в пустой клетке)
	private IEnumerable<Cell> GetPrevCells()
	{
		// Yields the high-priority cell first, so Any in SomeItemCanCome tries that route before
		// the low-priority ones.
		if (PrevHighPriorityCell != null)
			yield return prevHighPriorityCell;

		for (int i = 0; i < PrevLowPriorityCells.Count; i++)
		{
			yield return PrevLowPriorityCells[i];
		}
	}

    
	/// <summary>
	/// A cell can push only when it has an item layer, does not block moves, and holds an item that
	/// is standing still.
	/// </summary>
	public bool CanPushItem()
	{
		if (!OrderedCells.Any(x => x is ItemStackableCell))
			return false;
		if (IsBlockingMoves)
			return false;
		return CurrentItem != null && !CurrentItem.IsMoving;
	}

	/// <summary>
	/// Uses the cached itemStackable flag. Because &amp;&amp; binds tighter than ||, the cell
	/// accepts a pull when it is empty, or when its item is moving and not yet stopping, meaning
	/// the item is already leaving.
	/// </summary>
	public bool CanPullItem()
	{
	    if (!itemStackable)
	        return false;
		if (IncomingItem != null)
			return false;
	    if (CurrentItem == null || CurrentItem.IsMoving == true && CurrentItem.IsStopping == false)
	        return true;
	    return false;
	}

	/// <summary>
	/// Checks only the source item and the neighbour link, not this cell's CanPullItem. It returns
	/// true once the push has started, not once the item has arrived.
	/// </summary>
	public bool PullItem(Cell sourceCell)
	{
		if (sourceCell.CurrentItem == null || sourceCell.CurrentItem.IsMoving || sourceCell.CurrentItem.IsDestroying || !sourceCell.CurrentItem.CanMove)
			return false;

		if (PrevHighPriorityCell != sourceCell && !PrevLowPriorityCells.Contains(sourceCell))
			return false;
			    
		sourceCell.PushItem(this);
	    return true;
	}

	/// <summary>
	/// IncomingItem is set before the move starts, so OnItemEnter on the target will accept this
	/// item.
	/// </summary>
	private void PushItem(Cell targetCell)
	{
		targetCell.IncomingItem = CurrentItem;
		var prevCell = Position;


        // A target more than one row or column away is not adjacent, as with a portal jump. In
        // that case the item teleports to the position IdentityMove gives from the target in the
        // inverse of the target's direction, and then moves one step from there.
        if (Mathf.Abs(targetCell.Position.Row - Position.Row) > 1 || Mathf.Abs(targetCell.Position.Col - Position.Col) > 1)
        {
            // Испрвление бреганов
            var currDir = targetCell.Direction.Invert();
            var posInd = targetCell.Position.Copy();
            var p = posInd.IdentityMove(currDir);
            prevCell = p;
            CurrentItem.TeleportToPosition(SingleScript<Board>.Instance.GetBoardCoordinates(p));
        }

		CurrentItem.StartMoving(prevCell.GetDirectionToPosition(targetCell.Position), targetCell, this);
	}

    #region StopItem
    /// <summary>
    /// Only flags an item that is moving and not already stopping; repeated calls change nothing.
    /// </summary>
    public void StopItem()
    {
        if (CurrentItem != null)
        {
            if (CurrentItem.IsMoving && !CurrentItem.IsStopping)
            {
                CurrentItem.IsStopping = true;
            }
        }

    }
    #endregion


    public void OnItemEnter(Item item)
    {
        // Ignores any item other than the expected incoming one. The board then makes it this
        // cell's item.
        if (item != null && IncomingItem == item)
        {
            SingleScript<Board>.Instance.SetItemForCell(this, item, false);
        }
    }

    public void OnItemExit(Item item)
    {
        // Skipped when no Board instance exists.
        if (item != null && SingleScript<Board>.Instance != null)
        {
            SingleScript<Board>.Instance.RemoveItemFromCell(this, item);
        }
    }

    #region BonusGenerator
    /// <summary>
    /// Queued. The generator visual is instantiated once, lazily; later calls only update its
    /// special types.
    /// </summary>
    public void SetBonusGenerator(List<SpecialItemType> generationSpecialTypes)
    {
        SSingleton<QueuedActionExecutor>.Instance.AddTask(
            () => { SetBonusGenerator_Queued(generationSpecialTypes); }, this
        );
    }
    
    /// <summary>
    /// The lambda reads _generatorSpriteSetter when the task runs, not when it is queued.
    /// </summary>
    public void SetGeneratorActive(bool value)
    {
        SSingleton<QueuedActionExecutor>.Instance.AddTask(
            () => { SingleScript<BonusGeneratorVisualActivator>.I.SetGeneratorActive(_generatorSpriteSetter, value); }, this
        );
    }
    
    private void SetBonusGenerator_Queued(List<SpecialItemType> generationSpecialTypes)
    {
        if (_generatorSpriteSetter == null)
        {
            _generatorSpriteSetter = Instantiate(prefab_generator).GetComponent<GeneratorSpriteSetter>();
            _generatorSpriteSetter.Init(transform, Position, Direction.Value);
        }

        _generatorSpriteSetter.SetSpecialTypes(generationSpecialTypes);
    }
    #endregion
    
    #region Portal
    /// <summary>
    /// Rotates the portal visual toward the given side and offsets it 0.78 units that way; Down
    /// keeps angle 0. Each case also creates a generator mask on the neighbouring position on that
    /// side. Example: Left gives -90 degrees, offset (-0.78, 0, 0) and a mask at (Col - 1, Row). A
    /// null direction skips the switch, keeping zero angle and zero offset. An unexpected value
    /// logs and returns before any visuals.
    /// </summary>
    private void SetPortal(Direction? portalDirection)
    {
        float zEuler = 0;
        Vector3 localPos = Vector3.zero;
        if (portalDirection != null)
        {
            switch (portalDirection.Value)
            {
                case global::Direction.Left:
                    zEuler = -90;
                    localPos = new Vector3(-0.78f, 0, 0);
                    SingleScript<Board>.Instance.CreateGeneratorMask(new Position(Position.Col - 1, Position.Row));
                    break;
                case global::Direction.Right:
                    zEuler = 90;
                    localPos = new Vector3(0.78f, 0, 0);
                    SingleScript<Board>.Instance.CreateGeneratorMask(new Position(Position.Col + 1, Position.Row));;
                    break;
                case global::Direction.Up:
                    zEuler = 180;
                    localPos = new Vector3(0, 0.78f, 0);
                    SingleScript<Board>.Instance.CreateGeneratorMask(new Position(Position.Col, Position.Row + 1));
                    break;
                case global::Direction.Down:
                    localPos = new Vector3(0, -0.78f, 0);
                    SingleScript<Board>.Instance.CreateGeneratorMask(new Position(Position.Col, Position.Row - 1));
                    break;
                default:
                    Debug.LogError("Unexpected direction : " + portalDirection);
                    return;
            }
        }
        // Below level 10 the masks are still created, but the face and shadow visuals are not
        // queued.
        if (PlayerProfile.CurrentLevel() < 10)
            return;
        SSingleton<QueuedActionExecutor>.I.AddTask(() => { SetFacePortal(zEuler); }, this);
        SSingleton<QueuedActionExecutor>.I.AddTask(() => { SetBackPortalShadow(zEuler, localPos); }, this);
    }
    #endregion
    
    #region Water
    /// <summary>
    /// The two setters store _waterRoot and _waterSide through callbacks that may run several tasks
    /// later. TrySettingWaterLevel keeps requeuing until _back and both water transforms exist.
    /// </summary>
    public void SetWaterLevel(int waterLevel)
    {
        SetBackWater();
        SetBackWaterHead();
        TrySettingWaterLevel(waterLevel);
    }

    private void TrySettingWaterLevel(int waterLevel)
    {
        if (_back == null || _waterRoot == null || _waterSide == null)
        {
            SSingleton<QueuedActionExecutor>.I.AddTask(() =>
            {
                TrySettingWaterLevel(waterLevel);
            }, this);
            return;
        }
        StartCoroutine(SettingWaterLevel(waterLevel));
    }

    private IEnumerator SettingWaterLevel(int waterLevel)
    {
        float timer = 0;
        // The timer goes from 0 past 1 over the chosen duration, and Lerp clamps the result to 1.
        // Example: a 0.15 s rise at 60 fps adds about 0.11 per frame, so it ends after about nine
        // frames. By then the root's y scale has reached 1.52 and the side has moved from -1.175
        // to 1.175.
        while (timer < 1)
        {
            timer += Time.deltaTime / (waterLevel == SingleScript<Board>.Instance.WaterLevel - 1
                ? TIME_TO_SET_LAST_LEVEL_WATER
                : TIME_TO_SET_OTHER_LEVEL_WATER);
            var yScale = Mathf.Lerp(0, 1, timer);
            _waterRoot.localScale = new Vector3(_waterRoot.localScale.x, yScale * 1.52f, _waterRoot.localScale.z);
            _waterSide.localPosition = new Vector3(0, 2.35f * yScale - 1.175f);
            yield return null;
        }
        IsWaterSet = true;
    }
    #endregion



	#region Drawing bottom

	/// <summary>
	/// Queued. Hides every non-water back and the generated face sprite.
	/// </summary>
	public void DrawBottom()
	{
		SSingleton<QueuedActionExecutor>.I.AddTask(() =>
		{
			fResetBacks();
			fResetFaces();
		}, this);
	}

	/// <summary>
	/// Even and odd views differ only in the sprite; both hide the spreader first.
	/// </summary>
	public void SetViewEven()
	{
		fResetMainBacks();
		_mainBack.gameObject.SetActive(true);
		_mainBack.sprite = sprite_even;
	}

	public void SetViewOdd()
	{
		fResetMainBacks();
		_mainBack.gameObject.SetActive(true);
		_mainBack.sprite = sprite_odd;
	}

	/// <summary>
	/// Hides the main back now and creates or reuses the spreader in a later task.
	/// </summary>
	public void SetViewSpreader()
	{
		fResetMainBacks();
		SSingleton<QueuedActionExecutor>.Instance.AddTask(CreateSpreader, this);
	}

	/// <summary>
	/// Instantiated once and placed beside _mainBack under the same parent. Its activation is
	/// queued as one more task, so it appears after the creation task has run.
	/// </summary>
	private void CreateSpreader()
	{
		if (spreader == null)
		{
			spreader = Instantiate(prefab_spreader).GetComponent<UISpreader>();
			spreader.transform.parent = _mainBack.transform.parent;
			spreader.transform.localScale = new Vector3(1.5f, 1.5f, 0);
			spreader.transform.localPosition = Vector3.zero;
			spreader.transform.localRotation = Quaternion.identity;
			spreader.parentCell = this;
		}
		SSingleton<QueuedActionExecutor>.Instance.AddTask(() =>
		{
			spreader.gameObject.SetActive(true);
		}, this);
	}

	private void SetBackWater()
	{
		// The back key is looked up in CellSpritesInfo.backsInfo. resetBacks is false so other
		// backs stay visible, and the callback keeps the transform for TrySettingWaterLevel and
		// for the exclusion in fResetBacks.
		SetBack("water", false, t => { _waterRoot = t;});
	}

	private void SetBackWaterHead()
	{
		SetBack("water1", false, t => { _waterSide = t;});
	}

	public void RemoveWaterHead()
	{
		if (_back != null)
		{
			// Looks the child up by name. A reused group renderer is renamed to the last back
			// requested from its group, so the lookup follows that name.
			var waterSide = _back.Find("water1");
			if(waterSide != null)
				waterSide.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// These setters pass resetBacks true, so each hides the other non-water backs and only one of
	/// them stays visible.
	/// </summary>
	public void SetBackWhiteChocolate2()
	{
		SetBack("ChocolateWhite_2", true);
	}

	public void SetBackWhiteChocolate1()
	{
		SetBack("ChocolateWhite_1", true);
	}

	public void SetBackBlackChocolate()
	{
		SetBack("ChocolateBlack", true);
	}

	public void SetBackHoney4()
	{
		SetBack("honey4", true);
	}

	public void SetBackHoney3()
	{
		SetBack("honey3", true);
	}

	public void SetBackHoney2()
	{
		SetBack("honey2", true);
	}

	public void SetBackHoney1()
	{
		SetBack("honey1", true);
	}

	public void SetBackIce1()
	{
		SetBack("ice1", true);
	}

	public void SetBackIce2()
	{
		SetBack("ice2", true);
	}

	/// <summary>
	/// The callback overrides the position and rotation that CreateBackSprite took from the info
	/// table. It sets eulerAngles, which is a world rotation.
	/// </summary>
	private void SetBackPortalShadow(float zEuler, Vector3 pos)
	{
		SetBack("portalShadow", false, t =>
		{
			t.localPosition = pos;
			t.eulerAngles = new Vector3(0, 0, zEuler);
		});
	}

	/// <summary>
	/// Requeues itself until _back exists. With resetBacks, other backs are hidden now and again
	/// inside the callback, because creating a missing sprite runs in a later task. The second
	/// reset comes before SetActive(true), so the requested back is not hidden by it. An existing
	/// child with that name is shown at once.
	/// </summary>
	private void SetBack(string backName, bool resetBacks, Action<Transform> callback = null)
	{
		if (_back == null)
		{
			SSingleton<QueuedActionExecutor>.I.AddTask(() =>
			{
				SetBack(backName, resetBacks, callback);
			}, this);
			return;
		}
		if (resetBacks)
			fResetBacks();
		var actionAfterBackInited = new Action<Transform>(t =>
		{
			if (resetBacks)
				fResetBacks();
			t.gameObject.SetActive(true);
			if (callback != null)
				callback(t);
		});

		var t_back = _back.Find(backName);
		if (t_back == null)
		{
			SSingleton<QueuedActionExecutor>.I.AddTask(() =>
			{
				CreateBackSprite(backName, actionAfterBackInited);
			}, this);
		}
		else
		{
			actionAfterBackInited(t_back);
		}
	}

	/// <summary>
	/// Both roots are built in queued tasks, and the back task is queued before the face task.
	/// </summary>
	public void CreateFaceAndBack()
	{
		SSingleton<QueuedActionExecutor>.I.AddTask(CreateBack_Queued, this);
		SSingleton<QueuedActionExecutor>.I.AddTask(CreateFace_Queued, this);
	}

	private void CreateBack_Queued()
	{
		_back = new GameObject("Back").transform;
		_back.parent = transform;
		_back.localPosition = Vector3.zero;
		_back.localRotation = Quaternion.identity;
		_back.localScale = new Vector3(.902f, .902f, 1);
	}

	/// <summary>
	/// Takes placement, layer, sorting and sprite index from backsInfo; spriteInd indexes
	/// backSprites. The transform is left inactive, and the callback built by SetBack activates it.
	/// </summary>
	private void CreateBackSprite(string backName, Action<Transform> callback)
	{
		CellSpritesInfo.SpriteInfo info = CellSpritesInfo.backsInfo[backName];
		Transform back_backSpriteTransform = null;
		SpriteRenderer back_backSprite = null;
		if (!_backSpritesByGroup.ContainsKey(info.spriteGroup))
		{
			back_backSpriteTransform = new GameObject(backName).transform;
			back_backSpriteTransform.parent = _back;
			back_backSprite = back_backSpriteTransform.gameObject.AddComponent<SpriteRenderer>();
			_backSpritesByGroup.Add(info.spriteGroup, back_backSprite);
		}
		else
		{
			back_backSprite = _backSpritesByGroup[info.spriteGroup];
			back_backSpriteTransform = back_backSprite.transform;
			back_backSpriteTransform.name = backName;
		}
		back_backSpriteTransform.localPosition = info.pos;
		back_backSpriteTransform.localRotation = info.rotation;
		back_backSpriteTransform.localScale = info.scale;
		back_backSpriteTransform.gameObject.layer = info.layer;
		back_backSpriteTransform.gameObject.SetActive(false);
		back_backSprite.sortingOrder = info.orderInLayer;
		back_backSprite.sortingLayerName = info.sortingLayerName;
		back_backSprite.sprite = backSprites[info.spriteInd];
		if (callback != null)
			callback(back_backSpriteTransform);
	}
	#region Drawing faces

	/// <summary>
	/// Built the same way as the back root, at the same 0.902 scale.
	/// </summary>
	private void CreateFace_Queued()
	{
		_face = new GameObject("Face").transform;
		_face.parent = transform;
		_face.localPosition = Vector3.zero;
		_face.localRotation = Quaternion.identity;
		_face.localScale = new Vector3(.902f, .902f, 1);
	}

	/// <summary>
	/// Rock and cage faces pass resetFaces true, which hides the single generated face sprite
	/// before showing the new one.
	/// </summary>
	public void SetFaceRock4()
	{
		SetFace("rock_4", true);
	}

	public void SetFaceRock3()
	{
		SetFace("rock_3", true);
	}

	public void SetFaceRock2()
	{
		SetFace("rock_2", true);
	}

	public void SetFaceRock1()
	{
		SetFace("rock_1", true);
	}

	public void SetFaceCage()
	{
		SetFace("cage", true);
	}


	/// <summary>
	/// Works in three stages: wait until _face exists, then instantiate the prefab root named
	/// portalRoot and requeue, then let SetFace find it by that name and rotate it. Because the
	/// root already exists by the last stage, SetFace never calls CreateFaceSprite for it.
	/// </summary>
	private void SetFacePortal(float zEuler)
	{
		if (_face == null)
		{
			SSingleton<QueuedActionExecutor>.I.AddTask(() => { SetFacePortal(zEuler); }, this);
			return;
		}
		if (face_portalRoot == null)
		{
			SSingleton<QueuedActionExecutor>.I.AddTask(() =>
			{
				face_portalRoot = Instantiate(prefab_facePortalRoot).transform;
				face_portalRoot.parent = _face;
				face_portalRoot.localPosition = Vector3.zero;
				face_portalRoot.localRotation = Quaternion.identity;
				face_portalRoot.localScale = new Vector3(1.5f, 1.5f, 0);
				face_portalRoot.name = "portalRoot";
				SSingleton<QueuedActionExecutor>.I.AddTask(() => { SetFacePortal(zEuler); }, this);
			}, this);
			return;
		}

		SetFace("portalRoot", false, t =>
		{
			t.eulerAngles = new Vector3(0, 0, zEuler);
		});
	}
	/// <summary>
	/// Follows the same queue-and-reset pattern as SetBack, but over _face and CreateFaceSprite.
	/// </summary>
	private void SetFace(string faceName, bool resetFaces, Action<Transform> callback = null)
	{
		if (_face == null)
		{
			SSingleton<QueuedActionExecutor>.I.AddTask(() =>
			{
				SetFace(faceName, resetFaces, callback);
			}, this);
			return;
		}

		if (resetFaces)
			fResetFaces();
		var actionAfterFaceInited = new Action<Transform>(t =>
		{
			if (resetFaces)
				fResetFaces();
			t.gameObject.SetActive(true);
			if (callback != null)
				callback(t);
		});

		var t_face = _face.Find(faceName);
		if (t_face == null)
		{
			SSingleton<QueuedActionExecutor>.I.AddTask(() =>
			{
				CreateFaceSprite(faceName, actionAfterFaceInited);
			}, this);
		}
		else
		{
			actionAfterFaceInited(t_face);
		}
	}

	/// <summary>
	/// All generated faces share one SpriteRenderer. Position, rotation, scale and layer are set
	/// only when it is first created; later faces only rename it and change sorting and sprite.
	/// </summary>
	private SpriteRenderer _faceSprite;
	private void CreateFaceSprite(string faceName, Action<Transform> callback)
	{
		CellSpritesInfo.SpriteInfo info = CellSpritesInfo.facesInfo[faceName];
		Transform faceSpriteTransform = null;
		if (_faceSprite == null)
		{
			faceSpriteTransform = new GameObject(faceName).transform;
			faceSpriteTransform.parent = _face;
			faceSpriteTransform.localPosition = info.pos;
			faceSpriteTransform.localRotation = info.rotation;
			faceSpriteTransform.localScale = info.scale;
			faceSpriteTransform.gameObject.layer = info.layer;
			faceSpriteTransform.gameObject.SetActive(false);
			_faceSprite = faceSpriteTransform.gameObject.AddComponent<SpriteRenderer>();
		}
		else
		{
			faceSpriteTransform = _faceSprite.transform;
			faceSpriteTransform.name = faceName;
		}
			
		
		_faceSprite.sortingOrder = info.orderInLayer;
		_faceSprite.sortingLayerName = info.sortingLayerName;
		_faceSprite.sprite = faceSprites[info.spriteInd];
		if (callback != null)
			callback(faceSpriteTransform);
	}

	#endregion

    

	#region Drawing borders

    /// <summary>
    /// SetSuggestionBorder casts these values to int to index suggestionBorderInfo, so the order L,
    /// R, B, T means indices 0 to 3. The aliases share those indices.
    /// </summary>
    public enum BorderPosEnum
	{
		L,
		R,
		B,
		T,
		// The match suggestor's names for the same four sides.
		Left = L,
		Right = R,
		Down = B,
		Up = T
	}

	/// <summary>
	/// Each call queues a new border GameObject. The key is the prefix plus borderPos, for example
	/// OutsideCorner_ followed by the given side.
	/// </summary>
	public void SetBorderOutsideCorner(string borderPos)
	{
		SSingleton<QueuedActionExecutor>.I.AddTask(() =>
		{
			CreateBorderSprite("OutsideCorner_" + borderPos);
		}, this);
	}

	public void SetBorderInsideCorner(string borderPos)
	{
		SSingleton<QueuedActionExecutor>.I.AddTask(() =>
		{
			CreateBorderSprite("InsideCorner_" + borderPos);
		}, this);
	}

	public void SetBorderStraight(string borderPos)
	{
		SSingleton<QueuedActionExecutor>.I.AddTask(() =>
		{
			CreateBorderSprite("Straight_" + borderPos);
		}, this);
	}

	/// <summary>
	/// Placement and sorting come from bordersInfo, but the scale is always 1.5. Each border is
	/// parented under _bordersParent and never reused.
	/// </summary>
	private void CreateBorderSprite(string borderName)
	{
		CellSpritesInfo.SpriteInfo info = CellSpritesInfo.bordersInfo[borderName];
		Transform border = new GameObject(borderName).transform;
		border.parent = _bordersParent;
		border.localPosition = info.pos;
		border.localRotation = info.rotation;
		border.localScale = Vector3.one * 1.5f;
		SpriteRenderer br_spr = border.gameObject.AddComponent<SpriteRenderer>();
		br_spr.sortingOrder = info.orderInLayer;
		br_spr.sprite = bordersSprites[info.spriteInd];
	}

	#endregion

	#region Drawing suggestions

	/// <summary>
	/// Runs immediately rather than queued. It moves the given hint line under this cell and shows
	/// it.
	/// </summary>
	public void SetSuggestionBorder(BorderPosEnum borderPos, Transform hintLine)
	{
		CellSpritesInfo.SuggestionBorderInfo info = CellSpritesInfo.suggestionBorderInfo[(int)borderPos];
		hintLine.parent = transform;
		hintLine.localPosition = info.pos;
		hintLine.localRotation = info.rotation;
		hintLine.gameObject.SetActive(true);
	}

	#endregion

	#region Reset bottom's sprites.
	
	/// <summary>
	/// Hides only the generated face sprite; the portal root stays as it is.
	/// </summary>
	private void fResetFaces()
	{
		if (_face == null)
			return;
		if (_faceSprite != null)
		    _faceSprite.gameObject.SetActive(false);
	}

	/// <summary>
	/// Walks the direct children of _back. Both water layers are skipped so that resets from other
	/// backs do not hide the water.
	/// </summary>
	private void fResetBacks()
	{
		if (_back == null)
			return;
		foreach (Transform back in _back)
		{
			//Исключение на воду (оба слоя на одном бэке)
			if (back == _waterRoot || back == _waterSide)
				continue;
			back.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Hides both the main back and the spreader, if one exists.
	/// </summary>
	private void fResetMainBacks()
	{
		_mainBack.gameObject.SetActive(false);
		if (spreader != null)
			spreader.gameObject.SetActive(false);
	}

	
	#endregion

	#endregion
	
	
    public CellType? GetTopCellType(Func<IStackableCell, bool> condition)
    {
        //Самый верхний обычно в конце
        if (OrderedCells == null)
            return null;

        // LastOrDefault gives the topmost matching layer. The method returns null when no layer
        // matches.
        var resultCell = OrderedCells.LastOrDefault(condition);

        if (resultCell == null)
            return null;
        
        return resultCell.GetCellType();
    }

    public bool ContainsCellType(CellType type)
    {
        // True when any layer has the given type, since any match makes GetTopCellType non-null.
        return GetTopCellType(i => i.GetCellType() == type) != null;
    }

	/// <summary>
	/// Runs the action after the delay in a coroutine on this cell. WaitForSeconds counts scaled
	/// time.
	/// </summary>
	private void DefferedRun(float delay, Action action)
	{
		StartCoroutine(WaitFor(delay, action));
	}

	private IEnumerator WaitFor(float delay, Action action)
	{
		yield return new WaitForSeconds(delay);
		if (action != null)
			action();
	}
}
