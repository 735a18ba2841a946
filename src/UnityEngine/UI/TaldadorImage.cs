/*
 * Image subclass that, in Tiled mode, draws one quad and passes per-sprite tiling data to a shared
 * shader material, and can also forward UI events to another component. CheckMaterial, called on
 * enable, gives tiled images the shared material; other images get no material and white colour.
 * When the mesh is built, SetTileInfo claims a slot in the static Rects table by sprite name and
 * writes the sprite's inner UV rect as a colour into that slot's block of infoTex. It then encodes
 * the slot position and tile counts into a pending colour, which Update applies. Rects, infoTex
 * and the material are shared by all instances.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Sprites;
namespace UnityEngine.UI
{
	public class TaldadorImage : Image, IEventSystemHandler, IPointerClickHandler, ISubmitHandler, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
	{
		/// <summary>
		/// Pixel width of the info texture; with BlockWidth 2 it holds 64 / 2 = 32 slots.
		/// </summary>
		private static readonly int InfoTexWidth = 64;

		private static readonly int BlockWidth = 2;

		private static Shader _shader;

		private static Material _aMaterial;

		/// <summary>
		/// Slot table shared by all instances; slot i owns infoTex pixels 2i and 2i+1.
		/// </summary>
		public static RectInfo[] Rects;

		public static Texture2D infoTex;

		/// <summary>
		/// Colour computed during mesh generation, held here and applied in the next Update instead
		/// of at once.
		/// </summary>
		private Color newColor;

		private bool colorChanged = false;

		public bool forwardEvents = false;

		public UIBehaviour target;

		/// <summary>
		/// Index into Rects, or -1 while this image has no slot.
		/// </summary>
		private int rectInd = -1;

		private static Shader shader
		{
			get
			{
				bool flag = _shader == null;
				if (flag)
				{
					_shader = Shader.Find("Taldador/UI_Unlit_Tiling");
				}
				return _shader;
			}
		}

		public static Material aMaterial
		{
			get
			{
				bool flag = _aMaterial == null;
				if (flag)
				{
					_aMaterial = new Material(shader);
					_aMaterial.name = _aMaterial.GetHashCode().ToString();
				}
				return _aMaterial;
			}
		}

		private RectInfo rectInfo
		{
			get
			{
				bool flag = rectInd == -1;
				RectInfo result;
				if (flag)
				{
					result = null;
				}
				else
				{
					result = Rects[rectInd];
				}
				return result;
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			CheckMaterial();
		}

		protected override void Awake()
		{
			base.Awake();
			bool flag = forwardEvents;
			if (flag)
			{
				// Forwarding needs pointer events, so the image is made a raycast target.
				base.raycastTarget = true;
			}
		}

		public void CheckMaterial()
		{
			bool flag = base.type != Image.Type.Tiled;
			if (flag)
			{
				// Non-tiled images drop the shared material and reset colour to white, which also
				// clears any encoded tiling colour.
				base.color = Color.white;
				base.material = null;
			}
			else
			{
				bool flag2 = Rects == null;
				if (flag2)
				{
					Rects = new RectInfo[InfoTexWidth / BlockWidth];
				}
				bool flag3 = infoTex == null;
				if (flag3)
				{
					infoTex = new Texture2D(InfoTexWidth, 1, TextureFormat.RGBA32, false);
					infoTex.name = "TaldadorImageInfoTex";
					// The texture is bound to the material only when it is first created.
					aMaterial.SetTexture("_RectsTex", infoTex);
				}
				bool flag4 = base.material != aMaterial;
				if (flag4)
				{
					base.material = aMaterial;
				}
				bool flag5 = rectInd != -1;
				if (flag5)
				{
					// An image that already owns a slot rebuilds its mesh so the encoded colour is
					// regenerated.
					SetVerticesDirty();
				}
			}
		}

		private void SetTileInfo()
		{
			bool flag = overrideSprite != null;
			Vector4 vector;
			Vector4 border;
			Vector2 vector2;
			if (flag)
			{
				vector = DataUtility.GetInnerUV(overrideSprite);
				border = overrideSprite.border;
				vector2 = overrideSprite.rect.size;
			}
			else
			{
				vector = Vector4.zero;
				border = Vector4.zero;
				vector2 = Vector2.one * 100f;
			}
			Rect pixelAdjustedRect = GetPixelAdjustedRect();
			// Inner sprite size without borders, in units. For example, a 100 px sprite with 10 px
			// side borders at pixelsPerUnit 1 gives 80.
			float num = (vector2.x - border.x - border.z) / base.pixelsPerUnit;
			float num2 = (vector2.y - border.y - border.w) / base.pixelsPerUnit;
			border = _GetAdjustedBorders(border / base.pixelsPerUnit, pixelAdjustedRect);
			UIVertex simpleVert = UIVertex.simpleVert;
			simpleVert.color = color;
			Vector2 vector3 = new Vector2(vector.x, vector.y);
			Vector2 vector4 = new Vector2(vector.z, vector.w);
			float x = border.x;
			float num3 = pixelAdjustedRect.width - border.z;
			float y = border.y;
			float num4 = pixelAdjustedRect.height - border.w;
			// Tile repeats across the inner area. For example, an inner width of 300 with num 100
			// gives 3, stored later as 0.03.
			float num5 = (num3 - x) / num;
			float num6 = (num4 - y) / num2;
			// The slot is looked up only while none is assigned; images with the same sprite name
			// share one slot.
			bool flag2 = rectInd == -1 && sprite != null;
			if (flag2)
			{
				int num7 = Rects.IndexOf((RectInfo a) => a != null && a.spriteName == sprite.name);
				bool flag3 = num7 == -1;
				if (flag3)
				{
					int num8 = Rects.IndexOf((RectInfo a) => a == null || string.IsNullOrEmpty(a.spriteName));
					// When all 32 slots are taken, the method returns and no tiling colour is
					// encoded.
					if (num8 == -1)
					{
						return;
					}
					RectInfo newInfo = new RectInfo();
					newInfo.spriteName = sprite.name;
					// The slot holds the inner UV rect as x, y, width, height.
					newInfo.rect = new Vector4(vector3.x, vector3.y, vector4.x - vector3.x, vector4.y - vector3.y);
					newInfo.blockIndex = num8;
					Rects[num8] = newInfo;
					rectInd = num8;
					Color rectColor = new Color(newInfo.rect.x, newInfo.rect.y, newInfo.rect.z, newInfo.rect.w);
					// Writes the rect colour into every row of the slot's two pixel columns, then
					// uploads it.
					for (int i = 0; i < infoTex.height; i++)
					{
						for (int j = 0; j < BlockWidth; j++)
						{
							infoTex.SetPixel(rectInd * BlockWidth + j, i, rectColor);
						}
					}
					infoTex.Apply();
				}
				else
				{
					rectInd = num7;
				}
			}
			bool flag4 = rectInfo == null;
			if (!flag4)
			{
				colorChanged = true;
				newColor = color;
				// Alpha holds the normalised centre of the slot's block. For block 3 that is (3.5
				// × 2) / 64 ≈ 0.109. Red keeps the image colour.
				newColor.a = (rectInfo.blockIndex + 0.5f) * BlockWidth / infoTex.width;
				newColor.g = num5 / 100f;
				newColor.b = num6 / 100f;
			}
		}

		private void Update()
		{
			bool flag = colorChanged;
			if (flag)
			{
				// The Graphic colour setter marks the vertices dirty, so the mesh is rebuilt with
				// the encoded colour.
				color = newColor;
				colorChanged = false;
			}
		}

		protected override void OnPopulateMesh(VertexHelper toFill)
		{
			bool flag = base.type == Image.Type.Tiled;
			if (flag)
			{
				_GenerateTiledSprite(toFill);
			}
			else
			{
				base.OnPopulateMesh(toFill);
			}
		}

		private void _GenerateTiledSprite(VertexHelper toFill)
		{
			// The quad is built before SetTileInfo runs, so its vertices carry the previous colour
			// until the rebuild triggered from Update.
			GenerateQuad(toFill, preserveAspect);
			SetTileInfo();
		}

		private void GenerateQuad(VertexHelper vh, bool lPreserveAspect)
		{
			Vector4 vector = _GetDrawingDimensions(lPreserveAspect);
			// Outer UVs span the whole sprite; without a sprite they are all zero.
			Vector4 vector2 = (overrideSprite != null) ? DataUtility.GetOuterUV(overrideSprite) : Vector4.zero;
			Color color = this.color;
			vh.Clear();
			vh.AddVert(new Vector3(vector.x, vector.y), color, new Vector2(vector2.x, vector2.y));
			vh.AddVert(new Vector3(vector.x, vector.w), color, new Vector2(vector2.x, vector2.w));
			vh.AddVert(new Vector3(vector.z, vector.w), color, new Vector2(vector2.z, vector2.w));
			vh.AddVert(new Vector3(vector.z, vector.y), color, new Vector2(vector2.z, vector2.y));
			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(2, 3, 0);
		}

		/// <summary>
		/// Builds the same quad into a Mesh through a temporary VertexHelper.
		/// </summary>
		private void GenerateQuad(Mesh toFill, bool lPreserveAspect)
		{
			Vector4 vector = _GetDrawingDimensions(lPreserveAspect);
			Vector4 vector2 = (overrideSprite != null) ? DataUtility.GetOuterUV(overrideSprite) : Vector4.zero;
			Color color = this.color;
			using (VertexHelper vertexHelper = new VertexHelper())
			{
				vertexHelper.AddVert(new Vector3(vector.x, vector.y), color, new Vector2(vector2.x, vector2.y));
				vertexHelper.AddVert(new Vector3(vector.x, vector.w), color, new Vector2(vector2.x, vector2.w));
				vertexHelper.AddVert(new Vector3(vector.z, vector.w), color, new Vector2(vector2.z, vector2.w));
				vertexHelper.AddVert(new Vector3(vector.z, vector.y), color, new Vector2(vector2.z, vector2.y));
				vertexHelper.AddTriangle(0, 1, 2);
				vertexHelper.AddTriangle(2, 3, 0);
				vertexHelper.FillMesh(toFill);
			}
		}

		private Vector4 _GetAdjustedBorders(Vector4 border, Rect rect)
		{
			// Axis 0 checks left plus right, and axis 1 checks bottom plus top. If their sum
			// exceeds the rect size, both are scaled down. For example, width 50 with borders 30
			// and 40 scales each by 50/70.
			for (int i = 0; i <= 1; i++)
			{
				float num = border[i] + border[i + 2];
				bool flag = rect.size[i] < num && num != 0f;
				if (flag)
				{
					float num2 = rect.size[i] / num;
					border[i] *= num2;
					border[i + 2] *= num2;
				}
			}
			return border;
		}

		private Vector4 _GetDrawingDimensions(bool shouldPreserveAspect)
		{
			Vector4 vector = (overrideSprite == null) ? Vector4.zero : DataUtility.GetPadding(overrideSprite);
			Vector2 vector2 = (overrideSprite == null) ? Vector2.zero : new Vector2(overrideSprite.rect.width, overrideSprite.rect.height);
			Rect pixelAdjustedRect = GetPixelAdjustedRect();
			int num = Mathf.RoundToInt(vector2.x);
			int num2 = Mathf.RoundToInt(vector2.y);
			// Sprite padding expressed as fractions of the sprite size: left, bottom, right, top.
			Vector4 vector3 = new Vector4(vector.x / num, vector.y / num2, (num - vector.z) / num, (num2 - vector.w) / num2);
			bool flag = shouldPreserveAspect && vector2.sqrMagnitude > 0f;
			if (flag)
			{
				float num3 = vector2.x / vector2.y;
				float num4 = pixelAdjustedRect.width / pixelAdjustedRect.height;
				// The rect shrinks along one axis to match the sprite's aspect, offset by the
				// pivot. For example, a 200×100 sprite in a 100×100 rect gets height 50, shifted
				// by 50 × pivot.y.
				bool flag2 = num3 > num4;
				if (flag2)
				{
					float height = pixelAdjustedRect.height;
					pixelAdjustedRect.height = pixelAdjustedRect.width * (1f / num3);
					pixelAdjustedRect.y += (height - pixelAdjustedRect.height) * rectTransform.pivot.y;
				}
				else
				{
					float width = pixelAdjustedRect.width;
					pixelAdjustedRect.width = pixelAdjustedRect.height * num3;
					pixelAdjustedRect.x += (width - pixelAdjustedRect.width) * rectTransform.pivot.x;
				}
			}
			// Maps the padding fractions onto the rect to get the quad's min and max corners.
			vector3 = new Vector4(pixelAdjustedRect.x + pixelAdjustedRect.width * vector3.x, pixelAdjustedRect.y + pixelAdjustedRect.height * vector3.y, pixelAdjustedRect.x + pixelAdjustedRect.width * vector3.z, pixelAdjustedRect.y + pixelAdjustedRect.height * vector3.w);
			return vector3;
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			Forward("OnPointerClick", eventData);
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			Forward("OnSubmit", eventData);
		}

		public void OnMove(AxisEventData eventData)
		{
			Forward("OnMove", eventData);
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			Forward("OnPointerDown", eventData);
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			Forward("OnPointerUp", eventData);
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			Forward("OnPointerEnter", eventData);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			Forward("OnPointerExit", eventData);
		}

		public void OnSelect(BaseEventData eventData)
		{
			Forward("OnSelect", eventData);
		}

		public void OnDeselect(BaseEventData eventData)
		{
			Forward("OnDeselect", eventData);
		}

		private void Forward(string method, AxisEventData eventData)
		{
			Forward(method, (object)eventData);
		}

		private void Forward(string method, BaseEventData eventData)
		{
			Forward(method, (object)eventData);
		}

		private void Forward(string method, PointerEventData eventData)
		{
			Forward(method, (object)eventData);
		}

		/// <summary>
		/// All typed overloads end here. SendMessage with DontRequireReceiver does not fail when
		/// target lacks the method, and nothing is sent unless forwardEvents is set and target is
		/// assigned.
		/// </summary>
		private void Forward(string method, object data)
		{
			bool flag = forwardEvents && target != null;
			if (flag)
			{
				target.SendMessage(method, data, SendMessageOptions.DontRequireReceiver);
			}
		}

		[Serializable]
		public class RectInfo
		{
			public string spriteName;

			public Vector4 rect;

			public int blockIndex;
		}
	}
}
