using UnityEngine;
using System;
using Assets.Scripts.Gameplay;

/// <summary>
/// Class contains all board effects - effects created on board right on chips, not on other objects. 
/// </summary>

public class BoardEffects:SSingleton<BoardEffects>
{	
	/// <summary>
	/// Effect on a single item destroy.
	/// </summary>
	/// <param name="itemType">Type of matched chip.</param>
	/// <param name="position">Position where to create effect as Vector3.</param>
	public void DestroySingleItemEffect(ItemType itemType, Vector3 position)
	{	
		// The SingleChipExplosion prefab must carry ChipsExplosionEffectController on its root, or
		// Init fails.
		Transform effect = Effect (EffectType.SingleChipExplosion, position);
		var effectController = effect.GetComponent<ChipsExplosionEffectController>();
		effectController.Init(itemType);
	}
	
	/// <summary>
	/// Effect on a rubber item destroy.
	/// </summary>
	/// <param name="position">Position where to create effect as Vector3.</param>
	public void DestroyRubberEffect(Vector3 position)
	{
		SoundController.PlaySound(AudioClipName.rubber_destroyed);
		Effect (EffectType.RubberEffect, position);
	}

	/// <summary>
	/// Bomb matching effect.
	/// </summary>
	/// <param name="itemType">Chip type.</param>
	/// <param name="specialItemType">Special item type.</param>
	/// <param name="bigBoom">Should effect be big boom (5x5).</param>
	/// <param name="secondTime">Chooses which of the two bomb animations is played.</param> 
	/// <param name="position">Where to create effect as Vector3.</param>
	/// <param name="finishedAction">Action that should be called when effect is finished and items should be destroed</param>
	/// <param name="finishAtPosition">Position to pass to action</param>
	/// <param name="bombAnimationFinishedCallback">Callback that should be called when animations are done</param>
	public void BombEffect(ItemType itemType, SpecialItemType specialItemType, bool bigBoom, bool secondTime, Vector3 position, Action<Position, ItemType> finishedAction, Position finishAtPosition, Action bombAnimationFinishedCallback)
	{
		SoundController.PlaySound(AudioClipName.bomb_use);
		var effectsCreator=SingleScript<EffectsCreator>.I;
		// bigBoom selects the 5x5 explosion; otherwise the 9-cell (3x3) one.
		var effectType=bigBoom?EffectType.BombFor5Explosion:EffectType.BombFor9Explosion;
		var effect = effectsCreator.CreateEffect(effectType, position, true, true, true);
		var itemTypeSprite = effect.GetChild(0);
		itemTypeSprite.GetComponent<SuitableItemActivator>().ActivateSuitableItemSprite(itemType, specialItemType);
		// Reads clip 0 of the sprite's Animator, so effect lifetime and the deferred callback both
		// follow that clip's length.
		float duration=itemTypeSprite.GetComponent<Animator>().GetAnimationClipLength(0);
		BaseEffect effectController=effect.GetComponent<BaseEffect>();
		// secondTime picks "bomb_3x3_animation"; a first blast picks "bomb_3x3_animation2". Both
		// names must match states on animators[0].
		var animationName=secondTime?"bomb_3x3_animation":"bomb_3x3_animation2";
		effectController.animators[0].stateName=animationName;
		effectController.Init(duration);

		var effectBehaviour=itemTypeSprite.GetComponent<EffectController>();
		effectBehaviour.AssociateFinishedAction(finishedAction, finishAtPosition, itemType);

		// bombAnimationFinishedCallback runs on a timer of the same duration, separate from
		// finishedAction, so it fires after the clip length even if the animation's own event is
		// late.
		RunDeferred(duration, bombAnimationFinishedCallback);
	}
	
	/// <summary>
	/// Bomb seamless effect.
	/// </summary>
	/// <param name="position">Position where to create effect as Position.</param>
	/// <param name="type">Type of matched chip.</param>
	/// <param name="bombEffectFinishedAction">Callback which will be called on animaiton end</param>
	public void BombEffect(Position position, ItemType type, Action<Position, ItemType> bombEffectFinishedAction)
	{
		// The finished action is attached to the first child, so the BombExplosion prefab must
		// keep its EffectController there.
		Transform effect = Effect (EffectType.BombExplosion, position);
		effect.GetChild(0).GetComponent<EffectController>().AssociateFinishedAction(bombEffectFinishedAction, position, type);
	}
	
	/// <summary>
	/// New bombs effect.
	/// </summary>
	/// <param name="position">Item position where to create effect as Vector3.</param>
	/// <param name="horizontal">Should effect be horizontal or vertical.</param>
	public void LineEffect(Vector3 position, bool horizontal)
	{
		LineEffect (EffectType.LineMatchExplosion, position, horizontal);
	}

