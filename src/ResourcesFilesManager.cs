/*
 * Reads a text asset from Resources and can decrypt it. If the asset is missing, it logs the path,
 * sets content to empty and returns false.
 */
using UnityEngine;

public class ResourcesFilesManager : NSSingleton<ResourcesFilesManager> {
	public bool GetFile(string filePath, out string content, bool useEncription = false) {
		TextAsset txt = Resources.Load<TextAsset>(filePath);
		if (txt == null) {
			Debug.Log(filePath + " can not be loaded from resources");
			content = string.Empty;
			return false;
		}
		content = txt.text;

		if (useEncription) {
			content = Encrypting.Decrypt(content);
		}

		return true;
	}
}
