using UnityEngine;

/// <summary>
/// The scissors booster over a cell: the plain scissors cut one cell, the gold ones a cross.
/// Set picks which of the two is shown.
/// </summary>
public class LollipopEffectController : EffectController
{
	[SerializeField] private GameObject simpleLollipop;
	[SerializeField] private GameObject lollipopX;

	public void Set(bool simple)
	{
		simpleLollipop.SetActive(simple);
		lollipopX.SetActive(!simple);
	}
}
