using System;
using System.Collections.Generic;
using UnityEngine;

namespace Host
{
    // What each scene of the build holds (the scenes themselves are not part of the source): its root objects, by the components they carry.
    public static class SceneTable
    {
        public static IList<SceneContent> Scenes
        {
            get
            {
                return new List<SceneContent>
                {
                    new SceneContent("Start", Root(typeof(EntrypointLoaderInvoker))),
                    // The start's persistent objects; Entrypoint, ProgressScreen, VersionUpdater, ProxyOrganism,
                    // AuthProvider, ResourcesManager, InputController join as they come into the build.
                    new SceneContent("Entrypoint", Root(typeof(DataManager))),
                    // The loading screen, kept loaded while the other scenes load beside it (SceneLoader).
                    new SceneContent("SceneLoader"),
                    // SceneGuiWelcom.
                    new SceneContent("WelcomeScene"),
                    // The levels map: SceneGuiAdv, MapManager, CameraMover, QuestGiversProvider, LevelItemsProvider,
                    // BlockerItemsProvider, MapPathSetter, MapPortalsSetter, ComingSoonSetter, MapWorldsSetter.
                    new SceneContent("AdventureScene", Root(typeof(AdvSceneEffects))),
                    // SceneGuiHoliday, HolidayMapManager, CameraMover.
                    new SceneContent("HolidayScene"),
                    // Board (+ Timer), SceneGuiGame, GameController, EffectsCreator, BoardPhysicsEffects, Tutorial,
                    // PathwaysHelperInitiator, EffectsPool.
                    new SceneContent("Game"),
                };
            }
        }

        private static Type[] Root(params Type[] components)
        {
            return components;
        }
    }
}
