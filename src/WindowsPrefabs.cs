/*
 * An asset singleton that maps each PopupType to a window prefab. It is filled in the editor
 * through a serializable dictionary. GetPrefab returns null for a type with no entry.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "WindowsPrefabs", menuName = "Taldador/WindowsPrefabs", order = 0)]
public class WindowsPrefabs : SOSingleton<WindowsPrefabs>
{
    [System.Serializable]
    class WindowPrefabByWindowType : SerializableDictionary<PopupType, GameObject>
    {
    }

    [SerializeField]
    WindowPrefabByWindowType windowPrefabByWindowType;

    public GameObject GetPrefab(PopupType popupType)
    {
        if (!windowPrefabByWindowType.ContainsKey(popupType))
        {
            return null;
        }

        return windowPrefabByWindowType[popupType];
    }
}
