/*
 * Runs the effects of special items on the match-3 board: bombs, line clears, combos of two
 * specials, colour and universal bombs, butterflies and total demolition. Each public entry point
 * collects match modificators from the cells of the items involved. It then plays the visual
 * effect through BoardEffects or EffectsCreator and spawns a physics prefab under boardRoot, whose
 * SquareEffectHandler or LineEffectHandler gets the position, item type and modificators.
 * colorAndUniversalBombsActive ensures only one colour or universal bomb runs at a time; later
 * ones are handed back to the board to retry. butterflyTargets holds cells claimed by butterflies
 * that are being launched or are in flight, and is passed to the target finder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.Gameplay;


public class BoardPhysicsEffects : SingleScript<BoardPhysicsEffects>
{
    /// <summary>
    /// Seconds before a bomb that was just shown again becomes ready for its second activation.
    /// Butterfly combos also pass it as the last MoveEffect argument when both items slide
    /// together.
    /// </summary>
    private const float BOMB_SECOND_ACTIVATION_MIN_DELAY = 0.3f;

	/// <summary>
	/// Parent of every physics prefab that PhysicsEffect creates, so local positions given to it
	/// are relative to this transform.
	/// </summary>
	[SerializeField]
	private Transform boardRoot;

	/// <summary>
	/// Prefab used by PhysicBombAndBombEffect, the square effect for a big boom from BombAndBomb.
	/// </summary>
	[SerializeField]
	private Transform bombAndBombPhysicEffect;

	/// <summary>
	/// Prefab used by PhysicBombEffect for an ordinary bomb and for a bomb delivered by a
	/// butterfly.
	/// </summary>
	[SerializeField]
	private Transform squareBombPhysicEffect;

	/// <summary>
	/// Prefab for a single row or column clear, used by PhysicsLine.
	/// </summary>
	[SerializeField]
	private Transform lineBombPhysicEffect;

	/// <summary>
	/// Prefab for the line-plus-line cross, used by the private LineAndLine.
	/// </summary>
	[SerializeField]
    private Transform lineAndLineBombPhysicEffect;
    
    /// <summary>
    /// Prefab that ThreeLinesBomb instantiates and rotates to match its visual effect.
    /// </summary>
    [SerializeField]
	private Transform lineAndBombPhysicEffect;


    /// <summary>
    /// Colour and universal bombs whose effect is still running. A bomb is added when it starts and
    /// removed in its finish callback. While the list is non-empty, new ColorBomb and UniversalBomb
    /// calls are deferred.
    /// </summary>
    private List<Item> colorAndUniversalBombsActive = new List<Item>();
    /// <summary>
    /// Cells reserved by butterflies. The launching butterfly's own cell is present only during the
    /// target search. A chosen target stays listed until ButterflyArrived removes it.
    /// </summary>
    private List<Cell> butterflyTargets = new List<Cell>();


    /// <summary>
    /// True from the start of UniversalBombDestroyEffect or ColorBombEffect until their final
    /// callback; UniversalBombConversion does not set it.
    /// </summary>
    public bool RecoloringInProcess
    { 
        get; 
        private set;
    }

    /// <summary>
    /// True while TotalDemolitionMatchingEffect is sweeping the board; reset by its completion
    /// callback.
    /// </summary>
    public bool TotalDemolitionInProcess
    {
        get;
        private set;
    }


    private void Awake()
    {
        InitInstance(false);
    }

    /// <summary>
    /// First or second activation of a bomb. The visual effect gets the physics handler chosen by
    /// IsBigBoom and PrepareBombToSecondActivation as its final callback, which either re-arms the
    /// bomb or destroys it.
    /// </summary>
    public void Bomb(Item item)
    {
        item.IsBombing = true;
        // A moving bomb explodes at the cell it is heading to, not where it is drawn.
        Position bombPosition = GetTargetPositionForBomb(item);
        Action<Position, ItemType> bombPhysicsResultEffect = GetBombEffectFinishedHandler(item);

        SSingleton<BoardEffects>.I.BombEffect(item.Type, item.SpecialType, item.IsBigBoom, item.IsSecondTime, SingleScript<Board>.I.ItemPositionToUI(item), bombPhysicsResultEffect, bombPosition, () => PrepareBombToSecondActivation(item));

        // The item stays on the board hidden and locked, so the same object can be shown again for
        // the second activation.
        item.Hide();
        item.CanMove = false;
    }

	/// <summary>
	/// Bomb plus bomb combo. The partner's cell is activated as a plain match because its own bomb
	/// behaviour is switched off. The remaining item becomes a big boom.
	/// </summary>
	public void BombAndBomb(Item item, Item anotherItem)
	{
		anotherItem.SpecialTypeFunctionalityShouldBeUsedWhenActivated = false;

		// Materialised once, so both cells receive the same collection of modificators.
		var matchModificators = GetMatchModificatorsForCombination(item, anotherItem).ToList();

		SingleScript<Board>.I.GetCellByItem(anotherItem).ActivateCell(ActivateCellType.InMatch, SingleScript<Board>.I.Game.goal, false, matchModificators);

		var cellByItem = SingleScript<Board>.I.GetCellByItem(item);
		if(cellByItem != null)
			cellByItem.ApplyMatchModificators(matchModificators);

		// Must be set before Bomb, which reads IsBigBoom both to choose the physics prefab and to
		// pass it to BoardEffects.
		item.IsBigBoom = true;
		Bomb(item);
	}

    /// <summary>
    /// Plays the line visual at the item's UI position, then spawns the physics line at a world
    /// position from GetPhysicsLineEffectPosition. The item is destroyed after 0.2 seconds.
    /// </summary>
    public void Line(Item item, bool horizontal)
    {
        Vector3 itemUIPosition = SingleScript<Board>.I.ItemPositionToUI(item);
        SSingleton<BoardEffects>.I.LineEffect(itemUIPosition, horizontal);

        Position positionForLineEffect = GetPhysicsLineEffectPosition(item);

        if(positionForLineEffect != null)
        {
            PhysicsLine(positionForLineEffect, item.Type, horizontal, true);
        }
        else
        {
            // No physics line is spawned in this case, but the item is still destroyed below.
            Debug.Log("Position for line effect is null!!!");
        }

        SingleScript<Board>.I.DestroyItem(item, 0.2f);
    }
    
    /// <summary>
    /// Line-plus-line cross started from a cell rather than an item; uses the cell's own
    /// modificators and always passes ItemType.Orange as the type.
    /// </summary>
    public void LineAndLine(Cell cell)
    {
        Vector3 cellCoord = SingleScript<Board>.I.GetUICoordinates(cell.Position);
        var cellMatchModificators = MatchModificatorsExtractor.Extract(cell);
        LineAndLine(cellCoord, cell.Position, cell.transform.localPosition, ItemType.Orange, cellMatchModificators);
    }

    /// <summary>
    /// Line-plus-line combo. Both items have their own line behaviour switched off, so ActivateItem
    /// only clears them and the cross effect does the line work. anotherItem may be null.
    /// </summary>
    public void LineAndLine(Item item, Item anotherItem)
    {
        item.SpecialTypeFunctionalityShouldBeUsedWhenActivated = false;

        // Materialised before either item is activated, so activation cannot change which cells
        // are read.
        var matchModificators = GetMatchModificatorsForCombination(item, anotherItem).ToArray();

        if(anotherItem != null)
        {
            anotherItem.SpecialTypeFunctionalityShouldBeUsedWhenActivated = false;
            SingleScript<Board>.I.ActivateItem(anotherItem, false, false, false, matchModificators);
        }

        Vector3 itemCoord = SingleScript<Board>.I.ItemPositionToUI(item);

        // The item's localPosition is reused as the prefab's local position under boardRoot
        // (globalPosition false).
        LineAndLine(itemCoord, SingleScript<Board>.I.GetPositionByItem(item), item.transform.localPosition, item.Type, matchModificators);
        SingleScript<Board>.I.ActivateItem(item, false, false, false, matchModificators);
    }

	/// <summary>
	/// Line plus bomb combo. The partner is deleted and its cell counted as a match. Two
	/// ThreeLinesBombEffect visuals play, and the physics prefab copies the rotation of the one
	/// created with true. The handler starts at the item's board position, after which the item is
	/// deleted.
	/// </summary>
	public void ThreeLinesBomb(Item item, Item anotherItem)
	{
        // Materialised before DeleteItem: the query looks up cells by item lazily, and deleted
        // items would no longer resolve to cells.
        var matchModificators = GetMatchModificatorsForCombination(item, anotherItem).ToArray();

		anotherItem.SpecialTypeFunctionalityShouldBeUsedWhenActivated = false;
		item.SpecialTypeFunctionalityShouldBeUsedWhenActivated = false;

        // The cell is looked up while the item is still on the board, then activated after the
        // item is gone.
        Cell cellWithAnotherItem = SingleScript<Board>.I.GetCellByItem(anotherItem);
        SingleScript<Board>.I.DeleteItem(anotherItem);

		cellWithAnotherItem.ActivateCell(ActivateCellType.InMatch, SingleScript<Board>.I.Game.goal, false, matchModificators);

		var coord = SingleScript<Board>.I.ItemPositionToUI(item);
		SSingleton<BoardEffects>.I.ThreeLinesBombEffect(coord, false);

		var newLineBombTransform = SSingleton<BoardEffects>.I.ThreeLinesBombEffect(coord, true);

		// Positioned in world space at the item's transform.
		var threeLinesBombPhysicEffect = PhysicsEffect(lineAndBombPhysicEffect, item.transform.position);
		threeLinesBombPhysicEffect.rotation = newLineBombTransform.transform.rotation;

		var itemPosition = SingleScript<Board>.I.GetPositionByItem(item);
		var handler =threeLinesBombPhysicEffect.GetComponent<LineEffectHandler>();
		handler.Init(itemPosition, item.Type, matchModificators);

		var cellByItem = SingleScript<Board>.I.GetCellByItem(item);
		if(cellByItem != null)
			cellByItem.ApplyMatchModificators(matchModificators);

		SingleScript<Board>.I.DeleteItem(item);
	}

    /// <summary>
    /// Universal bomb. Without a partner it destroys every item of one random colour. With a plain,
    /// Bottle or TimerBomb partner it destroys every takeable item of the partner's colour. With
    /// any other special partner it converts those items into that special type.
    /// </summary>
    public void UniversalBomb(Item bomb, Item item = null)
    {
        SoundController.PlaySound(AudioClipName.universal_bomb_use);

        var items = SingleScript<Board>.I.GetItems();

        // If another colour or universal bomb is running, or any item is still moving or being
        // destroyed, the bomb is marked for a second activation and handed back via
        // GoingToBombEffect. Nothing else happens in this call.
        if (colorAndUniversalBombsActive.Count != 0 || items.Any(x => !x.IsReadyForMatching || x.IsDestroying))
        {
            bomb.IsSecondTime = true;
			bomb.IsReadyForAction = true;
            SingleScript<Board>.I.GoingToBombEffect(bomb);
            return;
        }

        // for allow only one recoloring at the same time
        bomb.CanMove = false;
        bomb.IsDestroying = true;

        // Entry stays until the final callback of UniversalBombDestroyEffect or
        // UniversalBombConversion removes it.
        colorAndUniversalBombsActive.Add(bomb);

        var matchModificators = GetMatchModificatorsForCombination(bomb, item).ToArray();

        List<Item> dependants;

        if(item != null)
        {
            // CellCanBeTaken drops items without a cell, in empty cells or under any honey layer.
            dependants = SingleScript<Board>.I.GetItemsByType(item.Type).Where(CellCanBeTaken).ToList();

            if(item.SpecialType == SpecialItemType.None 
               || item.SpecialType == SpecialItemType.Bottle
               || item.SpecialType == SpecialItemType.TimerBomb)
            {
                UniversalBombDestroyEffect(bomb, dependants, matchModificators);
            }
            else
            {
                UniversalBombConversion(bomb, dependants, item.SpecialType, matchModificators);
            }
        }
        else
        {
            dependants = GetItemsByRandomType();
            UniversalBombDestroyEffect(bomb, dependants, matchModificators);
        }
    }

    /// <summary>
    /// Colour bomb. It gathers items to recolour into the bomb's colour and passes the partner's
    /// special type so ColorBombEffect can also convert them. Without a partner it picks one random
    /// colour other than the bomb's.
    /// </summary>
    public void ColorBomb(Item bomb, Item item = null)
    {
        SoundController.PlaySound(AudioClipName.color_bomb_use);

        var items = SingleScript<Board>.I.GetItems();

        // Same deferral as in UniversalBomb: the bomb is re-queued for a second activation and the
        // call ends here.
        if (colorAndUniversalBombsActive.Count != 0 || items.Any(x => !x.IsReadyForMatching || x.IsDestroying))
        {
            bomb.IsSecondTime = true;
            bomb.IsReadyForAction = true;

            SingleScript<Board>.I.GoingToBombEffect(bomb);
            return;
        }

        // for allow only one recoloring at the same time
        bomb.CanMove = false;
        bomb.IsDestroying = true;

        colorAndUniversalBombsActive.Add(bomb);

        List<Item> dependants = new List<Item>();

        if(item != null)
        {
            // Partner of another colour: every takeable item of the partner's colour. Partner of
            // the bomb's colour: a random different colour, since GetItemsByRandomType excludes
            // the partner's colour.
            if (item.Type != bomb.Type)
            {
                dependants = SingleScript<Board>.I.GetItemsByType(item.Type).Where(CellCanBeTaken).ToList();
            }
            else
            {
                dependants = GetItemsByRandomType(item.Type);
            }

            // A special partner other than Bottle, TimerBomb included, also pulls in the bomb's
            // own colour. Example: blue colour bomb with a red line yields all red plus all blue
            // takeable items, with no overlap because the two colours differ.
            if(item.SpecialType != SpecialItemType.None
               && item.SpecialType != SpecialItemType.Bottle)
            {
                dependants.AddRange(SingleScript<Board>.I.GetItemsByType(bomb.Type).Where(CellCanBeTaken).ToList());
            }
        }
        else
        {
            dependants = GetItemsByRandomType(bomb.Type);
        }

        // With no partner the special type is None, so items are only recoloured.
        ColorBombEffect(bomb, item, dependants, item == null? SpecialItemType.None : item.SpecialType);
    }

    /// <summary>
    /// Launches one butterfly from item toward a target chosen by ButterflyTargetsFinder. When
    /// flownItem is a bomb or line, that special is delivered at the target. With the board's
    /// butterfly booster on, one extra butterfly is launched first. Its recursive call passes false
    /// for the booster flag, so only one extra is ever made.
    /// </summary>
    public void Butterfly(Item item, bool deleteButterfly = true, bool randomColor=false, 
        bool createDestroyEffect = true, Item flownItem = null, Action beforeStartFlyAction = null, bool tryToCreateAdditionalButterflyByBooster = true)
    {
        SSingleton<QuestsLevelStatsCounter>.I.HandleItemMatched(SpecialItemType.Butterfly);

        if(SingleScript<Board>.I.ButterfliesBoostEnabled && tryToCreateAdditionalButterflyByBooster)
        {
            // The extra butterfly keeps the original (deleteButterfly false) and carries no
            // partner, so it always delivers a plain hit.
            Butterfly(item, false, randomColor, createDestroyEffect, null, beforeStartFlyAction, false);
        }

        // Swaps the items so that item is always the butterfly and flownItem the special it
        // carries.
        if(flownItem != null 
           && flownItem.SpecialType == SpecialItemType.Butterfly 
           && item.SpecialType != SpecialItemType.Butterfly)
        {
            var temp = item;
            item = flownItem;
            flownItem = temp;
        }
        
        var matchModificators = GetMatchModificatorsForCombination(item, flownItem).ToArray();

        Vector3 itemPosition = SingleScript<Board>.I.ItemPositionToUI(item);
        if(createDestroyEffect)
            SSingleton<BoardEffects>.I.ButterflyDestroiedEffect(itemPosition, SingleScript<Board>.I.ButterfliesBoostEnabled);
        ItemType butterflyType = item.Type;

        Cell cellWithThisButterfly = SingleScript<Board>.I.GetCellByItem(item);

        // The butterfly's own cell is in the list only while the finder runs, then removed.
        butterflyTargets.Add(cellWithThisButterfly);
        Cell target = ButterflyTargetsFinder.GetButterflyTarget(butterflyTargets, matchModificators);
        butterflyTargets.Remove(cellWithThisButterfly);

        // No target: nothing is launched and the item is left where it is.
        if(target == null)
            return;

        // Reserved until ButterflyArrived removes it.
        butterflyTargets.Add(target);
      
        // An idle, movable, non-bubble item on the target is locked so it is still there when the
        // butterfly lands.
        if(!target.IsBlockingMoves && target.CurrentItem != null 
            && target.CurrentItem.SpecialType != SpecialItemType.Bubble 
            && !target.CurrentItem.IsMoving && !target.CurrentItem.IsDestroying 
            && target.CurrentItem.CanMove)
        {
            target.CurrentItem.CanMove = false;
        }

        ButterflyEffectController butterFlyEffect = SingleScript<EffectsCreator>.I.CreateEffect(EffectType.Butterfly, itemPosition, true, true, true).
            GetComponent<ButterflyEffectController>();

        // A fresh object keys this launch's sound, so ButterflyArrived stops exactly this loop and
        // not another butterfly's.
        var butterflySoundSender = new object();
        SoundController.PlaySound(butterflySoundSender,AudioClipName.butterfly_use_1);

        Transform e = SingleScript<EffectsCreator>.I.CreateEffect(EffectType.HighlightButterflyTarget, target.Position);

        BaseEffect eff = e.GetComponent<BaseEffect>();
        eff.Init();

        Vector3 targetPositionCoordinates = SingleScript<Board>.I.GetUICoordinates(target.Position);

        // With randomColor the flight carries ItemType.None instead of the butterfly's colour.
        ItemType type = randomColor ? ItemType.None : butterflyType;

        SpecialItemType flownSpecType = flownItem != null ? flownItem.SpecialType : SpecialItemType.None;
        
        // Removes the butterfly if asked, starts the flight from the given position and, for a
        // combo, activates both source cells and deletes the partner. ButterflyArrived runs on
        // landing.
        Action<Vector3> butteflyAction = (butterFlyPosition) =>
        {
            if(deleteButterfly)
                SingleScript<Board>.I.DestroyItem(item, 0.2f);
            
            butterFlyEffect.Init();

            butterFlyEffect.Init(butterFlyPosition, targetPositionCoordinates, target.Position, type,
                () => ButterflyArrived(butterflySoundSender, matchModificators, target, eff, flownSpecType, type, butterflyType),
                flownItem != null ? flownItem.SpecialType : SpecialItemType.None, matchModificators);

            if(flownItem != null)
            {
                flownItem.IsActivating = true;
                item.IsActivating = true;

                Cell flownItemCell = SingleScript<Board>.I.GetCellByItem(flownItem);
                if(flownItemCell != null)
                    flownItemCell.ActivateCell(ActivateCellType.InMatch, SingleScript<Board>.I.Goal, false, matchModificators);

                if(cellWithThisButterfly != null)
                    cellWithThisButterfly.ActivateCell(ActivateCellType.InMatch, SingleScript<Board>.I.Goal, false, matchModificators);

                SingleScript<Board>.I.DeleteItem(flownItem);

            }
        };

        // Bomb and line partners first slide together with the butterfly to the midpoint of their
        // cells. Example: cells at col 2 and col 3 in row 4 meet at (2.5, 4). Only the butterfly's
        // move callback plays the union effect and launches from there.
        if(flownSpecType == SpecialItemType.Bomb || flownSpecType == SpecialItemType.VerticalLine || flownSpecType == SpecialItemType.HorizontalLine)
        {
            Position posInit = SingleScript<Board>.I.GetPositionByItem(item);
            Position posTarget = SingleScript<Board>.I.GetPositionByItem(flownItem);

            float averageCol = (posInit.Col + posTarget.Col) / 2f;
            float averageRow = (posInit.Row + posTarget.Row) / 2f;

            SingleScript<Board>.I.MoveEffect(flownItem, averageCol, averageRow, () => { }, BOMB_SECOND_ACTIVATION_MIN_DELAY);
            SingleScript<Board>.I.MoveEffect(item, averageCol, averageRow, () => 
                {
                    SingleScript<Board>.I.ButterflyUnionEffect(averageCol, averageRow);
                    butteflyAction(SingleScript<Board>.I.GetUICoordinates(averageCol, averageRow));
                }, BOMB_SECOND_ACTIVATION_MIN_DELAY);
        }
        else
        {
            butteflyAction(itemPosition);;
        }
    }

    /// <summary>
    /// Resolves a landed butterfly: swaps the flight sound for the landing sound, applies the combo
    /// modificators to the target and removes the highlight after 0.1 seconds. It then fires the
    /// carried special or shows a score label, and activates the target as a bonus match. The
    /// target's reservation is released last.
    /// </summary>
    private void ButterflyArrived(object butterflySoundSender, IMatchModificator[] matchModificators, Cell target, BaseEffect eff, SpecialItemType flownSpecType, ItemType type, ItemType butterflyType)
    {
        SoundController.StopSound(butterflySoundSender, AudioClipName.butterfly_use_1.ToString(), true);

        SoundController.PlaySound(AudioClipName.butterfly_use_2);

        target.ApplyMatchModificators(matchModificators);
        DeferredRun.Run(0.1f, () => eff.Deinit());
        switch(flownSpecType)
        {
            case SpecialItemType.Bomb:
                // Registers the pending activation with the board: first argument for a line,
                // second for a bomb.
                SingleScript<Board>.I.AddBombsActivation(0, 1);
                // Square bomb at the target coloured by the butterfly's type, or None for
                // random-colour flights. Uses the plain bomb prefab and has no second activation.
                Bomb(target.Position, type);
                break;
            case SpecialItemType.VerticalLine:
            case SpecialItemType.HorizontalLine:
                SingleScript<Board>.I.AddBombsActivation(1, 0);
                Line(target.Position, flownSpecType == SpecialItemType.HorizontalLine);
                break;
            case SpecialItemType.None:
                // Occupied target: labelled at its position, with the position list left null when
                // the cell blocks moves. Empty target: labelled with the butterfly's colour.
                var scoreLabelData = target.CurrentItem != null
                    ? new ScoreLabel(target.Position, target.IsBlockingMoves ? null : new[] { target.Position } )
                    : new ScoreLabel(target.Position, butterflyType);
                // Adds the topmost layer of the target cell whose type counts as matchable when
                // affected, if there is one.
                var cell = target.GetTopCellType(e => e.GetCellType().IsAffectedCellMatchable());
                if(cell != null)
                    scoreLabelData.AddCellType(cell.Value);

                SingleScript<Board>.I.ScoreLabelEffect(scoreLabelData, 0);
                break;
        }
        
        // Neighbours get a near-bonus activation only when the target holds an item whose movement
        // is not blocked.
        if(target.CurrentItem != null && !target.CurrentItem.MovingBlocked)
        {
            foreach(var myNearCell in SingleScript<Board>.I.GetNeighbourCells(target.Position))
            {
                myNearCell.ActivateCell(ActivateCellType.NearBonusEffect, SingleScript<Board>.I.Goal);
            }
        }

        // Only plain and Bottle items are reported to the quest counter here.
        if(target.CurrentItem != null && (target.CurrentItem.SpecialType == SpecialItemType.None || target.CurrentItem.SpecialType == SpecialItemType.Bottle))
            SSingleton<QuestsLevelStatsCounter>.I.HandleItemMatched(target.CurrentItem);

        target.ActivateCell(ActivateCellType.InBonusMatch, SingleScript<Board>.I.Game.goal);
        
        butterflyTargets.Remove(target);
    }

    /// <summary>
    /// Butterfly plus butterfly. Modificators go to both cells, item2 is deleted, and two
    /// random-colour butterflies leave from item. The first keeps the item and may trigger the
    /// booster; the second deletes it and skips the booster. Both source cells are then activated
    /// as a bonus match.
    /// </summary>
    public void TrippleButterfly(Item item, Item item2)
    {
        var matchModificators = GetMatchModificatorsForCombination(item, item2).ToArray();
        var cellList = (new[] { item, item2 })
            .Select(x=>SingleScript<Board>.I.GetCellByItem(x))
            .Where(x => x != null).ToArray();

        foreach(var cell in cellList)
        {
            cell.ApplyMatchModificators(matchModificators);
        }

        SingleScript<Board>.I.DeleteItem(item2);

        Butterfly(item, false, true, true, null, null, true);
        Butterfly(item, true, true, true, null, null, false);

        foreach(var cell in cellList)
        {
            cell.ActivateCell(ActivateCellType.InBonusMatch, SingleScript<Board>.I.Goal);
        }
    }

	/// <summary>
	/// Clears the whole board one cell at a time with a 0.03-second step. Special items other than
	/// Bottle have their own behaviour switched off during the sweep. The completion callback
	/// clears TotalDemolitionInProcess and switches the behaviour back on for every item captured
	/// at the start.
	/// </summary>
	public void TotalDemolitionMatchingEffect(Item center, Item item)
	{
		SuperExplosionEffect(center);
		SuperExplosionEffect(item);
        // Materialised before the two DeleteItem calls; the lazy cell lookup would fail for
        // deleted items.
        var matchModificators = GetMatchModificatorsForCombination(center, item).ToList();
        SingleScript<Board>.I.DeleteItem(center);
		SingleScript<Board>.I.DeleteItem(item);
		// Highest row index first, left to right by column within a row. Example: (row 8, col 0),
		// (row 8, col 1), then (row 7, col 0).
		List<Cell> cells = SingleScript<Board>.I.Game.field.GetLocalCells().OrderByDescending(cell => cell.Position.Row).ThenBy(cell => cell.Position.Col).ToList();

		TotalDemolitionInProcess = true;

        // Snapshot of the items at the start, so the callback restores exactly these even if the
        // sweep removes or adds items.
        var _items = SingleScript<Board>.I.GetItems().ToList();
        _items.ForEach(e =>
        {
            if(e.SpecialType != SpecialItemType.Bottle)
                e.SpecialTypeFunctionalityShouldBeUsedWhenActivated = false;
        });

        Action demolitionFinishedCallback = () =>
        {
            TotalDemolitionInProcess = false;
            _items.ForEach(e => e.SpecialTypeFunctionalityShouldBeUsedWhenActivated = true);
        };

        SingleScript<Board>.I.DelayedListAction(cells, (cell, finish) =>
        {				
            if (cell != null)
            {
                ScoreLabel scoreLabelData;
                // An empty cell is labelled by position plus its top matchable layer; an occupied
                // one also carries the item's colour and special type.
                if(cell.CurrentItem == null)
                {
                    scoreLabelData = new ScoreLabel(cell.Position);
                    var topCell = cell.GetTopCellType(e => e.GetCellType().IsAffectedCellMatchable());
                    if(topCell != null)
                        scoreLabelData.AddCellType(topCell.Value);
                }
                else
                {
                    scoreLabelData = new ScoreLabel(cell.Position, cell.CurrentItem.Type);
                    scoreLabelData.AddItemType(cell.CurrentItem.SpecialType);

                    var topCell = cell.GetTopCellType(e => e.GetCellType().IsAffectedCellMatchable());
                    if(topCell != null)
                        scoreLabelData.AddCellType(topCell.Value);
                }

				if(cell != null && cell.CurrentItem != null)
                {
                    // Rubber items are reported twice: once by special type and once as an item.
                    if(cell.CurrentItem.SpecialType == SpecialItemType.Rubber)
                        SSingleton<QuestsLevelStatsCounter>.I.HandleItemMatched(SpecialItemType.Rubber);

                    SSingleton<QuestsLevelStatsCounter>.I.HandleItemMatched(cell.CurrentItem);
                }

                cell.ActivateCell(ActivateCellType.InBonusMatch, SingleScript<Board>.I.Game.goal, false, matchModificators);
				SingleScript<Board>.I.ScoreLabelEffect(scoreLabelData, 0);
			}
			// Called even for null cells, so the sweep keeps advancing.
			if (finish != null)
				finish();
		}, demolitionFinishedCallback, false, 0.03f);
	}

	/// <summary>
	/// Collects items from takeable cells, gathers their distinct colours other than None and
	/// excluded, and returns every item of one colour picked at random. Example: red, red, blue and
	/// green with red excluded returns all blue or all green.
	/// </summary>
	private List<Item> GetItemsByRandomType(ItemType excluded = ItemType.None, Func<Item, bool> additionalWhereFunc = null)
	{
		IEnumerable<Item> cells = SingleScript<Board>.I.Game.field.GetLocalCells().Where(CellCanBeTaken).Select(x => x.CurrentItem);

		if (additionalWhereFunc != null)
			cells = cells.Where(additionalWhereFunc);

		List<Item> invariant = cells.ToList();

		List<ItemType> targetItemTypes = new List<ItemType>();

		foreach (Item item in invariant)
		{
			if (!targetItemTypes.Contains(item.Type)  && item.Type != ItemType.None && item.Type != excluded)
				targetItemTypes.Add(item.Type);
		}

		ItemType targetItemType;

		if (targetItemTypes.Count == 0)
		{
			Debug.Log("Bad recoloring. Sorry man, nothing to recolor =\\");

			// With no usable colour, a random board colour is chosen instead; the returned list
			// may then be empty.
			targetItemType = SingleScript<Board>.I.GetRandomItemType();
		}
		else
		{
			targetItemType = targetItemTypes.RandomElement();
		}

		return invariant.Where(x => x.Type == targetItemType).ToList();
	}

	private void SuperExplosionEffect(Item item)
	{
		BaseEffect eff = SingleScript<EffectsCreator>.I.CreateEffect(EffectType.SuperExplosionEffect, item).GetComponent<BaseEffect>();
		eff.Init(1f);
	}

    /// <summary>
    /// Bomb delivered by a butterfly: a plain square effect at the cell, with no second activation.
    /// </summary>
    private void Bomb(Position position, ItemType type)
	{
		SSingleton<BoardEffects>.I.BombEffect(position, type, PhysicBombEffect);
	}

    /// <summary>
    /// Line delivered by a butterfly. It takes its type from whatever item is currently at the
    /// position.
    /// </summary>
    private void Line(Position physicsEffectPosition, bool horizontal)
    {
        Vector3 lineEffectCoord = SingleScript<Board>.I.GetUICoordinates(physicsEffectPosition);
        SSingleton<BoardEffects>.I.LineEffect(lineEffectCoord, horizontal);
        PhysicsLine(physicsEffectPosition, SingleScript<Board>.I.GetItemTypeByPosition(physicsEffectPosition), horizontal, false);
    }

    /// <summary>
    /// Universal bomb with a special partner: every dependant keeps its colour and gets the
    /// partner's special type through ItemAnimatedConversionEffect. When all conversions end, the
    /// bomb flashes off and is removed half a second later. The eligible dependants are then
    /// unlocked and activated one by one.
    /// </summary>
    private void UniversalBombConversion(Item bomb, List<Item> dependants, SpecialItemType type, IEnumerable<IMatchModificator> matchModificators)
    {
        Transform universalBomb = SingleScript<EffectsCreator>.I.CreateEffect(EffectType.UniversalBombEffect, bomb);
        BaseEffect eff = universalBomb.GetComponent<BaseEffect>();
        eff.Init();
        bomb.Hide();
        bomb.SpecialTypeFunctionalityShouldBeUsedWhenActivated = false;


        Dictionary<Item, bool> isItemUnderCell = new Dictionary<Item, bool>();
        Dictionary<Item, bool> canActivate = new Dictionary<Item, bool>();

        // Both maps are filled before conversion, because conversion changes SpecialType. Every
        // dependant passed CellCanBeTaken, so each had a cell when selected.
        dependants.ForEach(i => isItemUnderCell.Add(i, SingleScript<Board>.I.GetCellByItem(i).IsBlockingMoves));
        // Activatable: plain items, or items already of the target special. Example: converting to
        // Bomb, a plain item and an existing Bomb qualify, while an existing line does not.
        dependants.ForEach(i => canActivate.Add(i, i.SpecialType == SpecialItemType.None || i.SpecialType == type));

        Action recoloringFinished = () =>
        {
            universalBomb.GetChild(0).GetComponent<Animator>().Play("caps_flash_off");
            
            RunDeferred(.5f, () =>
            {
                colorAndUniversalBombsActive.Remove(bomb);
                eff.Deinit();
                SingleScript<Board>.I.DeleteItem(bomb);

                SingleScript<Board>.I.DelayedListAction(dependants, (item, finished) =>
                {
                    if(item != null && !item.IsDestroying)
                    {
                        item.CanMove = true;

                        // Items under a move-blocking cell were already activated during
                        // conversion, so they are skipped here.
                        if(!isItemUnderCell[item] && canActivate[item])
                            SingleScript<Board>.I.ActivateItem(item, false, true, false, null);
                    }
                });
            });
        };

        SingleScript<Board>.I.DelayedListAction(dependants, (item, finished) =>
        {    
            ItemAnimatedConversionEffect(item, item.Type, type, finished, bomb.SpecialType, matchModificators);
        }, recoloringFinished);
    }

    /// <summary>
    /// Universal bomb without a convertible partner. Each dependant runs
    /// UniversalBombDependatDestroyEffect. When all have finished, the bomb's effect ends after
    /// half a second, and its cell is counted as a match with the modificators.
    /// </summary>
    private void UniversalBombDestroyEffect(Item bomb, List<Item> dependants, IMatchModificator[] matchModificators)
    {
        RecoloringInProcess = true;
        bomb.SpecialTypeFunctionalityShouldBeUsedWhenActivated = false;

        Transform universalBomb = SingleScript<EffectsCreator>.I.CreateEffect(EffectType.UniversalBombEffect, bomb);
        BaseEffect eff = universalBomb.GetComponent<BaseEffect>();
        eff.Init();
        bomb.Hide();


        Action recoloringFinished = () =>
        {
            universalBomb.GetChild(0).GetComponent<Animator>().Play("caps_flash_off");

            RunDeferred(.5f, () =>
            {
                eff.Deinit();
                colorAndUniversalBombsActive.Remove(bomb);
                // Looked up before DeleteItem removes the bomb from the board.
                Cell cell = SingleScript<Board>.I.GetCellByItem(bomb);
                SingleScript<Board>.I.DeleteItem(bomb);

                if(cell != null)
                {
                    cell.ApplyMatchModificators(matchModificators);
                    cell.ActivateCell(ActivateCellType.InMatch, SingleScript<Board>.I.Game.goal);
                }

                RecoloringInProcess = false;
            });
        };


        SingleScript<Board>.I.DelayedListAction(dependants, (item, finish) =>
        {
            StartCoroutine(UniversalBombDependatDestroyEffect(item, finish, matchModificators));

        }, recoloringFinished);
    }

    /// <summary>
    /// Destroys one dependant. An item under a move-blocking cell is labelled and activated at
    /// once. Others wait until they stop moving, and plain ones are hidden behind a dependant
    /// effect. One second later the non-blocked item is labelled and activated, and finished is
    /// called.
    /// </summary>
    private IEnumerator UniversalBombDependatDestroyEffect(Item item, Action finished, IMatchModificator[] matchModificators)
    {
        UniversalBombDependant dependant = null;

        Cell cell = SingleScript<Board>.I.GetCellByItem(item);
        bool cellIsblockingMoves = cell != null && cell.IsBlockingMoves;

        if(item != null)
        {
            if(!cellIsblockingMoves)
            {
                SoundController.PlaySound(AudioClipName.universal_bomb_act);

                // Seconds of frame time to wait for the item to stop; after 20 the coroutine logs
                // an error and ends.
                float timeOut = 20;
                while(item.IsMoving)
                {
                    if(timeOut < 0)
                    {
                        Debug.LogError("TimeOut: item doesn't stop.");
                        yield break;
                    }

                    timeOut -= Time.deltaTime;

                    yield return null;
                }

                if(item.SpecialType == SpecialItemType.None)
                {
                    item.CanMove = false;

                    dependant = SingleScript<EffectsCreator>.I.CreateEffect(EffectType.UniversalDependantEffect, item).GetComponent<UniversalBombDependant>();
                    dependant.Init(item.Type);
                    dependant.Init(1f);
                    item.gameObject.SetActive(false);
                }
                else
                {
                    // Special items are not replaced by the dependant effect; they are only
                    // unlocked before their activation below.
                    item.CanMove = true;
                }
            }
            else
            {
                SingleScript<Board>.I.ScoreLabelEffect(new ScoreLabel(cell.Position, new[] { cell.Position }), 0);
                SingleScript<Board>.I.ActivateItem(item, false, true, false, matchModificators);
            }
        }

        RunDeferred(1f, () =>
        {
            if(item != null && !cellIsblockingMoves)
            {
                if(cell != null)
                    SingleScript<Board>.I.ScoreLabelEffect(new ScoreLabel(cell.Position, new[] { cell.Position }), 0);
                SingleScript<Board>.I.ActivateItem(item, true, false, false, matchModificators);
            }
            if(finished != null) finished();
        });
    }
    
    private bool CellCanBeTaken(Item item)
    {
        if(item == null)
            return false;

        Cell cell = SingleScript<Board>.I.GetCellByItem(item);
        return CellCanBeTaken(cell);
    }

    /// <summary>
    /// A cell can be taken only when it exists, holds an item and has none of the honey layers
    /// Honey through Honey4.
    /// </summary>
    private bool CellCanBeTaken(Cell cell)
    {
        if(cell == null)
            return false;

        if(cell.CurrentItem == null)
            return false;

        if(cell.ContainsCellType(CellType.Honey) || cell.ContainsCellType(CellType.Honey1) || cell.ContainsCellType(CellType.Honey2) || cell.ContainsCellType(CellType.Honey3) || cell.ContainsCellType(CellType.Honey4))
            return false;

        return true;
    }

    /// <summary>
    /// Colour bomb run. One second after start, every dependant is recoloured to the bomb's colour
    /// with the given special type, 0.1 seconds apart. When all are done, the bomb is removed and
    /// its cell counted as a match. If a special type was handed out, the eligible dependants and
    /// then the partner are activated in turn.
    /// </summary>
    private void ColorBombEffect(Item bomb, Item matchedItem, List<Item> dependants, SpecialItemType sType)
    {
        // Bottle and TimerBomb partners only recolour, like a plain partner.
        if(sType == SpecialItemType.Bottle || sType == SpecialItemType.TimerBomb)
            sType = SpecialItemType.None;

        RecoloringInProcess = true;
        bomb.SpecialTypeFunctionalityShouldBeUsedWhenActivated = false;


        BaseEffect eff = SSingleton<BoardEffects>.I.ColorBombEffect(bomb);
        bomb.Hide();


        Dictionary<Item, bool> isItemUnderCell = new Dictionary<Item, bool>();
        Dictionary<Item, bool> canActivate = new Dictionary<Item, bool>();

        dependants.ForEach(i => isItemUnderCell.Add(i, SingleScript<Board>.I.GetCellByItem(i).IsBlockingMoves));
        dependants.ForEach(i => canActivate.Add(i, i.SpecialType == SpecialItemType.None || i.SpecialType == sType));

        var matchModificators = GetMatchModificatorsForCombination(bomb, matchedItem).ToArray();
        
        Action finished = () =>
        {
            eff.Deinit();

            foreach(Item item in dependants)
            {
                // Each surviving dependant is reported to the board with AddStabilizedItem.
                if (item != null)
                    SingleScript<Board>.I.AddStabilizedItem(item);
            }

            colorAndUniversalBombsActive.Remove(bomb);

            Cell cell = SingleScript<Board>.I.GetCellByItem(bomb);
            SingleScript<Board>.I.DestroySingleItem(bomb);
            SingleScript<Board>.I.DeleteItem(bomb);
            if(cell != null)
            {
                cell.ApplyMatchModificators(matchModificators);
                cell.ActivateCell(ActivateCellType.InMatch, SingleScript<Board>.I.Game.goal);
            }

            // The recoloured items are activated only when a special was handed out;
            // RecoloringInProcess is cleared after the partner's activation in that case, or right
            // away otherwise.
            if (sType != SpecialItemType.None)
            {
                SingleScript<Board>.I.DelayedListAction(dependants, (item, finish) =>
                {
                    item.CanMove = true;

                    if (item != null && !isItemUnderCell[item] && canActivate[item])
                        SingleScript<Board>.I.ActivateItem(item, false, false, false, matchModificators);

                    if (finish != null)
                        finish();
                }, () =>
                {
                    if(matchedItem != null)
                    {
                        matchedItem.CanMove = true;
                        SingleScript<Board>.I.ActivateItem(matchedItem, false, false, false, matchModificators);
                    }

                    RecoloringInProcess = false;
                }, false, .1f);
            }
            else
            {
                RecoloringInProcess = false;
            }
        };

        RunDeferred(1f, () =>
        {
            SingleScript<Board>.I.DelayedListAction(dependants, (item, finish) =>
            {
                ItemAnimatedConversionEffect(item, bomb.Type, sType, finish, bomb.SpecialType, matchModificators);
            }, finished, false, .1f);
        });
    }

    /// <summary>
    /// Animates one item into a new colour and special type behind a caps effect. The type is
    /// switched after 0.53 seconds. At 1.2 seconds the item is shown again, the effect removed and
    /// finished called. Flash and ColorBomb items are not converted but still call finished after
    /// 1.2 seconds.
    /// </summary>
    private void ItemAnimatedConversionEffect(Item item, ItemType itemType, SpecialItemType sItemType, Action finished, SpecialItemType initiateSpecialType, IEnumerable<IMatchModificator> matchModificators)
    {
        Cell cell = SingleScript<Board>.I.GetCellByItem(item);
        if(cell != null)
            cell.ApplyMatchModificators(matchModificators);

        switch(initiateSpecialType)
        {
            case SpecialItemType.ColorBomb:
                SoundController.PlaySound(AudioClipName.color_bomb_act);
                break;
            case SpecialItemType.Flash:
                SoundController.PlaySound(AudioClipName.universal_bomb_act);
                break;
        }

        ColorBombCapsEffect dependant = null;

        if(item != null
           && item.SpecialType != SpecialItemType.Flash
           && item.SpecialType != SpecialItemType.ColorBomb)
        {
            var neeededCell = SingleScript<Board>.I.GetCellByItem(item);

            if(neeededCell != null
               && neeededCell.IsBlockingMoves)
            {
                // An item under a move-blocking cell is activated immediately and locked;
                // conversion still runs on it.
                SingleScript<Board>.I.ActivateItem(item, false, false, false, null);
                item.CanMove = false;
            }

            // The quest counter learns of a new special only when a plain item receives one.
            if(sItemType != SpecialItemType.None && item.SpecialType == SpecialItemType.None)
                SSingleton<QuestsLevelStatsCounter>.I.OnSpecialItemRespawned(sItemType);

            // An item keeps its own special if it has one; otherwise it takes the target type.
            // Example: target Bomb turns a plain item into Bomb but leaves a HorizontalLine as
            // HorizontalLine.
            sItemType = sItemType == SpecialItemType.None || item.SpecialType != SpecialItemType.None ?
                item.SpecialType : sItemType;

            if(item.SpecialType == SpecialItemType.None)
            {
                if(sItemType == SpecialItemType.HorizontalLine || sItemType == SpecialItemType.VerticalLine)
                {
                    // A plain item given any line gets a random direction; Range(0, 2) returns 0
                    // or 1 with equal chance.
                    sItemType = UnityEngine.Random.Range(0, 2) == 0 ? 
                        SpecialItemType.VerticalLine : SpecialItemType.HorizontalLine;
                }
            }

            EffectType effectType = EffectType.ColorBombCapsEffect;

            // Sprite keys are colour name plus special name, with the special part empty for None,
            // Flash or a ColorBomb target. Example: plain Orange to Orange VerticalLine goes from
            // "Orange" to "OrangeVerticalLine".
            string fromString = 
                item.SpecialType == SpecialItemType.None || item.SpecialType == SpecialItemType.Flash 
                || sItemType == SpecialItemType.ColorBomb ? string.Empty : item.SpecialType.ToString();

            string toString = 
                sItemType == SpecialItemType.None || sItemType == SpecialItemType.Flash 
                || sItemType == SpecialItemType.ColorBomb ? string.Empty : sItemType.ToString();

            string fromItemString = item.Type + fromString;
            string toItemString = itemType + toString;

            dependant = SingleScript<EffectsCreator>.I.CreateEffect(effectType, item).GetComponent<ColorBombCapsEffect>();
            dependant.Init();


            item.gameObject.SetActive(false);
            dependant.itemVisual.ActivateCorrespondingSprite(fromItemString, item.Type, item.SpecialType, item.SpecialTypeParam);

            RunDeferred(.53f, () =>
            {
                item.SetType(sItemType, itemType, item.SpecialTypeParam);
                dependant.itemVisual.ActivateCorrespondingSprite(toItemString, itemType, sItemType, item.SpecialTypeParam);
            });
        }

        RunDeferred(1.2f, () =>
        {
            if(item != null)
            {
                item.gameObject.SetActive(true);

                // The item is unlocked if it is plain or its special differs from the special type
                // of the bomb that started the conversion.
                if(item.SpecialType == SpecialItemType.None || item.SpecialType != initiateSpecialType)
                    item.CanMove = true;
            }

            if(dependant != null)
                dependant.Deinit();
            
            if(finished != null)
                finished();
        });
    }

    /// <summary>
    /// Looks up the cells of up to two items, drops those without a cell and extracts their
    /// modificators. The query is lazy, so callers materialise it before deleting either item.
    /// </summary>
    private IEnumerable<IMatchModificator> GetMatchModificatorsForCombination(Item item1, Item item2)
    {
        var items = (new[] { item1, item2 }).Select(x=>SingleScript<Board>.I.GetCellByItem(x)).Where(x => x != null);
        return MatchModificatorsExtractor.Extract(items);
    }

    /// <summary>
    /// Plays the cross visual at a UI position, then spawns the cross physics prefab at a local
    /// position under boardRoot, whose handler starts at the given board position.
    /// </summary>
    private void LineAndLine(Vector3 effectPos, Position physicEffectInitPosition, Vector3 physicEffectPosition, ItemType itemType, IEnumerable<IMatchModificator> matchModificators)
	{
		SSingleton<BoardEffects>.I.LineAndLineEffect(effectPos);

		var lineAndLinePhysicEffect = PhysicsEffect(lineAndLineBombPhysicEffect, physicEffectPosition, false);
		lineAndLinePhysicEffect.GetComponent<LineEffectHandler>().Init(physicEffectInitPosition, itemType, matchModificators);
	}

	/// <summary>
	/// Both square handlers match Action&lt;Position, ItemType&gt;, so BoardEffects can call them
	/// when the bomb visual finishes. They differ only in prefab and big-boom flag.
	/// </summary>
	private void PhysicBombEffect(Position position, ItemType type)
	{
		SquarePhysicEffect(squareBombPhysicEffect, position, type, false);
	}

	private void PhysicBombAndBombEffect(Position position, ItemType type)
	{
		SquarePhysicEffect(bombAndBombPhysicEffect, position, type, true);
	}

	/// <summary>
	/// Places the square prefab at the world position of the cell and hands its handler the
	/// position, colour, that cell's modificators and the big-boom flag.
	/// </summary>
	private void SquarePhysicEffect(Transform effectPrefab, Position position, ItemType type, bool isBigBoom)
    {
		Vector3 cellCoordinates = SingleScript<Board>.I.GetCell(position).transform.position;

		var squarePhysicEffect = PhysicsEffect(effectPrefab, cellCoordinates);

		var cell = SingleScript<Board>.I.GetCell(position);
		IEnumerable<IMatchModificator> matchModificators = null;
		if(cell != null)
			matchModificators = MatchModificatorsExtractor.Extract(cell);

		squarePhysicEffect.GetComponent<SquareEffectHandler>().Init(position, type, matchModificators, isBigBoom);
	}

    /// <summary>
    /// Uses the cell's world position, or the board's computed coordinates when the position has no
    /// cell; modificators then stay null. The handler's last argument is !horizontal.
    /// </summary>
    private void PhysicsLine(Position positionForLineEffect, ItemType type, bool horizontal, bool globalPosition)
    {
        Cell cell = SingleScript<Board>.I.GetCell(positionForLineEffect);
        Vector3 coordinates;

        if(cell != null)
            coordinates = cell.transform.position;
        else
            coordinates = SingleScript<Board>.I.GetBoardCoordinates(positionForLineEffect);

		var linePhysicEffect = PhysicsEffect(lineBombPhysicEffect, coordinates, globalPosition);
		IEnumerable<IMatchModificator> matchModificators = null;
		if(cell != null)
			matchModificators = MatchModificatorsExtractor.Extract(cell);

        linePhysicEffect.GetComponent<LineEffectHandler>().Init(positionForLineEffect, type, matchModificators, !horizontal);
    }

    /// <summary>
    /// Instantiates the prefab under boardRoot, then sets either its world position or its local
    /// position.
    /// </summary>
    private Transform PhysicsEffect(Transform effectPrefab, Vector3 effectPosition, bool globalPosition = true)
    {
        Transform effect = Instantiate(effectPrefab);

        effect.SetParent(boardRoot);

        if (globalPosition)
			effect.position = effectPosition;
		else
			effect.localPosition = effectPosition;

        return effect;
    }

	/// <summary>
	/// Tries, in order: the item's board position, its previous position, its target cell, its
	/// current cell, and finally the cell that lists it as incoming.
	/// </summary>
	private Position GetPhysicsLineEffectPosition(Item item)
	{
		var position = SingleScript<Board>.I.GetPositionByItem(item);
		if(position != null)
			return position;
		position = item.GetPrevPosition();
		if(position != null)
			return position;
		if(item.TargetCell != null)
		{
			position = item.TargetCell.Position;
			if(position != null)
				return position;
		}
		if(item.CurCell != null)
		{
			position = item.CurCell.Position;
			if(position != null)
				return position;
		}
		position = SingleScript<Board>.I.GetCellByIncominglItem(item).Position;
		return position;
	}

	/// <summary>
	/// Big booms use the bomb-and-bomb prefab; other bombs use the square prefab.
	/// </summary>
	private Action<Position, ItemType> GetBombEffectFinishedHandler(Item item)
	{
		if(item.IsBigBoom)
		{
			return PhysicBombAndBombEffect;
		}
		else
		{
			return PhysicBombEffect;
		}
	}

	/// <summary>
	/// A moving bomb targets the cell it is entering; otherwise, or if no such cell is found, its
	/// current board position is used.
	/// </summary>
	private Position GetTargetPositionForBomb(Item item)
	{
		Position bombPosition = null;

		if(item.IsMoving)
		{
			Cell cell = SingleScript<Board>.I.GetCellByIncominglItem(item);
			if(cell != null)
				bombPosition = cell.Position;
		}

		if(bombPosition == null)
		{
			bombPosition = SingleScript<Board>.I.GetPositionByItem(item);
		}

		return bombPosition;
	}

	/// <summary>
	/// Runs as the final callback of a bomb's visual. After the first activation the bomb is shown
	/// again, marked as second time and re-queued on the board, becoming ready after the minimum
	/// delay. After the second it is destroyed in 0.2 seconds.
	/// </summary>
	private void PrepareBombToSecondActivation(Item item)
	{
		item.CanMove = true;

		if(item.IsSecondTime)
		{
			item.IsBombing = false;
			SingleScript<Board>.I.DestroyItem(item, 0.2f);
		}
		else
		{
			item.Show();
			item.IsSecondTime = true;
            SingleScript<Board>.I.GoingToBombEffect(item);
            RunDeferred(BOMB_SECOND_ACTIVATION_MIN_DELAY, () => item.IsReadyForAction = true);
		}
    }
}
