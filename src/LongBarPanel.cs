/*
 * Lists every long bar. RefreshContent rebuilds the list with unlocked bars first, then locked
 * bars grouped by their shared lock. One lock button spans the unlocked rows with no quest, and
 * one more follows for each group, each sized by LockButtonLongBar to its bar count. Unlocking
 * through any lock button rebuilds the whole list. Update shows one tooltip at the first hovered
 * row, and Refund resets bars and bing, then saves.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ALRARO.VeldaRia;
using ALRARO;

public class LongBarPanel : MonoBehaviour, IHyPanel
{
    public MoneyWidget BingCounter;

    public TMPro.TextMeshProUGUI ResetButtonTextControl;

    public LongBarItem ItemPrefab;
    
    public Transform ItemContainer;

    public GameObject LockPrefab;

    public Transform LockContainer;

    public GameObject TooltipRoot;

    public Ceremony Ceremony;

    private readonly System.Collections.Generic.List<LongBarItem> _items = new System.Collections.Generic.List<LongBarItem>();

    private void Awake()
    {
        BingCounter.TextTemplate = "friend_longbar_bing";
        LocalizationManager.Apply(ResetButtonTextControl, "friend_longbar_reset");
    }

    private void Update()
    {
        var hover = false;
        // Hidden every frame and shown again only while a row is hovered, so moving off a row
        // hides the tooltip on the next frame.
        TooltipRoot.SetActive(false);
        foreach (var longBarItem in _items)
        {
            // Skips destroyed rows, which compare as null under Unity's equality.
            if (!longBarItem)
            {
                continue;
            }
            // !hover keeps the tooltip on the first hovered row only.
            if (longBarItem.Hover && !hover)
            {
                var component = TooltipRoot.GetComponent<TooltipComponentBase>();

                LocalizationManager.Apply(component.TitleControl, longBarItem.LongBar.TitleKey);
                LocalizationManager.Apply(component.DescControl, longBarItem.LongBar.DescKey);
                
                TooltipRoot.transform.position = longBarItem.TooltipAnchor.position;
                TooltipRoot.SetActive(true);
                hover = true;
            }
        }
    }

    public void RefreshContent()
    {
        // Items are bound to the level-change event in Bind and unbind themselves when destroyed
        // here.
        _items.Clear();
        
        // LockContainer is kept while the rows are destroyed, then it is emptied separately.
        GameObjectUtil.DestroyChildren(ItemContainer, LockContainer);
        GameObjectUtil.DestroyChildren(LockContainer, null);
        
        var lockSystem = LockSystem.Instance;

        var unlockCount = 0;
        foreach (var bar in DataStoreLongBar.AllBars)
        {
            if (!lockSystem.IsEntityLocked(bar))
            {
                SpawnItem(bar);
                unlockCount++;
            }
        }

        // GroupBy keeps bars that share a lock together; groups follow the order in which they
        // first appear in AllBars.
        var locks = DataStoreLongBar.AllBars
            .Where(bar => lockSystem.IsEntityLocked(bar))
            .GroupBy(DataStoreLock.GetLock)
            .ToArray();
        foreach (var group in locks)
        {
            foreach (var bar in group)
            {
                SpawnItem(bar);
            }
        }

        // Puts the lock container after every row.
        LockContainer.SetAsLastSibling();
        // The first lock has no quest, so LockButton hides its mask. For example, 4 unlocked bars
        // and locks over 2 and 3 bars give lock buttons of 4, 2 and 3 slots, in the same order as
        // the rows.
        SpawnLock(unlockCount, default);
        foreach (var group in locks)
        {
            var quest = DataStoreLock.GetUnlockQuest(group.Key);
            var count = group.Count();
            SpawnLock(count, quest);
        }
    }

    private void SpawnItem(StaticDataLongBar bar)
    {
        var item = Instantiate(ItemPrefab, ItemContainer);
        item.Bind(bar);
        _items.Add(item);
    }

    private void SpawnLock(int itemCount, StaticDataQuest quest)
    {
        var newLock = Instantiate(LockPrefab, LockContainer);
        
        newLock.GetComponent<Choice>().Ceremony = Ceremony;
        
        var lockButton = newLock.GetComponent<LockButton>();
        lockButton.Quest = quest;
        // Each lock's Unlock rebuilds the panel, so newly opened bars move into the unlocked
        // section.
        lockButton.Unlock.AddListener(OnUnlock);
        lockButton.Refresh();

        var lockButtonLongBar = newLock.GetComponent<LockButtonLongBar>();
        lockButtonLongBar.ItemCount = itemCount;
        lockButtonLongBar.Refresh();
    }

    private void OnUnlock()
    {
        RefreshContent();
    }

    public void BeforeShowPanel()
    {
    }

    public void Refund()
    {
        HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_BUTTON1);

        LongBarSystem.Instance.ResetBar();
        LongBarSystem.Instance.ResetBing();

        // Saves immediately, so the reset persists.
        HySaveSystem.Instance.SaveCurrentData();
    }
}
