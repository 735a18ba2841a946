/*
 * Lists the player's active quests from QuestsManager, or a placeholder panel when there are none.
 * Awake clones the first quest item until ACTIVE_QUESTS_COUNT items exist, cycling the background
 * sprites. The list refreshes on each open and, while enabled, whenever a quest is claimed or
 * skipped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestsWindow : BaseWindow
{
    #region inspector
    [SerializeField]
    private GameObject noQuestsRoot;
    [SerializeField]
    private GameObject hasQuestsRoot;

    [SerializeField]
    private List<QuestItem> questItems;

    [SerializeField]
    private Sprite[] questItemBacks;

    [SerializeField]
    private ScrollerHelper scroll;
    #endregion //inspector

    void Awake()
    {
        // Needs at least one item in the inspector list. For example, with two back sprites, the
        // clone added at count 1 gets back 1 and the one added at count 2 gets back 0.
        while (questItems.Count < QuestsManager.ACTIVE_QUESTS_COUNT)
        {
            var questItem = Instantiate(questItems[0]);
            questItem.transform.SetParent(questItems[0].transform.parent);
            questItem.transform.localScale = Vector3.one;
            questItem.transform.SetAsLastSibling();
            questItem.UpdateBackSprite(questItemBacks[questItems.Count % questItemBacks.Length]);
            questItems.Add(questItem);
        }
    }

    public override void InitializeView(WindowTransitionInfo transitionInfo, object param)
    {
        SoundController.PlaySound(AudioClipName.optn_wnd_open);
        UpdateQuests();

        /// иначе в редакторе при первом показе окна всегда видно последний квест,
        /// хотя если его закрыть и открыть ещё раз -- уже всё нормально
        RunNextFrame(() => scroll.ForceSet1OneShot = true);

    }

    private void UpdateQuests()
    {
        var quests = SSingleton<QuestsManager>.I.GetActiveQuests();
        // A null list and an empty list are treated the same and show the placeholder.
        var hasQuests = quests != null && quests.Count > 0;
        noQuestsRoot.SetActive(!hasQuests);
        hasQuestsRoot.SetActive(hasQuests);
        if (hasQuests)
        {
            FillQuests(quests);
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();
        // The static events are unsubscribed while the window is disabled, so only an enabled
        // window refreshes.
        QuestsManager.QuestClaimedEvent -= UpdateQuests;
        QuestsManager.QuestSkippedEvent -= UpdateQuests;
    }
    public override void OnEnable()
    {
        base.OnEnable();
        QuestsManager.QuestClaimedEvent += UpdateQuests;
        QuestsManager.QuestSkippedEvent += UpdateQuests;
    }
    
    public override void Purge()
    {
        // Purge plays the close sound.
        SoundController.PlaySound(AudioClipName.optn_wnd_close);
    }

    public override void OnPhysicsEscapeButtonClicked()
    {
        WindowController.I.CloseWindow();
    }
    
    [UICallback]
    public void Exit()
    {
        SoundController.PlaySound(AudioClipName.btn_click);
        RunDeferred(BUTTON_ACTION_DELAY, () => WindowController.Instance.CloseWindow());
    }

    private void FillQuests(List<Quest> quests)
    {
        if (quests.Count > 3)
        {
            Debug.LogError("Too many quests : " + quests.Count + ". While maximum quests count = " + QuestsManager.ACTIVE_QUESTS_COUNT);
        }

        // Quests beyond the item count are not shown, and unused items are hidden; for example, 2
        // quests and 3 items fill items 0 and 1 and hide item 2.
        var maxCount = Mathf.Min(quests.Count, QuestsManager.ACTIVE_QUESTS_COUNT);
        for (int i = 0; i < maxCount; i++)
        {
            questItems[i].Init(quests[i]);
        }

        for (int i = maxCount; i < questItems.Count; i++)
        {
            questItems[i].Hide();
        }
    }

}
