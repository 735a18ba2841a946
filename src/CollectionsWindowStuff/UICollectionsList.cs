/*
 * A list of collection rows that gives each newly created row a background sprite, cycling through
 * collectionBacks.
 */
using UnityEngine;

namespace CollectionsWindowStuff
{
    public class UICollectionsList : UIList<UICollectionItem, CardCollection>
    {
        [SerializeField]
        private Sprite[] collectionBacks;

        #region UIList<> implementation

        protected override UICollectionItem InstantiateNewElement()
        {
            var item = base.InstantiateNewElement();
            // The index is (Count - 1) modulo the sprite count: with three sprites and Count 4 the
            // back is sprite 0.
            item.UpdateBack(collectionBacks[(currentElements.Count - 1) % collectionBacks.Length]);
            return item;
        }

        #endregion
    }
}
