/*
 * Invokes an Inspector-assigned UnityEvent when InitiateEvent is called, logging each call when
 * debugging is on.
 */
using UnityEngine;
using UnityEngine.Events;

public class AnimationEventResender : MonoBehaviour {
    [SerializeField] 
    private UnityEvent targetEvent;

    [SerializeField]
    private bool _debug;

    private void InitiateEvent()
    {
       
        if (_debug)
        {
            Debug.Log("InitiateEvent");
        }
        targetEvent.Invoke();
    }
}
