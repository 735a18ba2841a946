using UnityEngine;

namespace CollectionsWindowStuff
{
    /// <summary>
    /// Row of reward elements: one per reward of the set, the rest hidden.
    /// </summary>
    public class UIRewards : MonoBehaviour
    {
        [SerializeField]
        private RewardElementItem[] items;

        public void Init(Rewards rewards)
        {
            for (var i = 0; i < items.Length; i++)
            {
                if (i < rewards.Items.Count)
                {
                    items[i].Init(rewards.Items[i]);
                }
                else
                {
                    items[i].Hide();
                }
            }
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
