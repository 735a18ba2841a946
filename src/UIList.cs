using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list view: one element made from the prefab per data item, reused on later updates; rows
/// beyond the data are hidden.
/// </summary>
public class UIList<TElement, TData> : MonoBehaviour where TElement : UIListElement<TData>
{
    [SerializeField]
    private TElement elementPrefab;

    [SerializeField]
    private Transform container;

    protected List<TElement> currentElements = new List<TElement>();

    public void UpdateList(IEnumerable<TData> data, object param)
    {
        var index = 0;
        foreach (var item in data)
        {
            var element = index < currentElements.Count ? currentElements[index] : InstantiateNewElement();
            element.UpdateElement(item, param);
            index++;
        }
        for (; index < currentElements.Count; index++)
        {
            currentElements[index].gameObject.SetActive(false);
        }
    }

    protected virtual TElement InstantiateNewElement()
    {
        var element = Instantiate(elementPrefab, container);
        currentElements.Add(element);
        return element;
    }
}
