/*
 * A GameStarter that can jump straight into a level named in TargetLevel.txt under the streaming
 * assets path. Otherwise it loads the same scenes as the base class, with WindowController added
 * to the load handlers.
 */
using System.IO;
using UnityEngine;

public class LaunchLevelGameStarter : GameStarter
{
    public override void StartGame()
    {
        DeferredRun.Run(0.1f, () => 
        {
            SceneLoader.I.ShowThroughAlpha(() => 
            {
                var path = Application.streamingAssetsPath + "/TargetLevel.txt";
                if (File.Exists(path))
                {
                    string text = File.ReadAllText(path);
                    // int.Parse throws if the text is not an integer.
                    int level = int.Parse(text);
                    // The file is deleted only for a level of 0 or more, so the jump happens once.
                    // A negative value keeps the file and falls through to the normal start.
                    if (level >= 0)
                    {
                        File.Delete(path);
                        PlayerProfile.SetCurrentLevel(level);
                        // The chosen level's state is stored before loading the Game scene with
                        // WindowController as its only handler.
                        MapManager.LastOpenedLevelState = PlayerProfile.GetLevelState(level);
                        SceneLoader.LoadScene(Scenes.Game, new[]
                        {
                            SSingleton<WindowController>.Instance
                        });
                        return;
                    }
                }

                if(PlayerProfile.IsNewPlayer())
                {
                    SceneLoader.LoadScene(Scenes.Game, new[]
                    {
                        SSingleton<WindowController>.Instance
                    });
                }
                else
                {
                    SceneLoader.LoadScene(Scenes.AdventureScene, new ISceneLoadAffecter[]
                    {
                        SSingleton<WindowController>.Instance,
                        SSingleton<FacebookController>.Instance,
                        PlatformSpecificFactory.GetLevelsProvider(),
                        PlatformSpecificFactory.GetLocalizationsProvider()
                    });
                }
            });
        });
    }
}
