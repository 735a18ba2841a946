/*
 * Flies a honey bear object along a curve to the goals GUI position over 0.8 seconds, keeping its
 * rotation; on arrival it lowers the board's goal counter, plays the goal end effect and destroys
 * itself.
 */
using UnityEngine;

public class HoneyBearEffectController : MonoBehaviour
{
    private MovePosition movePosition;

    private void Awake()
    {
        movePosition = GetComponent<MovePosition>();
    }

    public void ShowHoneyBearAnimationEnded()
    {
        Vector3 finalPosition = SingleScript<SceneGuiGame>.Instance.GoalsEffectObject.position;
        movePosition.MovePositionByCurveTo(transform.position, finalPosition, transform.rotation, transform.rotation, () =>
        {
            SingleScript<Board>.Instance.DecreaseGoalCounter();
            SingleScript<Board>.Instance.GoalEndEffect(transform.position + new Vector3(0, 0, -1));
            Destroy(gameObject);
        }, 0.8f);
    }
}
