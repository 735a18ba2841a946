/*
 * A Unity component that builds and updates the on-screen object of an item, held in ui under
 * spritesParent. ActivateCorrespondingSprite replaces ui when its kind does not fit the item.
 * Butterfly items use an instance of the butterfly prefab, and every other item uses a GameObject
 * with a SpriteRenderer whose sprite is looked up by name in _sprites. After that, ui is parented
 * under spritesParent and reset to the target scale, identity rotation and zero position on the
 * configured layer. A TimerBomb with a parameter shows that parameter as text on a TextMeshPro
 * label that is created on first need under ui; in all other cases an existing label is hidden.
 */
using TMPro;
using UnityEngine;
using System;

/// <summary>
/// Visual representation for <see cref="Item"/>
/// </summary>
[RequireComponent(typeof(Cell))]
public class ItemVisual : MonoBehaviour {

	/// <summary>
	/// Offset of the timer label inside ui.
	/// </summary>
	private static readonly Vector3 labelLocalPosition = new Vector3(-0.155f, -0.196f);

	[SerializeField]
	private ButterflyVisual _butterflyPrefab;
	[SerializeField]
	private TextMeshPro labelPrefab;

	/// <summary>
	/// Node for all sprites
	/// </summary>
	[SerializeField]
	private Transform _spritesParent;

    /// <summary>
    /// Concrete subclass so Unity can serialize the sprite dictionary in the inspector.
    /// </summary>
    [Serializable]
    public class SpriteInfo : SerializableDictionary<string, Sprite> { }

	/// <summary>
	/// Все нужные спрайты, эти спрайты - ренедер спрайты
	/// Словарь. Ключ - имя, Значение - спрайт.
	/// </summary>
	[SerializeField]
	public SpriteInfo _sprites;

	[SerializeField]
	private Vector3 _targetLocalScale = Vector3.one;

	public string sortingLayer;
	public int sortingOrder;
	public string layer;
	private TextMeshPro label;
	public Transform spritesParent {
		get {
			return _spritesParent;
		}
	}


	/// <summary>
	/// Current visual root; null until the first ActivateCorrespondingSprite call.
	/// </summary>
	public Transform ui {
		get;
		private set;
	}

	/// <summary>
	/// Set needed sprite as active
	/// </summary>
	/// <param name="sprite"></param>
    /// <param name="type"></param>
    /// <param name="specialType"></param>
    public void ActivateCorrespondingSprite(string sprite, ItemType type, SpecialItemType specialType, object specialTypeParam)
    {
        if (specialType == SpecialItemType.Butterfly)
        { // a realy bad, wrong, ugly, not generic decision.

            ButterflyVisual butterflyVisual = null;
            // An existing butterfly object is reused; anything else in ui is destroyed and
            // replaced by a new prefab instance.
            if (this.ui != null)
            {
                butterflyVisual = this.ui.GetComponent<ButterflyVisual>();
            }
            if (butterflyVisual == null)
            {
                if (this.ui != null)
                {
                    Destroy(this.ui.gameObject);
                }

                var butteflyVis = GameObject.Instantiate(_butterflyPrefab.gameObject);
                this.ui = butteflyVis.transform;

                butterflyVisual = this.ui.GetComponent<ButterflyVisual>();
            }
            butterflyVisual.SetType(type);

            // Sets the layer on the direct children of ui only; ui's own layer is set after the
            // branch.
            foreach (Transform ui in this.ui)
            {
                ui.gameObject.layer = LayerMask.NameToLayer(this.layer);
            }
        }
        else
        {
            SpriteRenderer spriteRenderer = null;

            if (this.ui != null)
            {
                spriteRenderer = this.ui.GetComponent<SpriteRenderer>();
            }
            // A ui without a SpriteRenderer, such as a butterfly object, is destroyed and replaced
            // by a new empty object.
            if (this.ui == null || spriteRenderer == null)
            {
                if (this.ui != null)
                {
                    Destroy(this.ui.gameObject);
                }

                this.ui = new GameObject("sprite").transform;
            }

            if (spriteRenderer == null)
            {
                spriteRenderer = this.ui.gameObject.AddComponent<SpriteRenderer>();
            }

            // The sprite name must be a key in _sprites.
            spriteRenderer.sprite = this._sprites[sprite];
            spriteRenderer.sortingLayerName = this.sortingLayer;
            spriteRenderer.sortingOrder = this.sortingOrder;
        }


		// Runs for both branches, so both kinds of visual end up in the same place and state.
		ui.gameObject.SetActive(true);
		ui.gameObject.layer = LayerMask.NameToLayer(this.layer);
		ui.parent = spritesParent;
        ui.localScale = this._targetLocalScale;
        ui.localRotation = Quaternion.identity;
        ui.localPosition = Vector3.zero;

        // Runs last, so a newly created label is parented to the current ui.
        ApplySpecialTypeParam(specialTypeParam, specialType);
    }

	private void ApplySpecialTypeParam(object specialTypeParam, SpecialItemType type) {
		if (type == SpecialItemType.TimerBomb && specialTypeParam != null) {
			// Created once and then reused; later calls only show, hide or retext it.
			if (label == null) {
				label = InstantiateLabel();
			}
			label.gameObject.SetActive(true);
			label.text = specialTypeParam.ToString();
		} else if (label != null) {
			label.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Parents the label to ui at its fixed offset, so ui must already exist.
	/// </summary>
	private TextMeshPro InstantiateLabel() {
		TextMeshPro tmp = Instantiate(labelPrefab);
		tmp.gameObject.layer = LayerMask.NameToLayer(layer);
		tmp.transform.SetParent(ui);
		tmp.transform.localScale = Vector3.one;
		tmp.transform.rotation = Quaternion.identity;
		tmp.transform.localPosition = labelLocalPosition;
		return tmp;
	}
}
