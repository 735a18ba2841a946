/*
 * Serializable pair of a booster's light-effect controller and animator info.
 */
using Assets.Scripts.Gameplay;
using System;

[Serializable]
public class BoosterButton
{
	public BoosterLightEffectController LightEffectController;

	public AnimatorCustomInfo AnimatorCustomInfo;
}
