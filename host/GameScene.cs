using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts.Gameplay;
using TMPro;
using UnityEngine;
using static Host.SceneFields;
using UnityEngine.UI;

namespace Host
{
    // What the "Game" scene sets on its objects beyond Unity's defaults (the scene and its prefabs are not part of the
    // source): the prefabs the board makes its pieces from, the art they pick by name, the HUD's parts.
    public static class GameScene
    {
        // The in-level boosters (Board.ActivateCurrentBoost): the HUD has a button, a count and a plus for each.
        private static readonly BoosterType[] boosters = { BoosterType.LollipopBoost, BoosterType.LollipopXBoost };

        // The component each effect's prefab carries where its callers ask for more than a BaseEffect.
        private static readonly Dictionary<EffectType, Type> effectComponents = new Dictionary<EffectType, Type>
        {
            { EffectType.SingleChipExplosion, typeof(ChipsExplosionEffectController) },
            { EffectType.ScoreLabel, typeof(ScoreLabelEffect) },
            { EffectType.GoalDone, typeof(GoalDoneEffectController) },
            { EffectType.Butterfly, typeof(ButterflyEffectController) },
            { EffectType.Lollipop, typeof(LollipopEffectController) },
            { EffectType.ItemSelection, typeof(PositionAnchoredEffect) },
            { EffectType.HighlightBomb, typeof(ItemTypeDependedColorEffectController) },
            { EffectType.TimerBombExplode, typeof(EffectController) },
            { EffectType.StarAchieved, typeof(EffectController) },
            { EffectType.UnivBombBoostEffect, typeof(EffectController) },
            { EffectType.ButterflyBoostEffect, typeof(ItemTypeDependedSpriteEffectController) },
            { EffectType.ColorBombBoostEffect, typeof(ItemTypeDependedSpriteEffectController) },
            { EffectType.TimerBombMatched, typeof(TimerBombMatchedEffectController) },
            { EffectType.UniversalDependantEffect, typeof(UniversalBombDependant) },
            { EffectType.ColorBombCapsEffect, typeof(ColorBombCapsEffect) },
            { EffectType.RabbitEffect, typeof(EffectController) },
            { EffectType.HoneyBearFree, typeof(EffectController) },
            { EffectType.LaddyBugEffect, typeof(EffectController) },
            { EffectType.BottleMatched, typeof(ItemTypeDependedSpriteEffectController) },
        };

        // The effects whose end the game waits for (a goal's piece set free, the timer bombs' blast, a start booster
        // put on the board): each plays a
        // clip, named after the effect, whose event at its end calls its EffectController's CallFinishedAction. A goal's
        // piece is shown by the goal effect, which ends a second after it starts (GoalDoneEffectController.Init): its
        // clip ends soon enough for the piece's flight to the goals panel to land within that second.
        private static readonly Dictionary<EffectType, float> finishedByTheirClip = new Dictionary<EffectType, float>
        {
            { EffectType.RabbitEffect, 0.15f }, { EffectType.HoneyBearFree, 0.15f }, { EffectType.LaddyBugEffect, 0.15f },
            { EffectType.BottleMatched, 0.15f }, { EffectType.TimerBombExplode, 1f },
            { EffectType.UnivBombBoostEffect, 1f }, { EffectType.ColorBombBoostEffect, 1f }, { EffectType.ButterflyBoostEffect, 1f },
        };

        // The prefabs already given their data (Resources keeps each prefab for the whole run).
        private static readonly HashSet<UnityEngine.Object> prepared = new HashSet<UnityEngine.Object>();

