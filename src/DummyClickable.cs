/*
 * Passes touch begin, end and click calls to the serialized Script when it implements ITouchable.
 * Otherwise the calls do nothing.
 */
using UnityEngine;

public class DummyClickable : Script, ITouchable
{
	[SerializeField] Script Touchable;
	ITouchable mTouchable;

	void Awake() {
		mTouchable = Touchable as ITouchable;
	}

	public void OnTouchBegan() {
		if (mTouchable != null) mTouchable.OnTouchBegan();
	}

	public void OnTouchEnded() {
		if (mTouchable != null) mTouchable.OnTouchEnded();
	}

	public void OnClick() {
		if (mTouchable != null) mTouchable.OnClick();
	}
}
