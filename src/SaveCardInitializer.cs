/*
 * Drives one save slot card on the title screen. Init reads the slot index and toggle group from
 * the SaveCardBlackBoard, so those must be set first; then it syncs the toggle with the current
 * slot, resets the delete countdown and lays out the card for the slot state that HySaveSystem
 * reports. The action button migrates or restores depending on which layout set _actionType.
 * Delete and action both call Init again afterwards so the card shows the slot's new state.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using ALRARO.VeldaRia;
using Debug = UnityEngine.Debug;
using ALRARO;

public class SaveCardInitializer : MonoBehaviour
{
    public Toggle CardToggle;
    public TextMeshProUGUI SaveTimeLabel;
    public TextMeshProUGUI PlayTimeLabel;

    // 标题
    public TextMeshProUGUI TitleLabel;
    // 说明
    public TextMeshProUGUI DescLabel;

    public TextMeshProUGUI ActionButtonLabel;

    public TextMeshProUGUI DeleteTooltip;

    public Button ActionButton;
    public Button DeleteButton;

    /// <summary>
    /// Copied from the blackboard in every Init.
    /// </summary>
    private int _slotIndex;
    private ToggleGroup _toggleGroup;

    /// <summary>
    /// Clicks left before deletion; reset to DeleteNeedClicks by InitDeleteCountDown.
    /// </summary>
    private int _deleteCounter;
    /// <summary>
    /// Deletion takes one click more than this value: with 5, the sixth click deletes.
    /// </summary>
    public int DeleteNeedClicks = 5;
    
    
    /// <summary>
    /// Set only by the migrate and broken layouts; it starts as Migrate (0), and other layouts hide
    /// the action button.
    /// </summary>
    private ActionType _actionType;
    private enum ActionType
    {
        Migrate = 0,
        Restore = 1,
    }

    public void Init()
    {
        var blackBoard = GetComponent<SaveCardBlackBoard>();
        _slotIndex = blackBoard.SlotIndex;
        _toggleGroup = blackBoard.ToggleGroup;
        
        // 恢复上一次的选择
        CardToggle.isOn = HySaveSystem.Instance.CurrentSlot == _slotIndex;
        CardToggle.group = _toggleGroup;

        InitDeleteCountDown();

        // A state not matched here changes no widget visibility.
        var slotState = HySaveSystem.Instance.GetSlotState(_slotIndex);
        Debug.Log($"存档栏位 {_slotIndex} 状态 {slotState}");
        switch (slotState)
        {
            case HySaveSystem.SaveSlotState.Normal:
                SetupNormalCard();
                break;
            case HySaveSystem.SaveSlotState.Empty:
                SetupEmptyCard();
                break;
            case HySaveSystem.SaveSlotState.NeedMigrate:
                SetupMigrateCard();
                break;
            case HySaveSystem.SaveSlotState.NeedUpdateGame:
                SetupUpdateCard();
                break;
            case HySaveSystem.SaveSlotState.Broken:
                SetupBrokenCard();
                break;
        }
    }

    /// <summary>
    /// Restores the localized tooltip that HandleDeleteButton replaces with a number, and refills
    /// the counter.
    /// </summary>
    private void InitDeleteCountDown()
    {
        LocalizationManager.Apply(DeleteTooltip, "title_window_save_tooltip_delete");
        _deleteCounter = DeleteNeedClicks;
    }

    /// <summary>
    /// A slot the game must be updated to read: save time and delete only, with no action.
    /// </summary>
    private void SetupUpdateCard()
    {
        SaveTimeLabel.gameObject.SetActive(true);
        TitleLabel.gameObject.SetActive(true);
        DescLabel.gameObject.SetActive(false);
        ActionButton.gameObject.SetActive(false);
        DeleteButton.gameObject.SetActive(true);
        PlayTimeLabel.gameObject.SetActive(false);
        
        // title
        LocalizationManager.Apply(SaveTimeLabel, "title_window_save_card_savetime", GetSaveTimeString(_slotIndex));
        LocalizationManager.Apply(TitleLabel, "title_window_save_state_upgrade");
    }

    private void SetupMigrateCard()
    {
        _actionType = ActionType.Migrate;

        SaveTimeLabel.gameObject.SetActive(true);
        TitleLabel.gameObject.SetActive(true);
        DescLabel.gameObject.SetActive(false);
        ActionButton.gameObject.SetActive(true);
        DeleteButton.gameObject.SetActive(true);
        PlayTimeLabel.gameObject.SetActive(false);

        // title
        LocalizationManager.Apply(SaveTimeLabel, "title_window_save_card_savetime", GetSaveTimeString(_slotIndex));
        LocalizationManager.Apply(TitleLabel, "title_window_save_state_migrate");

        // action
        LocalizationManager.Apply(ActionButtonLabel, "title_window_save_button_migrate");
    }

    private void SetupEmptyCard()
    {
        SaveTimeLabel.gameObject.SetActive(false);
        TitleLabel.gameObject.SetActive(true);
        DescLabel.gameObject.SetActive(false);
        ActionButton.gameObject.SetActive(false);
        DeleteButton.gameObject.SetActive(false);
        PlayTimeLabel.gameObject.SetActive(false);
        LocalizationManager.Apply(TitleLabel, "title_window_save_state_empty");
    }

    /// <summary>
    /// The title shows the money summary as raw text instead of a localized key.
    /// </summary>
    private void SetupNormalCard()
    {
        SaveTimeLabel.gameObject.SetActive(true);
        TitleLabel.gameObject.SetActive(true);
        DescLabel.gameObject.SetActive(false);
        ActionButton.gameObject.SetActive(false);
        DeleteButton.gameObject.SetActive(true);
        PlayTimeLabel.gameObject.SetActive(true);
        
        
        LocalizationManager.Apply(SaveTimeLabel, "title_window_save_card_savetime", GetSaveTimeString(_slotIndex));
        LocalizationManager.Apply(PlayTimeLabel,"title_window_save_card_playtime", GetPlayTimeString(_slotIndex));
        TitleLabel.text = GetMoneyString(_slotIndex);
    }

    /// <summary>
    /// Restore is offered only when the store reports a backup for this slot; without one, only
    /// delete is left.
    /// </summary>
    private void SetupBrokenCard()
    {
        _actionType = ActionType.Restore;

        SaveTimeLabel.gameObject.SetActive(true);
        TitleLabel.gameObject.SetActive(true);
        DeleteButton.gameObject.SetActive(true);

        PlayTimeLabel.gameObject.SetActive(false);

        var hasBackup = HySaveSystem.Instance.Store.HasBackup(_slotIndex);
        if (hasBackup)
        {
            DescLabel.gameObject.SetActive(true);
            ActionButton.gameObject.SetActive(true);
            LocalizationManager.Apply(ActionButtonLabel, "title_window_save_button_restore");
            LocalizationManager.Apply(DescLabel, "title_window_save_state_broken_desc");
        }
        else
        {
            DescLabel.gameObject.SetActive(false);
            ActionButton.gameObject.SetActive(false);
        }

        // title
        LocalizationManager.Apply(TitleLabel, "title_window_save_state_broken_title");

        // time
        LocalizationManager.Apply(SaveTimeLabel, "title_window_save_card_savetime", GetSaveTimeString(_slotIndex));
    }

    /// <summary>
    /// Uses the store's modification time, formatted by TimeUtil.
    /// </summary>
    private string GetSaveTimeString(int slotIndex)
    {
        var saveTime = HySaveSystem.Instance.Store.GetModificationTime(slotIndex);
        return TimeUtil.DateTimeToString(saveTime);
    }

    /// <summary>
    /// Parses the slot, reads its Data JSON as HySaveDataV1 and looks up the play-time statistic by
    /// its schema key; returns null when the save has no such entry.
    /// </summary>
    private string GetPlayTimeString(int slotIndex)
    {
        var slot = HySaveSystem.Instance.ParseSlot<HySaveSlotV2>(slotIndex);
        var data = JsonUtility.FromJson<HySaveDataV1>(slot.Data);
        var statisticDictionary = data.StatisticData.ToDictionary();
        var key = StatisticRuntimePlayTime.GetSchema();
        if (!statisticDictionary.ContainsKey(key))
        {
            return null;
        }

        var second = statisticDictionary[key];
        return TimeUtil.SecondsToString(second);
    }

    /// <summary>
    /// Each currency shows its saved amount when the save has its MoneyKey, otherwise its
    /// InitialAmount. Example: a save with 120 under Bing's key and no Token entry shows 120 and
    /// Token's initial amount, each after its TMP sprite tag.
    /// </summary>
    private string GetMoneyString(int slotIndex)
    {
        var slot = HySaveSystem.Instance.ParseSlot<HySaveSlotV2>(slotIndex);
        var data = JsonUtility.FromJson<HySaveDataV1>(slot.Data);
        var moneyData = data.MoneyAmount.ToDictionary();

        int GetSlotMoney(int moneyId)
        {
            var moneyData1 = DataStoreMoney.GetMoneyById(moneyId);
            var initialAmount = moneyData1.InitialAmount;
            if (moneyData.TryGetValue(moneyData1.MoneyKey, out var value))
            {
                initialAmount = value;
            }

            return initialAmount;
        }

        var money0 = GetSlotMoney(StaticDataPkMoney.Bing);
        var money15 = GetSlotMoney(StaticDataPkMoney.Token);

        return $"<sprite name=bing>{money0}   <sprite name=token>{money15}";
    }

    /// <summary>
    /// Only a card turning on changes the slot; the card turning off in the group is ignored.
    /// </summary>
    public void HandleCardToggle(bool value)
    {
        if (value)
        {
            HySaveSystem.Instance.SetCurrentSlot(_slotIndex);
        }
    }

    /// <summary>
    /// The tooltip shows the count before decrementing: with 5, clicks show 5, 4, 3, 2, 1, 0, and
    /// the one showing 0 deletes the slot.
    /// </summary>
    public void HandleDeleteButton()
    {
        DeleteTooltip.text = $"{_deleteCounter}";
        _deleteCounter -= 1;
        if (_deleteCounter < 0)
        {
            HySaveSystem.Instance.Store.RemoveSlot(_slotIndex);
            // Init rebuilds the card as empty and refills the countdown.
            Init();
        }
    }

    public void HandleActionButton()
    {
        switch (_actionType)
        {
            case ActionType.Migrate:
                HySaveSystem.Instance.MigrateSlot(_slotIndex);
                break;
            case ActionType.Restore:
                HySaveSystem.Instance.Store.RestoreSlot(_slotIndex);
                break;
        }

        // Rebuilds the card from the slot state left after migrating or restoring.
        Init();
    }

    /// <summary>
    /// Leaving the delete button's highlight resets the countdown, so the clicks must come in one
    /// stretch.
    /// </summary>
    public void HandleDeleteButtonHighlightChanged(bool highlighted)
    {
        if (!highlighted)
        {
            InitDeleteCountDown();
        }
    }
}
