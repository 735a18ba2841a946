/*
 * Loads assets from Unity Resources folders asynchronously and hands each result to a callback.
 * Each public helper joins a folder constant and a name, then starts a coroutine on this
 * singleton. The coroutine polls the ResourceRequest once per frame and passes its asset to the
 * callback; that asset is null when nothing at the path matches the type.
 */
using UnityEngine;
using System;
using System.Collections;

public class ResourcesController : SSingleton<ResourcesController> {

	/// <summary>
	/// Paths are relative to a Resources folder and carry no file extension. Each folder ends with
	/// a slash so that names can be appended directly.
	/// </summary>
	public static readonly string UIFolder   = "Prefabs/UI/";
	public static readonly string WindowsFolder   = UIFolder + "Windows/";
	public static readonly string TexturesFolder  = UIFolder + "Textures/";
	public static readonly string WorldsFolder  = "Prefabs/Worlds/";

	public void LoadWindow(string windowName, Action<object> callback) {
		Load(WindowsFolder + windowName, callback);
	}

	public void LoadUI(string uiElemName, Action<object> callback) {
		Load(UIFolder + uiElemName, callback);
	}

	public void LoadTexture(string textureName, Action<object> callback) {
		Load(TexturesFolder + textureName, callback);
	}

	public void LoadSprite(string spriteName, Action<object> callback) {
		Load(TexturesFolder + spriteName, callback, typeof(Sprite));
	}

	/// <summary>
	/// For example, worldNum 3 loads Prefabs/Worlds/World_3.
	/// </summary>
	public void LoadWorld(int worldNum, Action<object> callback) {
		LoadWorld("World_" + worldNum, callback);
	}

	public void LoadWorld(string prefabName, Action<object> callback) {
		Load(WorldsFolder + prefabName, callback);
	}

	public void Load(string assetPath, Action<object> callback) {
		StartCoroutine(LoadAssetAsync(assetPath, callback));
	}

	public void Load(string assetPath, Action<object> callback, Type type) {
		StartCoroutine(LoadAssetAsync(assetPath, callback, type));
	}
	
	/// <summary>
	/// Loading with typeof(UnityEngine.Object) accepts whatever asset sits at the path.
	/// </summary>
	IEnumerator LoadAssetAsync(string assetPath, Action<object> callback) {
		// Yields on the nested coroutine, so the callback has already run by the time this
		// coroutine ends.
		yield return StartCoroutine(LoadAssetAsync(assetPath, callback, typeof(UnityEngine.Object)));
	}

	IEnumerator LoadAssetAsync(string assetPath, Action<object> callback, Type type) {
		ResourceRequest request = Resources.LoadAsync(assetPath, type);
		while (!request.isDone) {
			yield return null;
		}

		// A null callback still performs the load, but the result is dropped.
		if (callback != null) callback(request.asset);
	}
}
