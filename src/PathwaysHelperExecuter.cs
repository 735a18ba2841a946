/*
 * For each generator cell, builds the chain of cells reached by following NextHighPriorityCell,
 * then shows the part of each chain that lies on local cells. Do builds the chains once and
 * rebuilds them whenever the board raises CellsReassociatedEvent. Each call cuts the local runs
 * out of the chains, sizes a pool of helper elements to match, and gives one run to each enabled
 * element.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class PathwaysHelperExecuter
{
	private bool inited;

	/// <summary>
	/// Holds one list per generator cell, in GetGeneratorCells order; FindWays replaces it with a
	/// new list on each rebuild.
	/// </summary>
	private List<List<Cell>> ways;

	[SerializeField]
	private List<PathwaysHelperElement> helperElements;

	public void Do()
	{
		if (!inited)
		{
			Init();
		}
		List<List<Cell>> localWays = GetLocalWays();
		PrepareHelperElements(localWays.Count);
		for (int i = 0; i < localWays.Count; i++)
		{
			helperElements[i].ShowWay(localWays[i]);
		}
	}

	private void Init()
	{
		inited = true;
		FindWays();
		SingleScript<Board>.I.CellsReassociatedEvent += FindWays;
	}

	private void FindWays()
	{
		ways = new List<List<Cell>>();
		IEnumerable<Cell> generatorCells = SingleScript<Board>.I.GetGeneratorCells();
		foreach (Cell item in generatorCells)
		{
			List<Cell> list = new List<Cell> { item };
			// Stops at a null link or at a cell already in the list, so a cycle A→B→C→B yields [A,
			// B, C].
			for (Cell nextHighPriorityCell = item.NextHighPriorityCell; nextHighPriorityCell != null && !list.Contains(nextHighPriorityCell); nextHighPriorityCell = nextHighPriorityCell.NextHighPriorityCell)
			{
				list.Add(nextHighPriorityCell);
			}
			ways.Add(list);
		}
	}

	/// <summary>
	/// Keeps only the first unbroken run of local cells from each way and drops ways that have
	/// none. For example, local flags no, yes, yes, no, yes keep just the middle two cells, so
	/// result indices need not match indices in ways.
	/// </summary>
	private List<List<Cell>> GetLocalWays()
	{
		List<List<Cell>> list = new List<List<Cell>>();
		foreach (List<Cell> way in ways)
		{
			int? num = null;
			for (int i = 0; i < way.Count; i++)
			{
				if (SingleScript<Board>.I.CellIsLocal(way[i]))
				{
					num = i;
					break;
				}
			}
			if (num.HasValue)
			{
				List<Cell> list2 = new List<Cell> { way[num.Value] };
				for (int j = num.Value + 1; j < way.Count; j++)
				{
					if (!SingleScript<Board>.I.CellIsLocal(way[j]))
					{
						break;
					}
					list2.Add(way[j]);
				}
				list.Add(list2);
			}
		}
		return list;
	}

	private void PrepareHelperElements(int waysCount)
	{
		for (int i = 0; i < waysCount; i++)
		{
			if (helperElements.Count < i + 1)
			{
				PathwaysHelperElement pathwaysHelperElement = CreateHelperElement();
				helperElements.Add(pathwaysHelperElement);
			}
			helperElements[i].Enable();
		}
		for (int j = waysCount; j < helperElements.Count; j++)
		{
			helperElements[j].Disable();
		}
	}

	/// <summary>
	/// Needs at least one element already in the serialized list, because element 0 is cloned as
	/// the template and its parent is reused.
	/// </summary>
	private PathwaysHelperElement CreateHelperElement()
	{
		Transform transform = UnityEngine.Object.Instantiate(helperElements[0].gameObject).transform;
		transform.SetParent(helperElements[0].transform.parent);
		return transform.GetComponent<PathwaysHelperElement>();
	}
}
