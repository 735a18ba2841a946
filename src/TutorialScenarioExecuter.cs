/*
 * Runs a tutorial scenario's steps in order. Execute links each step to the one after it and
 * starts the first step. ExecuteStep sets up touch and UI blockers, runs the step, and starts the
 * next step once the step reports done and the board has calmed. After the last step, TutorialDone
 * restores the board and UI and calls the completion action. TutorialDone can also be called from
 * outside to interrupt, which finishes the current and all later steps.
 */
using System;
using UnityEngine;

public class TutorialScenarioExecuter
{
    /// <summary>
    /// Delay passed to WaitBoardIsCalmedDown between one step ending and the next starting.
    /// </summary>
    private const float TIME_BETWEEN_BOARD_CALMED_DOWN_AND_NEXT_STEP = 0.1f;

    private Action tutorialDoneAction;

    /// <summary>
    /// Starting point for the FinishStep walk when the tutorial is interrupted.
    /// </summary>
    private TutorialStep currentStep;

    public void Execute(TutorialScenario scenario, UITutorialDrawer drawer, Action tutorialDoneAction = null)
    {
        // On invalid input it only logs; the completion action is not stored or called.
        if (scenario == null || drawer == null || scenario.Steps == null || scenario.Steps.Count == 0)
        {
            Debug.LogError("Cant execute tutorial scenario");
            return;
        }

        this.tutorialDoneAction = tutorialDoneAction;

        // Example: with three steps this links 0 to 1 and 1 to 2. ExecuteStep treats a null
        // NextStep as the last step.
        for (int i = 0; i < scenario.Steps.Count - 1; i++)
        {
            scenario.Steps[i].NextStep = scenario.Steps[i + 1];
        }

        ExecuteStep(scenario.Steps[0], drawer);
    }

    private void ExecuteStep(TutorialStep step, UITutorialDrawer drawer)
    {
        // Captured before the step runs, so the completion callback knows whether to chain or
        // finish.
        bool lastStep = step.NextStep == null;
        currentStep = step;

        SingleScript<Board>.Instance.TutorialBlocksTouch = true;
        SingleScript<Board>.I.CanAnimateCantSwipe = false;
        SingleScript<SceneGuiGame>.Instance.SetUIBlockersActive(true, true, true);

        // A false result from step.Execute is logged and ends the whole tutorial as interrupted.
        var result = step.Execute(drawer, () =>
        {
            BoardAnalizator.WaitBoardIsCalmedDown(TIME_BETWEEN_BOARD_CALMED_DOWN_AND_NEXT_STEP, () =>
            {
                if (lastStep == false)
                {
                    ExecuteStep(step.NextStep, drawer);
                }
                else
                {
                    TutorialDone(false);
                }
            });
        });

        if (result == false)
        {
            Debug.LogError("Corrupted tutorial : " + PlayerProfile.CurrentLevel());
            TutorialDone(true);
        }
    }

    private void PlayNextStepSound()
    {
        string soundName = "tutorial_" + UnityEngine.Random.Range(1, 6);
        AudioClipName soundType = (AudioClipName)Enum.Parse(typeof(AudioClipName), soundName);
        SoundController.PlaySound(soundType);
    }

    public void TutorialDone(bool interrupted)
    {
        if(interrupted)
        {
            // Calls FinishStep on the current step and each later step in the chain.
            for(var step = currentStep;step != null;step = step.NextStep)
            {
                step.FinishStep();
            }
        }
        // Reverses the touch, swipe-animation and UI-blocker settings made in ExecuteStep.
        SingleScript<Board>.Instance.TutorialBlocksTouch = false;
        SingleScript<Board>.I.CanAnimateCantSwipe = true;
        SingleScript<SceneGuiGame>.Instance.SetUIBlockersActive(false, false, false);

        if (tutorialDoneAction != null)
        {
            tutorialDoneAction();
        }
    }
}
