/*
 * Level-designer file browser. It lists the folders and files of a current path kept in
 * PlayerPrefs, then saves or loads a level by number according to its mode. Open reads the mode,
 * and UpdateBrowser fills pooled element lists, cloning the first element when more are needed and
 * hiding the extras. Directory and back clicks change CurrentPath and refresh the view. A file
 * click copies the file's name into the text field. OK parses a level number from that name, calls
 * LDFilesManager, records LevelWithLastAction and closes through LDWindowsController.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts.Gameplay.Models;
using UnityEngine;
using UnityEngine.UI;

public class LDFilesBrowserWindow : LDBaseWindow
{
	private const string CURRENT_PATH_SAVE_PARAMETER = "LevelDesignerCurrentPath";

	[SerializeField] private InputField currentFileText;
	[SerializeField] private GameObject backButton;
	[SerializeField] private Text currentPathLabel;
	[SerializeField] private List<LDFilesBrowserWindowElement> directoryElements;
	[SerializeField] private List<LDFilesBrowserWindowElement> fileElemenets;

	private LDFilesBrowserMode mode;
	/// <summary>
	/// Static and set only in OkClicked, to the number of the level that was just saved or loaded.
	/// </summary>
	public static int LevelWithLastAction;

	private static readonly string DefaultDataPath = Application.dataPath + "/";

	/// <summary>
	/// The getter falls back to the application data folder with a trailing slash. The setter
	/// always adds a missing "/", and DirectoryClicked relies on that when it appends names.
	/// </summary>
	private string CurrentPath
	{
		get
		{
			var globalPath = PlayerPrefs.GetString(CURRENT_PATH_SAVE_PARAMETER, DefaultDataPath);
			return globalPath;
		}
		set
		{
			var newValue = value;
			if (!newValue.EndsWith("/"))
				newValue += "/";
			PlayerPrefs.SetString(CURRENT_PATH_SAVE_PARAMETER, newValue);
		}
	}

	public override void Open(LDBaseWindowModel model)
	{
		base.Open(model);

		var browserModel = model as LDFilesBrowserWindowModel;
		if (browserModel == null)
		{
			Debug.LogError("Files browser window model missed");
			return;
		}

		mode = browserModel.Mode;

		UpdateBrowser();
	}

	private void UpdateBrowser()
	{
		// The back button shows only when the path has more than one slash. For example,
		// "C:/Game/" has two and shows it, while "C:/" has one and hides it.
		backButton.SetActive(CurrentPath.Count(x => x.Equals('/')) > 1);
		currentFileText.text = string.Empty;
		string[] directories;
		string[] files;
		try
		{
			directories = Directory.GetDirectories(CurrentPath).Select(x => Path.GetFileName(x)).ToArray();
			files = Directory.GetFiles(CurrentPath).Select(x => Path.GetFileName(x)).ToArray();
		}
		catch (Exception e)
		{
			// Only IO and access errors are recovered, by resetting to the default path and
			// retrying. If the default path itself fails, the error is rethrown, so the retry
			// cannot recurse forever.
			if (!(e is IOException || e is UnauthorizedAccessException) || CurrentPath == DefaultDataPath)
				throw;
			Debug.LogWarning("Cannot read folder " + CurrentPath + ": " + e.Message);
			CurrentPath = DefaultDataPath;
			UpdateBrowser();
			return;
		}
		UpdateDirectories(directories);
		UpdateFiles(files);
		currentPathLabel.text = CurrentPath;

		// Directory clones are inserted as first siblings, so the back button is moved back in
		// front of them.
		backButton.transform.SetAsFirstSibling();
	}

	private void UpdateDirectories(string[] directories)
	{
		UpdateElementsList(directoryElements, directories, true);
	}

	private void UpdateFiles(string[] files)
	{
		UpdateElementsList(fileElemenets, files, false);
	}

	private void UpdateElementsList(List<LDFilesBrowserWindowElement> elements, string[] names, bool atTop)
	{
		// Needs at least one template at index 0. Clones stay in the list, so the pool only grows.
		while (elements.Count < names.Length)
		{
			var clonedElement = Clone(elements[0], atTop);
			elements.Add(clonedElement);
		}

		for (var i = 0; i < names.Length; i++)
		{
			elements[i].gameObject.SetActive(true);
			elements[i].Init(names[i]);
		}

		for (var i = names.Length; i < elements.Count; i++)
			elements[i].gameObject.SetActive(false);
	}

	private LDFilesBrowserWindowElement Clone(LDFilesBrowserWindowElement source, bool atTop)
	{
		var clone = Instantiate(source.gameObject);
		var cloneTransform = clone.transform;
		cloneTransform.SetParent(source.transform.parent);
		cloneTransform.localScale = Vector3.one;
		if (atTop)
			cloneTransform.SetAsFirstSibling();
		else
			cloneTransform.SetAsLastSibling();
		var element = clone.GetComponent<LDFilesBrowserWindowElement>();
		return element;
	}

	[UICallback]
	public void CancelClicked()
	{
		SingleScript<LDWindowsController>.I.CloseWindow();
	}

	[UICallback]
	public void OkClicked()
	{
		// "LevelOptions" is removed before "Level"; otherwise "Options" would be left over. For
		// example, "LevelOptions12.txt" becomes "12", which gives 12. -1 is the fallback passed to
		// ToInt and means no number was found.
		var levelNum = currentFileText.text.Replace("LevelOptions", string.Empty).Replace("Level", string.Empty).Replace("Goal", string.Empty).Replace("Pathways", string.Empty).Replace(".txt", string.Empty).ToInt(-1);
		if (levelNum == -1)
			return;

		// A mode other than Save or Load still records the number and closes the window.
		if (mode == LDFilesBrowserMode.Save)
		{
			var levelModel = SingleScript<LDLevel>.I.GetCurrentLevelModel();
			NSSingleton<LDFilesManager>.I.SaveLevel(CurrentPath, levelNum, levelModel);
		}
		else if (mode == LDFilesBrowserMode.Load)
		{
			var levelModel = NSSingleton<LDFilesManager>.I.LoadLevel(CurrentPath, levelNum);
			SingleScript<LDLevel>.I.SetCurrentLevelModel(levelModel);
		}
		LevelWithLastAction = levelNum;
		SingleScript<LDWindowsController>.I.CloseWindow();
	}

	[UICallback]
	public void DirectoryClicked(Text text)
	{
		CurrentPath = CurrentPath + text.text + "/";
		UpdateBrowser();
	}

	[UICallback]
	public void FileClicked(Text text)
	{
		currentFileText.text = text.text;
	}

	[UICallback]
	public void BackClicked()
	{
		// For example, "C:/Game/Levels/" splits into ["C:","Game","Levels",""]. Dropping the last
		// two leaves "C:/Game", and the setter turns that into "C:/Game/".
		var split = CurrentPath.Split('/').ToList();
		split.RemoveAt(split.Count - 1);
		split.RemoveAt(split.Count - 1);

		CurrentPath = string.Join("/", split.ToArray());
		UpdateBrowser();
	}
}
