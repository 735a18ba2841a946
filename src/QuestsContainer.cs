/*
 * Serializable save state holding the quest slots and the ids of completed quests.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class QuestsContainer
{
    public List<string> completedQuests = new List<string>();
    public List<Quest> quests = new List<Quest>();
}
