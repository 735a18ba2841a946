/*
 * Animates a tutorial hand pointer that slides back and forth between two points until it is
 * stopped. RotateBetweenPositions mirrors the hand for left or right use. It then either turns the
 * pointer toward a direction or resets its rotation, shows the object and starts a coroutine that
 * moves it a little each frame. Stop ends that coroutine and clears the rotation, while Hide only
 * deactivates the object. RotateBetweenPositions does not stop an earlier coroutine itself, so the
 * drawer calls Stop before each new run to keep two loops from moving the same transform.
 */
using UnityEngine;
using System.Collections;

public class TutorialUIPointer : MonoBehaviour
{
    /// <summary>
    /// Base travel in world units per second, multiplied by the caller's speed factor.
    /// </summary>
    private const float SPEED = 2.82f;

    [SerializeField]
    private Transform hand;

    /// <summary>
    /// Resting tilt of the pointer. PointAt adds multiples of 90 degrees about z to it, so Up keeps
    /// exactly this tilt.
    /// </summary>
    private readonly Vector3 defaultEulerAngles = new Vector3(0, 0, -32.5f);
    
    public void RotateBetweenPositions(Pair<Vector3> movingPositions, float speedFactor, Direction? pointingAtDirection, bool rightHand)
    {
        InitHand(rightHand);
        if (pointingAtDirection.HasValue)
        {
            PointAt(pointingAtDirection.Value);
        }
        else
        {
			transform.localEulerAngles = Vector3.zero;
        }
	    gameObject.SetActive(true);
        StartCoroutine(RotatingBetweenTwoPoints(movingPositions, speedFactor));
    }

	private void InitHand(bool right)
	{
		if(right)
			hand.transform.localScale = Vector3.one;
		else
			hand.transform.localScale = new Vector3(-1, 1, 1);
		
	}
	private void PointAt(Direction pointingAtDirection)
	{
		// Resetting to the base tilt first keeps the += and -= below from piling up across calls.
		// For example, Left always gives z = -32.5 + 90 = 57.5 degrees.
		transform.localEulerAngles = defaultEulerAngles;
		switch(pointingAtDirection)
		{
			case Direction.Left:
				transform.localEulerAngles += new Vector3(0,0,90f);
				break;
			case Direction.Right:
				transform.localEulerAngles -= new Vector3(0, 0, 90f);
				break;
			case Direction.Up:
				break;
			case Direction.Down:
				transform.localEulerAngles += new Vector3(0, 0, 180f);
				break;
			default:
				Debug.LogError("Cant point tutorial pointer at dir: " + pointingAtDirection);
				break;
		}	
	}

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private IEnumerator RotatingBetweenTwoPoints(Pair<Vector3> pair, float speedFactor)
    {
        // Snaps to First so that every run starts from the same end, then travels toward Second.
        SetPosition(pair.First);
        bool toSecond = true;
        while (true)
        {
            // Step length for this frame, e.g. 2.82 * 0.016 s * 1 ≈ 0.045 units at 60 fps.
            // MoveTowards never overshoots its target, so Arrived is eventually met exactly.
            var distance = SPEED * Time.deltaTime * speedFactor;
            if (toSecond)
            {
                var newPos = Vector3.MoveTowards(transform.position, pair.Second, distance);
                SetPosition(newPos);
                if (Arrived(pair.Second))
                {
                    toSecond = false;
                }
            }
            else
            {
                var newPos = Vector3.MoveTowards(transform.position, pair.First, distance);
                SetPosition(newPos);
                if (Arrived(pair.First))
                {
                    toSecond = true;
                }
            }
            // One step per frame, forever. Only StopAllCoroutines in Stop, or deactivating the
            // object, ends the loop.
            yield return null;
        }
    }

    /// <summary>
    /// Compares only x and y within 0.01, because SetPosition never changes z.
    /// </summary>
    private bool Arrived(Vector3 pos)
    {
        return Mathf.Abs(transform.position.x - pos.x) < 0.01f 
            && Mathf.Abs(transform.position.y - pos.y) < 0.01f;
    }

    private void SetPosition(Vector3 pos)
    {
        transform.position = new Vector3(pos.x, pos.y, transform.position.z);
    }

	public void Stop()
	{
		StopAllCoroutines();
		transform.localEulerAngles = Vector3.zero;
	}
}
