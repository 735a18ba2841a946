
/*
 * Builds the scripted tutorial for particular level numbers and a one-off matching hint. TUTORIALS
 * maps each tutorial level to a factory method, and Provide runs that factory on every call, so
 * each scenario gets new step objects and new closures. Most steps leave their board queries in
 * InitAction delegates; TutorialStep.Execute runs these just before drawing, so the current board
 * picks the suggested match, not the board at build time. tutorialTargets separately maps five of
 * those levels to the special item they teach, and can be looked up in either direction.
 */
using System;

using System.Collections.Generic;

using System.Linq;

using Assets.Scripts.Gameplay;


using UnityEngine;

public static class TutorialScenarioProvider
{
	/// <summary>
	/// Highlight radius given to the booster-activation and look-at-goal steps; it is passed to
	/// those steps unchanged.
	/// </summary>
	private const float DEFAULT_RADIUS_FOR_HIGHLIGHT = 78f;

	private const int ACHIEVE_SCORE_TUTORIAL_LEVEL_NUMBER = 1;

	private const int LINE_BOMB_TUTORIAL_LEVEL_NUMBER = 2;

	private const int BOMB_TUTORIAL_LEVEL_NUMBER = 3;

	private const int UNIVERSAL_BOMB_TUTORIAL_LEVEL_NUMBER = 4;

	private const int BONUS_MATCH_TUTORIAL_LEVEL_NUMBER = 5;

	private const int BEARS_TUTORIAL_LEVEL_NUMBER = 6;

	private const int BUTTERFLIES_TUTORIAL_LEVEL_NUMBER = 7;

	private const int LOLLYPOPS_TUTORIAL_LEVEL_NUMBER = 8;

	private const int SPREADER_TUTORIAL_LEVEL_NUMBER = 11;

	private const int COLOR_BOMB_TUTORIAL_LEVEL_NUMBER = 17;

	private const int HONEY_BEARS_TUTORIAL_LEVEL_NUMBER = 26;

	private const int BOTTLES_TUTORIAL_LEVEL_NUMBER = 56;

	private const int LADDYBUG_TUTORIAL_LEVEL_NUMBER = 71;

	public const int CHOCOLATE_TUTORIAL_LEVEL = 101;

	private const int TIMER_BOMBTUTORIAL_LEVEL = 321;

	/// <summary>
	/// Holds only the five levels that introduce a special item; levels such as 1, 5 or 26 have a
	/// tutorial but no target here. Each item type appears once, so the reverse lookup in
	/// GetTutorialLevel finds at most one level.
	/// </summary>
	private static Dictionary<int, SpecialItemType> tutorialTargets = new Dictionary<int, SpecialItemType>
	{

		{
			LINE_BOMB_TUTORIAL_LEVEL_NUMBER,
			SpecialItemType.HorizontalLine
		},

		{
			BOMB_TUTORIAL_LEVEL_NUMBER,
			SpecialItemType.Bomb
		},

		{
			UNIVERSAL_BOMB_TUTORIAL_LEVEL_NUMBER,
			SpecialItemType.Flash
		},

		{
			BUTTERFLIES_TUTORIAL_LEVEL_NUMBER,
			SpecialItemType.Butterfly
		},

		{
			COLOR_BOMB_TUTORIAL_LEVEL_NUMBER,
			SpecialItemType.ColorBomb
		}
	};

