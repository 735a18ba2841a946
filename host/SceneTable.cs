using System;
using System.Collections.Generic;
using System.Reflection;
using Assets.Scripts.Gameplay;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Host
{
    // What each scene of the build holds (the scenes themselves are not part of the source): its root objects, by the components they carry.
    public static class SceneTable
    {
        // The tutorial wakes before the board, so that it hears the board's InitiedEvent of the level it teaches. The
        // board runs its frame before the items it moves: it ends a turn only on a frame that starts with every item
        // at rest, so that no item moves after its end of turn has given the player the touch back.
        public static readonly IList<Type> ScriptExecutionOrder = new List<Type> { typeof(Tutorial), typeof(Board) };

        public static IList<SceneContent> Scenes
        {
            get
            {
                return new List<SceneContent>
                {
                    new SceneContent("Start", Root(typeof(EntrypointLoaderInvoker))),
                    // The starter and the objects kept for the whole run (the loading splash, the version check and Google
                    // Analytics carry DontDestroyOnLoad; the singletons keep themselves).
                    new SceneContent("Entrypoint",
                        Root(typeof(Entrypoint)),
                        Root(typeof(ProgressScreen), typeof(DontDestroyOnLoad)),
                        Root(typeof(VersionUpdater), typeof(DontDestroyOnLoad)),
                        Root(typeof(GoogleAnalyticsV4), typeof(DontDestroyOnLoad)),
                        Root(typeof(DataManager)),
                        Root(typeof(AuthProvider)),
                        Root(typeof(ResourcesManager)),
                        Root(typeof(ProxyOrganism))),
                    // The loading screen, kept loaded while the other scenes load beside it (its text's parent carries
                    // the Localize; its fader fades a canvas group), the windows canvas, the input.
                    new SceneContent("SceneLoader", LoadingScreenSets,
                        Root(typeof(SceneLoader), typeof(Localize)),
                        Root(typeof(AlphaController), typeof(CanvasAlphaChangeable), typeof(CanvasGroup)),
                        Root(typeof(WindowsContainer), typeof(RectTransform)),
                        Root(typeof(EventSystemController), typeof(EventSystem)),
                        Root(typeof(InputController))),
                    new SceneContent("WelcomeScene", Root(typeof(SceneGuiWelcom))),
                    // The levels map.
                    new SceneContent("AdventureScene", AdventureScene.Settings,
                        Root(typeof(SceneGuiAdv)),
                        Root(typeof(Hud)),
                        Root(typeof(MapManager)),
                        Root(typeof(CameraMover), typeof(Camera)),
                        Root(typeof(AdvSceneEffects)),
                        Root(typeof(QuestGiversProvider)),
                        Root(typeof(LevelItemsProvider)),
                        Root(typeof(BlockerItemsProvider)),
                        Root(typeof(MapPathSetter)),
                        Root(typeof(MapPortalsSetter)),
                        Root(typeof(ComingSoonSetter)),
                        Root(typeof(MapWorldsSetter)),
                        Root(typeof(AvatarConfigurator)),
                        Root(typeof(AdvSceneAvatarsDirector))),
                    new SceneContent("HolidayScene", HolidayScene.Settings,
                        Root(typeof(SceneGuiHoliday)),
                        Root(typeof(Hud)),
                        Root(typeof(HolidayMapManager)),
                        Root(typeof(CameraMover), typeof(Camera)),
                        Root(typeof(AdvSceneEffects)),
                        Root(typeof(AvatarConfigurator))),
                    // The level: the board and its camera, the HUD, the effects.
                    new SceneContent("Game", GameScene.Settings,
                        Root(typeof(Board), typeof(Timer)),
                        Root(typeof(Camera), typeof(GameCameraMover), typeof(Animator)),
                        Root(typeof(SceneGuiGame), typeof(ScreenOrientationPanel)),
                        Root(typeof(GameController)),
                        Root(typeof(EffectsCreator)),
                        Root(typeof(BoardPhysicsEffects)),
                        Root(typeof(Tutorial)),
                        Root(typeof(PathwaysHelperInitiator)),
                        Root(typeof(BonusGeneratorVisualActivator)),
                        Root(typeof(EffectsPool))),
                    // The editor's own scenes, started by name: the level designer (its field, tools and windows) and
                    // the tool that writes the default data files from the game server's.
                    new SceneContent("LevelDesigner", LevelDesignerScene.Settings,
                        Root(typeof(LDField)),
                        Root(typeof(LDCommandSelector)),
                        Root(typeof(LDCommandsExecuter)),
                        Root(typeof(LDLevel)),
                        Root(typeof(LDWindowsController)),
                        Root(typeof(LDNewLevelWindow)),
                        Root(typeof(LDFilesBrowserWindow))),
                    new SceneContent("DefaultFilesUpdater",
                        Root(typeof(DefaultFilesUpdater)),
                        Root(typeof(AuthProvider)),
                        Root(typeof(ProxyOrganism))),
                };
            }
        }

        // The loading screen's artwork sets as the scene sets them (SceneLoader.itemsSets; ShowThroughAlpha shows one
        // of them on every load): one set, its (blank) art object under the loading screen. The input is on as the
        // scene has it (InputController._isEnable: nothing in the code turns it on).
        private static void LoadingScreenSets(GameObject[] roots)
        {
            SceneFields.Set(SceneFields.Find<InputController>(roots), "_isEnable", true);
            SceneLoader loader = SceneFields.Find<SceneLoader>(roots);
            var art = new GameObject("ItemsSet");
            art.transform.SetParent(loader.transform);
            SceneFields.Set(loader, "itemsSets", new List<SceneLoader.ItemsSet> { new SceneLoader.ItemsSet { name = "default", go = art } });
            // The windows canvas fills the screen.
            ((RectTransform)SceneFields.Find<WindowsContainer>(roots).transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        }

        private static Type[] Root(params Type[] components)
        {
            return components;
        }
    }
}