        public static void Settings(GameObject[] roots)
        {
            var board = Find<Board>(roots);
            // The board camera shows the camera window of 9x9 cells (Board.FieldWidth/FieldHeight) of Item.SIZE.
            board.BoardCamera.orthographicSize = 10f;
            board.GameItem = Resources.Load<Item>("GameItem");
            board.GameCell = Resources.Load<Cell>("GameCell");
            board.GameGoal = Resources.Load<Goal>("GameGoal");
            // The board's own root for what it parents to the board (Board.pBoardRoot finds it by name).
            Transform boardRoot = Child("Board", board.transform).transform;
            ItemSprites((ItemVisual)Field(board.GameItem, "_itemVisual"));
            CellSprites(board.GameCell);

            Effects((EffectsObject)Field(Find<EffectsPool>(roots), "effectsPool"));
            PhysicsEffects(Find<BoardPhysicsEffects>(roots), boardRoot);

            var gui = Find<SceneGuiGame>(roots);
            Panel(gui.LandscapePanel);
            Panel(gui.PortraitPanel);
            gui.levelNums = new[] { Part<Localize>("LevelNumber", gui.transform) };
            Set(gui, "_boosterButtons", boosters.Select(type => BoosterButton(type, gui.transform)).ToArray());

            // The tutorial's overlay fades in and out as a canvas group.
            object drawer = Field(Find<Tutorial>(roots), "uiTutorialDrawer");
            var fader = (AlphaController)Field(drawer, "alphaController");
            var overlay = fader.gameObject.AddComponent<CanvasAlphaChangeable>();
            Set(overlay, "canvasGroup", fader.gameObject.AddComponent<CanvasGroup>());
            fader.target = overlay;
            // The booster buttons the booster tutorial points at: below the board, or left of it on a landscape screen.
            ((Transform)Field(drawer, "lollypopIconBottom")).position = new Vector3(-1.5f, -8f, 0f);
            ((Transform)Field(drawer, "lollypopXIconBottom")).position = new Vector3(1.5f, -8f, 0f);
            ((Transform)Field(drawer, "lollypopIconLeft")).position = new Vector3(-5f, -1.5f, 0f);
            ((Transform)Field(drawer, "lollypopXIconLeft")).position = new Vector3(-5f, 1.5f, 0f);
        }

        // Item.GetSpriteName (and the pieces a colour bomb recolours): a colour, a colour and its special kind, a coloured colour bomb, or the kind alone.
        private static void ItemSprites(ItemVisual visual)
        {
            visual._sprites.Clear();
            var names = new List<string> { "Flash", "Bubble", "Rubber" };
            foreach (ItemType type in Enum.GetValues(typeof(ItemType)))
            {
                names.Add(type.ToString());
                names.Add(type + "Colored");
                foreach (var special in new[] { "VerticalLine", "HorizontalLine", "Butterfly", "Bomb", "Bottle", "TimerBomb" })
                {
                    names.Add(type + special);
                }
            }
            foreach (string name in names)
            {
                visual._sprites[name] = Resources.Load<Sprite>(name);
            }
        }

        // Cell's sprite arrays are indexed by CellSpritesInfo's spriteInd.
        private static void CellSprites(Cell cell)
        {
            Set(cell, "backSprites", Sprites(CellSpritesInfo.backsInfo));
            Set(cell, "faceSprites", Sprites(CellSpritesInfo.facesInfo));
            Set(cell, "bordersSprites", new[] { "OutsideCorner", "InsideCorner", "Straight" }.Select(n => Resources.Load<Sprite>(n)).ToArray());
            // A spread cell's spreader and a bonus generator's icons are prefabs of their own; the spreader's is saved
            // inactive, as the cell sets it up before showing it (Cell.CreateSpreader).
            var spreader = Resources.Load<UISpreader>("UISpreader").gameObject;
            spreader.SetActive(false);
            Set(cell, "prefab_spreader", spreader);
            Set(cell, "prefab_generator", Resources.Load<GeneratorSpriteSetter>("GeneratorSpriteSetter").gameObject);
        }

        private static Sprite[] Sprites(Dictionary<string, CellSpritesInfo.SpriteInfo> info)
        {
            return info.OrderBy(i => i.Value.spriteInd).Select(i => Resources.Load<Sprite>(i.Key)).ToArray();
        }

