using System;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Gameplay;
using UnityEngine;
using static Host.SceneFields;

namespace Host
{
    // What the "AdventureScene" (the levels map) sets on its objects beyond Unity's defaults (the scene and its prefabs
    // are not part of the source): the art and children of the prefabs the map makes its level items, world jumpers,
    // coming-soon sign, portals and star glow from.
    public static class AdventureScene
    {
        // MapPathSetter lays levels out on six path points: each rope art and jumper rope is picked by that index.
        private const int PathPoints = 6;

        public static void Settings(GameObject[] roots)
        {
            var path = Find<MapPathSetter>(roots);
            foreach (var prefab in new[] { "levelPrefab", "jumperPrefab", "blockerPrefab" })
            {
                Prefab(path, prefab);
            }
            LevelItem(Field(path, "levelPrefab") as LevelItem);
            foreach (var rope in new[] { "AvailRopesRoot", "UnavailRopesRoot" })
            {
                Children((Transform)Field(Field(path, "jumperPrefab"), rope), PathPoints);
            }

            var sign = (GameObject)Field(Find<ComingSoonSetter>(roots), "_comingSoonPrefab");
            sign.SetActive(false);
            Set(sign.AddComponent<ComingSoonWidget>(), "_animator", sign.AddComponent<Animator>());
            sign.SetActive(true);
            var portal = ((GameObject)Field(Find<MapPortalsSetter>(roots), "_portalPrefab")).AddComponent<PortalWidget>();
            Set(portal, "_portalRenderer", portal.gameObject.AddComponent<SpriteRenderer>());
            Set(portal, "_closedView", Children(portal.transform, 1)[0].gameObject);
            Effects(Find<AdvSceneEffects>(roots));

            // The bonus events' widgets on the map, one for each kind of event, stacked.
            var widgets = (BonusEventsUI)Field(Find<SceneGuiAdv>(roots), "bonusWidgets");
            foreach (var eventType in new[] { "MTSGoldBonusPack", "ValentinesBonusEvent", "StarterPackEvent", "FortuneWheel", "Sale" })
            {
                var widget = new GameObject(eventType);
                widget.SetActive(false);
                widget.AddComponent<RectTransform>();
                widget.transform.SetParent(widgets.transform);
                var script = widget.AddComponent<BonusEventWidget>();
                script.EventType = eventType;
                script.AutoSort = true;
                Set(script, "icon", widget.AddComponent<UnityEngine.UI.Image>());
                if (eventType == "Sale")
                {
                    // Its text is the sale's, set before it shows.
                    var label = widget.AddComponent<Localize>();
                    Set(label, "text", widget.AddComponent<TMPro.TextMeshProUGUI>());
                    Set(script, "text", label);
                }
                widget.AddComponent<Animator>();
                ((System.Collections.Generic.List<BonusEventWidget>)Field(widgets, "widgets")).Add(script);
            }
        }

        // The map effects' prefabs: the star glow plays its clip; the level-opened effect carries its controller (and the
        // level label it shows).
        internal static void Effects(AdvSceneEffects effects)
        {
            ((GameObject)Field(effects, "levelItemStarGlowPrefab")).AddComponent<Animator>();
            effects.EffectsTransforms[EffectType.LevelOpened] = Resources.Load<LevelOpenedEffectController>("LevelOpenedEffect").transform;
        }

        // A level item: a rope for each path point, done or not, and three stars.
        internal static void LevelItem(LevelItem level)
        {
            var ropes = Enumerable.Range(0, PathPoints).Select(i => new Sprite()).ToArray();
            Set(level, "yRopes_sprites", ropes);
            Set(level, "nRopes_sprites", ropes);
            Set(level, "yRopes_positions", new Vector3[PathPoints]);
            Set(level, "nRopes_positions", new Vector3[PathPoints]);
            Transform[] stars = Children(level.transform, 3);
            Set(level, "stars", stars.Select(s => s.gameObject.AddComponent<SpriteRenderer>()).ToArray());
            Set(level, "starsAnimators", stars.Select(s => s.gameObject.AddComponent<Animator>()).ToArray());
        }

        // Children named "0", "1", ...
        private static Transform[] Children(Transform parent, int count)
        {
            return Enumerable.Range(0, count).Select(i =>
            {
                var child = new GameObject(i.ToString()).transform;
                child.SetParent(parent);
                return child;
            }).ToArray();
        }
    }
}
