using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One folder or file entry of the files browser: shows its name on the Text that its click
/// passes to the window.
/// </summary>
public class LDFilesBrowserWindowElement : MonoBehaviour
{
    [SerializeField] private Text nameLabel;

    public void Init(string elementName)
    {
        nameLabel.text = elementName;
    }
}
