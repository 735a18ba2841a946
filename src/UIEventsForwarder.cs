/*
 * A Graphic that takes raycast hits for click, press, release, hover, select, deselect, move and
 * submit events and passes each to the target component by SendMessage under the same method name.
 * The target then reacts as if it had received the event itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Request immediate forwarding this event to other element.
/// It does this beyond parents of element. 
/// Allows to do Button element dosent capture drag event.
/// </summary>
public class UIEventsForwarder : Graphic, IPointerClickHandler, ISubmitHandler, IMoveHandler, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
{
  public UIBehaviour target;

  protected override void Awake()
  {
    base.Awake();
    // Forced on so raycasts hit this graphic even if the option is off in the inspector; without
    // hits no pointer events arrive here.
    this.raycastTarget = true;
  }

  public virtual void OnPointerClick(PointerEventData eventData)
  {
    this.Forward("OnPointerClick", eventData);
  }

  public virtual void OnSubmit(BaseEventData eventData)
  {
    this.Forward("OnSubmit", eventData);
  }

  public void OnMove(AxisEventData eventData)
  {
    this.Forward("OnMove", eventData);
  }

  public void OnPointerDown(PointerEventData eventData)
  {
    this.Forward("OnPointerDown", eventData);
  }

  public void OnPointerUp(PointerEventData eventData)
  {
    this.Forward("OnPointerUp", eventData);
  }

  public void OnPointerEnter(PointerEventData eventData)
  {
    this.Forward("OnPointerEnter", eventData);
  }

  public void OnPointerExit(PointerEventData eventData)
  {
    this.Forward("OnPointerExit", eventData);
  }

  public void OnSelect(BaseEventData eventData)
  {
    this.Forward("OnSelect", eventData);
  }

  public void OnDeselect(BaseEventData eventData)
  {
    this.Forward("OnDeselect", eventData);
  }

  /// <summary>
  /// The three overloads differ only in parameter type. SendMessage calls the named method on every
  /// MonoBehaviour on the target's GameObject, and DontRequireReceiver keeps a missing method from
  /// logging an error.
  /// </summary>
  private void Forward(string method, AxisEventData eventData)
  {
    this.target.SendMessage(method, eventData, SendMessageOptions.DontRequireReceiver);
  }

  private void Forward(string method, BaseEventData eventData)
  {
    this.target.SendMessage(method, eventData, SendMessageOptions.DontRequireReceiver);
  }

  private void Forward(string method, PointerEventData eventData)
  {
    this.target.SendMessage(method, eventData, SendMessageOptions.DontRequireReceiver);
  }
}
