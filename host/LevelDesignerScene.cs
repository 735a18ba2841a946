using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneFields;

namespace Host
{
    // What the "LevelDesigner" scene (the in-game level designer, played in the editor) sets on its objects beyond Unity's
    // defaults: the field's cell prefab, the windows the windows controller opens by their kind, each window closed,
    // the new-level window's toggle as Unity's toggle menu makes it (on), and the first folder and file entries of the
    // files browser that it clones the others from.
    public static class LevelDesignerScene
    {
        public static void Settings(GameObject[] roots)
        {
            Prefab(Find<LDField>(roots), "cellPrefab");

            var newLevel = Find<LDNewLevelWindow>(roots);
            var browser = Find<LDFilesBrowserWindow>(roots);
            Set(newLevel, "windowType", LDWindowType.NewLevel);
            Set(browser, "windowType", LDWindowType.FilesBrowser);
            ((Toggle)Field(newLevel, "enableCellsByDefaultToggle")).isOn = true;
            ((List<LDFilesBrowserWindowElement>)Field(browser, "directoryElements")).Add(Element(browser, "directories"));
            ((List<LDFilesBrowserWindowElement>)Field(browser, "fileElemenets")).Add(Element(browser, "files"));

            var windows = Find<LDWindowsController>(roots);
            Set(windows, "windows", new List<LDBaseWindow> { newLevel, browser });
            ((GameObject)Field(windows, "background")).SetActive(false);
            newLevel.gameObject.SetActive(false);
            browser.gameObject.SetActive(false);
        }

        // An entry of the files browser in a list of its own, showing its name on its label.
        private static LDFilesBrowserWindowElement Element(LDFilesBrowserWindow browser, string list)
        {
            var parent = new GameObject(list);
            parent.transform.SetParent(browser.transform);
            var entry = new GameObject("entry");
            entry.transform.SetParent(parent.transform);
            var label = new GameObject("nameLabel");
            label.transform.SetParent(entry.transform);
            var element = entry.AddComponent<LDFilesBrowserWindowElement>();
            Set(element, "nameLabel", label.AddComponent<Text>());
            entry.SetActive(false);
            return element;
        }
    }
}
