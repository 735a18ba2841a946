/*
 * Starts the game after a 0.1 delay through SceneLoader's ShowThroughAlpha and enables window
 * preloading. It then loads the Game scene for a new player, or AdventureScene otherwise.
 */
using UnityEngine;

public class GameStarter
{
    public virtual void StartGame()
    {
        DeferredRun.Run(0.1f, () => 
        {
            SceneLoader.I.ShowThroughAlpha(() => 
            {
                SSingleton<WindowController>.I.canPreloadWindows = true;
                // These objects are passed to the scene loader as ISceneLoadAffecter handlers.
                var handlers = new[]
                    {
                        SSingleton<FacebookController>.Instance as ISceneLoadAffecter,
                        PlatformSpecificFactory.GetLevelsProvider(),
                        PlatformSpecificFactory.GetLocalizationsProvider()
                    };
                if (PlayerProfile.IsNewPlayer())
                {
                    SceneLoader.LoadScene(Scenes.Game, handlers);
                }
                else
                {
                    SceneLoader.LoadScene(Scenes.AdventureScene, handlers);
                }
            });
        });
    }
}
