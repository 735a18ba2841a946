/*
 * Runs per-level tutorials on the board. Once the board reports initialization, it loads the
 * scenario for the current level and starts it on the next window hide. On levels 1 to 5, three
 * wrong swaps in a row start a matching-help scenario. On level 101, the level's scenario runs
 * again if the second swap leaves the goal counter where the first swap left it. A board reset
 * clears all counters and subscriptions, then re-arms the init handler through Init.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    /// <summary>
    /// Checked in WrongSwappedItemsEventHandler; any successful swap sets the count back to zero.
    /// </summary>
    private const int WRONG_MOVES_IN_ROW_TO_CALL_MATCH_HELPER = 3;
    /// <summary>
    /// Compared against levelNumber, which is the profile level plus one, so profile levels 0 to 4
    /// get this help.
    /// </summary>
    private const int MAX_LEVEL_TO_HELP_MATCHING = 5;

    [SerializeField]
    private UITutorialDrawer uiTutorialDrawer;

    private TutorialScenarioExecuter tutorialScenarioExecuter = new TutorialScenarioExecuter();

    private TutorialScenario tutorialScenario;

    private int levelNumber;

    private int wrongSwapsDone;

    /// <summary>
    /// Set when the level-101 handler unsubscribes itself, so OnDestroy skips a second unsubscribe.
    /// </summary>
    private bool additionalChocolateTutorialDoneItsWork;

    private int swapsDone;

    /// <summary>
    /// Goal counter recorded on the first level-101 swap and compared on the second.
    /// </summary>
    private int lastTurnChocolateLeft;

    void Awake()
    {
        // Reset ends by calling Init, so the tutorial is armed again for the next board start.
        SingleScript<Board>.I.ResetedEvent += Reset;
        Init();
    }

    public void Init()
    {
        SingleScript<Board>.Instance.InitiedEvent += InitedEventHandler;
        uiTutorialDrawer.Init();
        // Inactive until ExecuteScenario runs a scenario.
        gameObject.SetActive(false);
    }

    void Reset()
    {
        if(tutorialScenario != null && tutorialScenario.ResetPlayerData != null)
        {
            tutorialScenario.ResetPlayerData();
        }
        tutorialScenario = null;
        levelNumber = 0;
        wrongSwapsDone = 0;
        additionalChocolateTutorialDoneItsWork = false;
        swapsDone = 0;
        lastTurnChocolateLeft = 0;
        // Every handler InitedEventHandler may have added is removed before Init subscribes again;
        // removing a delegate that was never added does nothing, so this is harmless on any level.
        SingleScript<Board>.I.InitiedEvent -= InitedEventHandler;
        WindowController.Hide_Event -= Hide_EventHandler;
        SingleScript<Board>.I.ItemsSuccessfullySwappedEvent -= ItemsSuccessfullySwappedEventHandler;
        SingleScript<Board>.I.WrongSwappedItemsEvent -= WrongSwappedItemsEventHandler;
        SingleScript<Board>.I.ItemsSuccessfullySwappedEvent -= GiveAdditionalTutorialForChocolate;
        Init();
    }

    private void InitedEventHandler(int level)
    {
        // The event argument is replaced by the profile's level. For example, profile level 4
        // gives levelNumber 5, which still gets the wrong-swap helper.
        level = PlayerProfile.CurrentGameInfoStateLevel();
        levelNumber = level + 1;
        // One-shot: the handler removes itself on its first call.
        SingleScript<Board>.Instance.InitiedEvent -= InitedEventHandler;
        WarmUp();

        if (tutorialScenario != null)
        {
            uiTutorialDrawer.Activate();
        }
        // The drawer is activated now, but the scenario only starts in Hide_EventHandler, when a
        // window next hides.
        WindowController.Hide_Event += Hide_EventHandler;

        if (levelNumber <= MAX_LEVEL_TO_HELP_MATCHING)
        {
            SingleScript<Board>.Instance.ItemsSuccessfullySwappedEvent += ItemsSuccessfullySwappedEventHandler;
            SingleScript<Board>.Instance.WrongSwappedItemsEvent += WrongSwappedItemsEventHandler;
        }
        else if (levelNumber == 101)
        {
            SingleScript<Board>.Instance.ItemsSuccessfullySwappedEvent += GiveAdditionalTutorialForChocolate;
        }
    }

    void OnDestroy()
    {
        // The drawer is a plain serialized object, so the engine does not call its OnDestroy.
        uiTutorialDrawer.OnDestroy();
        // Mirrors the subscriptions made in InitedEventHandler; Exists guards against the board
        // already being gone.
        if (SingleScript<Board>.Exists && levelNumber <= MAX_LEVEL_TO_HELP_MATCHING)
        {
            SingleScript<Board>.Instance.ItemsSuccessfullySwappedEvent -= ItemsSuccessfullySwappedEventHandler;
            SingleScript<Board>.Instance.WrongSwappedItemsEvent -= WrongSwappedItemsEventHandler;
        }
        else if (levelNumber == 101 && additionalChocolateTutorialDoneItsWork == false && SingleScript<Board>.Exists)
        {
            SingleScript<Board>.Instance.ItemsSuccessfullySwappedEvent -= GiveAdditionalTutorialForChocolate;
        }
        if (tutorialScenario != null && tutorialScenario.ResetPlayerData != null)
        {
            tutorialScenario.ResetPlayerData();
        }
    }

    private void WarmUp()
    {
        tutorialScenario = TutorialScenarioProvider.Provide(levelNumber);
        if (tutorialScenario != null && tutorialScenario.DisableLollypops)
        {
            SingleScript<SceneGuiGame>.I.CanShowBoostersButtons = false;
        }
    }

    private void Hide_EventHandler(object obj)
    {
        // Only the first hide after init starts the scenario. ExecuteScenario returns at once when
        // the level has no scenario.
        WindowController.Hide_Event -= Hide_EventHandler;

        ExecuteScenario(tutorialScenario);
    }

    private void ExecuteScenario(TutorialScenario scenario)
    {
        if (scenario == null)
        {
            return;
        }

        // The object stays active only while a scenario runs. The completion callback deactivates
        // it and sets the board's suggestion type to the scenario's IntellectSuggestion.
        gameObject.SetActive(true);
        tutorialScenarioExecuter.Execute(scenario, uiTutorialDrawer, () =>
            {
                gameObject.SetActive(false);
                SingleScript<Board>.Instance.CurrentSuggestionType = new ISuggestionType[] { scenario.IntellectSuggestion };
            });
    }

    public void SkipTutorial()
    {
        // InterruptTutorial is passed as the drawer's Hide callback; it ends the executer's run
        // with interrupted set to true.
        uiTutorialDrawer.Hide(InterruptTutorial);
    }

    private void InterruptTutorial()
    {
        tutorialScenarioExecuter.TutorialDone(true);
    }

    private void CallMatchingHelpTutorial()
    {
        ExecuteScenario(TutorialScenarioProvider.ProvideMatchingHelp());
    }

    private void ItemsSuccessfullySwappedEventHandler()
    {
        wrongSwapsDone = 0;
    }

    private void WrongSwappedItemsEventHandler()
    {
        wrongSwapsDone++;
        // Example: three wrong swaps with no success between them bring the count to 3; it resets
        // to 0 and help starts, and a fourth wrong swap begins a new count.
        if (wrongSwapsDone >= WRONG_MOVES_IN_ROW_TO_CALL_MATCH_HELPER)
        {
            wrongSwapsDone = 0;
            CallMatchingHelpTutorial();
        }
    }

    private void GiveAdditionalTutorialForChocolate()
    {
        // Example: the first swap stores a GoalCounter of, say, 10. If the second swap still sees
        // 10, scenario 101 is shown once the board has been calm for 0.05 seconds. Either way, the
        // handler unsubscribes after the second swap.
        swapsDone++;

        if (swapsDone == 2)
        {
            SingleScript<Board>.Instance.ItemsSuccessfullySwappedEvent -= GiveAdditionalTutorialForChocolate;
            additionalChocolateTutorialDoneItsWork = true;
            if (SingleScript<Board>.Instance.Goal.GoalCounter == lastTurnChocolateLeft)
            {
                BoardAnalizator.WaitBoardIsCalmedDown(0.05f, () =>
                {
                    ExecuteScenario(TutorialScenarioProvider.Provide(101));
                });
            }
        }
        else
        {
            lastTurnChocolateLeft = SingleScript<Board>.Instance.Goal.GoalCounter;
        }
    }
}
