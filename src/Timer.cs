/*
 * A countdown driven by Update. StartTimer arms it with a duration, and each frame subtracts
 * Time.deltaTime. When the time reaches zero, the timer stops and raises OnTimerFiredEvent.
 */
using UnityEngine;

public class Timer : MonoBehaviour
{
    public delegate void TimerFiredEvent();
    public event TimerFiredEvent OnTimerFiredEvent;
   
    private bool _isTimerStart;
    private float _currentTime;

    private void SendTimerFiredEvent()
    {
        if (OnTimerFiredEvent != null)
        {
            OnTimerFiredEvent();
        }
    }

    public void StartTimer(float countdownTime)
    {
        _isTimerStart = true;
        _currentTime = countdownTime;
    }

    public void StopTimer(bool shoulFireEvent = true)
    {
        _isTimerStart = false;
        // Fires only once time has run out. Resetting _currentTime to float.MaxValue stops a later
        // StopTimer call from firing again.
        if (shoulFireEvent && _currentTime <= 0)
        {
            SendTimerFiredEvent();
            _currentTime = float.MaxValue;
        }
    }
    
    void Update()
    {
        if (!_isTimerStart)
        {
            return;
        }

        _currentTime -= Time.deltaTime;

        if (_currentTime <= 0)
        {
            StopTimer();
        }
    }
}