        private static void Panel(OrientationPanel panel)
        {
            panel.Goals.AddComponent<TextMeshProUGUI>();
            panel.settingsUIBlocker.SetActive(false);
            panel._lines = new[] { Child("Line1", panel.transform), Child("Line2", panel.transform) };
            panel._stars = Enumerable.Range(1, 3).Select(i => Child("Star" + i, Child("StarRoot" + i, panel.transform).transform).AddComponent<Image>()).ToArray();
            // The goals sit at the top of the screen (the tutorial points at them, goal pieces fly to them).
            panel.GoalsEffectObject.position = new Vector3(0f, 8f, 0f);
            var goalIcons = panel.GoalsEffectObject.gameObject.AddComponent<SuitableItemActivator>();
            goalIcons.spriteItems = new EffectSpriteItem();
            goalIcons.goalSpriteItems = new EffectGoalItem();
            foreach (GoalInfo.GoalType type in Enum.GetValues(typeof(GoalInfo.GoalType)))
            {
                goalIcons.goalSpriteItems[new GoalItem { GoalType = type, ItemType = ItemType.None }] = Child(type.ToString(), panel.GoalsEffectObject);
            }
            foreach (BoosterType type in Enum.GetValues(typeof(BoosterType)))
            {
                if (!boosters.Contains(type))
                {
                    panel.BoosterAmounts.Remove(type);
                    panel.BoosterPositions.Remove(type);
                    panel.BoosterPluses.Remove(type);
                }
            }
        }

        // Each effect is a prefab carrying its controller; the item colours index the score label's colours.
        private static void Effects(EffectsObject pool)
        {
            foreach (EffectType type in Enum.GetValues(typeof(EffectType)))
            {
                Type component;
                if (!effectComponents.TryGetValue(type, out component))
                {
                    component = typeof(BaseEffect);
                }
                var effect = (BaseEffect)Resources.Load("Effects/" + type, component);
                pool[type] = new EffectPoolObject { name = type.ToString(), EffectTransform = effect.transform };
                if (!prepared.Add(effect))
                {
                    continue;
                }
                NoPool(effect);
                if (effect is ScoreLabelEffect label)
                {
                    int colours = Enum.GetValues(typeof(ItemType)).Length - 1;
                    Set(label, "colors", new VertexGradient[colours]);
                    Set(label, "outlineColors", new Color32[colours]);
                }
                if (effect is ColorBombCapsEffect caps)
                {
                    ItemSprites(caps.itemVisual);
                }
                if (effect is UniversalBombDependant dependant)
                {
                    // The piece's sprite by its colour's name.
                    var sprites = (System.Collections.IList)Field(dependant, "sprites");
                    foreach (ItemType colour in Enum.GetValues(typeof(ItemType)))
                    {
                        object named = Activator.CreateInstance(sprites.GetType().GetGenericArguments()[0], true);
                        Set(named, "name", colour.ToString());
                        Set(named, "sprite", Resources.Load<Sprite>(colour.ToString()));
                        sprites.Add(named);
                    }
                }
                if (type == EffectType.UniversalBombEffect)
                {
                    // Child 0 plays the caps' closing animation.
                    Child("Caps", effect.transform).AddComponent<Animator>();
                }
                if (type == EffectType.Butterfly)
                {
                    // Its animator is told what the butterfly carries (ButterflyEffectController.Init).
                    effect.animators = new[] { new BaseEffect.AnimatorInfo { animator = effect.gameObject.AddComponent<Animator>(), stateName = "" } };
                }
                if (finishedByTheirClip.TryGetValue(type, out float clipLength))
                {
                    // The bear's effect plays its own clips (GoalDoneEffectController.InitBearEffect).
                    string[] clips = type == EffectType.RabbitEffect ? new[] { type.ToString(), "rabbit_animation", "rabbit_rotating" } : new[] { type.ToString() };
                    effect.animators = new[] { new BaseEffect.AnimatorInfo { animator = Animator(effect.gameObject, clipLength, clipLength, "CallFinishedAction", clips), stateName = type.ToString() } };
                }
                if (type == EffectType.BombExplosion)
                {
                    // Child 0 plays the blast: its clip's event sets it off within the effect's second.
                    GameObject explosion = PrefabPart<EffectController>("Effects/BombExplosion/Explosion", effect.transform).gameObject;
                    effect.animators = new[] { new BaseEffect.AnimatorInfo { animator = Animator(explosion, 1f, 0.5f, "CallFinishedAction", "explosion"), stateName = "explosion" } };
                }
                if (type == EffectType.BombFor5Explosion || type == EffectType.BombFor9Explosion)
                {
                    // Child 0 shows the bomb's colour and plays the blast (the first or the second one, a second long):
                    // its clip's event sets off the blast halfway through.
                    GameObject bomb = PrefabPart<EffectController>("Effects/" + type + "/Bomb", effect.transform).gameObject;
                    effect.animators = new[] { new BaseEffect.AnimatorInfo { animator = Animator(bomb, 1f, 0.5f, "CallFinishedAction", "bomb_3x3_animation2", "bomb_3x3_animation"), stateName = "" } };
                    var sprites = bomb.AddComponent<SuitableItemActivator>();
                    sprites.spriteItems = new EffectSpriteItem();
                    sprites.goalSpriteItems = new EffectGoalItem();
                    foreach (ItemType colour in Enum.GetValues(typeof(ItemType)))
                    {
                        sprites.spriteItems[new SpriteItem { ItemType = colour, SpecialItemType = SpecialItemType.Bomb }] = Child(colour + "Bomb", bomb.transform);
                    }
                }
            }
        }

