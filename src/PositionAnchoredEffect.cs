using Assets.Scripts.Gameplay;

/// <summary>
/// An effect that stays over one board cell while it lives, following the cell when the board's
/// view moves.
/// </summary>
public class PositionAnchoredEffect : BaseEffect
{
	private Position anchor;

	public void SetAnchor(Position position)
	{
		anchor = position;
		transform.position = SingleScript<EffectsCreator>.I.GetEffectPosition(anchor);
	}

	public override void Update()
	{
		base.Update();
		transform.position = SingleScript<EffectsCreator>.I.GetEffectPosition(anchor);
	}
}