	/// <summary>
	/// Stores factories rather than built scenarios, so a scenario's mutable steps and its booster
	/// side effects are never shared between two calls to Provide.
	/// </summary>
	private static readonly Dictionary<int, Func<TutorialScenario>> TUTORIALS = new Dictionary<int, Func<TutorialScenario>>
	{

		{
			ACHIEVE_SCORE_TUTORIAL_LEVEL_NUMBER,
			new Func<TutorialScenario>(AchieveScoreTutorial)
		},

		{
			LINE_BOMB_TUTORIAL_LEVEL_NUMBER,
			new Func<TutorialScenario>(LineBombTutorial)
		},

		{
			BOMB_TUTORIAL_LEVEL_NUMBER,
			new Func<TutorialScenario>(BombTutorial)
		},

		{
			UNIVERSAL_BOMB_TUTORIAL_LEVEL_NUMBER,
			new Func<TutorialScenario>(UniversalBombTutorial)
		},

		{
			BONUS_MATCH_TUTORIAL_LEVEL_NUMBER,
			new Func<TutorialScenario>(BonusMatchTutorial)
		},

		{
			BEARS_TUTORIAL_LEVEL_NUMBER,
			new Func<TutorialScenario>(BearsTutorial)
		},

		{
			BUTTERFLIES_TUTORIAL_LEVEL_NUMBER,
			new Func<TutorialScenario>(BatterfliesTutorial)
		},

		{
			LOLLYPOPS_TUTORIAL_LEVEL_NUMBER,
			new Func<TutorialScenario>(LollypopsTutorial)
		},

		{
			SPREADER_TUTORIAL_LEVEL_NUMBER,
			new Func<TutorialScenario>(SpreaderTutorial)
		},

		{
			COLOR_BOMB_TUTORIAL_LEVEL_NUMBER,
			new Func<TutorialScenario>(ColorBombTutorial)
		},

		{
			HONEY_BEARS_TUTORIAL_LEVEL_NUMBER,
			new Func<TutorialScenario>(HoneyBearsTutorial)
		},

		{
			BOTTLES_TUTORIAL_LEVEL_NUMBER,
			new Func<TutorialScenario>(BottlesTutorial)
		},

		{
			LADDYBUG_TUTORIAL_LEVEL_NUMBER,
			new Func<TutorialScenario>(LaddybugTutorial)
		},

		{
			CHOCOLATE_TUTORIAL_LEVEL,
			new Func<TutorialScenario>(ChocolateTutorial)
		},

		{
			TIMER_BOMBTUTORIAL_LEVEL,
			new Func<TutorialScenario>(TimerBombTutorial)
		}
	};

	/// <summary>
	/// Yields the dictionary's live key collection, so any level with a factory counts as a
	/// tutorial level, whether or not it has a special-item target.
	/// </summary>
	public static IEnumerable<int> TutorialLevels
	{
		get
		{
			return TutorialScenarioProvider.TUTORIALS.Keys;
		}
	}

	/// <summary>
	/// Scans the keys for the one whose value equals itemType. A type with no entry, such as
	/// TimerBomb, gives default(int) = 0, which is not a key of either table.
	/// </summary>
	public static int GetTutorialLevel(SpecialItemType itemType)
	{
		return TutorialScenarioProvider.tutorialTargets.Keys.FirstOrDefault((int key) => TutorialScenarioProvider.tutorialTargets[key] == itemType);
	}

	/// <summary>
	/// For a level without an entry, TryGetValue leaves result at the enum's zero value; for
	/// example, level 1 or level 26 returns that default rather than failing.
	/// </summary>
	public static SpecialItemType GetTutorialTarget(int level)
	{
		SpecialItemType result;
		TutorialScenarioProvider.tutorialTargets.TryGetValue(level, out result);
		return result;
	}

	/// <summary>
	/// Gives null for any level without a factory, e.g. 9. Because the factory runs on each call,
	/// its side effects repeat; calling Provide(8) twice grants the lollipop boosters twice.
	/// </summary>
	public static TutorialScenario Provide(int levelNumber)
	{
		return TutorialScenarioProvider.TUTORIALS.ContainsKey(levelNumber) ? TutorialScenarioProvider.TUTORIALS[levelNumber].Invoke() : null;
	}

	/// <summary>
	/// Searches in two passes. The first pass picks a random plain match from the two
	/// MatchSuggestionType kinds. Only if it finds nothing does the second pass look for a bonus
	/// match. The pass that succeeded decides the step type. If both passes fail, an error is
	/// logged and null is returned.
	/// </summary>
	public static TutorialScenario ProvideMatchingHelp()
	{
		SuggestionInfo suggestionInfo = MatchSuggestor.FindSuggestedMatch3Combination(new ISuggestionType[]
		{
			new MatchSuggestionType(3),
			new MatchSuggestionType(4, 15)
		}, FindingSuggestionOption.Random, null, true);
		// The result is saved here because suggestionInfo is overwritten by the fallback search,
		// and the step type chosen below still has to know which pass succeeded.
		bool flag = suggestionInfo != null;
		if (!flag)
		{
			suggestionInfo = MatchSuggestor.FindSuggestedMatch3Combination(new ISuggestionType[]
			{
				new BonusMatchSuggestionType()
			}, FindingSuggestionOption.Random, null, false);
		}
		TutorialScenario result;
		if (suggestionInfo == null)
		{
			Debug.LogError("cant find suggestion will help player");
			result = null;
		}
		else
		{
			TutorialScenario tutorialScenario = new TutorialScenario
			{
				IntellectSuggestion = new AchieveGoalSuggestionType(GoalInfo.GoalType.Empty)
			};
			bool flag2 = flag;
			if (flag2)
			{
				// The suggestion was found up front, so this step is filled in directly and needs
				// no InitAction.
				SuggestedMatchTutorialStep item = new SuggestedMatchTutorialStep
				{
					LocalizeString = Localization.Value("tutorial.help_match", true),
					SuggestionInfo = suggestionInfo
				};
				tutorialScenario.Steps.Add(item);
			}
			else
			{
				// A fallback bonus match gets an instant step that has no message text.
				InstantSuggestedMatchTutorialStep item2 = new InstantSuggestedMatchTutorialStep
				{
					SuggestionInfo = suggestionInfo
				};
				tutorialScenario.Steps.Add(item2);
			}
			result = tutorialScenario;
		}
		return result;
	}

