/*
 * Base for level-designer windows: it supplies the serialized type used as the lookup key, allows
 * closing by default, and Open only activates the object.
 */
using UnityEngine;

public class LDBaseWindow : MonoBehaviour
{
	[SerializeField] private LDWindowType windowType;

	public virtual bool CanBeClosed
	{
		get { return true; }
	}

	public LDWindowType WindowType
	{
		get { return windowType; }
	}

	public virtual void Open(LDBaseWindowModel model)
	{
		gameObject.SetActive(true);
	}
}
