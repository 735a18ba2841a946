/*
 * Drifts a cloud sideways at a randomised speed and wraps it from one edge of its world to the
 * other. The edges are the world's x bounds widened by the camera's visible width at the cloud's
 * depth, so the wrap happens off screen. SetWorld must supply the SceneWorld before the frame
 * after Start, when the edges are first computed, and a resolution change computes them again.
 * Each frame the x scale is mirrored so the sprite faces its direction of travel.
 */
using UnityEngine;

public class CloudMover : MonoBehaviour
{
	[SerializeField] float speed;
	[SerializeField] bool leftDirected;

	float leftBorder;
	float rightBorder;

	SceneWorld sceneWorld;
	Transform _transform;
	Vector3 _startLocalScale;

	void Awake() {
		_transform = transform;
		_startLocalScale = _transform.localScale;
	}

	void Start() {
		// Changes the magnitude by 20–40% up or down and keeps the sign. For example, speed 10
		// becomes 12–14 or 6–8.
		float factor = Mathf.Abs(speed) * Random.Range(0.2f, 0.4f) * (Random.value < .5f ? 1f : -1f);
		speed = (Mathf.Abs(speed) + factor) * Mathf.Sign(speed);

		// Deferred by one frame, so SetWorld has run and the camera exists. The cloud then starts
		// at a random x between the edges.
		DeferredRun.RunNextFrame_s(() => {
			if (CameraMover.Exists)
			{
				float width = Calc.CalcPerspectiveWidth(CameraMover.Instance.Camera.fieldOfView, _transform.position.z - CameraMover.Instance.transform.position.z);
				leftBorder = sceneWorld.Bounds.x - width;
				rightBorder = sceneWorld.Bounds.y + width;
				_transform.position = new Vector3(Random.Range(leftBorder, rightBorder), _transform.position.y, _transform.position.z);
			}
		});
		ScreenController.ResolutionChanged_Event += ResChangedHandler;
	}

	void OnDestroy() {
		ScreenController.ResolutionChanged_Event -= ResChangedHandler;
	}

	void Update() {
		// A wrap frame only moves the cloud to the opposite edge. Normal drifting resumes on the
		// next frame.
		if ((speed > 0) && (_transform.position.x > rightBorder))
		{
			Vector3 v = _transform.position;
			v.x = leftBorder;
			_transform.position = v;
		} else if ((speed < 0) && (transform.position.x < leftBorder))
		{
			Vector3 v = _transform.position;
			v.x = rightBorder;
			_transform.position = v;
		}
		else
		{
			_transform.position += new Vector3(speed * Time.deltaTime, 0, 0);
		}

		if (speed > 0)
		{
			// Moving right mirrors the scale when leftDirected is set. Moving left (or with zero
			// speed) mirrors it when leftDirected is not set.
			_transform.localScale = new Vector3(_startLocalScale.x * (leftDirected ? -1 : 1), _startLocalScale.y, _startLocalScale.z);
		}
		else
		{
			_transform.localScale = new Vector3(_startLocalScale.x * (leftDirected ? 1 : -1), _startLocalScale.y, _startLocalScale.z);
		}
	}
	
	public void SetWorld(SceneWorld owner)
	{
		sceneWorld = owner;
	}

	void ResChangedHandler()
	{
		float width = Calc.CalcPerspectiveWidth(CameraMover.Instance.Camera.fieldOfView,
		                                        _transform.position.z - CameraMover.Instance.transform.position.z);
		leftBorder = sceneWorld.Bounds.x - width;
		rightBorder = sceneWorld.Bounds.y + width;
	}

	/// <summary>
	/// Shows the wrap edges as lines from the cloud in the editor.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		Gizmos.DrawLine(new Vector3(leftBorder, transform.position.y - 20, transform.position.z), transform.position);
		Gizmos.DrawLine(transform.position, new Vector3(rightBorder, transform.position.y - 20, transform.position.z));
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(transform.position, 10);
	}
}
