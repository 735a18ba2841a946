/*
 * Wraps a GameObject that carries either a UI Image or a SpriteRenderer, so callers can set or
 * test its sprite without knowing which one. The component lookup happens once, on first access
 * through any member.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ImageRenderer
{
	public GameObject RendererSource;

	private Image _image;

	private SpriteRenderer _spriteRenderer;

	private bool _isSet;

	public Image ImageComponent
	{
		get
		{
			TryPickUp();
			return _image;
		}
	}

	public SpriteRenderer SpriteRendererComponent
	{
		get
		{
			TryPickUp();
			return _spriteRenderer;
		}
	}

	private void TryPickUp()
	{
		if (_isSet)
		{
			return;
		}
		// The flag is set before the lookups, so a missing source or component is never searched
		// for again, and a RendererSource assigned later is ignored.
		_isSet = true;
		if (!(RendererSource != null))
		{
			return;
		}
		_image = RendererSource.GetComponent<Image>();
		// The SpriteRenderer is looked up only when no Image exists, so the Image wins when both
		// are present.
		if (!(_image != null))
		{
			_spriteRenderer = RendererSource.GetComponent<SpriteRenderer>();
		}
	}

	public void SetSprite(Sprite sprite)
	{
		TryPickUp();
		if (_image != null)
		{
			_image.sprite = sprite;
		}
		else if (_spriteRenderer != null)
		{
			_spriteRenderer.sprite = sprite;
		}
	}

	public bool IsSpriteNotNull
	{
		get
		{
			if (ImageComponent != null)
			{
				if (ImageComponent.sprite != null)
				{
					return true;
				}
				return false;
			}
			if (SpriteRendererComponent != null)
			{
				if (SpriteRendererComponent.sprite != null)
				{
					return true;
				}
				return false;
			}
			// Returns false when neither component was found.
			return false;
		}
	}
}
