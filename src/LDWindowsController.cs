/*
 * Keeps one focused level-designer window at a time. Windows are indexed by WindowType from the
 * serialized list at Awake. Opening a window shows it together with a shared background, and
 * closing hides both only if the window's CanBeClosed allows it.
 */
using System.Collections.Generic;
using UnityEngine;

public class LDWindowsController : SingleScript<LDWindowsController>
{
	[SerializeField] private List<LDBaseWindow> windows;
	[SerializeField] private GameObject background;

	private Dictionary<LDWindowType, LDBaseWindow> cachedWindows = new Dictionary<LDWindowType, LDBaseWindow>();
	private LDBaseWindow focusWindow;

	private void Awake()
	{
		InitInstance(false);

		if (windows != null)
			CachedWindows();
	}

	private void CachedWindows()
	{
		cachedWindows.Clear();
		for (var i = 0; i < windows.Count; i++)
			cachedWindows.Add(windows[i].WindowType, windows[i]);
	}

	public void OpenWindow(LDWindowType windowType, LDBaseWindowModel model = null)
	{
		// Reopening the focused type does nothing. Opening another type replaces focusWindow
		// without deactivating the previous window.
		if (focusWindow != null && focusWindow.WindowType == windowType)
			return;

		// The indexer throws KeyNotFoundException for a type missing from the list.
		focusWindow = cachedWindows[windowType];
		focusWindow.Open(model);
		background.SetActive(true);
	}

	public void CloseWindow()
	{
		if (focusWindow != null && focusWindow.CanBeClosed)
		{
			background.SetActive(false);
			focusWindow.gameObject.SetActive(false);
			focusWindow = null;
		}
	}
}
