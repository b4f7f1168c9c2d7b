/*
 * Badge showing the total reward amount collectable from a quest set. The set comes from an
 * IRedDotComponent on the same object. Init gathers it and draws once. Afterwards, while enabled,
 * quest completions and perk gains whose wiki quest is in the set trigger a recount. Events before
 * Init are ignored with a warning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using ALRARO.VeldaRia;

public class WikiRedDot : MonoBehaviour
{
    public GameObject BadgeRoot;
    public TextMeshProUGUI BadgeTextControl;

    private QuestSystem _questSystem;
    private PerkSystem _perkSystem;
    private HashSet<StaticDataQuest> _relatedQuests;

    private void Awake()
    {
        _questSystem = QuestSystem.Instance;
        _perkSystem = PerkSystem.Instance;
    }

    private void OnEnable()
    {
        // Subscribed only while enabled, so a hidden dot misses updates until its next Init or
        // Refresh.
        _questSystem.OnQuestCompleted += HandleQuestCompleted;
        _perkSystem.OnAcquirePerk += HandleAcquirePerk;
    }

    private void OnDisable()
    {
        _questSystem.OnQuestCompleted -= HandleQuestCompleted;
        _perkSystem.OnAcquirePerk -= HandleAcquirePerk;
    }

    private void HandleAcquirePerk(RuntimePerk perkInstance)
    {
        // A perk maps to its wiki quest, so perk gains refresh the dot the same way quest
        // completions do.
        var quest = DataStoreQuest.GetWikiQuest(perkInstance.StaticData);
        NotifyQuestUpdated(quest);
    }

    private void HandleQuestCompleted(StaticDataQuest quest)
    {
        NotifyQuestUpdated(quest);
    }

    private void NotifyQuestUpdated(StaticDataQuest quest)
    {
        if (_relatedQuests == null)
        {
            Debug.LogWarning("面板还没初始化，不更新红点");
            return;
        }

        if (_relatedQuests.Contains(quest))
        {
            Refresh();
        }
    }

    /// <summary>
    /// 初始化（只执行一次）
    /// </summary>
    public void Init()
    {
        // Repeats Awake's lookup, so Refresh has both systems even if Init runs before this
        // component's Awake.
        _questSystem = QuestSystem.Instance;
        _perkSystem = PerkSystem.Instance;

        var components = GetComponent<IRedDotComponent>();
        var quests = components.GetRelatedQuests();
        // A HashSet gives fast membership checks in NotifyQuestUpdated and drops duplicate quests.
        _relatedQuests = new HashSet<StaticDataQuest>(quests);

        Refresh();
    }

    public void Refresh()
    {
        // 计算完成任务数量
        var amount = _relatedQuests
            .Where(_questSystem.CanCollectReward)
            .Sum(quest => _questSystem.GetQuestInstance(quest).GetComponent<RlQuestRewardBing>().RewardBingAmount);
        if (amount > 0)
        {
            BadgeTextControl.text = $"{amount}";
            BadgeRoot.SetActive(true);
        }
        else
        {
            BadgeRoot.SetActive(false);
        }
    }
}
