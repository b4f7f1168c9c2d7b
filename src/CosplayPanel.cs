/*
 * Runs the costume selection screen. RefreshContent rebuilds one toggle icon for each costume in
 * DataStoreCostume.AllCostume and keeps them in a dictionary. Turning an icon on calls
 * SelectCostume, which shows that costume's details and, if it is unlocked, puts it into or swaps
 * it into the persona slot chosen in PersonaPanel. InventorySystem's OnPersonaChanged event keeps
 * the icon labels in step with the slots. HandleUnlock and HandleUpgrade take tokens at once, then
 * apply the result inside a Ceremony callback and save. RefreshContent must run before
 * BeforeShowPanel, SelectCostumeManually or the handlers, because they all read _iconByCostume and
 * _currentCostume.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ALRARO.VeldaRia;
using ALRARO;

public class CosplayPanel : MonoBehaviour, IHyPanel
{
    public Ceremony Ceremony;
    public TMPro.TextMeshProUGUI TitleControl;
    public TMPro.TextMeshProUGUI DescControl;
    public GameObject NormalGo;
    public GameObject NotReadyGo;
    public GameObject UnlockButtonGo;
    public GameObject UpgradeButtonGo;
    public TMPro.TextMeshProUGUI QuestTitleControl;
    public TMPro.TextMeshProUGUI QuestDescControl;
    public TMPro.TextMeshProUGUI LevelTitleControl;
    public TMPro.TextMeshProUGUI LevelDescControl;
    public TMPro.TextMeshProUGUI PerkTitleControl;
    public TMPro.TextMeshProUGUI PerkDescControl;
    public TMPro.TextMeshProUGUI UnlockButtonTextControl;
    public TMPro.TextMeshProUGUI UpgradeButtonTextControl;
    
    public Transform IconContainer;
    public GameObject IconPrefab;
    public PersonaPanel PersonaPanel;
    public ToggleGroup Group;
    
    /// <summary>
    /// Maps each costume to its spawned icon and is rebuilt by RefreshContent. Looking up a costume
    /// that is not in DataStoreCostume.AllCostume throws KeyNotFoundException.
    /// </summary>
    private Dictionary<StaticDataCostume, CostumeIcon> _iconByCostume;
    /// <summary>
    /// The costume whose details are on screen; HandleUnlock and HandleUpgrade act on it.
    /// </summary>
    private StaticDataCostume _currentCostume;
    private InventorySystem _inventorySystem;

    private void Awake()
    {
        _inventorySystem = InventorySystem.Instance;
        // The subscription is made in Awake, so the handler also runs while the panel is hidden.
        // OnDestroy removes it.
        _inventorySystem.OnPersonaChanged += HandlePersonaChanged;
    }

    private void OnDestroy()
    {
        // Unity's object truth test skips the unsubscribe when the inventory instance is missing
        // or already destroyed.
        if (_inventorySystem)
            _inventorySystem.OnPersonaChanged -= HandlePersonaChanged;
    }

    public void RefreshContent()
    {
        // Old icons are destroyed first, so calling this again does not duplicate them.
        GameObjectUtil.DestroyChildren(IconContainer);
        _iconByCostume = new();
        // The first selection is whatever costume persona slot 0 holds.
        _currentCostume = _inventorySystem.PersonaSlots[0].Costume;

        // 此时的icon还是默认状态
        foreach (StaticDataCostume costume in DataStoreCostume.AllCostume)
        {
            // SpawnIcon sets isOn before it adds the listener, so this first selection does not
            // call SelectCostume: no sound plays and no slot changes.
            CostumeIcon icon = SpawnIcon(costume, costume == _currentCostume);
            _iconByCostume[costume] = icon;
        }
        
        PersonaPanel.Init();
    }

    /// <summary>
    /// after and before are the slot's new and old costumes; either may be null and is then skipped
    /// by the truth test. The new costume gets the slot's label and the old one loses its label.
    /// </summary>
    private void HandlePersonaChanged(int slotIndex, StaticDataCostume after, StaticDataCostume before)
    {
        if (after)
        {
            InventorySystem.PersonaSlot slot = _inventorySystem.PersonaSlots[slotIndex];
            // Throws if the event fires for a costume that has no icon, for example before
            // RefreshContent has run.
            CostumeIcon icon = _iconByCostume[after];
            icon.LabelKey = slot.LabelTitleKey;
            icon.Refresh();
        }

        if (before)
        {
            CostumeIcon icon = _iconByCostume[before];
            icon.LabelKey = null;
            icon.Refresh();
        }
    }

    public void BeforeShowPanel()
    {
        // Icons and detail text are recomputed from current data every time the panel is shown.
        RefreshIcons();
        RefreshPanelText(_currentCostume, LockUtil.GetLockState(_currentCostume));
        
        PersonaPanel.Refresh();
    }

    public void SelectCostumeManually(StaticDataCostume costume)
    {
        Toggle toggle = _iconByCostume[costume].GetComponent<Toggle>();
        // Setting isOn raises onValueChanged, and the listener from SpawnIcon then calls
        // SelectCostume; the ToggleGroup turns the previous icon off. If the toggle is already on,
        // Unity raises no event, so nothing is re-selected.
        toggle.isOn = true;
    }
    
    /// <summary>
    /// Reached only through an icon's toggle turning on.
    /// </summary>
    private void SelectCostume(StaticDataCostume costume)
    {
        _currentCostume = costume;
        LockState state = LockUtil.GetLockState(costume);
        RefreshPanelText(costume, state);
        
        HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_BUTTON1);
        
        // Locked or unrevealed costumes only show their details; the slots stay unchanged.
        if (state != LockState.Normal)
            return;

        // FindIndexByPersona returns -1 when no slot holds the costume.
        int index = _inventorySystem.FindIndexByPersona(costume); // 查询该 costume 是否已经在使用中
        if (index != -1)
        {
            // 因为 PersonaSlots[0] 固定是默认角色，所以正常情况下，点到默认角色体却把他目前放在自定义位置就会发生交换，这个行为看起来很奇怪，此时选择这种情况不调用 SwapPersona
            bool dummy = false;
            // The default persona already sits in slot 0 and the selected slot is empty. A swap
            // here would move the default into that slot and leave slot 0 empty. Example:
            // CurrentIndex is 2 and slot 2 is empty; clicking the default costume changes nothing.
            if (index == 0 && _inventorySystem.PersonaSlots[0].Costume == _inventorySystem.DefaultPersona && _inventorySystem.PersonaSlots[PersonaPanel.CurrentIndex].Costume == null)
            {
                Debug.Log("此时故意不交换");
                dummy = true;
            } 

            if (!dummy)
            {
                // Exchanges the two slots' costumes. Example: the costume is in slot 1 and slot 2
                // (CurrentIndex) holds X; afterwards slot 1 holds X and slot 2 holds the costume.
                _inventorySystem.SwapPersona(index, PersonaPanel.CurrentIndex);
                // 如果交换正好交换到默认槽位，则复原
                if (!_inventorySystem.PersonaSlots[0].Costume)
                {
                    // Keeps slot 0 filled. If the swap moved slot 0's costume into an empty
                    // selected slot, slot 0 gets the default persona back.
                    _inventorySystem.ChangePersona(0, _inventorySystem.DefaultPersona);
                }
            }
        }
        else 
            InventorySystem.Instance.ChangePersona(PersonaPanel.CurrentIndex, costume);
    }

    public void HandleUnlock()
    {
        // The token cost and the reward quest both come from the current costume's lock data.
        StaticDataLock data = DataStoreLock.GetLock(_currentCostume);
        StaticDataQuest quest = DataStoreLock.GetUnlockQuest(data);
        
        int amount = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Token);
        int cost = data.CostToken;
        if (amount >= cost)
        {
            // Tokens are taken at once, before the ceremony runs; everything else happens in the
            // callback.
            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.Token, amount - cost);
            // The callback collects the quest reward, redraws icons and text, equips the costume
            // in the selected slot, refreshes PersonaPanel and saves last.
            Ceremony.Execute(UnlockButtonGo.transform, () =>
            {
                QuestSystem.Instance.CollectReward(quest);
                RefreshIcons();
                // Passes LockState.Normal directly instead of reading the lock state again.
                RefreshPanelText(_currentCostume, LockState.Normal);
                InventorySystem.Instance.ChangePersona(PersonaPanel.CurrentIndex, _currentCostume);
                PersonaPanel.Refresh();
                
                HySaveSystem.Instance.SaveCurrentData();
            });
        }
        else
        {
            // With too few tokens nothing is taken and only a bark plays.
            BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_poor_token");
        }
    }
    
    public void HandleUpgrade()
    {
        int curLevel = InventorySystem.Instance.GetCostumeLevel(_currentCostume);
        // LevelEntries is indexed by the current level, and that entry's UpgradeCostToken is the
        // price of the next level. RefreshPanelText hides the upgrade button on the last entry.
        int cost = _currentCostume.LevelEntries[curLevel].UpgradeCostToken;
        
        int amount = MoneySystem.Instance.GetMoneyAmount(StaticDataPkMoney.Token);
        if (amount >= cost)
        {
            MoneySystem.Instance.SetMoneyAmount(StaticDataPkMoney.Token, amount - cost);
            Ceremony.Execute(UpgradeButtonGo.transform, () =>
            {
                InventorySystem.Instance.UpgradeCostume(_currentCostume);
                RefreshIcons();
                RefreshPanelText(_currentCostume, LockState.Normal);
                int slotIndex = _inventorySystem.FindIndexByPersona(_currentCostume);
                // Applies the costume again through ChangePersona: to the slot that already holds
                // it, or to the selected slot if no slot does.
                InventorySystem.Instance.ChangePersona(slotIndex != -1 ? slotIndex : PersonaPanel.CurrentIndex, _currentCostume);
                
                HySaveSystem.Instance.SaveCurrentData();
            });
        }
            
        else
        {
            BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_poor_token");
        }
    }

    /// <summary>
    /// Works in three passes: clear every label, set labels from the occupied slots, then refresh
    /// every icon. Icons no longer in any slot lose stale labels this way.
    /// </summary>
    private void RefreshIcons()
    {
        foreach (CostumeIcon icon in _iconByCostume.Values)
        {
            icon.LabelKey = null;
        }

        foreach (InventorySystem.PersonaSlot slot in _inventorySystem.PersonaSlots)
        {
            if (slot.Costume)
            {
                _iconByCostume[slot.Costume].LabelKey = slot.LabelTitleKey;
            }
        }

        foreach (CostumeIcon icon in _iconByCostume.Values)
        {
            icon.Refresh();
        }
    }
    
    private CostumeIcon SpawnIcon(StaticDataCostume costume, bool selected)
    {
        // The prefab must carry both a Toggle and a CostumeIcon, which are read below.
        GameObject go = Instantiate(IconPrefab, IconContainer);
        
        Toggle toggle = go.GetComponent<Toggle>();
        // isOn is set before the group and the listener are attached, so spawning selects nothing.
        toggle.isOn = selected;
        toggle.group = Group;
        // Each listener captures its own costume and ignores the toggle turning off.
        toggle.onValueChanged.AddListener(value =>
        {
            if (value)
                SelectCostume(costume);
        });

        CostumeIcon icon = go.GetComponent<CostumeIcon>();
        icon.Costume = costume;
        icon.Refresh();
        
        return icon;
    }

    /// <summary>
    /// Chooses between NormalGo and NotReadyGo and fills the texts for the given lock state.
    /// </summary>
    private void RefreshPanelText(StaticDataCostume costume, LockState state)
    {
        switch (state)
        {
            case LockState.Normal:
                NormalGo.SetActive(true);
                NotReadyGo.SetActive(false);

                LocalizationManager.Apply(TitleControl, costume.TitleKey);
                LocalizationManager.Apply(DescControl, costume.DescKey);
                
                int level = InventorySystem.Instance.GetCostumeLevel(costume);
                
                StaticDataPerk perk = costume.LevelEntries[level].Perk;
                LocalizationManager.Apply(PerkTitleControl, "costume_title_skill");
                LocalizationManager.Apply(PerkDescControl, perk.DescKey);
                
                LocalizationManager.Apply(LevelTitleControl, "costume_title_level", level + 1);
                string levelDescKey = costume.LevelEntries[level].UpgradeDescKey;
                LocalizationManager.Apply(LevelDescControl, levelDescKey);
                
                // The button shows only while a further entry exists. With 3 entries, levels 0 and
                // 1 show it and level 2 hides it.
                UpgradeButtonGo.SetActive(level < costume.LevelEntries.Length - 1);
                int cost = costume.LevelEntries[level].UpgradeCostToken;
                LocalizationManager.Apply(UpgradeButtonTextControl, "costume_button_levelup", cost);
                
                break;
            case LockState.Unrevealed:
                NormalGo.SetActive(false);
                NotReadyGo.SetActive(true);
                
                LocalizationManager.Apply(TitleControl, "costume_title_unrevealed");
                LocalizationManager.Apply(DescControl, "costume_desc_unrevealed");

                StaticDataQuest quest = LockUtil.GetUnlockQuest(costume);
                // Quest progress comes from the IQuestCondition on the quest instance and is
                // passed into the description text.
                IQuestCondition cond = QuestSystem.Instance.GetQuestInstance(quest).GetComponent<IQuestCondition>();
                LocalizationManager.Apply(QuestTitleControl, "costume_title_task");
                int progress = cond.GetProgress();
                LocalizationManager.Apply(QuestDescControl, quest.DescKey, progress);
                
                // An unrevealed costume cannot be bought, so the unlock button is hidden.
                UnlockButtonGo.SetActive(false);
                break;
            case LockState.RevealedButLocked:
                NormalGo.SetActive(false);
                NotReadyGo.SetActive(true);
                
                LocalizationManager.Apply(TitleControl, costume.TitleKey);
                LocalizationManager.Apply(DescControl, "costume_desc_locked");

                LocalizationManager.Apply(QuestTitleControl, "costume_title_task");
                LocalizationManager.Apply(QuestDescControl, "costume_desc_task_revealed");
                
                StaticDataLock data = DataStoreLock.GetLock(costume);
                // Shows the same CostToken that HandleUnlock takes.
                LocalizationManager.Apply(UnlockButtonTextControl, "costume_button_unlock", data.CostToken);

                UnlockButtonGo.SetActive(true);
                break;
        }
    }
}
