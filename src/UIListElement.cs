using UnityEngine;

/// <summary>
/// One row of a UIList: shows the data element it was last updated with.
/// </summary>
public class UIListElement<T> : MonoBehaviour
{
    protected T targetElement;

    public virtual void UpdateElement(T element, object param)
    {
        targetElement = element;
        gameObject.SetActive(true);
    }
}
