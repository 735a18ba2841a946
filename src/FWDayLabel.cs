/*
 * Shows exactly one of two objects, the done marker when Init gets true.
 */
using UnityEngine;

public class FWDayLabel : MonoBehaviour
{
  [SerializeField]
  private GameObject dayNotDone;
  [SerializeField]
  private GameObject dayDone;

  public void Init(bool value)
  {
    this.dayDone.SetActive(value);
    this.dayNotDone.SetActive(!value);
  }
}
