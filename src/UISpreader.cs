/*
 * Unity view for a spreader cell. Each enabled instance registers in a static map under its cell's
 * position once the board's field exists. A static queue of spreaders whose visuals need
 * refreshing is drained in Update. Registering also queues already registered line neighbours, so
 * they refresh when a new spreader appears. Instances leave the map when disabled or when the
 * board raises its reset event.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class UISpreader : MonoBehaviour
{
	public Cell parentCell;

	[SerializeField]
	SpreaderThreadByDirection spreaderThreadByDirection;
	
	/// <summary>
	/// Shared by every instance and keyed by cell position.
	/// </summary>
	static Dictionary<Assets.Scripts.Gameplay.Position, UISpreader> activeSpreaders = new Dictionary<Assets.Scripts.Gameplay.Position, UISpreader>();
	static List<UISpreader> spreadersToUpdateUI = new List<UISpreader>();
	
	void Awake()
	{
		SingleScript<Board>.I.ResetedEvent += Deactivate;
	}
	
	void OnEnable()
	{
		// Activation is deferred through DeferredRun until the board's field is non-null.
		DeferredRun.Run(() => SingleScript<Board>.I.Game.field != null, Activate);
	}
	
	void Update()
	{
		// Whichever instance updates first drains the shared queue, so each queued spreader
		// refreshes once per drain.
		if (spreadersToUpdateUI.Count > 0)
		{
			while (spreadersToUpdateUI.Count > 0)
			{
				spreadersToUpdateUI[0].UpdateUI();
				spreadersToUpdateUI.RemoveAt(0);
			}
			spreadersToUpdateUI.Clear();
		}
	}

	void OnDisable()
	{
		Deactivate();
	}

	void Activate()
	{
		// Dictionary.Add throws if another spreader is still registered at this position.
		activeSpreaders.Add(parentCell.Position, this);

		spreadersToUpdateUI.Add(this);

		var positions = SingleScript<Board>.I.GetLineNeighbourPositions(parentCell.Position);
		foreach (var pos in positions)
		{
			if (activeSpreaders.ContainsKey(pos) && !spreadersToUpdateUI.Contains(activeSpreaders[pos]))
				spreadersToUpdateUI.Add(activeSpreaders[pos]);
		}
	}

	void Deactivate()
	{
		// Deactivate can run both on reset and on disable; the check makes the later call do
		// nothing.
		if (activeSpreaders.ContainsValue(this))
			activeSpreaders.Remove(parentCell.Position);
	}

	/// <summary>
	/// Direction from this spreader's cell to the given position.
	/// </summary>
	Direction GetSpreadDirection(Assets.Scripts.Gameplay.Position x)
	{
		return parentCell.Position.GetDirectionToPosition(x).ToDirection();
	}
	
	[Serializable]
	public class SpreaderThreadByDirection : SerializableDictionary<Direction, UISpreaderThread>
	{ }
}
