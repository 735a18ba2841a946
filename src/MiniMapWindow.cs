/*
 * Shows a minimap that is built once and shared by every window instance. PreloadContent must run
 * first: it creates the map under the canvas, and InitializeView moves it into this scroll view.
 * Choosing a world closes the window and then pans the camera or reloads the map scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class MiniMapWindow : BaseWindow
{
	#region Serialized Fields

	[SerializeField]
	ScrollRect scrollRect;

	#endregion

	#region Default Fields
	/// <summary>
	/// Static, so the map survives Purge and is reused by each opening.
	/// </summary>
	static Transform scrolledContent;

	//Base items
	MiniMap mapContent;

	#endregion

	public static void PreloadContent()
	{
		// Returns early once built, so the map is created only once.
		if (scrolledContent != null)
			return;
		
		scrolledContent = Instantiate(SingleScript<WindowsContainer>.I.minimap).transform;
		scrolledContent.SetParent(SSingleton<WindowController>.Instance.CanvasTransform);
		SSingleton<WindowController>.I.WarmUpWindowAsync(scrolledContent.gameObject, null, false);
	}

	#region BaseWindow

	public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
	{
		SoundController.PlaySound(AudioClipName.optn_wnd_open);

		// Reparents the preloaded map into this scroll view, then resets its scale and position.
		scrolledContent.SetParent(scrollRect.transform);
		scrolledContent.gameObject.SetActive(true);
		scrolledContent.localScale = Vector3.one;
		mapContent = scrolledContent.gameObject.GetComponent<MiniMap>();
		scrollRect.content = mapContent.RectTransform;
		mapContent.RectTransform.anchoredPosition = Vector2.zero;
		mapContent.SetUp(this);
	}

	public override void Purge()
	{
		SoundController.PlaySound(AudioClipName.optn_wnd_close);
	}

	public override void OnPhysicsEscapeButtonClicked()
	{

		if (WindowController.Instance != null)
			WindowController.Instance.CloseWindowInSequence();
	}

	#endregion

	public void OnWorldClicked(int world)
	{
		SoundController.PlaySound(AudioClipName.location_changed);
		EventSystemController.SetInputEnabled(false);
		SSingleton<WindowController>.Instance.CloseWindow(() =>
			{
				// A world in the loaded scene gets a camera pan; any other world reloads the map
				// scene from the minimap.
				if (MapManager.CurrentMapScene.ContainsWorld(world))
				{
					EventSystemController.SetInputEnabled(true);
					SingleScript<CameraMover>.Instance.MoveToWorld(world);
				}
				else
					SingleScript<MapManager>.Instance.ShowMapSceneWithReloadByMinimap(world);
			}, BUTTON_ACTION_DELAY);
	}

	public void OnExitClick()
	{
		SoundController.PlaySound(AudioClipName.btn_click);
		// Closing waits BUTTON_ACTION_DELAY.
		RunDeferred(BUTTON_ACTION_DELAY, 
		            	SSingleton<WindowController>.Instance.CloseWindow);
	}
}