	/// <summary>
	/// Line&Line bomb effect.
	/// </summary>
	/// <param name="position">Item position where to create effect as Vector3.</param>
	public void LineAndLineEffect(Vector3 position)
	{        
		Effect(EffectType.LineAndLineEffect, position);
    }

	public Transform ThreeLinesBombEffect(Vector3 position, bool horizontal)
	{
		return LineEffect (EffectType.ThreeLinesBomb, position, horizontal);
	}

	/// <summary>
	/// Butterfly destroied effect.
	/// </summary>
	/// <param name="position">Position.</param>
	/// <param name="withDoubleEffect">Should double effect be on animation</param>
	public void ButterflyDestroiedEffect(Vector3 position, bool withDoubleEffect)
	{ 
		// The double effect is added on top of, not in place of, the normal butterfly effect.
		if (withDoubleEffect)
		{
			Effect(EffectType.ButterflyDoubleDestroied, position);
		}
		Effect(EffectType.ButterflyDestroied, position);
	}
    
	/// <summary>
	/// Color bomb match effect.
	/// </summary>
	/// <param name="bomb">Matched color bomb as Item.</param>
	public BaseEffect ColorBombEffect(Item bomb)
	{	
		// Blue is the fallback for any type not listed, including special or non-colour types.
		var effectType=EffectType.ColorBombBlueEffect;
		switch (bomb.Type)
		{
		case ItemType.Red:
			effectType=EffectType.ColorBombRedEffect;
			break;
		case ItemType.Green:
			effectType=EffectType.ColorBombGreenEffect;
			break;
		case ItemType.Yellow:
			effectType=EffectType.ColorBombYellowEffect;
			break;
		case ItemType.Orange:
			effectType=EffectType.ColorBombOrangeEffect;
			break;
		// Pink chips use the violet colour bomb effect.
		case ItemType.Pink:
			effectType=EffectType.ColorBombVioletEffect;
			break;
		case ItemType.Sea:
			effectType=EffectType.ColorBombSeaEffect;
			break;
		}

		Transform effect = SingleScript<EffectsCreator>.I.CreateEffect (effectType, bomb, true);
		BaseEffect effectController=effect.GetComponent<BaseEffect>();
		// float.MaxValue keeps the colour bomb effect alive until the caller ends it through the
		// returned controller.
		effectController.Init(float.MaxValue);
		return effectController;
	}
    
	/// <summary>
	/// Line/Bomb matching effect.
	/// </summary>
	/// <param name="position">Item position where to create effect as Vector3.</param>
	/// <param name="horizontal">Should effect be horizontal of vertical.</param>
	private Transform LineEffect(EffectType effectType, Vector3 position, bool horizontal)
	{
		Transform effect = Effect(effectType, position);
		// Keeps the world x and y Euler angles but writes them into localRotation; this matches
		// only while the parent is unrotated. Horizontal lines turn 90 degrees about z, vertical
		// stay at 0.
		effect.localRotation = Quaternion.Euler(effect.rotation.eulerAngles.x, effect.rotation.eulerAngles.y, horizontal ? 90 : 0);
		return effect;
	}

	/// <summary>
	/// Executes effect with the specified type on the specified position.
	/// </summary>
	/// <returns>The effect itself.</returns>
	/// <param name="effectType">Effect type.</param>
	/// <param name="position">Item position where to create effect as Vector3.</param>
	private Transform Effect(EffectType effectType, Vector3 position)
	{
		// Every effect made here lives a fixed 1 second; callers needing another length set it
		// themselves, as BombEffect does.
		Transform effect = SingleScript<EffectsCreator>.I.CreateEffect (effectType, position, true, true, true);
		BaseEffect effectController = effect.GetComponent<BaseEffect>();
		effectController.Init(1f);
		return effect;
	}

	/// <summary>
	/// Executes effect with the specified type on the specified position.
	/// </summary>
	/// <returns>The effect itself.</returns>
	/// <param name="effectType">Effect type.</param>
	/// <param name="position">Item position where to create effect as Position.</param>
	private Transform Effect(EffectType effectType, Position position)
	{
		// The Position overload passes one flag fewer to CreateEffect than the Vector3 overload.
		Transform effect = SingleScript<EffectsCreator>.I.CreateEffect (effectType, position, true, true);
		BaseEffect effectController = effect.GetComponent<BaseEffect>();
		effectController.Init(1f);
		return effect;
	}

	/// <summary>
	/// Timer bomb effect; timer is handed to the effect controller together with the chip type.
	/// </summary>
	public void DestroyTimerBombEffect(ItemType itemType, Vector3 position, int timer)
	{
		Transform effect = Effect (EffectType.TimerBombMatched, position);
		var effectController = effect.GetComponent<TimerBombMatchedEffectController> ();
		effectController.Init (itemType, timer);
	}
}
