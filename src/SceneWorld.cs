/*
 * Describes one world's horizontal extent, from its own x to that x plus the stencil root's x
 * scale, and passes itself to each active CloudMover on it or its children.
 */
using UnityEngine;

public class SceneWorld : MonoBehaviour
{
   [SerializeField]
   protected Transform _stencilScaleableRoot;

   public float WorldWidth { get { return _stencilScaleableRoot.localScale.x; } }

   public Vector2 Bounds
   {
      // Position x 10 with a width of 50 gives bounds (10, 60).
      get{ return new Vector2 (this.transform.position.x, this.transform.position.x + WorldWidth); }
   }

   public void Init()
   {
      var cloudList = base.GetComponentsInChildren<CloudMover> ();
      foreach (var item in cloudList)
      {
         item.SetWorld (this);
      }
      // Clouds mover initialize
   }
}
