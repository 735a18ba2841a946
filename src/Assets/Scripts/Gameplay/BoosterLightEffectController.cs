/*
 * Toggles a booster light animation through the Animator bool "Active" and shows the lollipop
 * object that matches its booster type. The saved state is replayed on every enable.
 */
using UnityEngine;

namespace Assets.Scripts.Gameplay {

    public class BoosterLightEffectController : MonoBehaviour {
        [SerializeField]
        private Animator _animator;

        public bool CurrentState = false;

        private int _id = Animator.StringToHash("Active");

        public BoosterType Type;

        [SerializeField]
        private GameObject LolliPop;
        [SerializeField]
        private GameObject LolliPopX;

        private void OnEnable()
        {
            // The Animator may have been inactive when SetState was last called, so the stored
            // state is reapplied here.
            SetState(CurrentState);
            LolliPop.SetActive(Type == BoosterType.LollipopBoost);
            LolliPopX.SetActive(Type == BoosterType.LollipopXBoost);
        }

        /// <summary>
        /// With saveState false the argument is not stored and the Animator receives CurrentState,
        /// so the call only reapplies the saved value.
        /// </summary>
        public void SetState(bool state, bool saveState = true)
        {
            if (saveState)
            {
                CurrentState = state;
            }
            // The Animator is skipped while inactive, but the value has already been stored for
            // the next enable.
            if (_animator.isActiveAndEnabled)
            {
                _animator.SetBool(_id, CurrentState);
            }
        }
    }
}