	/// <summary>
	/// Adds one LollipopBoost and one LollipopXBoost to the local count before the steps run, so
	/// the player has something to activate. The four steps go in pairs: activate the X booster and
	/// use it at the board centre, then activate the plain booster and use it on a bear cell.
	/// </summary>
	private static TutorialScenario LollypopsTutorial()
	{
		PlayerProfile.ChangeBoostersLocalAmount(BoosterType.LollipopBoost, 1);
		PlayerProfile.ChangeBoostersLocalAmount(BoosterType.LollipopXBoost, 1);
		TutorialScenario tutorialScenario = new TutorialScenario
		{
			Steps = new List<TutorialStep>(),
			IntellectSuggestion = new AchieveGoalSuggestionType(GoalInfo.GoalType.Empty)
		};
		ActivateBoosterTutorialStep activateBoosterTutorialStep = new ActivateBoosterTutorialStep
		{
			LocalizeString = Localization.Value("tutorial.gold_scissors_1", true),
			TargetBoosterType = BoosterType.LollipopXBoost,
			Radius = DEFAULT_RADIUS_FOR_HIGHLIGHT
		};
		tutorialScenario.Steps.Add(activateBoosterTutorialStep);
		UseBoosterTutorialStep useBoosterTutorialStep = new UseBoosterTutorialStep
		{
			LocalizeString = Localization.Value("tutorial.gold_scissors_2", true)
		};
		// The target is resolved when the step starts, so it reflects the board after the earlier
		// steps rather than the board when Provide was called.
		useBoosterTutorialStep.InitAction = delegate
		{
			useBoosterTutorialStep.TargetPosition = TutorialScenarioProvider.GetTargetForLollypopX();
		};
		tutorialScenario.Steps.Add(useBoosterTutorialStep);
		activateBoosterTutorialStep = new ActivateBoosterTutorialStep
		{
			LocalizeString = Localization.Value("tutorial.scissors_1", true),
			TargetBoosterType = BoosterType.LollipopBoost,
			Radius = DEFAULT_RADIUS_FOR_HIGHLIGHT
		};
		tutorialScenario.Steps.Add(activateBoosterTutorialStep);
		UseBoosterTutorialStep useBoosterTutorialStep2 = new UseBoosterTutorialStep
		{
			LocalizeString = Localization.Value("tutorial.scissors_2", true)
		};
		useBoosterTutorialStep2.InitAction = delegate
		{
			useBoosterTutorialStep2.TargetPosition = TutorialScenarioProvider.GetTargetForLollypop();
		};
		tutorialScenario.Steps.Add(useBoosterTutorialStep2);
		// Sets each local count back to the saved count by applying the difference. For example,
		// saved 0 and local 1 after the unused grant gives a change of -1; if the player spent the
		// booster, local 0 gives a change of 0.
		tutorialScenario.ResetPlayerData = delegate
		{
			int boostersAmount = PlayerProfile.GetBoostersAmount(BoosterType.LollipopBoost);
			int boostersAmount2 = SaveManager.GetBoostersAmount(BoosterType.LollipopBoost);
			PlayerProfile.ChangeBoostersLocalAmount(BoosterType.LollipopBoost, boostersAmount2 - boostersAmount);
			boostersAmount = PlayerProfile.GetBoostersAmount(BoosterType.LollipopXBoost);
			boostersAmount2 = SaveManager.GetBoostersAmount(BoosterType.LollipopXBoost);
			PlayerProfile.ChangeBoostersLocalAmount(BoosterType.LollipopXBoost, boostersAmount2 - boostersAmount);
		};
		return tutorialScenario;
	}

