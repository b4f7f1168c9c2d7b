/*
 * Rebuilds one LevelProgress entry per level of the current run, in order, each showing its
 * progress as steps done over the config count plus one.
 */
using UnityEngine;
using ALRARO.VeldaRia;

public class LevelProgressContainer : MonoBehaviour
{
    public LevelProgress LevelProgressPrefab;

    public void Refresh()
    {
        // reset
        foreach (Transform item in transform)
        {
            Destroy(item.gameObject);
        }

        // Destroy takes effect only at the end of the frame, so detaching removes the old entries
        // from the layout at once.
        transform.DetachChildren();

        var run = RunManager.Instance.CurrentRun;
        if (run == null)
        {
            return;
        }

        for (var i = 0; i < run.AllLevel.Count; i++)
        {
            // Returns rather than continuing, so the first final-theme level and every level after
            // it are left out.
            if (run.AllLevel[i].ThemeSO.IsFinal)
            {
                return;
            }
            
            var lp = Instantiate(LevelProgressPrefab, transform, false);
            lp.SetFocus(i == run.CurrentLevelIndex);
            var runtimeLevel = run.AllLevel[i];
            lp.SetIcon(runtimeLevel.ThemeSO.Icon);
            LocalizationManager.Apply(lp.TitleText, runtimeLevel.ThemeSO.NameKey);
            var stepDifficultyConfigs = runtimeLevel.GetAllRuntimeStepDifficultyConfig();
            if (i == run.CurrentLevelIndex)
            {
                // Example: CurrentStepIndex 2 with 4 configs shows 3/5, and index -1 shows 0/5;
                // earlier levels show full, later levels show zero.
                lp.ProgressText.text = $"{runtimeLevel.CurrentStepIndex + 1}/{stepDifficultyConfigs.Count + 1}";
            }
            else if (i < run.CurrentLevelIndex)
            {
                lp.ProgressText.text = $"{stepDifficultyConfigs.Count + 1}/{stepDifficultyConfigs.Count + 1}";
            }
            else if (i > run.CurrentLevelIndex)
            {
                lp.ProgressText.text = $"{0}/{stepDifficultyConfigs.Count + 1}";
            }
        }
    }
}
