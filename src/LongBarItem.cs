/*
 * One upgrade row of the long bar panel. Bind attaches it to a StaticDataLongBar and to
 * LongBarSystem's level-change event. Each change for its bar re-reads the level and value text
 * and redraws the icon, title, level, price and buttons. The plus and minus buttons, or scrolling
 * while hovered, call TryUpgrade by one level, with a bark on failure. The row turns
 * non-interactable while the bar's lock is closed.
 */
using UnityEngine;
using UnityEngine.UI;
using ALRARO.VeldaRia;

public class LongBarItem : MonoBehaviour
{
    [Header("Content")]

    public StaticDataLongBar LongBar;

    public string ValueText; // 当前数值的描述文本

    public int CurrentLevel;

    public CanvasGroup GroupControl;

    public SelectableHelper SelectableHelper;

    public Image IconControl;

    public TMPro.TextMeshProUGUI TitleControl;

    public TMPro.TextMeshProUGUI ValueControl;

    public TMPro.TextMeshProUGUI LevelControl;

    public TMPro.TextMeshProUGUI PriceControl;

    public GameObject PlusButton;
    
    public GameObject MinusButton;

    public GameObject BingIcon;

    public Transform TooltipAnchor;

    private LongBarSystem _longBarSystem;

    public bool Hover => SelectableHelper.IsHighlighted();

    /// <summary>
    /// Calls OnLevelChange directly, so the row shows the current level before any event arrives.
    /// </summary>
    public void Bind(StaticDataLongBar bar)
    {
        LongBar = bar;
        _longBarSystem = LongBarSystem.Instance;
        var level = _longBarSystem.GetLevel(LongBar);
        _longBarSystem.OnLevelChange.AddListener(OnLevelChange);
        OnLevelChange(LongBar, level);
    }

    private void OnDestroy()
    {
        // Rows that were never bound have no system. This removal pairs with the AddListener in
        // Bind.
        if (_longBarSystem)
        {
            _longBarSystem.OnLevelChange.RemoveListener(OnLevelChange);
        }
    }

    private void Update()
    {
        if (Hover)
        {
            // Scroll must exceed 1 in magnitude, and plus is checked first. Each frame past the
            // threshold moves one level, so a scroll spread over several frames changes several
            // levels.
            if (PlusButton.gameObject.activeSelf && HyInputManager.GetScroll().y > 1)
            {
                HandleClickPlus();
            }
            else if (MinusButton.gameObject.activeSelf && HyInputManager.GetScroll().y < -1)
            {
                HandleClickMinus();
            }
        }
    }

    public void HandleClickMinus()
    {
        if (!_longBarSystem)
        {
            Debug.LogWarning("long bar system 没初始化好");
            return;
        }

        // A failed step in either direction gives the same bark.
        if (!_longBarSystem.TryUpgrade(LongBar, -1))
        {
            BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_poor_bing");
        }
    }

    public void HandleClickPlus()
    {
        if (!_longBarSystem)
        {
            Debug.LogWarning("long bar system 没初始化好");
            return;
        }

        if (!_longBarSystem.TryUpgrade(LongBar, 1))
        {
            BarkSystem.Instance.Bark("huanglaobing", "bark_hlb_poor_bing");
        }
    }

    private void OnLevelChange(StaticDataLongBar bar, int level)
    {
        // Every row listens to the shared event, so each one ignores other bars.
        if (bar != LongBar)
        {
            return;
        }

        CurrentLevel = _longBarSystem.GetLevel(LongBar);
        // At level 0 the value text is null, so ValueControl shows nothing.
        ValueText = CurrentLevel == 0 ? default : _longBarSystem.GetValueText(LongBar);

        Refresh();
    }

    public void Refresh()
    {
        IconControl.sprite = LongBar.Icon;
        LocalizationManager.Apply(TitleControl, LongBar.TitleKey);
        ValueControl.text = ValueText;
        LevelControl.text = $"{CurrentLevel}/{LongBar.MaxLevel}";
        // PriceByLevel is indexed by the current level, which gives the price of the next level;
        // level 2 shows PriceByLevel[2]. At MaxLevel it shows "MAX" instead of indexing.
        PriceControl.text = CurrentLevel < LongBar.MaxLevel ? $"{LongBar.PriceByLevel[CurrentLevel]}" : "MAX";

        // All buttons are shown first, then limits hide some: plus and the bing icon at max, and
        // minus at level 0.
        PlusButton.SetActive(true);
        MinusButton.SetActive(true);
        BingIcon.SetActive(true);
        if (CurrentLevel >= LongBar.MaxLevel)
        {
            PlusButton.SetActive(false);
            BingIcon.SetActive(false);
        }

        if (CurrentLevel <= 0)
        {
            MinusButton.SetActive(false);
        }

        // 检查Lock
        GroupControl.interactable = !LockSystem.Instance.IsEntityLocked(LongBar);
    }
}
