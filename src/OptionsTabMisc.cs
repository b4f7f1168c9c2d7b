/*
 * Misc options tab for the cursor's alpha and black percentages, the reticle index, and three
 * toggle groups: timer visibility, fast boss greeting and execute speed level. Start loads each
 * stored value into its label or toggle group. Each handler writes the chosen value back to its
 * owner: HyCursor changes go through ApplyAndSave and MomentController changes through Save. The
 * toggle groups map to settings by index, and two of those mappings differ, so the index used in
 * Start must match the one read in the Change handler.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class OptionsTabMisc : MonoBehaviour
{
    public TextMeshProUGUI AlphaText;
    public TextMeshProUGUI BlackText;

    [FormerlySerializedAs("VisibleGroup")]
    public ToggleGroupHelper TimerVisibleGroup;

    public ToggleGroupHelper BossHelloGroup;
    public ToggleGroupHelper ExecuteGroup;

    void Start()
    {
        AlphaText.text = string.Format("{0}%", HyCursor.Instance.CursorAlpha);
        BlackText.text = string.Format("{0}%", HyCursor.Instance.CursorBlack);
        bool timerVisible = BestTimeRecorder.Instance.Visible;
        // Index 0 means visible and 1 means hidden; ChangeTimerVisible reads it back the same way.
        TimerVisibleGroup.Init(timerVisible ? 0 : 1);

        bool fastBossHello = MomentController.Instance.BossHelloFast;
        // Reversed from the timer group: index 1 is fast and 0 is normal.
        BossHelloGroup.Init(fastBossHello ? 1 : 0);
        int executeFastLevel = MomentController.Instance.ExecuteFastLevel;
        // The level value is used directly as the toggle index, so the group needs one toggle per
        // level from 0 upward.
        ExecuteGroup.Init(executeFastLevel);
    }

    public void ChangeReticle(int index)
    {
        HyAudio.PostEvent(AK.EVENTS.PLAY_UI_COMMON, gameObject);
        HyCursor.Instance.CursorIndex = index;
        HyCursor.Instance.ApplyAndSave();
    }

    public void ChangeAlpha()
    {
        HyAudio.PostEvent(AK.EVENTS.PLAY_UI_COMMON, gameObject);
        int alpha = HyCursor.Instance.CursorAlpha;
        alpha -= 20;
        // Same wrap as the audio tab: from 20 comes 0, and from 0 the next step would be -20, so
        // it becomes 100.
        if (alpha < 0)
        {
            alpha = 100;
        }

        HyCursor.Instance.CursorAlpha = alpha;
        HyCursor.Instance.ApplyAndSave();
        AlphaText.text = string.Format("{0}%", HyCursor.Instance.CursorAlpha);
    }

    public void ChangeBlack()
    {
        HyAudio.PostEvent(AK.EVENTS.PLAY_UI_COMMON, gameObject);
        int alpha = HyCursor.Instance.CursorBlack;
        alpha -= 20;
        if (alpha < 0)
        {
            alpha = 100;
        }

        HyCursor.Instance.CursorBlack = alpha;
        HyCursor.Instance.ApplyAndSave();
        BlackText.text = string.Format("{0}%", HyCursor.Instance.CursorBlack);
    }

    public void ResetAll()
    {
        HyAudio.PostEvent(AK.EVENTS.PLAY_UI_COMMON, gameObject);
        HyCursor.Instance.ResetAll();
        // Labels are refreshed after the reset so they show the restored defaults, not the old
        // values.
        HyCursor.Instance.ApplyAndSave();
        AlphaText.text = string.Format("{0}%", HyCursor.Instance.CursorAlpha);
        BlackText.text = string.Format("{0}%", HyCursor.Instance.CursorBlack);
    }

    public void ChangeTimerVisible()
    {
        // True only when the first toggle (index 0) is active.
        BestTimeRecorder.Instance.Visible = TimerVisibleGroup.GetActiveIndex() == 0;
    }

    public void ChangeBossHello()
    {
        MomentController.Instance.BossHelloFast = BossHelloGroup.GetActiveIndex() == 1;
        MomentController.Instance.Save();
    }

    public void ChangeExecute()
    {
        MomentController.Instance.ExecuteFastLevel = ExecuteGroup.GetActiveIndex();
        MomentController.Instance.Save();
    }
}
