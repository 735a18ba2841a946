/*
 * Holds a sprite renderer, chunk count and inverse flag as public settings; it also runs in edit
 * mode, so Awake fills a missing SpriteRenderer from the same object there too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class WorldElementsTiler : MonoBehaviour
{
   public SpriteRenderer SpriteRenderer;
   public int            ChunksCount = 3;
   public bool           CreateInversed = true;

   void Awake ()
   {
      if (SpriteRenderer == null)
         SpriteRenderer = GetComponent<SpriteRenderer>();
   }
}