	/// <summary>
	/// One match step, steered towards (1,2), for a match that serves the goal. It is followed by a
	/// look-at step that points at the goals display.
	/// </summary>
	private static TutorialScenario BearsTutorial()
	{
		TutorialScenario tutorialScenario = new TutorialScenario
		{
			IntellectSuggestion = new AchieveGoalSuggestionType(GoalInfo.GoalType.Empty)
		};
		{
			SuggestedMatchTutorialStep suggestedMatchTutorialStep = new SuggestedMatchTutorialStep
			{
				LocalizeString = Localization.Value("tutorial.bears_1", true)
			};
			suggestedMatchTutorialStep.InitAction = delegate
			{
				// If no match is found, SuggestionInfo is left unset and the step's own checks
				// decide whether it can run.
				SuggestionInfo suggestionInfo = MatchSuggestor.FindSuggestedMatch3Combination(new AchieveGoalSuggestionType(GoalInfo.GoalType.Empty), FindingSuggestionOption.Any, new Position(1, 2));
				if (suggestionInfo != null)
				{
					suggestedMatchTutorialStep.SuggestionInfo = suggestionInfo;
				}
			};
			tutorialScenario.Steps.Add(suggestedMatchTutorialStep);
		}
		LookAtTutorialStep lookAtTutorialStep = new LookAtTutorialStep();
		lookAtTutorialStep.UseAutofade = false;
		// Both names refer to the same object, so the UseAutofade = false set above still applies.
		LookAtTutorialStep lookAtTutorialStep2 = lookAtTutorialStep;
		lookAtTutorialStep2.LocalizeString = Localization.Value("tutorial.bears_2", true);
		lookAtTutorialStep2.Radius = DEFAULT_RADIUS_FOR_HIGHLIGHT;
		lookAtTutorialStep2.InitAction = delegate
		{
			// The lambda reads the position each time it is invoked, not once when InitAction
			// runs, so a moving goals display is followed.
			lookAtTutorialStep2.FindTargetPositionFunc = (() => SingleScript<SceneGuiGame>.Instance.GoalsEffectObject.position);
		};
		tutorialScenario.Steps.Add(lookAtTutorialStep2);
		return tutorialScenario;
	}

	/// <summary>
	/// The first step suggests a match that creates a butterfly, preferring (3,2). The second
	/// suggests activating it, preferring (3,1).
	/// </summary>
	private static TutorialScenario BatterfliesTutorial()
	{
		TutorialScenario tutorialScenario = new TutorialScenario
		{
			IntellectSuggestion = new AchieveGoalSuggestionType(GoalInfo.GoalType.Empty)
		};
		{
			SuggestedMatchTutorialStep suggestedMatchTutorialStep = new SuggestedMatchTutorialStep
			{
				LocalizeString = Localization.Value("tutorial.butterfly_1", true)
			};
			suggestedMatchTutorialStep.InitAction = delegate
			{
				SuggestionInfo suggestionInfo = MatchSuggestor.FindSuggestedMatch3Combination(new CreateSpecialItemSuggestionType(SpecialItemType.Butterfly), FindingSuggestionOption.Any, new Position(3, 2));
				if (suggestionInfo != null)
				{
					suggestedMatchTutorialStep.SuggestionInfo = suggestionInfo;
				}
			};
			tutorialScenario.Steps.Add(suggestedMatchTutorialStep);
		}
		{
			SuggestedMatchTutorialStep suggestedMatchTutorialStep = new SuggestedMatchTutorialStep
			{
				LocalizeString = Localization.Value("tutorial.butterfly_2", true)
			};
			suggestedMatchTutorialStep.InitAction = delegate
			{
				// Registers (4,5) with ButterflyTargetsFinder before searching, which runs again
				// each time this step is executed.
				ButterflyTargetsFinder.AddPredefinedTarget(new Position(4, 5));
				SuggestionInfo suggestionInfo = MatchSuggestor.FindSuggestedMatch3Combination(new ActivateSpecialItemSuggestionType(SpecialItemType.Butterfly), FindingSuggestionOption.Any, new Position(3, 1));
				if (suggestionInfo != null)
				{
					suggestedMatchTutorialStep.SuggestionInfo = suggestionInfo;
				}
			};
			tutorialScenario.Steps.Add(suggestedMatchTutorialStep);
		}
		return tutorialScenario;
	}

