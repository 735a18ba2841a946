/*
 * Data holder pairing a tutorial's steps with its suggestion type, lollypop flag and reset action.
 */
using System;
using System.Collections.Generic;

public class TutorialScenario
{
	public ISuggestionType IntellectSuggestion;

	public bool DisableLollypops;

	public Action ResetPlayerData;

	public List<TutorialStep> Steps = new List<TutorialStep>();
}
