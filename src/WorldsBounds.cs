/*
 * Stores, as serialized inspector values, a left and right world bound and a minimum and maximum
 * border offset for each side. These are exposed through read-only properties and changed only
 * through the two setters.
 */
using UnityEngine;

public class WorldsBounds : MonoBehaviour
{
   [SerializeField]
   private float leftWorldsBound;

   [SerializeField]
   private float rightWorldsBound;

   [Space]
   [SerializeField]
   private float leftMinBorderOffset;

   [SerializeField]
   private float leftMaxBorderOffset;

   [SerializeField]
   private float rightMinBorderOffset;

   [SerializeField]
   private float rightMaxBorderOffset;

   public float LeftWorldBound            { get { return leftWorldsBound; } }

   public float RightWorldBound           { get { return rightWorldsBound; } }

   public float LeftMinBorderOffset       { get { return leftMinBorderOffset; } }

   public float LeftMaxBorderOffset       { get { return leftMaxBorderOffset; } }

   public float RightMinBorderOffset      { get { return rightMinBorderOffset; } }

   public float RightMaxBorderOffset      { get { return rightMaxBorderOffset; } }

   /// <summary>
   /// Replaces all six values at once; nothing checks that left is below right or that each minimum
   /// is below its maximum.
   /// </summary>
   public void SetAllBounds(float leftWorldsBound, float rightWorldsBound, 
                            float leftMinBorderOffset, float leftMaxBorderOffset, 
                            float rightMinBorderOffset, float rightMaxBorderOffset)
   {
      this.leftWorldsBound          = leftWorldsBound;
      this.rightWorldsBound         = rightWorldsBound;

      this.leftMinBorderOffset      = leftMinBorderOffset;
      this.leftMaxBorderOffset      = leftMaxBorderOffset;
      this.rightMinBorderOffset     = rightMinBorderOffset;
      this.rightMaxBorderOffset     = rightMaxBorderOffset;
   }

   /// <summary>
   /// Changes only the two world bounds and leaves all four border offsets as they were.
   /// </summary>
   public void SetWorldsBounds(float leftWorldsBound, float rightWorldsBound)
   {
      this.leftWorldsBound          = leftWorldsBound;
      this.rightWorldsBound         = rightWorldsBound;
   }
}