	/// <summary>
	/// One step that takes any suggestion type near (3,3), with the search's last flag set to
	/// false.
	/// </summary>
	private static TutorialScenario BonusMatchTutorial()
	{
		TutorialScenario tutorialScenario = new TutorialScenario
		{
			IntellectSuggestion = new AchieveGoalSuggestionType(GoalInfo.GoalType.Empty)
		};
		SuggestedMatchTutorialStep suggestedMatchTutorialStep = new SuggestedMatchTutorialStep
		{
			LocalizeString = Localization.Value("tutorial.bonus_match_1", true)
		};
		suggestedMatchTutorialStep.InitAction = delegate
		{
			SuggestionInfo suggestionInfo = MatchSuggestor.FindSuggestedMatch3Combination(MatchSuggestor.AnySuggestionType, FindingSuggestionOption.Any, new Position(3, 3), false);
			if (suggestionInfo != null)
			{
				suggestedMatchTutorialStep.SuggestionInfo = suggestionInfo;
			}
		};
		tutorialScenario.Steps.Add(suggestedMatchTutorialStep);
		return tutorialScenario;
	}

	private static TutorialScenario HoneyBearsTutorial()
	{
		TutorialScenario tutorialScenario = new TutorialScenario
		{
			IntellectSuggestion = new AchieveGoalSuggestionType(GoalInfo.GoalType.Empty)
		};
		SuggestedMatchTutorialStep suggestedMatchTutorialStep = new SuggestedMatchTutorialStep
		{
			LocalizeString = Localization.Value("tutorial.honey_bears_1", true)
		};
		suggestedMatchTutorialStep.InitAction = delegate
		{
			SuggestionInfo suggestionInfo = MatchSuggestor.FindSuggestedMatch3Combination(new AchieveGoalSuggestionType(GoalInfo.GoalType.Empty), FindingSuggestionOption.Random, null);
			if (suggestionInfo != null)
			{
				suggestedMatchTutorialStep.SuggestionInfo = suggestionInfo;
				// Besides the match itself, highlights the goal-blocking cells next to it, which
				// GetExplodedGoalsPositionsNearMatch collects.
				suggestedMatchTutorialStep.AdditionalPositionsToHighlight = TutorialScenarioProvider.GetExplodedGoalsPositionsNearMatch(suggestionInfo.MatchedPositions);
			}
		};
		tutorialScenario.Steps.Add(suggestedMatchTutorialStep);
		return tutorialScenario;
	}

	/// <summary>
	/// Uses the Bottle goal for the suggestion search, preferring (2,5). The match step is followed
	/// by a text-only message step.
	/// </summary>
	private static TutorialScenario LaddybugTutorial()
	{
		TutorialScenario tutorialScenario = new TutorialScenario
		{
			IntellectSuggestion = new AchieveGoalSuggestionType(GoalInfo.GoalType.Bottle)
		};
		SuggestedMatchTutorialStep firstStep = new SuggestedMatchTutorialStep
		{
			LocalizeString = Localization.Value("tutorial.lift_blanket_1", true)
		};
		firstStep.InitAction = delegate
		{
			Position preferPosition = new Position(2, 5);
			SuggestionInfo suggestionInfo = MatchSuggestor.FindSuggestedMatch3Combination(new AchieveGoalSuggestionType(GoalInfo.GoalType.Bottle), FindingSuggestionOption.Random, preferPosition);
			if (suggestionInfo != null)
			{
				firstStep.SuggestionInfo = suggestionInfo;
			}
		};
		tutorialScenario.Steps.Add(firstStep);
		MessageTutorialStep messageTutorialStep = new MessageTutorialStep
		{
			LocalizeString = Localization.Value("tutorial.lift_laddybug_1", true)
		};
		tutorialScenario.Steps.Add(messageTutorialStep);
		return tutorialScenario;
	}

