using System.Collections.Generic;
using Assets.Scripts.Gameplay;
using UnityEngine;

/// <summary>
/// Draws the ropes of a bubble level: one rope piece over each covered cell.
/// </summary>
public class RopesCreator : MonoBehaviour
{
	[SerializeField] private GameObject ropePrefab;

	public void Create(IEnumerable<Position> coveringPositions)
	{
		foreach (var position in coveringPositions)
		{
			var rope = Instantiate(ropePrefab);
			rope.transform.parent = transform;
			rope.transform.localPosition = SingleScript<Board>.I.GetBoardCoordinates(position);
		}
	}
}
