/*
 * Builds a grid of icons, one per progress entry, and shows a tooltip for whichever icon is
 * highlighted. RefreshContent destroys the old icons and spawns new ones through SpawnIcon, which
 * records each icon's entry and state in three collections keyed by its SelectableHelper. Update
 * then polls those icons each frame and passes a newly highlighted one to RefreshTooltip, which
 * reads the same collections. Each state comes from the entry's index compared with
 * ProgressSystem's Level, so the icons only match a new level after RefreshContent runs again.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ALRARO.VeldaRia;

public class ProgressOverviewPanel : MonoBehaviour, IHyPanel
{
    public ReferenceBlackBoard Tooltip;
    public TextMeshProUGUI AchievementLabel;

    public GameObject IconPrefab;
    public Transform IconContainer;

    enum ProgressState
    {
        Unlocked,
        ComingSoon,
        Locked,
    }
    /// <summary>
    /// Every icon spawned since the last RefreshContent; the two dictionaries below use the same
    /// objects as keys, so all three are cleared and filled together.
    /// </summary>
    private HashSet<SelectableHelper> _entries = new HashSet<SelectableHelper>();
    private Dictionary<SelectableHelper, StaticDataProgress> _progressByEntry = new Dictionary<SelectableHelper, StaticDataProgress>();
    private Dictionary<SelectableHelper, ProgressState> _stateByEntry = new Dictionary<SelectableHelper, ProgressState>();
    private SelectableHelper _currentEntry;

    private void Update()
    {
        // Takes the first highlighted icon; when none is highlighted the tooltip keeps its last
        // content, since only a change to a different icon triggers a refresh.
        var hilighted = _entries.FirstOrDefault(entry => entry.IsHighlighted());
        if (hilighted != null && _currentEntry != hilighted)
        {
            _currentEntry = hilighted;
            RefreshTooltip(hilighted);
        }
    }

    public void RefreshContent()
    {
        GameObjectUtil.DestroyChildren(IconContainer);

        _entries.Clear();
        _progressByEntry.Clear();
        _stateByEntry.Clear();

        var progresses = DataStoreProgress.AllProgresses;
        var level = ProgressSystem.Instance.Level;
        var total = 0;
        var acquired = 0;
        // Entries before the level are unlocked, the one at the level is next, and later ones are
        // locked. With 5 entries and level 2, indices 0 and 1 are unlocked, 2 is coming soon and 3
        // and 4 are locked, giving acquired 2 of total 5. A level at or past the last index marks
        // every entry unlocked.
        for (var i = 0; i < progresses.Count; i++)
        {
            var progress = progresses[i];
            if (i == level)
            {
                SpawnIcon(progress, ProgressState.ComingSoon);
            }
            else if (i > level)
            {
                SpawnIcon(progress, ProgressState.Locked);
            }
            else
            {
                SpawnIcon(progress, ProgressState.Unlocked);
                acquired++;
            }

            total++;
        }

        {
            var fmt = LocalizationManager.Get("progress_achievement");
            AchievementLabel.text = string.Format(fmt, acquired, total);
        }
        // Hides the tooltip after the rebuild, because any icon it described was destroyed above.
        RefreshTooltip(null);
    }

    public void BeforeShowPanel()
    {
    }

    private void SpawnIcon(StaticDataProgress progress, ProgressState state)
    {
        var go = Instantiate(IconPrefab, IconContainer);
        var selectable = go.GetComponent<SelectableHelper>();
        var board = go.GetComponent<ReferenceBlackBoard>();
        // The entry and state are stored before the icon can be highlighted, because
        // RefreshTooltip looks both up by indexer with no fallback.
        _progressByEntry[selectable] = progress;
        _stateByEntry[selectable] = state;
        _entries.Add(selectable);

        var icon = board.GetReference<Image>("Icon");
        var bg = board.GetReference<Image>("Bg");
        var locked = board.GetReference<GameObject>("Lock");
        var unlocking = board.GetReference<GameObject>("UnLocking");

        icon.sprite = progress.Icon;

        // Assigning the sprite to enabled uses Unity's object-to-bool conversion, so the
        // background image shows only when the entry has a background sprite.
        bg.enabled = progress.Bg;
        bg.sprite = progress.Bg;

        switch (state)
        {
            case ProgressState.Unlocked:
                locked.SetActive(false);
                unlocking.SetActive(false);
                break;

            case ProgressState.ComingSoon:
                locked.SetActive(false);
                unlocking.SetActive(true);
                break;

            case ProgressState.Locked:
                locked.SetActive(true);
                unlocking.SetActive(false);
                break;

        }
    }

    private void RefreshTooltip(SelectableHelper entry)
    {
        // A null entry hides the tooltip and returns; otherwise the tooltip is shown and filled
        // from the entry's stored state and progress.
        Tooltip.gameObject.SetActive(entry);
        if (!entry) return;

        var state = _stateByEntry[entry];
        var progress = _progressByEntry[entry];
        var type = Tooltip.GetReference<TextMeshProUGUI>("Type");
        // The reference named ComingSoon holds the main message for every state, not only the
        // coming-soon one.
        var main = Tooltip.GetReference<TextMeshProUGUI>("ComingSoon");
        var title = Tooltip.GetReference<TextMeshProUGUI>("Title");
        var icon = Tooltip.GetReference<Image>("Icon");
        var bg = Tooltip.GetReference<Image>("Bg");

        type.text = LocalizationManager.Get("progress_type_" + progress.RewardType);

        title.text = LocalizationManager.Get(progress.TitleKey);

        switch (state)
        {
            case ProgressState.Unlocked:
                main.text = LocalizationManager.Get("progress_tooltip_unlocked");
                break;

            case ProgressState.ComingSoon:
                // Only the next entry shows numbers: the current experience and the amount this
                // entry needs, for example 7 and 10.
                var fmt1 = LocalizationManager.Get("progress_tooltip_coming_soon_number");
                var experience = ProgressSystem.Instance.Experience;
                var expDelta = progress.ExperienceDelta;
                main.text = string.Format(fmt1, experience, expDelta);
                break;

            case ProgressState.Locked:
                main.text = LocalizationManager.Get("progress_tooltip_locked");
                break;
        }

        icon.sprite = progress.Icon;

        bg.enabled = progress.Bg;
        bg.sprite = progress.Bg;
    }
}