        // The sweeps that set off what a line or a bomb reaches are prefabs carrying their handler.
        private static void PhysicsEffects(BoardPhysicsEffects effects, Transform boardRoot)
        {
            Set(effects, "boardRoot", boardRoot);
            Set(effects, "lineBombPhysicEffect", Line("LineBomb", LinePhysicsEffectType.Line));
            Set(effects, "lineAndBombPhysicEffect", Line("LineAndBomb", LinePhysicsEffectType.BombLine));
            Set(effects, "lineAndLineBombPhysicEffect", Line("LineAndLineBomb", LinePhysicsEffectType.LineAndLine));
            Set(effects, "squareBombPhysicEffect", Resources.Load<SquareEffectHandler>("Physics/SquareBomb").transform);
            Set(effects, "bombAndBombPhysicEffect", Resources.Load<SquareEffectHandler>("Physics/BombAndBomb").transform);
        }

        private static Transform Line(string name, LinePhysicsEffectType type)
        {
            var line = Resources.Load<LineEffectHandler>("Physics/" + name);
            Set(line, "lineType", type);
            return line.transform;
        }

        // The pool sets itself on the copies it makes (EffectsPool.GetInstance); an effect's prefab holds none.
        private static void NoPool(BaseEffect effect)
        {
            UnityEngine.Object.DestroyImmediate(effect.effectsPool.gameObject);
            effect.effectsPool = null;
        }

        // An effect inside an effect's prefab, made as a prefab is (its own parts filled).
        private static T PrefabPart<T>(string path, Transform prefab) where T : BaseEffect
        {
            T part = Resources.Load<T>(path);
            NoPool(part);
            part.transform.SetParent(prefab, false);
            return part;
        }

        private static BoosterButton BoosterButton(BoosterType type, Transform parent)
        {
            var light = Part<BoosterLightEffectController>(type + "Button", parent);
            light.Type = type;
            return new BoosterButton { LightEffectController = light, AnimatorCustomInfo = new AnimatorCustomInfo { animator = light.gameObject.AddComponent<Animator>() } };
        }

        // An animator whose clips, one for each state, last length and at eventTime call functionName on its object.
        private static Animator Animator(GameObject target, float length, float eventTime, string functionName, params string[] states)
        {
            var animator = target.AddComponent<Animator>();
            animator.runtimeAnimatorController.animationClips = states.Select(state => new AnimationClip
            {
                name = state, length = length, events = new[] { new AnimationEvent { time = eventTime, functionName = functionName } },
            }).ToArray();
            return animator;
        }

        // A child object (inside a prefab it is part of the prefab).
        private static GameObject Child(string name, Transform parent)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent, false);
            return child;
        }

        // A part of the scene made as its prefab is (the stand-in's placeholder, its own parts filled).
        private static T Part<T>(string name, Transform parent) where T : Component
        {
            T part = UnityEngine.Object.Instantiate(Resources.Load<T>(name), parent);
            part.name = name;
            return part;
        }
    }
}