	/// <summary>
	/// One step that suggests activating a timer bomb already on the board, preferring (3,4).
	/// </summary>
	private static TutorialScenario TimerBombTutorial()
	{
		TutorialScenario tutorialScenario = new TutorialScenario
		{
			IntellectSuggestion = new AchieveGoalSuggestionType(GoalInfo.GoalType.Empty)
		};
		SuggestedMatchTutorialStep suggestedMatchTutorialStep = new SuggestedMatchTutorialStep
		{
			LocalizeString = Localization.Value("tutorial.timer_bomb", true)
		};
		suggestedMatchTutorialStep.InitAction = delegate
		{
			Position preferPosition = new Position(3, 4);
			SuggestionInfo suggestionInfo = MatchSuggestor.FindSuggestedMatch3Combination(new ActivateSpecialItemSuggestionType(SpecialItemType.TimerBomb), FindingSuggestionOption.Random, preferPosition);
			if (suggestionInfo != null)
			{
				suggestedMatchTutorialStep.SuggestionInfo = suggestionInfo;
			}
		};
		tutorialScenario.Steps.Add(suggestedMatchTutorialStep);
		return tutorialScenario;
	}

	/// <summary>
	/// Same shape as HoneyBearsTutorial, but with a preferred position of (5,3).
	/// </summary>
	private static TutorialScenario ChocolateTutorial()
	{
		TutorialScenario tutorialScenario = new TutorialScenario
		{
			IntellectSuggestion = new AchieveGoalSuggestionType(GoalInfo.GoalType.Empty)
		};
		SuggestedMatchTutorialStep suggestedMatchTutorialStep = new SuggestedMatchTutorialStep
		{
			LocalizeString = Localization.Value("tutorial.chocolate_1", true)
		};
		suggestedMatchTutorialStep.InitAction = delegate
		{
			Position preferPosition = new Position(5, 3);
			SuggestionInfo suggestionInfo = MatchSuggestor.FindSuggestedMatch3Combination(new AchieveGoalSuggestionType(GoalInfo.GoalType.Empty), FindingSuggestionOption.Random, preferPosition);
			if (suggestionInfo != null)
			{
				suggestedMatchTutorialStep.SuggestionInfo = suggestionInfo;
				suggestedMatchTutorialStep.AdditionalPositionsToHighlight = TutorialScenarioProvider.GetExplodedGoalsPositionsNearMatch(suggestionInfo.MatchedPositions);
			}
		};
		tutorialScenario.Steps.Add(suggestedMatchTutorialStep);
		return tutorialScenario;
	}

	/// <summary>
	/// Sets DisableLollypops on the scenario. The search passes a null suggestion type with option
	/// Any near (2,2), and a message step follows.
	/// </summary>
	private static TutorialScenario SpreaderTutorial()
	{
		TutorialScenario tutorialScenario = new TutorialScenario
		{
			IntellectSuggestion = new AchieveGoalSuggestionType(GoalInfo.GoalType.Bottle),
			DisableLollypops = true
		};
		SuggestedMatchTutorialStep firstStep = new SuggestedMatchTutorialStep
		{
			LocalizeString = Localization.Value("tutorial.spreader_1", true)
		};
		firstStep.InitAction = delegate
		{
			Position preferPosition = new Position(2, 2);
			SuggestionInfo suggestionInfo = MatchSuggestor.FindSuggestedMatch3Combination(null, FindingSuggestionOption.Any, preferPosition, false);
			if (suggestionInfo != null)
			{
				firstStep.SuggestionInfo = suggestionInfo;
			}
		};
		tutorialScenario.Steps.Add(firstStep);
		MessageTutorialStep messageTutorialStep = new MessageTutorialStep
		{
			LocalizeString = Localization.Value("tutorial.spreader_2", true)
		};
		tutorialScenario.Steps.Add(messageTutorialStep);
		return tutorialScenario;
	}

	private static TutorialScenario AchieveScoreTutorial()
	{
		// Unlike most values here, this one is read when the scenario is built, so the board's
		// goal must already be set before Provide(1) is called.
		string matchingText = string.Format((Localization.Value("tutorial.achieve_score_1", false)), SingleScript<Board>.I.Goal.MaxGoalCounter);
		// Three match steps share the "tutorial.match" text; the formatted score text goes on the
		// final look-at step.
		return TutorialScenarioProvider.MatchAndLookAtGoalTutorial(3, Localization.Value("tutorial.match", true), matchingText);
	}

	private static TutorialScenario BottlesTutorial()
	{
		// One match step followed by the look-at-goal step.
		return TutorialScenarioProvider.MatchAndLookAtGoalTutorial(1, Localization.Value("tutorial.bottles_1", true), Localization.Value("tutorial.bottles_2", true));
	}

