/*
 * Refreshes the default data files under Resources from the backend, step by step in one
 * coroutine. For the chosen network it downloads levels, localizations and settings and writes
 * each, encrypted, to its own text file. It then fetches the backend time and stamps it into the
 * encrypted PersistentData file as both sync dates. Each request waits on a shared flag that both
 * the success and failure callbacks set, so a failed step is logged and the next one still runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

using LitJson;

/// <summary>
/// Обновление файлов по умолчанию
/// </summary>
public class DefaultFilesUpdater : MonoBehaviour
{
    #region Inspector fields

    [SerializeField]
    private SocialNetwork               Network = SocialNetwork.GP;

    #endregion

    private IEnumerator Start()
    {
        // In the Editor, Application.dataPath is the project's Assets folder, so the files land in
        // Assets/Resources.
        string pathToSave = Application.dataPath + "/Resources/";

        Debug.Log ("Start updating default files at " + pathToSave);

        // Set before any request so AuthProvider's lazy lookup is skipped and later reads of
        // SocialNetwork return this network.
        AuthProvider.Instance.SocialNetwork = Network;

        Debug.Log("Connecting to " + Network + " server with adress : " + ProxyOrganism.I.BackendLink);

        bool doNextStep = false;

        RequestController.LoadLevels(
            (string s) =>
            {
                doNextStep = true;
                File.WriteAllText (pathToSave + "Levels.txt", Encrypting.Encrypt (s));
                Debug.Log("Levels got");
            },
            (string f) =>
            {
                Debug.LogError ("Levels didnt got: " + f);
                doNextStep = true;
            });
        while (!doNextStep)
            yield return null;

        // Cleared before each request; without this the next wait loop would exit at once on the
        // previous step's flag.
        doNextStep = false;

        RequestController.LoadLocalizations (
            (string s) =>
            {
                doNextStep = true;
                File.WriteAllText (pathToSave + "Localizations.txt", Encrypting.Encrypt (s));
                Debug.Log("Localizations got");
            },
            (string f) =>
            {
                Debug.LogError ("Localizations didnt got: " + f);
                doNextStep = true;
            });
        while (!doNextStep)
            yield return null;

        doNextStep = false;

        RequestController.LoadSettings (
            (string s) =>
            {
                doNextStep = true;
                File.WriteAllText (pathToSave + "Settings.txt", Encrypting.Encrypt (s));
                Debug.Log("Settings got");
            },
            (string f) =>
            {
                Debug.LogError ("Settings didnt got: " + f);
                doNextStep = true;
            });
        while (!doNextStep)
            yield return null;

        doNextStep = false;

        RequestController.GetBackendDateTime (
            (string s) =>
            {
                // Expects PersistentData.txt to exist already, encrypted, with a Strings object;
                // the file is decrypted, edited and re-encrypted in place.
                string fileString = File.ReadAllText (pathToSave + "PersistentData.txt");
                fileString = Encrypting.Decrypt (fileString);
                JsonData persistentObj = JsonMapper.ToObject (fileString);
                persistentObj ["Strings"] ["LevelsSyncDate"] = s;
                persistentObj ["Strings"] ["LocalizationsSyncDate"] = s;
                fileString = persistentObj.ToJson ();
                fileString = Encrypting.Encrypt(fileString);
                File.WriteAllText (pathToSave + "PersistentData.txt", fileString);
                doNextStep = true;
                Debug.Log("Backend time saved");
            },
            (string f) =>
            {
                Debug.LogError ("Backend time didnt got : " + f);
                doNextStep = true;
            },
            false);
        while (!doNextStep)
            yield return null;

        Debug.Log ("Default files updated. Now you can exit play mode");
    }
}
