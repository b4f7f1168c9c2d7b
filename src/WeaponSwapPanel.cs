/*
 * Builds the weapon-swap panel: one toggle icon per swappable weapon, with a lock overlay on
 * locked ones, and a detail area for the selected weapon's text, sprites and usage time. Selecting
 * an icon updates the details and plays a slide-and-fade. If that weapon differs from the current
 * one, it also switches and saves. Two dictionaries keyed by weapon track spawned icons and locks.
 * RefreshLocks only sees locks created by InitItems.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ALRARO.VeldaRia;
using ALRARO;

public class WeaponSwapPanel : MonoBehaviour, IHyPanel
{
    [Header("Components")]
    public Ceremony Ceremony;
    public Transform IconContainer;
    public GameObject IconPrefab;
    public GameObject LockPrefab;
    public TextMeshProUGUI WeaponNameControl;
    public TextMeshProUGUI DescLControl;
    public TextMeshProUGUI DescRControl;
    public Image ImageLControl;
    public Image ImageRControl;
    public ToggleGroup ToggleGroup;
    public TextMeshProUGUI StatisticTextControl;
    public Transform AnimTransform;
    public CanvasGroup AlphaControl;

    public float OffsetTime = 0.6f;
    public float OffsetDistance = 30;

    /// <summary>
    /// Filled by SpawnIcon and cleared in InitItems together with the destroyed children.
    /// </summary>
    private readonly Dictionary<StaticDataWeapon, WeaponSwapIcon> _iconByWeapon = new();
    /// <summary>
    /// Holds only weapons still locked; RefreshLocks removes entries once their weapon is unlocked.
    /// </summary>
    private readonly Dictionary<StaticDataWeapon, LockButton> _lockByWeapon = new();

    public void RefreshContent()
    {
        InitItems();
    }

    public void BeforeShowPanel()
    {
        RefreshLocks();

        // 刷新统计信息
        RefreshStatistics(InventorySystem.Instance.CurrentWeapon);
    }

    /// <summary>
    /// Rebuilds the whole list from scratch, so a repeat call replaces all previous icons and
    /// locks.
    /// </summary>
    public void InitItems()
    {
        Debug.Log("初始化武器面板");

        // 销毁图标
        GameObjectUtil.DestroyChildren(IconContainer.transform);

        // 武器容器
        _iconByWeapon.Clear();
        _lockByWeapon.Clear();

        // 生成武器图标
        foreach (var weapon in DataStoreWeapon.AllWeapons.Where(weapon => weapon.Swappable))
        {
            // The current weapon's toggle starts on.
            var icon = SpawnIcon(weapon, weapon == InventorySystem.Instance.CurrentWeapon);

            // 检查是否已解锁（不必再创建锁实例）
            if (LockSystem.Instance.IsEntityLocked(weapon))
            {
                // SpawnLock also makes the icon non-interactable until RefreshLocks re-enables it.
                SpawnLock(icon);
            }
        }

        // 默认选中第一个武器
        OnSelectWeapon(InventorySystem.Instance.CurrentWeapon);
    }

    // 刷新锁（如果已解锁则销毁）
    private void RefreshLocks()
    {
        // Weapons are collected here and removed after the loop, because removing from a
        // Dictionary while enumerating it throws.
        var readyForRemoveWeaponLock = new List<StaticDataWeapon>();
        foreach (var (weapon, lockButton) in _lockByWeapon)
        {
            if (!LockSystem.Instance.IsEntityLocked(weapon))
            {
                // 解锁实体
                _iconByWeapon[weapon].SetInteractable(true);
                readyForRemoveWeaponLock.Add(weapon);
                Destroy(lockButton.gameObject);
            }
            else
            {
                // 仍然锁定，刷新内容
                lockButton.Refresh();
            }
        }

        // 清理字典
        foreach (var weapon in readyForRemoveWeaponLock)
        {
            _lockByWeapon.Remove(weapon);
        }
    }

    private WeaponSwapIcon SpawnIcon(StaticDataWeapon weapon, bool selected)
    {
        // IconPrefab must carry a WeaponSwapIcon component.
        var icon = Instantiate(IconPrefab, IconContainer.transform).GetComponent<WeaponSwapIcon>();
        icon.Init(weapon, ToggleGroup, selected);
        icon.OnSelect.AddListener(OnSelectWeapon);

        // The indexer overwrites, so a repeated weapon keeps only its last icon.
        _iconByWeapon[weapon] = icon;

        return icon;
    }

    private void SpawnLock(WeaponSwapIcon icon)
    {
        icon.SetInteractable(false);

        var weapon = icon.Weapon;
        // Chain: weapon to its lock data to the quest that unlocks it, which the button displays.
        var staticLock = DataStoreLock.GetLock(weapon);
        var unlockQuest = DataStoreLock.GetUnlockQuest(staticLock);
        var lockInstance = Instantiate(LockPrefab, icon.transform);
        var lockButton = lockInstance.GetComponent<LockButton>();
        lockButton.Quest = unlockQuest;
        lockButton.Refresh();
        // Any unlock re-scans every lock, not just this one.
        lockButton.Unlock.AddListener(OnUnlock);
        // The lock prefab must also carry a Choice, which shares the panel's Ceremony.
        lockInstance.GetComponent<Choice>().Ceremony = Ceremony;

        _lockByWeapon[weapon] = lockButton;
    }

    private void OnUnlock()
    {
        RefreshLocks();
    }

    private void OnSelectWeapon(StaticDataWeapon weapon)
    {
        Debug.Log($"选择武器 {weapon}");

        // 展示武器信息
        LocalizationManager.Apply(WeaponNameControl, weapon.Title);
        LocalizationManager.Apply(DescLControl, weapon.DescL);
        LocalizationManager.Apply(DescRControl, weapon.DescR);
        ImageLControl.sprite = weapon.SpriteL;
        ImageRControl.sprite = weapon.SpriteR;

        RefreshStatistics(weapon);

        // 播放动画
        var sequence = DOTween.Sequence();
        // Both tweens start at time 0 and last OffsetTime. With the defaults, content rises from y
        // -30 to 0 with OutCubic over 0.6 s while fading from 0 to 1.
        sequence.Insert(0, AnimTransform.DOLocalMoveY(0, OffsetTime).From(-OffsetDistance).SetEase(Ease.OutCubic));
        sequence.Insert(0, AlphaControl.DOFade(1, OffsetTime).From(0));

        // 切换主武器
        if (InventorySystem.Instance.CurrentWeapon != weapon)
        {
            HyAudio.PostEventGlobal(AK.EVENTS.PLAY_UI_BUTTON1);
            
            InventorySystem.Instance.ChangeWeapon(weapon);
            HySaveSystem.Instance.SaveCurrentData();
        }
    }

    /// <summary>
    /// 刷新武器使用统计
    /// </summary>
    private void RefreshStatistics(StaticDataWeapon weapon)
    {
        // Shows the weapon's accumulated time, formatted by TimeUtil.SecondsToString.
        var runtimeWeapon = StatisticManager.Instance.GetRuntime<StatisticRuntimeWeapon>();
        var seconds = runtimeWeapon.GetWeaponTime(weapon);
        var formattedString = TimeUtil.SecondsToString(seconds);
        StatisticTextControl.text = formattedString;
    }
}