	private static TutorialScenario BombTutorial()
	{
		// Keys are the prefix plus "1" and "2", e.g. "tutorial.bomb_1" for creating the bomb and
		// "tutorial.bomb_2" for activating it. The first search prefers (0,6).
		return TutorialScenarioProvider.CreateTutorialForTwoMatches("tutorial.bomb_", new CreateSpecialItemSuggestionType(SpecialItemType.Bomb), new ActivateSpecialItemSuggestionType(SpecialItemType.Bomb), new AchieveGoalSuggestionType(GoalInfo.GoalType.Empty), new Position(0, 6), null);
	}

	private static TutorialScenario UniversalBombTutorial()
	{
		return TutorialScenarioProvider.CreateTutorialForTwoMatches("tutorial.universal_", new CreateSpecialItemSuggestionType(SpecialItemType.Flash), new ActivateSpecialItemSuggestionType(SpecialItemType.Flash), new AchieveGoalSuggestionType(GoalInfo.GoalType.Empty), new Position(3, 5), null);
	}

	private static TutorialScenario LineBombTutorial()
	{
		// Passes no preferred position for either step.
		return TutorialScenarioProvider.CreateTutorialForTwoMatches("tutorial.line_bomb_", new CreateSpecialItemSuggestionType(SpecialItemType.HorizontalLine), new ActivateSpecialItemSuggestionType(SpecialItemType.HorizontalLine), new AchieveGoalSuggestionType(GoalInfo.GoalType.Empty), null, null);
	}

	private static TutorialScenario ColorBombTutorial()
	{
		Position secondStepPreferPosition = new Position(4, 0);
		// The only two-match tutorial whose overall suggestion uses the Spread goal rather than
		// Empty. Only its second step has a preferred position, (4,0).
		return TutorialScenarioProvider.CreateTutorialForTwoMatches("tutorial.color_bomb_", new CreateSpecialItemSuggestionType(SpecialItemType.ColorBomb), new ActivateSpecialItemSuggestionType(SpecialItemType.ColorBomb), new AchieveGoalSuggestionType(GoalInfo.GoalType.Spread), null, secondStepPreferPosition);
	}

	/// <summary>
	/// Adds matchesCount match steps, then one look-at step. With matchesCount 0 only the look-at
	/// step remains. Each match step searches for a random goal-serving match only when it starts,
	/// so consecutive steps see the board left by the previous match.
	/// </summary>
	private static TutorialScenario MatchAndLookAtGoalTutorial(int matchesCount, string firstStepLocalization, string secondStepLocalization)
	{
		TutorialScenario tutorialScenario = new TutorialScenario
		{
			IntellectSuggestion = new AchieveGoalSuggestionType(GoalInfo.GoalType.Empty)
		};
		for (int i = 0; i < matchesCount; i++)
		{
			// Declared inside the loop, so each InitAction closure captures its own step; a
			// variable outside the loop would make every delegate fill in the last step.
			SuggestedMatchTutorialStep suggestedMatchTutorialStep = new SuggestedMatchTutorialStep
			{
				LocalizeString = firstStepLocalization
			};
			suggestedMatchTutorialStep.InitAction = delegate
			{
				SuggestionInfo suggestionInfo = MatchSuggestor.FindSuggestedMatch3Combination(new AchieveGoalSuggestionType(GoalInfo.GoalType.Empty), FindingSuggestionOption.Random, null);
				if (suggestionInfo != null)
				{
					suggestedMatchTutorialStep.SuggestionInfo = suggestionInfo;
				}
			};
			tutorialScenario.Steps.Add(suggestedMatchTutorialStep);
		}
		LookAtTutorialStep lookAtTutorialStep = new LookAtTutorialStep();
		lookAtTutorialStep.UseAutofade = false;
		LookAtTutorialStep lookAtTutorialStep2 = lookAtTutorialStep;
		lookAtTutorialStep2.LocalizeString = secondStepLocalization;
		lookAtTutorialStep2.Radius = DEFAULT_RADIUS_FOR_HIGHLIGHT;
		lookAtTutorialStep2.InitAction = delegate
		{
			lookAtTutorialStep2.FindTargetPositionFunc = (() => SingleScript<SceneGuiGame>.Instance.GoalsEffectObject.position);
		};
		tutorialScenario.Steps.Add(lookAtTutorialStep2);
		return tutorialScenario;
	}

