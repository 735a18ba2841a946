/*
 * Runs line-clearing effects outward from a centre cell. It builds lists of board positions
 * grouped by distance, and a coroutine visits one distance every 0.01 s, handing that list to the
 * base search. The search's EnteredItem, EnteredCell and EnteredItemWithoutCell callbacks then
 * activate what is found. While building, the class records for each position its neighbour one
 * step nearer the centre, and match modificators are passed outward along that chain. Items that
 * stop physics effects remove the rest of their ray from later lists, and the object destroys
 * itself once every running wave coroutine has finished.
 */
using Assets.Scripts.Gameplay;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LineEffectHandler : AEffectHandler
{
    /// <summary>
    /// Position lists have indexes 0 to RADIUS, but offsets are filled only for distances 1 to
    /// RADIUS - 1.
    /// </summary>
    private const int RADIUS = 9;
    private const int START_RADIUS = 1;
    private const float TIME_PER_CELL = 0.01f;
    private const bool DEFAULT_IS_VERTICAL = true;

    [SerializeField]
    private LinePhysicsEffectType lineType;
    /// <summary>
    /// LineAndLine runs two wave coroutines; the object is destroyed only when this count falls to
    /// zero.
    /// </summary>
    private int coroutinesCount = 0;
    /// <summary>
    /// Direction for the plain Line type; null falls back to DEFAULT_IS_VERTICAL and logs an error.
    /// </summary>
    private bool? isVertical;

    /// <summary>
    /// Set at each wave step so StopPhysicsEffectIfNeccessary can prune the lists not yet visited.
    /// </summary>
    private List<List<Position>> lastEffectedPoses;
    private int lastRadius;

    /// <summary>
    /// Maps each affected position to the one a step nearer the centre. The centre has no entry,
    /// and that ends the chain walked by GetMatchModificatorsForPosition.
    /// </summary>
    private Dictionary<Position, Position> prevExlodedPositionByExplodePosition = new Dictionary<Position, Position>();
    /// <summary>
    /// Positions whose cell could not give up modificators; positions linked to them receive an
    /// empty set.
    /// </summary>
    private HashSet<Position> matchModificatorsStopPositions = new HashSet<Position>();

    public void Init(Position position, ItemType type, IEnumerable<IMatchModificator> matchModificators, bool? isVertical = null)
    {
        base.Init(position, type, matchModificators);
        this.isVertical = isVertical;
    }

    protected override void EffectStart()
    {
        base.EffectStart();

        switch (lineType)
        {
            case LinePhysicsEffectType.LineAndLine:
                StartVertLineEffect();
                StartHorLineEffect();
                break;

            case LinePhysicsEffectType.BombLine:
                // BombLine starts 0.1 s late and plays no line sound.
                RunDeferred(0.1f, StartBombLineEffect);
                break;

            case LinePhysicsEffectType.Line:
                if (isVertical == null)
                {
                    Debug.LogError("Creating simple line but didnt assign \"isVertical\" is not defined. Use default isVertical = " + DEFAULT_IS_VERTICAL);
                    isVertical = DEFAULT_IS_VERTICAL;
                }

                if (isVertical.Value)
                    StartVertLineEffect();
                else
                    StartHorLineEffect();
                break;

            // Any other type starts no wave.
            default:
                break;
        }
    }

    protected override void EnteredItemWithoutCell(Item item, Position pos)
    {
        StopPhysicsEffectIfNeccessary(item, pos);
        base.EnteredItemWithoutCell(item, pos);
    }

    protected override void EnteredItem(Item item)
    {
        var cell = SingleScript<Board>.Instance.GetCellByItem(item);
        IEnumerable<IMatchModificator> matchModificatorsToApply = null;
        if (cell != null)
            matchModificatorsToApply = GetMatchModificatorsForPosition(cell.Position);
        // Items already hit or being destroyed are not activated again; only the modificators are
        // applied to their cell.
        if (item.IsSecondTime || item.IsDestroying)
        {
            if(cell != null)
                cell.ApplyMatchModificators(matchModificatorsToApply);
            return;
        }

        var activated = SingleScript<Board>.Instance.ActivateItem(item, matchModificators: matchModificatorsToApply);
        if (activated)
        {
            if (cell != null)
                StopPhysicsEffectIfNeccessary(item, cell.Position);
            ScoreLabel.AddItemType(item.SpecialType);
        }

        AddCellTypeToLabel(cell);
    }

    private void StopPhysicsEffectIfNeccessary(Item item, Position position)
    {
        if (!item.IsStoppingPhysicsEffects)
            return;

        // Unit step taken from the centre's direction to the blocker's position.
        var dir = EffectPosition.GetDirectionToPosition(position).ToDirection().ToIdentityPosition();
        var pos = position + dir;

        // Walks the later distance lists and removes consecutive positions along this step until
        // one is missing. Example: with step (0,1) and a blocker at (3,5) hit during distance 2,
        // (3,6) leaves list 3, (3,7) leaves list 4, and so on.
        int count = lastRadius + 1;
        while (lastEffectedPoses.Count > count && lastEffectedPoses[count].Contains(pos))
        {
            lastEffectedPoses[count].Remove(pos);

            count++;
            pos = pos + dir;
        }
    }

    protected override void EnteredCell(Cell cell)
    {
        if (!SingleScript<Board>.Instance.CellIsLocal(cell))
            return;

        // A cell that cannot yield modificators becomes a stop point for positions that link back
        // to it.
        var mark = MatchModificatorsExtractor.CanExtract(cell);
        if (!mark)
        {
           matchModificatorsStopPositions.Add(cell.Position);
        }

        IEnumerable<IMatchModificator> matchModificatorsToApply = GetMatchModificatorsForPosition(cell.Position);
        cell.ActivateCell(ActivateCellType.InBonusMatch, SingleScript<Board>.Instance.Goal,
            matchModificators: matchModificatorsToApply);
        AddCellTypeToLabel(cell);
    }

    protected override IEnumerable<IMatchModificator> GetMatchModificatorsForPosition(Position pos)
    {
        var hasItem = SingleScript<Board>.I.GetCell(pos);
        // A cell holding a physics-stopping item gets null instead of modificators.
        if (hasItem != null &&
            hasItem.CurrentItem != null &&
            hasItem.CurrentItem.IsStoppingPhysicsEffects)
            return null;

        // Positions without a predecessor, such as the centre, use the starting modificators.
        if (!prevExlodedPositionByExplodePosition.ContainsKey(pos))
            return StartMatchModificators;

        var prevExplodePosition = prevExlodedPositionByExplodePosition[pos];
        var cell = SingleScript<Board>.I.GetCell(prevExplodePosition);
        // When there is no cell at the predecessor, the result is whatever the predecessor itself
        // would get. Each step moves strictly toward the centre, so the recursion ends there.
        if (cell == null)
            return GetMatchModificatorsForPosition(prevExplodePosition);
        if (matchModificatorsStopPositions.Contains(prevExplodePosition))
            return new List<IMatchModificator>();

        // When the predecessor is the centre and no starting modificators exist, nothing is passed
        // on.
        bool prevCellExists = cell.Position.Equals(EffectPosition);

        if (prevCellExists && StartMatchModificators.Count == 0)
            return new List<IMatchModificator>();

        // Otherwise the modificators come from the predecessor's cell, so they travel outward cell
        // by cell.
        return MatchModificatorsExtractor.Extract(cell);
    }

    private void StartHorLineEffect()
    {
        SoundController.PlaySound(AudioClipName.line_bomb_use);
        var affectedPositions = GetAffectedPositions(false);
        SearchItemsAndCells(affectedPositions);
    }

    private void StartVertLineEffect()
    {
        SoundController.PlaySound(AudioClipName.line_bomb_use);
        var affectedPositions = GetAffectedPositions(true);
        SearchItemsAndCells(affectedPositions);
    }

    private void StartBombLineEffect()
    {
        var affectedPositions = GetAffectedPositions_BombLine();
        SearchItemsAndCells(affectedPositions);
    }

    private void SearchItemsAndCells(List<List<Position>> positions)
    {
        StartCoroutine(IESearchItemsAndCells(positions));
    }

    private IEnumerator IESearchItemsAndCells(List<List<Position>> positions)
    {
        // Counted so that two concurrent waves share a single self-destruct.
        coroutinesCount++;

        // Starts at START_RADIUS, so list 0 (the centre) is not searched here; the last pass, at
        // RADIUS, gets an empty list.
        var curRadius = START_RADIUS;
        while (curRadius <= RADIUS)
        {
            yield return new WaitForSeconds(TIME_PER_CELL);
            lastEffectedPoses = positions;
            lastRadius = curRadius;
            // positions[curRadius] is a flat list, so this calls the base search rather than the
            // private overload.
            SearchItemsAndCells(positions[curRadius]);
            curRadius++;
        }

        coroutinesCount--;
        if (coroutinesCount <= 0)
            Destroy(gameObject);
    }

    private List<List<Position>> GetAffectedPositions(bool isVertical)
    {
        // Example: with the centre at (4,4) and a vertical line, list 1 holds (4,5) and (4,3), and
        // list 8 holds (4,12) and (4,-4), each only if it is on the local board.
        List<List<Position>> positionsByRadius = new List<List<Position>>()
        {
            new List<Position>() { EffectPosition }
        };

        for (int i = 0; i < RADIUS; i++)
            positionsByRadius.Add(new List<Position>());

        for (int i = 1; i < RADIUS; i++)
        {
            TryAddPositionWithOffset(positionsByRadius[i], isVertical ? new Position(0, i) : new Position(i, 0));
            TryAddPositionWithOffset(positionsByRadius[i], isVertical ? new Position(0, -i) : new Position(-i, 0));
        }

        return positionsByRadius;
    }

    private List<List<Position>> GetAffectedPositions_BombLine()
    {
        List<List<Position>> positionsByRadius = new List<List<Position>>()
        {
            new List<Position>() { EffectPosition }
        };

        for (int i = 0; i < RADIUS; i++)
            positionsByRadius.Add(new List<Position>());

        // Each distance adds a three-wide band in all four directions, 12 offsets in total; the
        // duplicate check drops the overlaps at distance 1.
        for (int i = 1; i < RADIUS; i++)
        {
            TryAddPositionWithOffset(positionsByRadius[i], new Position(-1, i));
            TryAddPositionWithOffset(positionsByRadius[i], new Position(0, i));
            TryAddPositionWithOffset(positionsByRadius[i], new Position(1, i));

            TryAddPositionWithOffset(positionsByRadius[i], new Position(-1, -i));
            TryAddPositionWithOffset(positionsByRadius[i], new Position(0, -i));
            TryAddPositionWithOffset(positionsByRadius[i], new Position(1, -i));

            TryAddPositionWithOffset(positionsByRadius[i], new Position(i, -1));
            TryAddPositionWithOffset(positionsByRadius[i], new Position(i, 0));
            TryAddPositionWithOffset(positionsByRadius[i], new Position(i, 1));

            TryAddPositionWithOffset(positionsByRadius[i], new Position(-i, -1));
            TryAddPositionWithOffset(positionsByRadius[i], new Position(-i, 0));
            TryAddPositionWithOffset(positionsByRadius[i], new Position(-i, 1));
        }

        return positionsByRadius;
    }

    private void TryAddPositionWithOffset(List<Position> lst, Position offset)
    {
        var targetPosition = EffectPosition + offset;

        // Skips repeats within one list; the dictionary Add below would throw on a repeated key.
        if (lst.Any(x => x.Equals(targetPosition)))
            return;

        // Positions off the local board are skipped entirely.
        var isLocal = SingleScript<Board>.I.IsPositionLocal(targetPosition);
        if (!isLocal)
            return;

        Position prevPosition;
        // Offsets within one step on both axes, diagonals included, link straight to the centre.
        if (offset.Row <= 1 && offset.Row >= -1 && offset.Col <= 1 && offset.Col >= -1)
            prevPosition = EffectPosition;
        else
        {
            // Steps back along the longer axis, or along columns on a tie. Example: offset (1,3)
            // has |1| < |3|, so the step is (0,-1) and the predecessor is centre + (1,2); offset
            // (2,-1) gives the step (-1,0) and the predecessor centre + (1,-1).
            bool alongHorizontal = Mathf.Abs(offset.Col) < Mathf.Abs(offset.Row);
            Position dirPosition;
            if (alongHorizontal)
                dirPosition = new Position(0, offset.Row > 0 ? -1 : 1);
            else
                dirPosition = new Position(offset.Col > 0 ? -1 : 1, 0);
            prevPosition = targetPosition + dirPosition;
        }
        lst.Add(targetPosition);
        prevExlodedPositionByExplodePosition.Add(targetPosition, prevPosition);
    }
}