	/// <summary>
	/// Ignores matched cells that contain a cage. It then collects every uncaged, goal-blocking
	/// neighbour of the remaining cells. There is no de-duplication, so a cell next to two matched
	/// positions is listed twice, and an empty or fully caged match gives an empty list.
	/// </summary>
	private static List<Position> GetExplodedGoalsPositionsNearMatch(List<Position> matchedPositions)
	{
		IEnumerable<Position> enumerable = from x in matchedPositions
		where !SingleScript<Board>.Instance.GetCell(x).ContainsCellType(CellType.Cage)
		select x;
		List<Position> list = new List<Position>();
		foreach (Position position in enumerable)
		{
			IEnumerable<Cell> enumerable2 = from y in SingleScript<Board>.Instance.GetNeighbourCells(position)
			where y.IsBlockingGoals && !y.ContainsCellType(CellType.Cage)
			select y;
			foreach (Cell cell in enumerable2)
			{
				list.Add(cell.Position);
			}
		}
		return list;
	}

	/// <summary>
	/// The closures capture the parameters, so the searches run with them when each step starts. A
	/// null preferred position is passed to the finder unchanged.
	/// </summary>
	private static TutorialScenario CreateTutorialForTwoMatches(string localizationPrefix, ISuggestionType firstStepSuggestion, ISuggestionType secondStepSuggestion, ISuggestionType intellectSuggestionType, Position firstStepPreferPosition = null, Position secondStepPreferPosition = null)
	{
		TutorialScenario tutorialScenario = new TutorialScenario
		{
			IntellectSuggestion = intellectSuggestionType
		};
		{
			SuggestedMatchTutorialStep suggestedMatchTutorialStep = new SuggestedMatchTutorialStep
			{
				LocalizeString = Localization.Value(localizationPrefix + "1", true)
			};
			suggestedMatchTutorialStep.InitAction = delegate
			{
				Position preferPosition = firstStepPreferPosition;
				SuggestionInfo suggestionInfo = MatchSuggestor.FindSuggestedMatch3Combination(firstStepSuggestion, FindingSuggestionOption.Random, preferPosition);
				if (suggestionInfo != null)
				{
					suggestedMatchTutorialStep.SuggestionInfo = suggestionInfo;
				}
			};
			tutorialScenario.Steps.Add(suggestedMatchTutorialStep);
		}
		{
			SuggestedMatchTutorialStep suggestedMatchTutorialStep = new SuggestedMatchTutorialStep
			{
				LocalizeString = Localization.Value(localizationPrefix + "2", true)
			};
			suggestedMatchTutorialStep.InitAction = delegate
			{
				Position preferPosition = secondStepPreferPosition;
				SuggestionInfo suggestionInfo = MatchSuggestor.FindSuggestedMatch3Combination(secondStepSuggestion, FindingSuggestionOption.Random, preferPosition);
				if (suggestionInfo != null)
				{
					suggestedMatchTutorialStep.SuggestionInfo = suggestionInfo;
				}
			};
			tutorialScenario.Steps.Add(suggestedMatchTutorialStep);
		}
		return tutorialScenario;
	}

	private static Position GetTargetForLollypopX()
	{
		// Integer division picks the middle cell, with the first coordinate from the column count:
		// a 9×9 field gives (4,4), and an 8×8 field also gives (4,4).
		return new Position(SingleScript<Board>.Instance.Game.field.ColumnsCount / 2, SingleScript<Board>.Instance.Game.field.RowsCount / 2);
	}

	private static Position GetTargetForLollypop()
	{
		// The level's goal must be a FindBearsGoal; otherwise the as-cast yields null.
		FindBearsGoal findBearsGoal = SingleScript<Board>.Instance.Goal as FindBearsGoal;
		// Considers only bears spread over exactly two positions. It returns a still-blocking cell
		// of the first such bear that also has one non-blocking cell, i.e. a half-uncovered bear.
		// It returns null if there is none.
		IEnumerable<List<Position>> enumerable = from x in findBearsGoal.GetBearPositions()
		where x.Count == 2
		select x;
		foreach (List<Position> list in enumerable)
		{
			Position position = list.FirstOrDefault((Position x) => SingleScript<Board>.Instance.GetCell(x).IsBlockingGoals);
			bool flag = position != null;
			if (flag)
			{
				bool flag2 = list.Any((Position x) => !SingleScript<Board>.Instance.GetCell(x).IsBlockingGoals);
				if (flag2)
				{
					return position;
				}
			}
		}
		return null;
	}
}
